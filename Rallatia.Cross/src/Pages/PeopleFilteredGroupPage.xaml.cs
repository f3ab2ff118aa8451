/*
 * Builds this page from its XAML markup alone; no behaviour lives in code.
 */
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class PeopleFilteredGroupPage : ContentPage
    {
        public PeopleFilteredGroupPage()
        {
            this.InitializeComponent();
        }
    }
}
