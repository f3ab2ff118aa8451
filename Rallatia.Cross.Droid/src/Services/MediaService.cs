/*
 * Plays audio from a URL with Android's MediaPlayer, preparing asynchronously and starting
 * playback from the Prepared event. When playback completes, it tells the main view model's
 * selected issue to show the stopped state. Player errors route through Stop.
 */
using Android.Content;
using Android.Media;
using Infrastructure.Common.Contracts;
using Xamarin.Forms;
using Rallatia.Logic.ViewModels;
using System;

namespace Rallatia.Cross.Services
{
    /// <summary>
    /// Plays one remote URL at a time. isPlaying is true from the start of preparation until Stop or
    /// completion.
    /// </summary>
    public class MediaService : IMediaService
    {

        MediaPlayer mediaPlayer = new MediaPlayer();
        private bool isPlaying = false;
        /// <summary>
        /// URL of the current track; Stop empties it, so the same URL is loaded again on the next
        /// Play.
        /// </summary>
        private string file = "";

        public async void Play(string url)
        {
            // A new player is built only for a different URL while nothing is playing. The same
            // URL, or any URL while playing, resumes the current player. This is also how Play
            // continues after Pause, since Pause leaves isPlaying set.
            if (file != url && isPlaying == false)
            {
                // The previous player, finished or stopped, is released with its wake lock.
                mediaPlayer.Release();
                mediaPlayer = new MediaPlayer();
                mediaPlayer.SetAudioStreamType(Stream.Music);
                mediaPlayer.SetWakeMode(Xamarin.Forms.Forms.Context, global::Android.OS.WakeLockFlags.Partial);

                mediaPlayer.Prepared += (sender, args) =>
                {
                    mediaPlayer.Start();
                };

                mediaPlayer.Error += (sender, args) =>
                {
                    this.Stop();
                };

                mediaPlayer.Completion += MediaCompleted;

                await mediaPlayer.SetDataSourceAsync(Xamarin.Forms.Forms.Context, global::Android.Net.Uri.Parse(url));
                mediaPlayer.PrepareAsync();
                this.isPlaying = true;
                this.file = url;

            }
            else if (mediaPlayer != null)
                mediaPlayer.Start();
        }

        public void Stop()
        {
            this.file = "";
            mediaPlayer.Stop();
            // Completion is detached so a stopped player no longer reports an end to the view
            // model.
            mediaPlayer.Completion -= MediaCompleted;
            this.isPlaying = false;
        }


        public void Pause()
        {
            mediaPlayer.Pause();
        }

        private void MediaCompleted(object sender, EventArgs args)
        {
            MediaEnded();
        }

        private void MediaEnded()
        {
            try
            {
                this.isPlaying = false;
                MainViewModel viewModel = ((Infrastructure.Shared.ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"]).Main;
                viewModel.SelectedIssue.ChangeStatePodcast("Stop");
            }
            catch (Exception)
            {

                MainViewModel viewModel = ((Infrastructure.Shared.ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"]).Main;
                // If the view model update fails, the exception is reported through the view model
                // with the track URL instead of propagating.
                viewModel.TrackException("Excepción en finalización de podcast " + file, false);
            }
        }
    }
}
