// Stand-in for Gcm.Client (Google Cloud Messaging for Android apps): registering hands a new
// registration id to the app's own GCM service, and the device delivers push messages to it.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Gcm.Client
{
    public static class GcmClient
    {
        public static void CheckDevice(Context context)
        {
            if ((int)Build.VERSION.SdkInt < 8)
            {
                throw new InvalidOperationException("Device must be at least API Level 8 (instead of " + (int)Build.VERSION.SdkInt + ")");
            }
        }

        /// <summary>
        /// The manifest must ask for GCM's receive permission, and the app must have a receiver for it.
        /// </summary>
        public static void CheckManifest(Context context)
        {
            const string receive = "com.google.android.c2dm.permission.RECEIVE";
            XNamespace android = "http://schemas.android.com/apk/res/android";
            if (!Context.Manifest.Root.Elements("uses-permission").Any(p => (string)p.Attribute(android + "name") == receive))
            {
                throw new InvalidOperationException("Application does not define permission " + receive);
            }
            ServiceType(context);
        }

        /// <summary>
        /// GCM answers with a new registration id, which reaches the app's service on the UI loop.
        /// </summary>
        public static void Register(Context context, params string[] senderIds)
        {
            Type service = ServiceType(context);
            string registrationId = Guid.NewGuid().ToString("N");
            DeviceScreen.Post(() => ((GcmServiceBase)Activator.CreateInstance(service)).HandleRegistered(context, registrationId));
        }

        /// <summary>
        /// Delivers a push message intent to the app's service, as a GCM broadcast does.
        /// </summary>
        public static void DeliverMessage(Context context, Intent intent)
        {
            ((GcmServiceBase)Activator.CreateInstance(ServiceType(context))).HandleMessage(context, intent);
        }

        /// <summary>
        /// The service that the app's GCM receiver names, as Android finds it from the receiver.
        /// </summary>
        private static Type ServiceType(Context context)
        {
            Type receiver = context.GetType().Assembly.GetTypes().FirstOrDefault(t => t.BaseType != null && t.BaseType.IsGenericType
                && t.BaseType.GetGenericTypeDefinition() == typeof(GcmBroadcastReceiverBase<>));
            if (receiver == null)
            {
                throw new InvalidOperationException("No receiver for GCM intents in " + context.GetType().Assembly.GetName().Name);
            }
            return receiver.BaseType.GetGenericArguments()[0];
        }
    }

    public abstract class GcmBroadcastReceiverBase<TService> where TService : GcmServiceBase
    {
    }

    public abstract class GcmServiceBase : Service
    {
        protected GcmServiceBase(params string[] senderIds)
        {
            this.SenderIds = senderIds;
        }

        public string[] SenderIds { get; }

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnUnRegistered(Context context, string registrationId);

        protected abstract void OnMessage(Context context, Intent intent);

        /// <summary>
        /// True lets GCM retry.
        /// </summary>
        protected virtual bool OnRecoverableError(Context context, string errorId)
        {
            return true;
        }

        protected abstract void OnError(Context context, string errorId);

        internal void HandleRegistered(Context context, string registrationId) => this.OnRegistered(context, registrationId);

        internal void HandleMessage(Context context, Intent intent) => this.OnMessage(context, intent);
    }
}
