// Stand-in for Mono.Android's Android.Provider.CalendarContract: the calendar provider's events table.
namespace Android.Provider
{
    public static class CalendarContract
    {
        public static class Events
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.calendar/events");
        }
    }
}
