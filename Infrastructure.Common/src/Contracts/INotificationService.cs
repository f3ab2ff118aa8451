/*
 * Declares registering and unregistering for notifications, with no arguments or results.
 */
namespace Infrastructure.Common.Contracts
{
    public interface INotificationService
    {
        void RegisterNotifications();

        void UnregisterNotifications();
    }
}
