/*
 * Backs both the comment form and each displayed comment. As a form it loads the saved user on
 * construction, validates name, e-mail and subject, and posts the comment. As a list item it opens
 * a reply detail or the list of child comments. Sending saves the user to settings and builds the
 * request through ViewModelHelper from this instance and the main view model's SelectedComment;
 * after a reply, it reloads that comment's children before going back. SelectedComment is the
 * shared anchor: ViewDetail sets it, and Send and ViewComments read it.
 */
using Rallatia.Logic.Helpers;
using Rallatia.Logic.Models;
using Rallatia.Logic.Models.Responses;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Infrastructure.Common.Validation;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Rallatia.Logic.ViewModels
{
    public class CommentViewModel : ValidationBase
    {
        #region Services

        private INavigationService navigationService;

        private Contracts.IApiService apiService;

        private IDialogService dialogService;

        private IProgressDialogService progressDialogService;

        private ILocalizedSettingsService settingsService;

        private IStorageSettingsService storageSettingsService;

        private IPlatformService platformService;

        #endregion

        #region Constructors

        public CommentViewModel()
        {
            this.navigationService = GetInstance<INavigationService>();
            this.apiService = GetInstance<Contracts.IApiService>();
            this.dialogService = GetInstance<IDialogService>();
            this.progressDialogService = GetInstance<IProgressDialogService>();
            this.settingsService = GetInstance<ILocalizedSettingsService>();
            this.storageSettingsService = GetInstance<IStorageSettingsService>();
            this.platformService = GetInstance<IPlatformService>();

            // Runs in the constructor so the form starts with the stored user, or with a new one
            // carrying this device's id.
            LoadUser();
        }

        #endregion

        #region Properties

        public bool IsEventUser { get; set; }

        public string Id { get; set; }

        public DateTime Date { get; set; }

        public bool IsPublished { get; set; }

        public string Subject { get; set; }

        public string Content { get; set; }

        public string ParentCommentId { get; set; }

        public string TypeId { get; set; }

        public string EventFontColor { get; set; }

        public string EventBackgroundColor { get; set; }

        public string EventAlternateFontColor { get; set; }

        public string EventAlternateBackgroundColor { get; set; }

        public string EventId { get; set; }

        public string EventUserId { get; set; }

        private bool isRoot;
        /// <summary>
        /// True for a top-level comment. Send sets it from its command parameter.
        /// </summary>
        public bool IsRoot
        {
            get
            {
                return this.isRoot;
            }
            set
            {
                this.Set(ref this.isRoot, value);
            }
        }

        private UserViewModel user;
        public UserViewModel User
        {
            get
            {
                return this.user;
            }
            set
            {
                this.Set(ref this.user, value);
            }
        }

        private TypeViewModel type;
        public TypeViewModel Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.Set(ref this.type, value);
            }
        }

        #endregion

        #region Commands

        public ICommand SendCommand
        {
            get
            {
                return new RelayCommand<string>(this.Send);
            }
        }

        /// <summary>
        /// The parameter is text parsed with Convert.ToBoolean. "True" or "False" in any letter
        /// case parse, a null string gives false and so sends a reply, and any other text throws.
        /// Failing validation ends the method before the progress dialog appears.
        /// </summary>
        private async void Send(string isRoot)
        {

            this.Validate();
            if (this.IsValid)
            {

                this.progressDialogService.Show(true, "");

                var main = this.GetInstance<MainViewModel>();

                // The user is saved before the request, so the entered name and e-mail are kept
                // whatever the response.
                this.storageSettingsService.AddOrUpdateValue("User", this.user);

                this.IsRoot = Convert.ToBoolean(isRoot);
                this.EventId = main.ApplicationInfo.Id;

                var comment = ViewModelHelper.GetComment(this, main.SelectedComment, this.IsRoot);

                // Replies are sent as published and attached to the selected comment. Root
                // comments keep the IsPublished value the helper produced.
                if (!this.IsRoot)
                {
                    comment.IsPublished = true;
                    comment.ParentCommentId = main.SelectedComment.Id;
                }

                var response = await this.apiService.SendComment(comment);

                if (response.HttpResponse.IsSuccessStatusCode)
                {

                    if (IsRoot)
                        await this.dialogService.ShowMessage(this.settingsService.GetSetting("RootCommentSubmittedDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
                    else
                    {
                        await this.dialogService.ShowMessage(this.settingsService.GetSetting("CommentSubmittedDialogMessage"),
                                                this.settingsService.GetSetting("ApplicationName"),
                                                this.settingsService.GetSetting("OkDialogButton"));

                        // After a reply, the selected comment's children are fetched with the same
                        // arguments as in ViewComments and written into ChildrenComments before
                        // going back.
                        GetCommentsResponse commentResponse = await this.apiService.GetComments(main.ApplicationInfo.Id, main.SelectedComment.Id, 0);
                        if (commentResponse.Comments != null)
                        {
                            ViewModelHelper.SetComments(main.ChildrenComments, commentResponse.Comments, main.CommentTypes, main.ApplicationInfo);
                        }
                    }

                    await this.navigationService.GoBack();
                }
                else
                {
                    // On failure the result message is shown and no navigation happens. The
                    // progress dialog is hidden in both cases.
                    await MessageHelper.ShowResultMessage(dialogService, settingsService, response);
                }
                this.progressDialogService.Hide();
            }
        }

        public ICommand ViewDetailCommand
        {
            get
            {
                return new RelayCommand(this.ViewDetail);
            }
        }

        private void ViewDetail()
        {
            // Selecting this comment first makes it the parent for replies and the source that
            // ViewComments loads from.
            this.GetInstance<MainViewModel>().SelectedComment = this;
            navigationService.Navigate("ResponseDetailPage");
        }

        public ICommand ViewCommentsCommand
        {
            get
            {
                return new RelayCommand(this.ViewComments);
            }
        }

        /// <summary>
        /// Loads the children of main.SelectedComment, not necessarily of this instance, so it
        /// depends on the selection having been set. The dialog is hidden before navigating.
        /// </summary>
        private async void ViewComments()
        {
            this.progressDialogService.Show(true,"");

            var main = this.GetInstance<MainViewModel>();

            GetCommentsResponse commentResponse = await this.apiService.GetComments(main.ApplicationInfo.Id, main.SelectedComment.Id, 0);
            if (commentResponse.Comments != null)
            {
                ViewModelHelper.SetComments(main.ChildrenComments, commentResponse.Comments, main.CommentTypes, main.ApplicationInfo);
            }

            this.progressDialogService.Hide();
            await this.navigationService.Navigate("CommentsPage");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Covers three cases. With no stored key, a new user gets the device id. A stored null is
        /// handled the same way. A stored user is used as it is, keeping its own Device. The
        /// constructor ignores the return value because the field is already assigned.
        /// </summary>
        private UserViewModel LoadUser()
        {
            this.user = new UserViewModel();

            if (this.storageSettingsService.Contains("User"))
            {
                this.user = (UserViewModel)storageSettingsService.GetValue("User");
                if (this.user == null)
                {
                    this.user = new UserViewModel();
                    this.user.Device = this.platformService.Id;
                }
            }
            else
            {
                this.user.Device = this.platformService.Id;
            }

            return this.user;
        }

        /// <summary>
        /// Each check writes its own key, so all failing fields are reported together, with
        /// messages read from localized settings.
        /// </summary>
        protected override void ValidateSelf()
        {

            if (string.IsNullOrWhiteSpace(this.User.Name))
            {
                this.ValidationErrors["Name"] = this.settingsService.GetSetting("NameValidation");
            } 

            if (string.IsNullOrEmpty(this.User.Email))
            {
                this.ValidationErrors["Email"] = this.settingsService.GetSetting("EmailNullValidation");
            }
            else if (!Regex.IsMatch(this.User.Email, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$"))
            {
                this.ValidationErrors["Email"] = this.settingsService.GetSetting("EmailFormatValidation");
            }

            if (string.IsNullOrWhiteSpace(this.Subject))
            {
                this.ValidationErrors["Subject"] = this.settingsService.GetSetting("SubjectValidation");
            }
        }

        #endregion
    }
}
