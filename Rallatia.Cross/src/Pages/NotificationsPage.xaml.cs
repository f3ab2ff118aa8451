using Rallatia.Logic.ViewModels;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class NotificationsPage : ContentPage
    {
        public NotificationsPage()
        {
            this.InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Back closes the open notification first, as it does on the home page.
            var main = (MainViewModel)this.BindingContext;
            if (main.IsSelectedNotification)
            {
                main.SelectedNotification.CloseCommand.Execute(null);
                return true;
            }

            return false;
        }
    }
}
