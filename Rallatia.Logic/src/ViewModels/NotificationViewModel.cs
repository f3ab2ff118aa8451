/*
 * Represents one notification or announcement item and the actions on it. Add and remove reminder
 * create or delete a device calendar entry, keep a matching Reminder record in local data, and
 * copy the IsScheduled state to top elements with the same title in MainViewModel's Notifications
 * sections. Select, Close and DontShow drive MainViewModel's selected-notification and
 * announcement-display flags. DontShow also persists this id, and OpenLink opens Url through the
 * platform service.
 */
namespace Rallatia.Logic.ViewModels
{
    using Contracts;
    using Rallatia.Logic.Enumerations;
    using Rallatia.Logic.Models;
    using Helpers;
    using Infrastructure.Common;
    using Infrastructure.Common.Contracts;
    using System;
    using System.Linq;
    using System.Windows.Input;

    public class NotificationViewModel : BindableBase
    {
        private ICalendarService calendarService;
        private IDialogService dialogService;
        private ICrossService crossService;
        private ILocalDataService localDataService;
        private ILocalizedSettingsService settingsService;
        private IFileService fileService;
        private IStorageSettingsService storageSettingsService;

        public NotificationViewModel()
        {
            this.calendarService = GetInstance<ICalendarService>();
            this.dialogService = GetInstance<IDialogService>();
            this.crossService = GetInstance<ICrossService>();
            this.localDataService = GetInstance<ILocalDataService>();
            this.settingsService = GetInstance<ILocalizedSettingsService>();
            this.fileService = GetInstance<IFileService>();
            this.storageSettingsService = GetInstance<IStorageSettingsService>();
        }

        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string Tags { get; set; }
        public string Url { get; set; }
        public DateTime DateTime { get; set; }
        public string ResourceId { get; set; }
        public string NotificationTypeId { get; set; }
        public string ResourceTypeId { get; set; }
        public string EventId { get; set; }
        public string Color { get; set; }
        public string FontColor { get; set; }
        public string EventFontColor { get; set; }
        public string CalendarIconUrl { get; set; }
        public string RemoveCalendarIconUrl { get; set; }
        public bool IsReminder { get; set; }

        private bool openInStart;
        public bool OpenInStart
        {
            get { return this.openInStart; }
            set { this.Set(ref this.openInStart, value); }
        }

        private bool isScheduled;
        public bool IsScheduled
        {
            get { return this.isScheduled; }
            set { this.Set(ref this.isScheduled, value); }
        }

        public ICommand AddReminderCommand
        {
            get { return new RelayCommand(AddReminder); }
        }

        /// <summary>
        /// The local record, the IsScheduled change and the confirmation dialog all happen inside
        /// the callback, after the calendar service returns the new event id. The Reminder record
        /// links that calendar id (ReminderId) to this notification's Id (SourceId), which is how
        /// RemoveReminder finds it later.
        /// </summary>
        private void AddReminder()
        {
            this.calendarService.AddReminder(ViewModelHelper.GetReminder(this), async (eventId) => {
                await this.localDataService.AddReminder(new Reminder
                {
                    Date = this.DateTime,
                    ReminderId = eventId,
                    SourceId = this.Id,
                    Type = ReminderType.Notification
                });
                
                this.IsScheduled = true;

                ChangeStateTopNotification(this.IsScheduled);

                await this.dialogService.ShowMessage(
                            this.settingsService.GetSetting("ReminderCreatedDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
            });
        }

        public ICommand RemoveReminderCommand
        {
            get { return new RelayCommand(RemoveReminder); }
        }

        /// <summary>
        /// The method looks up the first Notification reminder whose SourceId equals this Id. If
        /// none exists it does nothing and shows no message. The try covers the lookup and the
        /// RemoveReminder call; the callback's work runs later and outside it.
        /// </summary>
        private async void RemoveReminder()
        {
            try
            {
                var reminders = await this.localDataService.GetReminders(ReminderType.Notification);
                var reminder = reminders.Where(r => r.SourceId == this.Id).FirstOrDefault();
                if (reminder != null)
                {
                    this.calendarService.RemoveReminder(reminder.ReminderId, async () =>
                    {
                        // The local record is deleted by notification Id and type, not by the
                        // calendar ReminderId used just above.
                        await this.localDataService.DeleteReminder(this.Id, ReminderType.Notification);
                        
                        this.IsScheduled = false;

                        await this.dialogService.ShowMessage(
                            this.settingsService.GetSetting("ReminderDeletedDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));

                        ChangeStateTopNotification(this.IsScheduled);
                    });
                }
            }
            catch (Exception ex)
            {
                GetInstance<MainViewModel>().TrackException(
                        $"RemoveReminder: {ex.Message}",
                        false);
                // The failure dialog is not awaited, so the method returns without waiting for it
                // to close.
                this.dialogService.ShowMessage(
                        this.settingsService.GetSetting("NotDeletedReminderDialogMessage"),
                        this.settingsService.GetSetting("ApplicationName"),
                        this.settingsService.GetSetting("OkDialogButton"));
            }
        }

        /// <summary>
        /// Top elements are matched by Title, not Id. Every Notifications section's top element
        /// with the same title gets the flag, so two notifications titled "Welcome" would both be
        /// marked as scheduled.
        /// </summary>
        private void ChangeStateTopNotification(bool scheduled) 
        {
            var main = GetInstance<MainViewModel>();
            foreach (var section in main.SectionsItems
                                            .Where(x => x.Type == MenuItemTypes.Notifications))
            {
                foreach (var topElement in section.TopElements)
                {
                    if (topElement.Title == this.Title)
                    {
                        topElement.IsScheduled = scheduled;
                    }
                }
            }
        }

        public ICommand SelectCommand
        {
            get { return new RelayCommand(Select); }
        }

        /// <summary>
        /// This is public, unlike the other actions, so it can also be called directly. It sets
        /// both the selected item and the flag that shows it.
        /// </summary>
        public void Select()
        {
            var main = GetInstance<MainViewModel>();
            main.SelectedNotification = this;
            main.IsSelectedNotification = true;
        }

        public ICommand CloseCommand
        {
            get { return new RelayCommand(Close); }
        }

        /// <summary>
        /// Closing hides the selected notification and marks the announcement as displayed. It also
        /// clears OpenInStart on this instance, so a binding to it no longer requests an automatic
        /// open.
        /// </summary>
        private void Close()
        {
            // Close
            var main = GetInstance<MainViewModel>();
            main.IsSelectedNotification = false;
            this.OpenInStart = false;
            main.IsDisplayedAnnouncement = true;
            main.SelectedNotification = null;
        }

        public ICommand OpenLinkCommand
        {
            get { return new RelayCommand(OpenLink); }
        }

        private void OpenLink()
        {
            // Only the exact empty string is skipped; any other value, including null, is passed
            // on.
            if (Url != "")
            {
                this.crossService.OpenLink(Url);
            }
        }

        public ICommand DontShowCommand
        {
            get { return new RelayCommand(DontShow); }
        }

        private void DontShow()
        {
            // A single value is stored under the "AnnouncementId" key, so dismissing another
            // announcement overwrites the previous id. Close then runs the same teardown as the
            // close button.
            this.storageSettingsService.AddOrUpdateValue("AnnouncementId", this.Id);
            Close();
        }
    }
}
