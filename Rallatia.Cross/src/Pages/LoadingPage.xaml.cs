/*
 * Shows a page from XAML that awaits App.Start each time it appears.
 */
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            this.InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await App.Start();
        }
    }
}
