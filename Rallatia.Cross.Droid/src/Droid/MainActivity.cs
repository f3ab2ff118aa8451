/*
 * Android entry activity that sets up Xamarin.Forms and maps, then loads the Forms App after
 * assigning itself as App.Context and creating a dependency container. It also acts as the
 * IContext: it shows and hides one shared spinner dialog on the UI thread, registers with GCM, and
 * swaps in a loading page through Start. The Menu key opens the master-detail drawer, and Back on
 * the home screen asks before closing the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

using Android.Views;

using Autofac;

using Rallatia.Cross.Services;

using Rallatia.Logic.ViewModels;

using Infrastructure.Common.Contracts;
using Infrastructure.Shared;

using System;

using Xamarin.Forms;

using XLabs.Forms.Controls;

namespace Rallatia.Cross.Droid
{
    [Activity(
        Label = "Harbor Lights Fest",
        Icon = "@drawable/icon",
        Theme = "@style/MainTheme",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        ScreenOrientation = ScreenOrientation.Portrait
    )]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity, Contracts.IContext
    {
        /// <summary>
        /// Created once in OnCreate and reused by ShowProgressDialog and HideProgressDialog, so
        /// neither should be called before OnCreate runs.
        /// </summary>
        private ProgressDialog progressDialog;

        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate, because the Forms app-compat activity reads these layouts
            // during its setup.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            progressDialog = new ProgressDialog(this);
            progressDialog.Indeterminate = true;
            progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            progressDialog.SetCancelable(false);

            // Forms and maps are initialised with the same bundle before any Forms page or the App
            // is created below.
            Forms.Init(this, bundle);
            Xamarin.FormsMaps.Init(this, bundle);

            //Created context
            App.Context = this;

            HybridWebViewRenderer forceSet = new HybridWebViewRenderer();

            // The context and container are assigned before the App instance is constructed for
            // LoadApplication.
            App.DependencyContainerService = new DependencyContainerService();

            LoadApplication(new App());
        }

        public void HideProgressDialog()
        {
            // Marshalled to the UI thread so callers on background threads can hide the dialog.
            this.RunOnUiThread(() =>
            {
                progressDialog.Dismiss();
            });
        }

        public void ShowProgressDialog(string message = "")
        {
            this.RunOnUiThread(() =>
            {
                // A null or empty message falls back to the localized ActivityIndicatorMessage
                // from the "Locator" resource.
                if (string.IsNullOrEmpty(message))
                {
                    var locator = (ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"];
                    progressDialog.SetMessage(locator.Resources["ActivityIndicatorMessage"]);
                }
                else
                {
                    progressDialog.SetMessage(message);
                }

                progressDialog.Show();
            });
        }

        public void RegisterToNotifications()
        {
            // Any exception from the device check, the manifest check or the registration is
            // caught and ignored, so a failure leaves the app running without notifications.
            try
            {
                Gcm.Client.GcmClient.CheckDevice(this);
                Gcm.Client.GcmClient.CheckManifest(this);

                var locator = (ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"];

                // The sender id is the project number from the main view model's ApplicationInfo;
                // if that is null, the exception is caught above.
                Gcm.Client.GcmClient.Register(this, new string[] { locator.Main.ApplicationInfo.ProjectNumber });
            }
            catch (Exception)
            {
            }
        }

        public void UnregisterNotifications()
        {
        }

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            var locator = (ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"];
            var viewModel = locator.Main;

            // Menu opens the drawer only when ApplicationInfo is loaded and the main page is a
            // MasterDetailPage; otherwise the key goes to the base handler.
            if (keyCode == Keycode.Menu)
            {
                if (viewModel.ApplicationInfo != null)
                {
                    if (Xamarin.Forms.Application.Current.MainPage is Xamarin.Forms.MasterDetailPage)
                    {
                        ((Xamarin.Forms.MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).IsPresented = true;
                    }
                }
            }
            else if (keyCode == Keycode.Back)
            {
                // Back on the home screen with no selected notification shows a non-cancelable
                // confirmation and returns true, so base handling is skipped; accepting finishes
                // the activity.
                if (!viewModel.IsSelectedNotification && viewModel.IsHome)
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetTitle(locator.Resources["ApplicationName"]);
                    builder.SetMessage(locator.Resources["ExitApplicationDialogMessage"]);

                    builder.SetCancelable(false);
                    builder.SetPositiveButton(locator.Resources["AcceptDialogButton"], delegate
                    {
                        this.Finish();
                    });
                    builder.SetNegativeButton(locator.Resources["CancelDialogButton"], delegate
                    { });

                    builder.Show();

                    return true;
                }
            }

            return base.OnKeyUp(keyCode, e);
        }

        public void Start()
        {
            // Replaces the whole main page, including any master-detail navigation.
            Xamarin.Forms.Application.Current.MainPage = new Pages.LoadingPage();
        }
    }
}
