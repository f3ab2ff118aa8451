/*
 * Writes reminders into the device calendar through the Android calendar content provider and
 * deletes them again by event id. AddReminder converts the reminder's start and end to UTC and
 * turns them into epoch milliseconds with GetDateTimeMS. It then inserts an event row and hands
 * the new row's id to the optional callback as a string. RemoveReminder expects that same string
 * back.
 */
using System;
using Android.Content;
using Android.Net;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Infrastructure.Common.Model;
using Android.Provider;

namespace Rallatia.Cross.Services
{
    public class CalendarService : BindableBase, ICalendarService
    {
        private IDialogService dialogService;
        public CalendarService()
        {
            this.dialogService = GetInstance<IDialogService>();
        }
        public void AddReminder(Reminder reminder, Action<string> action = null)
        {
            DateTime dateStart = reminder.StartDate.ToUniversalTime();
            DateTime dateEnd;
            // An EndDate of DateTime.MinValue counts as unset, and the event then lasts one hour:
            // a start of 09:30 local gives an end of 10:30 local, both then converted to UTC.
            if (reminder.EndDate != DateTime.MinValue)
                    dateEnd = reminder.EndDate.ToUniversalTime();
            else dateEnd = reminder.StartDate.AddHours(1).ToUniversalTime();

            // Only year, month, day, hour and minute are carried into the millisecond values;
            // seconds and milliseconds are zero.
            long startMillis = GetDateTimeMS(dateStart);
            long endMillis = GetDateTimeMS(dateEnd);

            ContentValues eventValues = new ContentValues();

            eventValues.Put("calendar_id", 1);
            eventValues.Put("title", reminder.Title);
            eventValues.Put("description", reminder.Description);
            eventValues.Put("eventLocation", string.IsNullOrEmpty(reminder.Location) ? string.Empty : reminder.Location);
            eventValues.Put("dtstart", startMillis);
            eventValues.Put("dtend", endMillis);
            // dtstart and dtend are UTC epoch values, so the event zone is fixed to UTC to match
            // them.
            eventValues.Put("eventTimezone", "UTC");
            var eventUri = global::Android.App.Application.Context.ContentResolver.Insert(CalendarContract.Events.ContentUri, eventValues);
            // The provider returns a URI ending in the new row's id; that last segment is parsed
            // so the callback receives a plain numeric string.
            var eventId = long.Parse(eventUri.LastPathSegment);

            if (action != null) action(eventId.ToString());
        }

        public void RemoveReminder(string eventId, Action action = null)
        {
            var contentResolver = Xamarin.Forms.Forms.Context.ContentResolver;
            // long.Parse throws on an id that is not numeric, before any delete is attempted.
            global::Android.Net.Uri eventUri = ContentUris.WithAppendedId(CalendarContract.Events.ContentUri, long.Parse(eventId));
            contentResolver.Delete(eventUri, null, null);
            if (action != null) action();
        }

        /// <summary>
        /// Returns the corresponding time in milliseconds in UTC format
        /// </summary>
        long GetDateTimeMS(DateTime date)
        {
            Java.Util.Calendar calendar = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.GetTimeZone("UTC"));
            calendar.Set(Java.Util.CalendarField.DayOfMonth, date.Day);
            calendar.Set(Java.Util.CalendarField.HourOfDay, date.Hour);
            calendar.Set(Java.Util.CalendarField.Minute, date.Minute);
            calendar.Set(Java.Util.CalendarField.Second, 0);
            calendar.Set(Java.Util.CalendarField.Millisecond, 0);
            // Java calendar months are zero-based, so March (3) is set as 2.
            calendar.Set(Java.Util.CalendarField.Month, date.Month - 1);
            calendar.Set(Java.Util.CalendarField.Year, date.Year);
            return calendar.TimeInMillis;
        }
    }
}
