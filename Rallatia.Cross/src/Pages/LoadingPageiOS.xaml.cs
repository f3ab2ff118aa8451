/*
 * The same start-up page as LoadingPage: it awaits App.Start whenever it appears.
 */
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class LoadingPageiOS : ContentPage
    {
        public LoadingPageiOS()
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
