/*
 * Backs the contact and support forms. SendCommand runs ValidationBase's Validate, which uses
 * ValidateSelf to fill ValidationErrors. If the form is valid, it shows a progress dialog,
 * converts the form with ViewModelHelper.GetMessage, stamps the current application id and posts
 * it through the API service. A success replaces MainViewModel.SelectedMessage with a fresh
 * instance and shows a confirmation dialog. A failed response is passed to MessageHelper for its
 * result dialog.
 */
namespace Rallatia.Logic.ViewModels
{
    using Contracts;
    using Helpers;
    using Infrastructure.Common;
    using Infrastructure.Common.Contracts;
    using Infrastructure.Common.Validation;
    using System;
    using System.Text.RegularExpressions;
    using System.Windows.Input;

    public class MessageViewModel : ValidationBase
    {
        private INavigationService navigationService;
        private IApiService apiService;
        private IDialogService dialogService;
        private IProgressDialogService progressDialogService;
        private ILocalizedSettingsService settingsService;

        public MessageViewModel()
        {
            this.navigationService = GetInstance<INavigationService>();
            this.apiService = GetInstance<IApiService>();
            this.dialogService = GetInstance<IDialogService>();
            this.progressDialogService = GetInstance<IProgressDialogService>();
            this.settingsService = GetInstance<ILocalizedSettingsService>();
        }

        public string Name { get; set; }
        
        public string Email { get; set; }

        public string Subject { get; set; }

        public string Notes { get; set; }
        
        public string Attachment { get; set; }

        public string EventId { get; set; }

        public ICommand SendCommand
        {
            get { return new RelayCommand(Send); }
        }

        /// <summary>
        /// When validation fails, nothing is sent and no dialog appears here; the user sees only
        /// the entries in ValidationErrors.
        /// </summary>
        private async void Send()
        {
            Validate();
            if (this.IsValid)
            {
                this.progressDialogService.Show(true);

                var main = GetInstance<MainViewModel>();
                var sentMessage = ViewModelHelper.GetMessage(this);
                // The application id comes from MainViewModel rather than from the form, so the
                // sending code relies on ApplicationInfo already being loaded.
                sentMessage.ApplicationId = main.ApplicationInfo.Id;

                var response = await this.apiService.SendMessage(sentMessage);

                // On success the bound form is cleared by swapping main.SelectedMessage for a new
                // instance; this instance keeps its values. The progress dialog is hidden after
                // either branch.
                if (response.HttpResponse.IsSuccessStatusCode)
                {
                    // Reset model
                    main.SelectedMessage = new MessageViewModel();

                    await this.dialogService.ShowMessage(
                            this.settingsService.GetSetting("MessageSubmittedDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
                }
                else
                {
                    await MessageHelper.ShowResultMessage(this.dialogService, this.settingsService, response);
                }

                this.progressDialogService.Hide();
            }
        }

        /// <summary>
        /// Name, Subject and Notes must each contain a non-whitespace character. Email is required
        /// first and then checked against the pattern, so each field gets at most one error
        /// message.
        /// </summary>
        protected override void ValidateSelf()
        {
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                ValidationErrors["Name"] = this.settingsService.GetSetting("NameValidation");
            }

            if (string.IsNullOrEmpty(this.Email))
            {
                ValidationErrors["Email"] = this.settingsService.GetSetting("EmailNullValidation");
            }
            else if (!Regex.IsMatch(this.Email, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$"))
            {
                // The pattern needs word characters, an @, and at least one dot-separated part
                // after the domain. For example, "a.b@x-y.com" matches, while "a@b" fails because
                // nothing follows a dot after the @. An all-space Email passes the empty check but
                // fails here.
                ValidationErrors["Email"] = this.settingsService.GetSetting("EmailFormatValidation");
            }

            if (string.IsNullOrWhiteSpace(this.Subject))
            {
                ValidationErrors["Subject"] = this.settingsService.GetSetting("SubjectValidation");
            }

            if (string.IsNullOrWhiteSpace(this.Notes))
            {
                ValidationErrors["Notes"] = this.settingsService.GetSetting("NotesValidation");
            }
        }
    }
}
