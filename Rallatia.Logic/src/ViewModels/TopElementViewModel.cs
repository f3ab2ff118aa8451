using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Rallatia.Logic;
using Rallatia.Logic.Contracts;
using Rallatia.Logic.Enumerations;
using Rallatia.Logic.Helpers;
using Rallatia.Logic.Models;
using Rallatia.Logic.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Rallatia.Logic.ViewModels
{
    /// <summary>
    /// A highlighted home-screen item. MenuType decides which detail it opens, and the target is
    /// found by matching Title against the main view model's lists.
    /// </summary>
    public class TopElementViewModel : BindableBase
    {
        INavigationService navigationService;
        ICrossService crossService;
        IProgressDialogService progressDialogService;
        ICalendarService calendarService;
        ILocalDataService localDataService;
        IDialogService dialogService;
        ILocalizedSettingsService settingsService;

        private bool isScheduled;
        /// <summary>
        /// ContextMenuItem is stored before the services are resolved. It is later passed on when
        /// issues and activity data load.
        /// </summary>
        public TopElementViewModel(MenuItemViewModel contextMenuItem)
        {
            ContextMenuItem = contextMenuItem;
            navigationService = GetInstance<INavigationService>();
            crossService = GetInstance<ICrossService>();
            progressDialogService = GetInstance<IProgressDialogService>();
            calendarService = GetInstance<ICalendarService>();
            localDataService = GetInstance<ILocalDataService>();
            dialogService = GetInstance<IDialogService>();
            settingsService = GetInstance<ILocalizedSettingsService>();
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the event identifier.
        /// </summary>
        /// <value>
        /// The event identifier.
        /// </value>
        public string EventId { get; set; }

        /// <summary>
        /// Gets or sets the parent identifier.
        /// </summary>
        /// <value>
        /// The parent issue identifier.
        /// </value>
        public string ParentIssueId { get; set; }

        /// <summary>
        /// Gets or sets the color of the font.
        /// </summary>
        /// <value>
        /// The color of the font.
        /// </value>
        public string FontColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the event font.
        /// </summary>
        /// <value>
        /// The color of the event font.
        /// </value>
        public string EventFontColor { get; set; }

        /// <summary>
        /// Gets or sets the rating.
        /// </summary>
        /// <value>
        /// The rating.
        /// </value>
        public int Rating { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>
        /// The color of the border.
        /// </value>
        public string BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        /// <value>
        /// The image URL.
        /// </value>
        public string ImageUrl { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets the team.
        /// </summary>
        /// <value>
        /// The team.
        /// </value>
        public string Team { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the sub title.
        /// </summary>
        /// <value>
        /// The sub title.
        /// </value>
        public string SubTitle { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the sub description.
        /// </summary>
        /// <value>
        /// The sub description.
        /// </value>
        public string SubDescription { get; set; }

        /// <summary>
        /// Gets or sets the context menu item.
        /// </summary>
        /// <value>
        /// The context menu item.
        /// </value>
        public MenuItemViewModel ContextMenuItem { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is scheduled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is scheduled; otherwise, <c>false</c>.
        /// </value>
        public bool IsScheduled
        {
            get { return isScheduled; }
            set { Set(ref isScheduled, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is reminder.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is reminder; otherwise, <c>false</c>.
        /// </value>
        public bool IsReminder { get; set; }

        /// <summary>
        /// Gets or sets the calendar icon URL.
        /// </summary>
        /// <value>
        /// The calendar icon URL.
        /// </value>
        public string CalendarIconUrl { get; set; }
        
        /// <summary>
        /// Gets or sets the remove calendar icon URL.
        /// </summary>
        /// <value>
        /// The remove calendar icon URL.
        /// </value>
        public string RemoveCalendarIconUrl { get; set; }

        /// <summary>
        /// Gets or sets the type of the menu.
        /// </summary>
        /// <value>
        /// The type of the menu.
        /// </value>
        public MenuItemTypes MenuType { get; set; }
        
        /// <summary>
        /// Gets or sets the type section.
        /// </summary>
        /// <value>
        /// The type section.
        /// </value>
        public int TypeSection { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        public string Url { get; set; }
        /// <summary>
        /// Gets the view details command.
        /// </summary>
        /// <value>
        /// The view details command.
        /// </value>
        public ICommand ViewDetailsCommand
        {
            get
            {
                return new RelayCommand<string>(ViewDetails);
            }
        }

        /// <summary>
        /// This is async void, so an exception thrown after an await is not returned to the command
        /// caller. Lookups use FirstOrDefault by Title, so two entries with the same title always
        /// resolve to the first one.
        /// </summary>
        private async void ViewDetails(string view)
        {
            var main = GetInstance<MainViewModel>();
            switch (MenuType)
            {
                case MenuItemTypes.People:
                    // If no person has this Name, SelectedPerson becomes null and the page still
                    // opens.
                    main.SelectedPerson = main.TopPeople.Where(x => x.Name == Title).FirstOrDefault();
                    await navigationService.Navigate("PersonDetailPage");
                    break;
                case MenuItemTypes.Issues:
                    // The issues list is reloaded before the lookup, so the Title match runs
                    // against fresh data for ResourceTypeId.
                    await main.LoadIssues(ResourceTypeId, ContextMenuItem);
                    var issue = main.Issues.Where(x => x.Title == Title).FirstOrDefault();
                    // When no loaded issue has this Title, the no-issues dialog is shown.
                    if (issue != null)
                    {
                        main.SelectedMenuItem = null;
                        main.SelectedIssue = issue;
                        if (issue.ChildrenIssues != null && issue.ChildrenIssues.Count > 0)
                        {
                            main.SelectedParentIssue = issue;
                            main.ChildrenIssues = issue.ChildrenIssues;
                            await navigationService.Navigate("IssueChildrenPage");
                        }
                        else
                        {
                            main.SelectedIssue = issue;
                            await navigationService.Navigate("IssueDetailPage");
                        }
                    }
                    else
                    {
                        await dialogService.ShowMessage(settingsService.GetSetting("NoIssuesDialogMessage"), settingsService.GetSetting("ApplicationName"), settingsService.GetSetting("OkDialogButton"));
                    }
                    break;
                case MenuItemTypes.Schedule:
                case MenuItemTypes.LastestActivities:
                    // The dialog is shown before the loads and hidden only after navigation. If a
                    // step throws, Hide is never reached.
                    progressDialogService.Show(true, "");
                    var activity = main.TopActivities.Where(x => x.Name == Title).FirstOrDefault();
                    // activity is null when no top activity has this Title: nothing opens.
                    if (activity == null)
                    {
                        progressDialogService.Hide();
                        break;
                    }
                    // The lists are replaced with empty ones before loading, so the page never
                    // shows people or sponsors from a previous activity.
                    main.People = new ObservableCollection<PersonViewModel>();
                    main.SelectedPerson = new PersonViewModel();

                    await main.LoadPeopleActivity(activity.ActivityId, ContextMenuItem);
                    main.Sponsors = new ObservableCollection<SponsorViewModel>();
                    await main.LoadSponsorsActivity(activity.ActivityId, ContextMenuItem);
                    main.SelectedActivity = activity;
                    await navigationService.Navigate("ActivityDetailPage");
                    progressDialogService.Hide();
                    break;
                case MenuItemTypes.Notifications:
                    // No navigation happens here; setting the flag is what brings the notification
                    // up.
                    var notification = main.Notifications.Where(x => x.Title == Title).FirstOrDefault();
                    main.SelectedNotification = notification;
                    main.IsSelectedNotification = true;
                    break;
                case MenuItemTypes.Sponsors:
                    crossService.OpenLink(Url);
                    break;
                case MenuItemTypes.Items:
                    var topItem = main.TopItems.Where(x => x.Title == Title).FirstOrDefault();
                    main.SelectedItem = topItem;
                    await navigationService.Navigate("ItemDetailPage");
                    break;
            }
        }

        /// <summary>
        /// Gets the add reminder command.
        /// </summary>
        /// <value>
        /// The add reminder command.
        /// </value>
        public ICommand AddReminderCommand
        {
            get
            {
                return new RelayCommand(AddReminder);
            }
        }

        /// <summary>
        /// Gets the resource type identifier.
        /// </summary>
        /// <value>
        /// The resource type identifier.
        /// </value>
        public string ResourceTypeId { get; internal set; }



        private void AddReminder()
        {
            var mainViewModel = GetInstance<MainViewModel>();
            var notification = mainViewModel.Notifications?.Where(x => x.Title == Title).FirstOrDefault();
            // No reminder is added when no loaded notification has this Title.
            if (notification == null)
            {
                return;
            }
            // The local reminder is saved only inside the callback, after the calendar supplies
            // eventId, so the stored ReminderId matches the calendar entry.
            calendarService.AddReminder(ViewModelHelper.GetReminder(notification), async (eventId) =>
            {
                await localDataService.AddReminder(new Reminder { Date = notification.DateTime, ReminderId = eventId, SourceId = notification.Id, Type = ReminderType.Notification });
                // Both this item and the matching notification are marked as scheduled so that
                // both views agree.
                IsScheduled = true;
                notification.IsScheduled = true;
                await dialogService.ShowMessage(settingsService.GetSetting("ReminderCreatedDialogMessage"), settingsService.GetSetting("ApplicationName"), settingsService.GetSetting("OkDialogButton"));
            });
        }
    }
}
