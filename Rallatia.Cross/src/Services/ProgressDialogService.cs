/*
 * Shows a busy state either as a native progress dialog through App.Context or by setting IsBusy
 * on the Main view model taken from the "Locator" application resource.
 */
namespace Rallatia.Cross.Services
{
    using Infrastructure.Common.Contracts;

    public class ProgressDialogService : IProgressDialogService
    {
        public void Show(bool showLoader = true, string message = "")
        {
            if (showLoader)
            {
                App.Context.ShowProgressDialog(message);
            }
            else
            {
                var locator = (Infrastructure.Shared.ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"];
                locator.Main.IsBusy = true;
            }
        }

        public void Hide()
        {
            var locator = (Infrastructure.Shared.ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"];
            // Both indicators are reset, so one Hide call ends whichever mode Show used.
            locator.Main.IsBusy = false; App.Context.HideProgressDialog();
        }
    }
}
