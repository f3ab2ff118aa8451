/*
 * Plain data for a calendar reminder passed to ICalendarService.AddReminder: id, title,
 * description, location, start and end times, and a MinutesToReminder count.
 */
using System;
namespace Infrastructure.Common.Model
{
	public class Reminder
	{
        public int Id { get; set; }

		public string Title { get; set; }

        public string Description { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Location { get; set; }

        public int MinutesToReminder { get; set; }
	}
}
