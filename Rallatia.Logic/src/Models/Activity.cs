/*
 * Activity data as the API returns it. Category is filled in after loading, by
 * GetActivitiesWithCategories, before view models are built from it.
 */
using System;

namespace Rallatia.Logic.Models
{
    /// <summary>
    /// One schedule entry; EndDate is DateTime.MinValue when the activity has no end.
    /// </summary>
    public class Activity : ModelBase
    {
        public string CalendarVersionId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public DateTime Date { get; set; }

        public DateTime EndDate { get; set; }

        public string CategoryId { get; set; }

        public Category Category { get; set; }

        public string Keywords { get; set; }

        public string Location { get; set; }

        public string Responsible { get; set; }

        public string Email { get; set; }

        public string ImageUrl { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// Coordinates stay text. An activity with either one empty gets no map pin, and the map
        /// page parses the rest with the invariant culture.
        /// </summary>
        public string Latitude { get; set; }

        public string Longitude { get; set; }
    }
}
