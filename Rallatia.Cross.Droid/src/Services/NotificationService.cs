/*
 * Receives Google Cloud Messaging broadcasts and handles them in a background service.
 * PushHandlerBroadcastReceiver declares the intent filters and sender ids. NotificationService,
 * which it hosts, registers the device's GCM id with an Azure notification hub and unregisters it.
 * It also stores every incoming message's extras in shared preferences and shows a status-bar
 * notification for its text. RegisterNotifications and UnregisterNotifications only forward to the
 * app object's methods.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Gcm.Client;
using System.Collections.Generic;
using System;
using ByteSmith.WindowsAzure.Messaging;
using System.Text;
using Infrastructure.Common.Contracts;
using Infrastructure.Shared;
using System.Threading.Tasks;
using Rallatia.Cross.Droid;

namespace Rallatia.Cross.Services
{
    /// <summary>
    /// Only broadcasts sent with the C2DM SEND permission are accepted; the filters cover received
    /// messages, registration results and retries for the app's category.
    /// </summary>
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new[] { "com.example.eventapp" })]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new[] { "com.example.eventapp" })]
    [IntentFilter(new[] { "com.google.android.gcm.intent.RETRY" }, Categories = new[] { "com.example.eventapp" })]
    public class PushHandlerBroadcastReceiver : GcmBroadcastReceiverBase<NotificationService>
    {
        public static string ApplicationName = "Event App";
        public static string Tag = "eventapp";
        private static string projectId = "YOUR_GCM_SENDER_ID";
        // This single sender id is what the NotificationService constructor passes to
        // GcmServiceBase.
        public static string[] SenderIds = new[] { projectId };
    }

   
    [Service] 
    public class NotificationService : GcmServiceBase, INotificationService
    {
        public void RegisterNotifications()
        {
            Rallatia.Cross.App.Context.RegisterToNotifications();
        }

        public void UnregisterNotifications()
        {
            Rallatia.Cross.App.Context.UnregisterNotifications();
        }

        /// <summary>
        /// Holds the last id received in OnRegistered; it is null until then and shared by all
        /// service instances.
        /// </summary>
        public static string myRegistrationID { get; private set; }

        /// <summary>
        /// Rebuilt on each registration and unregistration from the current hub settings.
        /// </summary>
        private NotificationHub myHub { get; set; }

        public NotificationService() : base(PushHandlerBroadcastReceiver.SenderIds)
        {
            Log.Info(PushHandlerBroadcastReceiver.Tag, "NotificationService() constructor");
        }

        /// <summary>
        /// async void, so callers never observe its exceptions; a failed hub registration is
        /// logged. The hub name and connection string come from the main view model, which must be
        /// loaded by then. An empty id is ignored.
        /// </summary>
        protected override async void OnRegistered(Context context, string registrationId)
        {
            if (registrationId != "")
            {
                Log.Verbose(PushHandlerBroadcastReceiver.Tag, "GCM Registered: " + registrationId);
                myRegistrationID = registrationId;

                var apiKey = ((Infrastructure.Shared.ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"]).Main.ApplicationInfo.HubConnectionString;
                var hubName = ((Infrastructure.Shared.ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"]).Main.ApplicationInfo.HubName;
                //Initialize notification Hub with our settings
                myHub = new NotificationHub(hubName, apiKey);
                try
                {
                    //Create a list of tags that we would subscribe to
                    List<string> tagAllList = new List<string>();
                    // Every device subscribes under the same single tag, so a send to that tag
                    // reaches all of them.
                    tagAllList.Add(PushHandlerBroadcastReceiver.Tag);
                    //Register the Registration Id obtained with our notification hub
                    await myHub.RegisterNativeAsync(registrationId, tagAllList);
                }
                catch (Exception e)
                {
                    Log.Error(PushHandlerBroadcastReceiver.Tag, "Hub registration failed: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Builds a new hub client from the current settings; a failure to unregister is logged.
        /// </summary>
        protected override async void OnUnRegistered(Context context, string registrationId)
        {
            if (registrationId != "")
            {
                var apiKey = ((Infrastructure.Shared.ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"]).Main.ApplicationInfo.HubConnectionString;
                var hubName = ((Infrastructure.Shared.ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"]).Main.ApplicationInfo.HubName;
                //Initialize notification Hub with our settings
                myHub = new NotificationHub(hubName, apiKey);
                try
                {
                    // Exceptions from the unregister call flow through the awaited task into the
                    // catch below.
                    await Task.Run(async () => {
                        await myHub.UnregisterNativeAsync();
                    });
                }
                catch (Exception e)
                {
                    Log.Error(PushHandlerBroadcastReceiver.Tag, "Hub unregistration failed: " + e.Message);
                }
            }
        }

        protected override void OnMessage(Context context, Intent intent)
        {
            Log.Info(PushHandlerBroadcastReceiver.Tag, PushHandlerBroadcastReceiver.ApplicationName);

            StringBuilder message = new StringBuilder();

            if (intent != null && intent.Extras != null)
            {
                foreach (var key in intent.Extras.KeySet())
                {
                    // Every extra becomes one key=value line; the whole set is saved below under
                    // last_msg, replacing any earlier message.
                    message.AppendLine(key + "=" + intent.Extras.Get(key).ToString());
                }
            }

            //We are storing our messages for the app to retrieve on resume.

            var prefs = GetSharedPreferences(context.PackageName, FileCreationMode.Private);
            var edit = prefs.Edit();
            edit.PutString("last_msg", message.ToString());
            // Commit writes synchronously, before any notification is shown.
            edit.Commit();

            // The message extra is preferred and msg is the fallback; with neither, no
            // notification appears.
            var msg = intent.Extras.GetString("message");
            if (!string.IsNullOrEmpty(msg))
            {
                createNotification(PushHandlerBroadcastReceiver.ApplicationName, msg);
            }
            else
            {
                msg = intent.Extras.GetString("msg");
                if (!string.IsNullOrEmpty(msg))
                {
                    createNotification(PushHandlerBroadcastReceiver.ApplicationName, msg);
                }
            }

        }

        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Log.Warn(PushHandlerBroadcastReceiver.Tag, "Recoverable Error: " + errorId);
            // The result of the base implementation is returned unchanged.
            return base.OnRecoverableError(context, errorId);
        }

        protected override void OnError(Context context, string errorId)
        {
            // Non-recoverable errors are only logged.
            Log.Error(PushHandlerBroadcastReceiver.Tag, "GCM Error: " + errorId);
        }

        /// <summary>
        /// Method to create notification
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="desc">Description</param>
        private void createNotification(string title, string desc)
        {
            // Any failure while building or posting the notification is caught and dropped. The
            // post uses the fixed id 1, so each new notification replaces the previous one.
            try
            {
                //Create notification
                var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
                // Tapping the notification opens MainActivity.
                var intent = new Intent(this, typeof(MainActivity));

                var notification = new Notification(Resource.Drawable.icon, title);
                // AutoCancel removes the notification once it is tapped.
                notification.Flags = NotificationFlags.AutoCancel;
                notification.SetLatestEventInfo(this, title, desc, PendingIntent.GetActivity(this, 0, intent, 0));

                //Attach notification
                notificationManager.Notify(1, notification);
            }
            catch(Exception e){

            }
        }
    }

}
