using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class NotificationsPage : ContentPage
    {
        public NotificationsPage()
        {
            this.InitializeComponent();
        }
    }
}
