/*
 * One catalogue item. LoadItems can download every ImageUrl into the images folder first, and
 * search and home sections list items too.
 */
namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Catalogue item; UrlCollection is a comma-separated list of image URLs.
    /// </summary>
    public class Item : ModelBase
    {
        public string TypeId { get; set; }

        /// <summary>
        /// This namespace's Type model, not System.Type.
        /// </summary>
        public Type Type { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Author { get; set; }

        public string Value { get; set; }

        public int Rating { get; set; }

        public string Url { get; set; }

        public string UrlCollection { get; set; }

        public string ImageUrl { get; set; }

        public string ThumbnailImageUrl { get; set; }

        public string Color { get; set; }

        public string FontColor { get; set; }

        public string BorderColor { get; set; }
    }
}
