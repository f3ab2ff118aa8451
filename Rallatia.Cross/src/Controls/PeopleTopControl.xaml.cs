using Xamarin.Forms;

namespace Rallatia.Cross.Controls
{
    /// <summary>
    /// A home section bound to a MenuItemViewModel: its title in home and the top people; a row
    /// opens its details and the section's button opens the whole section.
    /// </summary>
    public partial class PeopleTopControl : ContentView
    {
        public PeopleTopControl()
        {
            this.InitializeComponent();
        }
    }
}
