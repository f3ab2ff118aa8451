using System;
using Rallatia.Logic.Enumerations;
using SQLite.Net.Attributes;

namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Calendar reminder stored on the device: ReminderId is the calendar event, SourceId the
    /// record it was made for and Type what kind of record that is.
    /// </summary>
    public class Reminder
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string ReminderId { get; set; }

        public string SourceId { get; set; }

        public ReminderType Type { get; set; }

        public DateTime Date { get; set; }
    }
}
