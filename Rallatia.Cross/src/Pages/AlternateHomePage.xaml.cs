/*
 * Code-behind for a home page. On appearing it resets the header colour through the cross-platform
 * service and marks the main view model as home, but only for the AlternateHomeBasic style; on
 * disappearing it always clears IsHome.
 */
using Rallatia.Logic;
using Rallatia.Logic.Enumerations;
using Rallatia.Logic.ViewModels;
using Infrastructure.Shared;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class AlternateHomePage : ContentPage
    {
        public AlternateHomePage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The view model comes from the app-wide Locator resource here, while OnDisappearing
            // reaches it through BindingContext.
            var locator = (ViewModelLocator)Application.Current.Resources["Locator"];

            locator.CrossService.SetHeaderColor(string.Empty);

            var main = locator.Main;
            if (main.ApplicationInfo.HomeStyle == HomeStyles.AlternateHomeBasic)
            {
                main.IsHome = true;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((MainViewModel)this.BindingContext).IsHome = false;
        }
    }
}
