/*
 * After the XAML is loaded, the page reads its LocationViewModel from the BindingContext and hides
 * the call, email and web controls whose phone number, email or URL is empty. The BindingContext
 * must already be set then, since the check runs once, here.
 */
using Rallatia.Logic.ViewModels;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class LocationDetailPage : ContentPage
    {
        public LocationDetailPage()
        {
            this.InitializeComponent();

            // Only the ways of contact the location has are offered.
            var location = (LocationViewModel)this.BindingContext;
            this.call.IsVisible = !string.IsNullOrEmpty(location.PhoneNumber);
            this.email.IsVisible = !string.IsNullOrEmpty(location.Email);
            this.web.IsVisible = !string.IsNullOrEmpty(location.Url);
        }
    }
}
