// Stand-in for Mono.Android's Android.App: the activity, application and service bases, their
// attributes, the progress and alert dialogs, and notifications, all shown on the DeviceScreen.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    #region Components

    public abstract class Activity : ContextWrapper
    {
        public bool IsFinishing { get; private set; }

        /// <summary>
        /// What the system calls to create the activity, as Android's own performCreate does. As
        /// Xamarin.Android starts an app, HOME is the app's files folder, which holds its documents
        /// and application data folders.
        /// </summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            string files = Path.Combine(AppContext.BaseDirectory, "data", this.PackageName, "files");
            Directory.CreateDirectory(Path.Combine(files, "Documents"));
            Directory.CreateDirectory(Path.Combine(files, ".config"));
            Environment.SetEnvironmentVariable("HOME", files);
            this.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// What the system calls when the activity comes back to the front.
        /// </summary>
        public void PerformResume()
        {
            this.OnResume();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        /// <summary>
        /// Back leaves through OnBackPressed; other keys are not handled.
        /// </summary>
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                this.OnBackPressed();
                return true;
            }
            return false;
        }

        public virtual void OnBackPressed()
        {
            this.Finish();
        }

        public void RunOnUiThread(Action action)
        {
            DeviceScreen.Post(action);
        }

        public virtual void Finish()
        {
            this.IsFinishing = true;
        }
    }

    public class Application : ContextWrapper
    {
        private static global::Android.Content.Context context;

        /// <summary>
        /// The application's context.
        /// </summary>
        public static global::Android.Content.Context Context => context ?? (context = new Application());
    }

    public abstract class Service : ContextWrapper
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }

        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            this.Actions = actions;
        }

        public string[] Actions { get; }

        public string[] Categories { get; set; }
    }

    #endregion

    #region Dialogs

    public enum ProgressDialogStyle
    {
        Spinner = 0
    }

    public class ProgressDialog
    {
        private string message = "";
        private bool shown;

        public ProgressDialog(global::Android.Content.Context context)
        {
        }

        public bool Indeterminate { get; set; }

        public void SetProgressStyle(ProgressDialogStyle style)
        {
        }

        /// <summary>
        /// Dialogs on this screen close only through their own calls or buttons, as for a dialog that is not cancelable.
        /// </summary>
        public void SetCancelable(bool flag)
        {
        }

        public void SetMessage(string message)
        {
            this.message = message ?? "";
            if (this.shown)
            {
                DeviceScreen.Progress = this.message;
            }
        }

        public void Show()
        {
            this.shown = true;
            DeviceScreen.Progress = this.message;
        }

        public void Dismiss()
        {
            if (this.shown)
            {
                this.shown = false;
                DeviceScreen.Progress = null;
            }
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
    }

    public class AlertDialog
    {
        private AlertDialog()
        {
        }

        public class Builder
        {
            private string title;
            private string message;
            private (string Text, EventHandler<DialogClickEventArgs> Handler) positive;
            private (string Text, EventHandler<DialogClickEventArgs> Handler) negative;

            public Builder(global::Android.Content.Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            /// <summary>
            /// Dialogs on this screen close only through their buttons, as for a dialog that is not cancelable.
            /// </summary>
            public Builder SetCancelable(bool cancelable)
            {
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                this.positive = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                this.negative = (text, handler);
                return this;
            }

            /// <summary>
            /// Opens the dialog with its negative button first and its positive button last, as Android lays them out.
            /// </summary>
            public AlertDialog Show()
            {
                AlertDialog dialog = new AlertDialog();
                var buttons = new List<(string, Action)>();
                foreach (var button in new[] { this.negative, this.positive })
                {
                    if (button.Text != null)
                    {
                        buttons.Add((button.Text, () => button.Handler?.Invoke(dialog, new DialogClickEventArgs())));
                    }
                }
                DeviceScreen.ShowDialog(this.title, this.message, buttons.ToArray());
                return dialog;
            }
        }
    }

    #endregion

    #region Notifications

    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 16
    }

    public class Notification
    {
        public Notification(int icon, string tickerText)
        {
        }

        public NotificationFlags Flags { get; set; }

        public string ContentTitle { get; private set; }

        public string ContentText { get; private set; }

        public PendingIntent ContentIntent { get; private set; }

        public void SetLatestEventInfo(global::Android.Content.Context context, string contentTitle, string contentText, PendingIntent contentIntent)
        {
            this.ContentTitle = contentTitle;
            this.ContentText = contentText;
            this.ContentIntent = contentIntent;
        }
    }

    public class NotificationManager
    {
        /// <summary>
        /// Shows the notification in the status bar, replacing any with the same id.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            DeviceScreen.Notifications[id] = notification;
        }
    }

    public class PendingIntent
    {
        private PendingIntent(Intent intent)
        {
            this.Intent = intent;
        }

        /// <summary>
        /// The activity intent that is started when the pending intent is sent.
        /// </summary>
        public Intent Intent { get; }

        public static PendingIntent GetActivity(global::Android.Content.Context context, int requestCode, Intent intent, int flags)
        {
            return new PendingIntent(intent);
        }
    }

    #endregion
}
