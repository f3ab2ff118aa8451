/*
 * Builds this page from its XAML markup; no behaviour lives in code.
 */
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class PoliciesPage : ContentPage
    {
        public PoliciesPage()
        {
            this.InitializeComponent();
        }
    }
}
