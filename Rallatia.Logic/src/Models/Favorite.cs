using System;
using SQLite.Net.Attributes;

namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Favourite activity stored on the device; it copies the activity's fields so it can be
    /// shown without the downloaded schedule. ReminderId is the calendar event of its reminder.
    /// </summary>
    public class Favorite
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string ActivityId { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string CategoryId { get; set; }

        public string CategoryName { get; set; }

        public string CategoryColor { get; set; }

        public string CategoryFontColor { get; set; }

        public string Keywords { get; set; }

        public string Location { get; set; }

        public string Responsible { get; set; }

        public string Email { get; set; }

        public string ImageUrl { get; set; }

        public string Url { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string ReminderId { get; set; }
    }
}
