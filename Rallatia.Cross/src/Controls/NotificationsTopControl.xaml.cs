using Xamarin.Forms;

namespace Rallatia.Cross.Controls
{
    /// <summary>
    /// A home section bound to a MenuItemViewModel: its title in home and the latest notifications;
    /// a row opens its details, a reminder not yet scheduled offers its add-reminder button, and
    /// the section's button opens the whole section.
    /// </summary>
    public partial class NotificationsTopControl : ContentView
    {
        public NotificationsTopControl()
        {
            this.InitializeComponent();
        }
    }
}
