/*
 * Declares calendar reminder operations: adding a Reminder with an optional string callback, and
 * removing one by event id with an optional callback.
 */
using System;
using Infrastructure.Common.Model;

namespace Infrastructure.Common.Contracts
{
    public interface ICalendarService
    {
        void AddReminder(Reminder reminder, Action<string> action = null);

        void RemoveReminder(string eventId, Action action = null);
    }
}
