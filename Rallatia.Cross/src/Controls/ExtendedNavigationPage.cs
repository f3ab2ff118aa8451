using Xamarin.Forms;

namespace Rallatia.Cross.Controls
{
    /// <summary>
    /// The navigation page that holds the app's pages; App.Navigator is one of these.
    /// </summary>
    public class ExtendedNavigationPage : NavigationPage
    {
        public ExtendedNavigationPage(Page root)
            : base(root)
        {
        }
    }
}
