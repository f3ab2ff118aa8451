/*
 * Declares app store actions: asking to rate this app and showing an app's details by id.
 */
namespace Infrastructure.Common.Contracts
{
    public interface IStoreService
    {
        void RateThisApp();

        void ShowDetailApp(string id);
    }
}
