/*
 * One publication as the API returns it, listed by the issues pages and the home sections. The
 * detail page offers podcast, source and video only for non-empty fields.
 */
namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Publication; a child publication names its parent in ParentPublicationId.
    /// </summary>
    public class Issue : ModelBase
    {
        public string EventId { get; set; }

        public string ParentPublicationId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Excerpt { get; set; }

        public string Content { get; set; }

        public string Author { get; set; }

        public string Source { get; set; }

        public string ImageUrl { get; set; }

        public string ThumbnailImageUrl { get; set; }

        public string PodcastUrl { get; set; }

        public string VideoUrl { get; set; }

        public int? Order { get; set; }

        public string Color { get; set; }

        public string FontColor { get; set; }

        /// <summary>
        /// With no using of System in this file, Type is this namespace's Type model, not
        /// System.Type.
        /// </summary>
        public Type Type { get; set; }
    }
}
