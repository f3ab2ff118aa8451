/*
 * After the XAML is loaded, the page reads its IssueViewModel from the BindingContext and decides
 * podcast, source and video visibility once, from empty or filled fields. The BindingContext must
 * already be set by then, or the cast and reads fail.
 */
using Rallatia.Logic.ViewModels;
using Xamarin.Forms;

namespace Rallatia.Cross.Pages
{
    public partial class IssueDetailPage : ContentPage
    {
        public IssueDetailPage()
        {
            this.InitializeComponent();

            // Only the media the issue has are offered.
            var issue = (IssueViewModel)this.BindingContext;
            this.podcast.IsVisible = !string.IsNullOrEmpty(issue.PodcastUrl);
            this.source.IsVisible = !string.IsNullOrEmpty(issue.Source);
            this.video.IsVisible = !string.IsNullOrEmpty(issue.VideoUrl);
        }
    }
}
