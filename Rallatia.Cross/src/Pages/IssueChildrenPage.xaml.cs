/*
 * Builds this page from its XAML markup; no behaviour lives in code.
 */
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class IssueChildrenPage : ContentPage
    {
        public IssueChildrenPage()
        {
            this.InitializeComponent();
        }
    }
}
