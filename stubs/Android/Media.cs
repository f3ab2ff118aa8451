// Stand-in for Mono.Android's Android.Media.MediaPlayer: prepares on the UI loop and plays until it is
// stopped, paused or the device says the media has ended (DeviceScreen.EndMedia).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Media
{
    public enum Stream
    {
        Music = 3
    }

    public class MediaPlayer
    {
        private static readonly List<MediaPlayer> playing = new List<MediaPlayer>();
        private Android.Net.Uri source;

        public event EventHandler Prepared;

        public event EventHandler Error;

        public event EventHandler Completion;

        public void SetAudioStreamType(Stream streamtype)
        {
        }

        public void SetWakeMode(Context context, WakeLockFlags mode)
        {
        }

        public Task SetDataSourceAsync(Context context, Android.Net.Uri uri)
        {
            this.source = uri;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns at once; Prepared follows on the UI loop, or Error when the source is neither an
        /// absolute URI nor, as a path with no scheme, a file that exists.
        /// </summary>
        public void PrepareAsync()
        {
            string text = this.source?.ToString();
            bool valid = System.IO.Path.IsPathRooted(text) ? System.IO.File.Exists(text) : System.Uri.IsWellFormedUriString(text, UriKind.Absolute);
            DeviceScreen.Post(() => (valid ? this.Prepared : this.Error)?.Invoke(this, EventArgs.Empty));
        }

        public void Start()
        {
            lock (playing)
            {
                if (!playing.Contains(this))
                {
                    playing.Add(this);
                }
            }
        }

        public void Stop()
        {
            lock (playing)
            {
                playing.Remove(this);
            }
        }

        public void Pause()
        {
            this.Stop();
        }

        /// <summary>
        /// Frees the player; it no longer plays.
        /// </summary>
        public void Release()
        {
            this.Stop();
        }

        /// <summary>
        /// Every playing player reaches the end of its media and reports Completion.
        /// </summary>
        internal static void EndPlaying()
        {
            MediaPlayer[] ended;
            lock (playing)
            {
                ended = playing.ToArray();
                playing.Clear();
            }
            foreach (MediaPlayer player in ended)
            {
                player.Completion?.Invoke(player, EventArgs.Empty);
            }
        }
    }
}
