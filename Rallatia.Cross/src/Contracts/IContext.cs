namespace Rallatia.Cross.Contracts
{
    /// <summary>
    /// The platform host of the shared app (the Android activity): its progress dialog, its push
    /// registration and a fresh start of the app.
    /// </summary>
    public interface IContext
    {
        void ShowProgressDialog(string message);

        void HideProgressDialog();

        void RegisterToNotifications();

        void UnregisterNotifications();

        void Start();
    }
}
