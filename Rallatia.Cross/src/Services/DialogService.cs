/*
 * Wraps App.Navigator's alert and action sheet dialogs as awaitable tasks behind the dialog
 * contract, so App.Navigator must be set before any call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Infrastructure.Common.Contracts;
using Xamarin.Forms;


namespace Rallatia.Cross.Services
{
    public class DialogService : IDialogService
    {
        #region IDialogService implementation

        public async Task ShowMessage(string message, string title, string textOk)
        {
            await App.Navigator.DisplayAlert(title, message, textOk);
        }

        public async Task ShowException(Exception error, string title, string textOk)
        {
            // Only the exception's Message is shown, without its type or stack trace.
            await App.Navigator.DisplayAlert(title, error.Message, textOk);
        }

        public async Task<bool> ShowConfirm(string message, string title, string textOk, string textCancel)
        {
            // Completes with true when the OK button is pressed and false on cancel.
            return await App.Navigator.DisplayAlert(title, message, textOk, textCancel);
        }


        public async Task<string> ShowList(string title, List<string> names)
        {
            // Completes with the chosen name, or with "Cancelar" when cancelled; no destructive
            // button is shown.
            return await App.Navigator.DisplayActionSheet(title, "Cancelar", null, names.ToArray());
        }


        #endregion
    }
}
