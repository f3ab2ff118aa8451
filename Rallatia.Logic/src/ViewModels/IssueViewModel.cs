using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace Rallatia.Logic.ViewModels
{
    /// <summary>
    /// View model for one article. Sub-articles sit in ChildrenIssues, and podcast state is kept in
    /// IsPlaying and IsPaused, which only ChangeStatePodcast sets together.
    /// </summary>
    public class IssueViewModel : BindableBase
    {
        INavigationService navigationService;
        ICrossService crossService;
        IMediaService mediaService;
        ISocialService socialService;
        private string content;
        private bool isPlaying;
        private bool isPaused;

        /// <summary>
        /// Services are resolved once at construction, so every command on this instance uses the
        /// same service objects.
        /// </summary>
        public IssueViewModel()
        {
            navigationService = GetInstance<INavigationService>();
            crossService = GetInstance<ICrossService>();
            mediaService = GetInstance<IMediaService>();
            socialService = GetInstance<ISocialService>();
        }

        /// <summary>
        /// Gets or sets the issue identifier.
        /// </summary>
        /// <value>
        /// The issue identifier.
        /// </value>
        public string Id { get; set; }
        
        /// <summary>
        /// Gets or sets the event identifier.
        /// </summary>
        /// <value>
        /// The event identifier.
        /// </value>
        public string EventId { get; set; }
        
        /// <summary>
        /// Gets or sets the parent issue identifier.
        /// </summary>
        /// <value>
        /// The parent issue identifier.
        /// </value>
        public string ParentIssueId { get; set; }

        /// <summary>
        /// Gets or sets the color of the font.
        /// </summary>
        /// <value>
        /// The color of the font.
        /// </value>
        public string FontColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the event font.
        /// </summary>
        /// <value>
        /// The color of the event font.
        /// </value>
        public string EventFontColor { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        /// <value>
        /// The image URL.
        /// </value>
        public string ImageUrl { get; set; }
        
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        /// <value>
        /// The author.
        /// </value>
        public string Author { get; set; }
        
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }
        
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }
        
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public string Content
        {
            // Content raises change notification through Set, unlike most plain properties here,
            // so bindings refresh when it is assigned after creation.
            get { return content; }
            set { Set(ref content, value); }
        }

        /// <summary>
        /// Gets or sets the podcast URL.
        /// </summary>
        /// <value>
        /// The podcast URL.
        /// </value>
        public string PodcastUrl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is playing.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is playing; otherwise, <c>false</c>.
        /// </value>
        public bool IsPlaying
        {
            // At most one of IsPlaying and IsPaused is true when set through ChangeStatePodcast;
            // both false means stopped.
            get { return isPlaying; }
            set { Set(ref isPlaying, value); }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether this instance is paused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is paused; otherwise, <c>false</c>.
        /// </value>
        public bool IsPaused
        {
            get { return isPaused; }
            set { Set(ref isPaused, value); }
        }

        /// <summary>
        /// Gets or sets the video URL.
        /// </summary>
        /// <value>
        /// The video URL.
        /// </value>
        public string VideoUrl { get; set; }
        
        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        public int? Order { get; set; }



        /// <summary>
        /// Gets or sets the excerpt.
        /// </summary>
        /// <value>
        /// The excerpt.
        /// </value>
        public string Excerpt { get; set; }
                
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public TypeViewModel Type { get; set; }

        /// <summary>
        /// Gets the children issues.
        /// </summary>
        /// <value>
        /// The children issues.
        /// </value>
        public ObservableCollection<IssueViewModel> ChildrenIssues { get; set; }
        
        /// <summary>
        /// Gets the view details command.
        /// </summary>
        /// <value>
        /// The view details command.
        /// </value>
        public ICommand ViewDetailsCommand
        {
            get
            {
                // A new command object is returned on every read, so a binding that reads the
                // property twice gets two different instances.
                return new RelayCommand<string>(ViewDetails);
            }
        }

        /// <summary>
        /// The argument "Main" also clears the selected menu item; any other value, including null,
        /// keeps it. SelectedIssue is set in both cases.
        /// </summary>
        private void ViewDetails(string view)
        {
            var mainViewModel = GetInstance<MainViewModel>();
            if (view == "Main")
            {
                mainViewModel.SelectedMenuItem = null;
                mainViewModel.SelectedIssue = this;
            }
            mainViewModel.SelectedIssue = this;
            // An article with at least one child opens the children list and records itself as the
            // parent. A null or empty ChildrenIssues opens the detail page instead.
            if (ChildrenIssues != null && ChildrenIssues.Count > 0)
            {
                mainViewModel.SelectedParentIssue = this;
                mainViewModel.ChildrenIssues = ChildrenIssues;
                // Navigate is not awaited here, so this method returns before navigation
                // completes.
                navigationService.Navigate("IssueChildrenPage");
            }
            else
            {
                navigationService.Navigate("IssueDetailPage");
            }
        }

        /// <summary>
        /// Gets the load source command.
        /// </summary>
        /// <value>
        /// The load source command.
        /// </value>
        public ICommand LoadSourceCommand
        {
            get
            {
                return new RelayCommand(LoadSource);
            }
        }

        /// <summary>
        /// Source may be null; this passes it to OpenLink unchanged.
        /// </summary>
        private void LoadSource()
        {
            crossService.OpenLink(Source);
        }

        /// <summary>
        /// Gets the open video URL command.
        /// </summary>
        /// <value>
        /// The open video URL command.
        /// </value>
        public ICommand OpenVideoUrlCommand
        {
            get
            {
                return new RelayCommand(OpenVideoUrl);
            }
        }

        private void OpenVideoUrl()
        {
            crossService.OpenLink(VideoUrl);
        }

        /// <summary>
        /// Gets the play podcast command.
        /// </summary>
        /// <value>
        /// The play podcast command.
        /// </value>
        public ICommand PlayPodcastCommand
        {
            get
            {
                return new RelayCommand(PlayPodcast);
            }
        }

        /// <summary>
        /// The flags are set before Play is called, so the view shows playing even if playback then
        /// fails.
        /// </summary>
        private void PlayPodcast()
        {
            ChangeStatePodcast("Play");
            mediaService.Play(PodcastUrl);
        }

        /// <summary>
        /// Gets the share command.
        /// </summary>
        /// <value>
        /// The share command.
        /// </value>
        public ICommand ShareCommand
        {
            get
            {
                return new RelayCommand(Share);
            }
        }

        /// <summary>
        /// The title comes from the main view model's selected article, not from this instance,
        /// while the URL comes from this instance. The two can differ if a share is started from an
        /// item that is not selected.
        /// </summary>
        private void Share()
        {
            var mainViewModel = GetInstance<MainViewModel>();
            string message = String.Format("{0} {1} {2}", mainViewModel.SelectedIssue.Title, GetUrl(), mainViewModel.ApplicationInfo.Hashtag);
            socialService.ShareMessage(message);
        }

        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <returns></returns>
        public string GetUrl()
        {
            if (Source == null)
            {
                if (VideoUrl == null)
                {
                    return PodcastUrl;
                }
                return VideoUrl;
            }
            return Source;
        }

        /// <summary>
        /// Gets the stop podcast command.
        /// </summary>
        /// <value>
        /// The stop podcast command.
        /// </value>
        public ICommand StopPodcastCommand
        {
            get
            {
                return new RelayCommand(StopPodcast);
            }
        }

        /// <summary>
        /// Stops the podcast.
        /// </summary>
        public void StopPodcast()
        {
            ChangeStatePodcast("Stop");
            mediaService.Stop();
        }

        /// <summary>
        /// Gets the pause podcast command.
        /// </summary>
        /// <value>
        /// The pause podcast command.
        /// </value>
        public ICommand PausePodcastCommand
        {
            get
            {
                return new RelayCommand(PausePodcast);
            }
        }

        public bool ShowListDecorator { get; internal set; }

        /// <summary>
        /// Gets the thumbnail image URL.
        /// </summary>
        /// <value>
        /// The thumbnail image URL.
        /// </value>
        public string ThumbnailImageUrl { get; internal set; }

        private void PausePodcast()
        {
            ChangeStatePodcast("Pause");
            mediaService.Pause();
        }

        /// <summary>
        /// Changes the state podcast.
        /// </summary>
        /// <param name="state">The state.</param>
        public void ChangeStatePodcast(string state)
        {
            IsPlaying = false;
            IsPaused = false;
            switch (state)
            {
                case "Play":
                    IsPlaying = true;
                    break;
                case "Pause":
                    IsPaused = true;
                    break;
            }
        }
    }
}
