/*
 * While shown, the home page sets the header color through the cross service under the "Locator"
 * resource and marks the MainViewModel in its BindingContext as at home. Leaving clears IsHome
 * again. The cast throws if the BindingContext is anything else.
 */
using Infrastructure.Shared;
using Rallatia.Logic.ViewModels;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((ViewModelLocator)Application.Current.Resources["Locator"]).CrossService.SetHeaderColor(string.Empty);
            ((MainViewModel)this.BindingContext).IsHome = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((MainViewModel)this.BindingContext).IsHome = false;
        }
    }
}
