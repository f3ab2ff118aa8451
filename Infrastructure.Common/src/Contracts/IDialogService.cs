/*
 * Declares asynchronous dialogs: a plain message, an exception display, and a confirmation whose
 * task result is a bool for the chosen button.
 */
using System;
using System.Threading.Tasks;

namespace Infrastructure.Common.Contracts
{
    public interface IDialogService
    {
        Task ShowMessage(string message, string title, string textOk);

        Task ShowException(Exception error, string title, string textOk);

        Task<bool> ShowConfirm(string message, string title, string textOk, string textCancel);
    }
}
