/*
 * Declares showing a progress dialog, by default with the loader visible and an empty message, and
 * hiding it again.
 */
namespace Infrastructure.Common.Contracts
{
    public interface IProgressDialogService
    {
        void Show(bool showLoader = true, string message = "");

        void Hide();
    }
}
