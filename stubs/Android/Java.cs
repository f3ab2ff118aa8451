// Stand-in for Mono.Android's Java.Util.Calendar and Java.Util.TimeZone: a lenient calendar whose
// fields start at the current time in its zone.
using System;

namespace Java.Util
{
    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        DayOfMonth = 5,
        HourOfDay = 11,
        Minute = 12,
        Second = 13,
        Millisecond = 14
    }

    public class TimeZone
    {
        private TimeZone(TimeZoneInfo info)
        {
            this.Info = info;
        }

        internal TimeZoneInfo Info { get; }

        /// <summary>
        /// An unknown id gives GMT, as in Java.
        /// </summary>
        public static TimeZone GetTimeZone(string id)
        {
            return new TimeZone(TimeZoneInfo.TryFindSystemTimeZoneById(id, out TimeZoneInfo info) ? info : TimeZoneInfo.Utc);
        }
    }

    public class Calendar
    {
        private readonly TimeZone zone;
        private int year, month, day, hour, minute, second, millisecond;

        private Calendar(TimeZone zone)
        {
            this.zone = zone;
            DateTime now = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, zone.Info);
            (this.year, this.month, this.day) = (now.Year, now.Month - 1, now.Day);
            (this.hour, this.minute, this.second, this.millisecond) = (now.Hour, now.Minute, now.Second, now.Millisecond);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC; fields out of range roll over into the next larger field.
        /// </summary>
        public long TimeInMillis
        {
            get
            {
                DateTime local = new DateTime(this.year, 1, 1).AddMonths(this.month).AddDays(this.day - 1).AddHours(this.hour)
                    .AddMinutes(this.minute).AddSeconds(this.second).AddMilliseconds(this.millisecond);
                return new DateTimeOffset(TimeZoneInfo.ConvertTimeToUtc(local, this.zone.Info)).ToUnixTimeMilliseconds();
            }
        }

        public static Calendar GetInstance(TimeZone zone)
        {
            return new Calendar(zone);
        }

        /// <summary>
        /// Month runs from 0 (January) to 11 (December).
        /// </summary>
        public void Set(CalendarField field, int value)
        {
            switch (field)
            {
                case CalendarField.Year: this.year = value; break;
                case CalendarField.Month: this.month = value; break;
                case CalendarField.DayOfMonth: this.day = value; break;
                case CalendarField.HourOfDay: this.hour = value; break;
                case CalendarField.Minute: this.minute = value; break;
                case CalendarField.Second: this.second = value; break;
                case CalendarField.Millisecond: this.millisecond = value; break;
            }
        }
    }
}
