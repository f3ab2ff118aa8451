// Stand-in for the Xamarin.Forms Android platform's FormsAppCompatActivity: hosts the Forms
// application in the activity, shows its pages as the platform's renderers do (drawn, appearing and
// disappearing), and passes Back and resume on.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application application;
        private List<Page> shown = new List<Page>();

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Shows the application's pages, and again on the UI loop whenever its page tree changes.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.SetCurrentApplication(application);
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    DeviceScreen.Post(this.ShowPages);
                }
            };
            application.DescendantAdded += (sender, e) => this.OnPageTreeChanged(e.Element);
            application.DescendantRemoved += (sender, e) => this.OnPageTreeChanged(e.Element);
            DeviceScreen.Post(this.ShowPages);
        }

        /// <summary>
        /// A page that does not handle Back itself leaves the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            if (Application.Current?.MainPage?.SendBackButtonPressed() == true)
            {
                return;
            }
            base.OnBackPressed();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Application.Current?.SendResume();
        }

        private void OnPageTreeChanged(Element element)
        {
            if (element is Page)
            {
                DeviceScreen.Post(this.ShowPages);
            }
        }

        /// <summary>
        /// Pages that left the screen disappear; pages that came on it are drawn (Forms holds their
        /// alerts back until then) and appear.
        /// </summary>
        private void ShowPages()
        {
            List<Page> now = OnScreen(this.application.MainPage).ToList();
            foreach (Page page in this.shown.Except(now).Reverse())
            {
                page.SendDisappearing();
            }
            foreach (Page page in now.Except(this.shown))
            {
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
            this.shown = now;
        }

        /// <summary>
        /// A page and what it shows: a navigation page its top page, a master-detail page its menu and detail.
        /// </summary>
        private static IEnumerable<Page> OnScreen(Page page)
        {
            if (page == null)
            {
                return Enumerable.Empty<Page>();
            }
            IEnumerable<Page> inner = page is FlyoutPage flyout ? new[] { flyout.Flyout, flyout.Detail }
                : page is NavigationPage navigation ? new[] { navigation.CurrentPage } : new Page[0];
            return inner.SelectMany(OnScreen).Prepend(page);
        }
    }
}
