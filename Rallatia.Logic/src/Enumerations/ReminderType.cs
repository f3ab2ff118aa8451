/*
 * Says whether a reminder belongs to an activity or a notification.
 */
namespace Rallatia.Logic.Enumerations
{
    public enum ReminderType
    {
        Activity,
        Notification
    }
}
