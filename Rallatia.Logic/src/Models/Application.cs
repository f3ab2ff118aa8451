/*
 * Carries one application's settings, branding and contact data as read from the APIs. LoadEvent
 * reads the admin record first, then the event record by the id the admin record gives, and
 * ViewModelHelper.GetEvent merges both, with the API info, into the ApplicationViewModel the pages
 * bind to. Most properties are plain text, including the colors and coordinates.
 */
using System;

namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Application (event) record. The admin record carries the project, hub, mode and paid/demo
    /// flags; the event record carries everything else.
    /// </summary>
    public class Application : ModelBase
    {
        public string ApplicationApiId { get; set; }

        public string ProjectId { get; set; }

        public string ProjectNumber { get; set; }

        public string HubName { get; set; }

        public string HubConnectionString { get; set; }

        /// <summary>
        /// Passed with the version id whenever the schedule, the map or a home activities section
        /// reads the activities.
        /// </summary>
        public bool HasCriticalSchedule { get; set; }

        public bool AllowChangeDesign { get; set; }

        public string UserMode { get; set; }

        public bool ShowResponsible { get; set; }

        public bool IsDemo { get; set; }

        public bool IsPaid { get; set; }

        public HomeStyle HomeStyle { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime UpdatedAt { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Organizer { get; set; }

        public string Url { get; set; }

        public string Sponsors { get; set; }

        public int? DaysToShow { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public double MapZoom { get; set; }

        public int? UsersLimit { get; set; }

        public int? CallsLimit { get; set; }

        /// <summary>
        /// Colors are kept as the text the API sends.
        /// </summary>
        public string BackgroundColor { get; set; }

        public string FontColor { get; set; }

        public string SecondaryFontColor { get; set; }

        public string HeaderColor { get; set; }

        public string HeaderFontColor { get; set; }

        public string AlternateBackgroundColor { get; set; }

        public string AlternateFontColor { get; set; }

        public string AlternateSecondaryFontColor { get; set; }

        /// <summary>
        /// These icon and image addresses, and the author, footer and header images below, are the
        /// ones LoadEvent downloads into the Images folder before the event is published to the
        /// pages.
        /// </summary>
        public string UnfavoriteIconUrl { get; set; }

        public string FavoriteIconUrl { get; set; }

        public string MapIconUrl { get; set; }

        public string EmailIconUrl { get; set; }

        public string ShareIconUrl { get; set; }

        public string SponsorsIconUrl { get; set; }

        public string CalendarIconUrl { get; set; }

        public string RemoveCalendarIconUrl { get; set; }

        public string PhoneIconUrl { get; set; }

        public string SpeakerIconUrl { get; set; }

        public string LinkIconUrl { get; set; }

        public string FacebookIconUrl { get; set; }

        public string InstagramIconUrl { get; set; }

        public string TwitterIconUrl { get; set; }

        public string AuthorImageUrl { get; set; }

        public string AuthorAlternateImageUrl { get; set; }

        public string FooterImageUrl { get; set; }

        public string HeaderImageUrl { get; set; }

        public string Hashtag { get; set; }

        public string Responsible { get; set; }

        public string Phone { get; set; }

        public string Address { get; set; }

        public string Email { get; set; }

        public string TwitterUrl { get; set; }

        public string FacebookUrl { get; set; }

        public string InstagramUrl { get; set; }

        public string About { get; set; }

        public string Policies { get; set; }

        /// <summary>
        /// FeedRSS is the feed RssCommand opens as a menu entry named "Blog"; when that feed comes
        /// back with no posts, a dialog says so instead of opening the page.
        /// </summary>
        public bool ShowRSSAtHome { get; set; }

        public string FeedRSS { get; set; }

        /// <summary>
        /// When StreamingEmbedded is non-empty the stream opens in the home page's pop-up; only
        /// otherwise is StreamingUrl opened as an outside link.
        /// </summary>
        public bool ShowStreamingAtHome { get; set; }

        public string StreamingUrl { get; set; }

        public string StreamingEmbedded { get; set; }
    }
}
