/*
 * Declares platform-specific actions: exposing a Platform string, dialing a phone number, opening
 * a link, and setting the header color for a named view.
 */
namespace Infrastructure.Common.Contracts
{
    public interface ICrossService
    {
        string Platform { get; }

        void OpenDialPhone(string phoneNumber);

        void OpenLink(string url);

        void SetHeaderColor(string viewName);
    }
}
