/*
 * Builds this page from its XAML markup; no behaviour lives in code.
 */
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class SponsorsByActivityPage : ContentPage
    {
        public SponsorsByActivityPage()
        {
            this.InitializeComponent();
        }
    }
}
