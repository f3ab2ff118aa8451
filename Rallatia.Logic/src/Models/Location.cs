/*
 * A place as the API returns it, listed by the locations page and drawn on the locations map.
 */
namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Place of the event, with its coordinates.
    /// </summary>
    public class Location : ModelBase
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Address { get; set; }

        public string Email { get; set; }

        public string Url { get; set; }

        public string PhoneNumber { get; set; }

        public string SecondPhoneNumber { get; set; }

        public string ImageUrl { get; set; }

        public string ThumbnailImageUrl { get; set; }

        /// <summary>
        /// Coordinates are text; LoadLocationsMap keeps only locations with both non-empty, and the
        /// map page parses them with the invariant culture.
        /// </summary>
        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string TypeId { get; set; }

        /// <summary>
        /// Its Name becomes a filter option on the locations map; a location with no Type shows
        /// only under the show-all option.
        /// </summary>
        public Type Type { get; set; }
    }
}
