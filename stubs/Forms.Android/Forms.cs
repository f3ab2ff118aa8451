// Stand-in for the Xamarin.Forms Android platform's Forms class: Init makes Forms run on this device
// headless, with the UI loop, dialogs and links of the DeviceScreen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static bool initialized;

        /// <summary>
        /// The activity that Init was given.
        /// </summary>
        public static Context Context { get; private set; }

        /// <summary>
        /// Sets the platform services, the system resources and the properties store, and shows
        /// alerts and action sheets on the device's screen.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (initialized)
            {
                return;
            }
            initialized = true;

            Device.PlatformServices = new AndroidPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();

            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, args) =>
            {
                var buttons = new List<(string, Action)> { (args.Cancel, () => args.SetResult(false)) };
                if (args.Accept != null)
                {
                    buttons.Add((args.Accept, () => args.SetResult(true)));
                }
                DeviceScreen.ShowDialog(args.Title, args.Message, buttons.ToArray());
            });

            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Forms), Page.ActionSheetSignalName, (page, args) =>
            {
                var buttons = args.Buttons.Select(b => (b, (Action)(() => args.SetResult(b)))).ToList();
                foreach (string button in new[] { args.Destruction, args.Cancel }.Where(b => b != null))
                {
                    buttons.Add((button, () => args.SetResult(button)));
                }
                DeviceScreen.ShowDialog(args.Title, null, buttons.ToArray());
            });
        }
    }
}
