// Stand-in for the phone's screen and its UI thread (the part of the device that Android draws on):
// what dialogs, the progress dialog, notifications, started intents and opened links show, and the
// UI loop that RunOnUiThread and Forms post to. A console device or a test pumps it with RunPending.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// A dialog open on the screen: its texts and the buttons that can be pressed.
    /// </summary>
    public class ScreenDialog
    {
        private readonly (string Text, Action Pressed)[] buttons;

        internal ScreenDialog(string title, string message, (string Text, Action Pressed)[] buttons)
        {
            this.Title = title;
            this.Message = message;
            this.buttons = buttons;
        }

        public string Title { get; }

        public string Message { get; }

        public IReadOnlyList<string> Buttons => this.buttons.Select(b => b.Text).ToList();

        internal Action ActionOf(string text) => this.buttons.FirstOrDefault(b => b.Text == text).Pressed;
    }

    public static class DeviceScreen
    {
        private static readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
        private static readonly List<ScreenDialog> dialogs = new List<ScreenDialog>();

        #region UI loop

        /// <summary>
        /// Queues an action for the UI thread.
        /// </summary>
        public static void Post(Action action)
        {
            pending.Enqueue(action);
        }

        /// <summary>
        /// Runs queued actions, including those they queue, until none is left; returns how many ran.
        /// </summary>
        public static int RunPending()
        {
            int count = 0;
            while (pending.TryDequeue(out Action action))
            {
                action();
                count++;
            }
            return count;
        }

        #endregion

        #region Screen

        /// <summary>
        /// The dialog on top, or null when none is open.
        /// </summary>
        public static ScreenDialog Dialog => dialogs.LastOrDefault();

        /// <summary>
        /// The progress dialog's message while it is shown, otherwise null.
        /// </summary>
        public static string Progress { get; internal set; }

        /// <summary>
        /// Notifications in the status bar by id; a new one with the same id replaces the old one.
        /// </summary>
        public static IDictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();

        public static IList<Intent> StartedIntents { get; } = new List<Intent>();

        public static IList<string> OpenedLinks { get; } = new List<string>();

        /// <summary>
        /// Opens a dialog on top of the screen; pressing one of its buttons closes it and runs that button's action.
        /// </summary>
        public static void ShowDialog(string title, string message, params (string Text, Action Pressed)[] buttons)
        {
            dialogs.Add(new ScreenDialog(title, message, buttons));
        }

        /// <summary>
        /// Presses a button of the dialog on top; false when no open dialog has that button.
        /// </summary>
        public static bool Press(string button)
        {
            ScreenDialog dialog = Dialog;
            if (dialog == null || !dialog.Buttons.Contains(button))
            {
                return false;
            }
            dialogs.Remove(dialog);
            dialog.ActionOf(button)?.Invoke();
            return true;
        }

        /// <summary>
        /// The media that is playing reaches its end.
        /// </summary>
        public static void EndMedia()
        {
            Android.Media.MediaPlayer.EndPlaying();
        }

        #endregion
    }
}
