/*
 * Holds the app's shared state and drives every section. LoadEvent must succeed first: it sets
 * ApplicationInfo and points the API service at the event's own API, and almost every later call
 * reads ApplicationInfo's Id or ApplicationVersionId. Each Load method reads from the API, hands
 * the answer to ViewModelHelper to fill one observable collection, and runs inside the progress
 * dialog. Pages bind to those collections and the Selected properties, and commands open the next
 * page through the navigation service. The filter pickers narrow lists from full copies kept in
 * private fields.
 */
using Rallatia.Logic.Contracts;
using Rallatia.Logic.Enumerations;
using Rallatia.Logic.Helpers;
using Rallatia.Logic.Models;
using Rallatia.Logic.Models.Responses;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Infrastructure.Common.Model;
using Infrastructure.Common.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Rallatia.Logic.ViewModels
{
    /// <summary>
    /// The one view model every page shares (registered as a single instance): it loads the event
    /// and its menu at start, fills each section's lists from the API and opens its page.
    /// </summary>
    public class MainViewModel : BindableBase
    {
        #region Services

        /// <summary>
        /// All services are resolved once, in the constructor, from the shared container.
        /// </summary>
        private IApiService apiService;

        private ILocalDataService localDataService;

        private INavigationService navigationService;

        private IDialogService dialogService;

        private IProgressDialogService progressDialogService;

        private ILocalizedSettingsService settingsService;

        private IStorageSettingsService storageSettingsService;

        private IFileService fileService;

        private IDownloadService downloadService;

        private ICrossService crossService;

        private IPlatformService platformService;

        private INotificationService notificationService;

        #endregion

        #region Attributes

        /// <summary>
        /// Folder under the personal path that holds the downloaded event, menu and item images.
        /// </summary>
        private const string ImagesFolder = "Images";

        private ApplicationViewModel applicationInfo;
        private ObservableCollection<MenuItemViewModel> menuItems;
        private MenuItemViewModel selectedMenuItem;
        private string statusMessage;
        private bool isBusy;
        private bool isHome;
        private ObservableCollection<DayViewModel> days;
        private ObservableCollection<DayViewModel> daysFavorites;
        private DayViewModel selectedDay;
        private DayViewModel selectedDayFavorite;
        private ActivityViewModel selectedActivity;
        private CategoryViewModel selectedCategory;
        private ObservableCollection<ActivityViewModel> lastestActivities;
        private ObservableCollection<ActivityViewModel> topActivities;
        private ObservableCollection<ActivityViewModel> mapActivities;
        private ObservableCollection<ActivityViewModel> foundActivities;
        private ObservableCollection<PersonViewModel> people;
        private ObservableCollection<PersonViewModel> topPeople;
        private ObservableCollection<PersonViewModel> filteredPeople;
        private ObservableCollection<GroupViewModel> peopleGroups;
        private ObservableCollection<GroupViewModel> peopleCategories;
        private GroupViewModel selectedGroup;
        private PersonViewModel selectedPerson;
        private ObservableCollection<SponsorViewModel> sponsors;
        private ObservableCollection<IssueViewModel> issues;
        private ObservableCollection<IssueViewModel> childrenIssues;
        private IssueViewModel selectedIssue;
        private IssueViewModel selectedParentIssue;
        private ObservableCollection<NotificationViewModel> notifications;
        private NotificationViewModel selectedNotification;
        private bool isSelectedNotification;
        /// <summary>
        /// While true, ShowAnnouncement reads nothing; nothing in this class sets it.
        /// </summary>
        private bool isDisplayedAnnouncement;
        private ObservableCollection<ItemTypeViewModel> itemTypes;
        private ObservableCollection<ItemViewModel> topItems;
        private ObservableCollection<ItemViewModel> foundItems;
        private ItemViewModel selectedItem;
        private ObservableCollection<FeedRssViewModel> feedsRss;
        private ObservableCollection<LocationViewModel> locations;
        private LocationViewModel selectedLocation;
        private MessageViewModel selectedMessage;
        private ObservableCollection<TypeViewModel> commentTypes;
        private ObservableCollection<CommentViewModel> comments;
        private ObservableCollection<CommentViewModel> childrenComments;
        private ObservableCollection<CommentViewModel> foundComments;
        private CommentViewModel selectedComment;
        private CommentViewModel newComment;
        private ObservableCollection<string> filterOptions;
        private string selectedFilterOption;
        private ObservableCollection<MenuItemViewModel> sectionsItems;
        /// <summary>
        /// Set true only when FillSections has gone through every home section.
        /// </summary>
        private bool filledSections;
        private bool isActiveStreaming;

        /// <summary>
        /// What the pickers narrow: the days of the page given to ActiveFilter with their unfiltered
        /// lists, and the whole lists behind MapActivities and the locations map.
        /// </summary>
        private ObservableCollection<DayViewModel> filterDays;
        /// <summary>
        /// Keyed by the day view model instance. Entries are only ever added: ActiveFilter records
        /// a day the first time it sees that instance, and keeps those first lists.
        /// </summary>
        private Dictionary<DayViewModel, ObservableCollection<ActivityViewModel>> unfilteredActivities = new Dictionary<DayViewModel, ObservableCollection<ActivityViewModel>>();
        private Dictionary<DayViewModel, ObservableCollection<CategoryViewModel>> unfilteredCategories = new Dictionary<DayViewModel, ObservableCollection<CategoryViewModel>>();
        /// <summary>
        /// Replaced on each LoadMap with the full pin list, so FilterMapActivities can always
        /// rebuild MapActivities from every located activity.
        /// </summary>
        private List<ActivityViewModel> allMapActivities = new List<ActivityViewModel>();
        private List<LocationViewModel> allLocations = new List<LocationViewModel>();

        #endregion

        #region Constructors

        /// <summary>
        /// Resolves every service, then creates every list empty, so the fill methods and the
        /// bindings can work on them at once without null checks.
        /// </summary>
        public MainViewModel()
        {
            // GetInstance goes through BindableBase.Container, which must be set before this view
            // model is built, or the first call throws.
            this.apiService = GetInstance<IApiService>();
            this.localDataService = GetInstance<ILocalDataService>();
            this.navigationService = GetInstance<INavigationService>();
            this.dialogService = GetInstance<IDialogService>();
            this.progressDialogService = GetInstance<IProgressDialogService>();
            this.settingsService = GetInstance<ILocalizedSettingsService>();
            this.storageSettingsService = GetInstance<IStorageSettingsService>();
            this.fileService = GetInstance<IFileService>();
            this.downloadService = GetInstance<IDownloadService>();
            this.crossService = GetInstance<ICrossService>();
            this.platformService = GetInstance<IPlatformService>();
            this.notificationService = GetInstance<INotificationService>();

            // Only Notifications can later become null, when LoadNotifications gets no list.
            this.MenuItems = new ObservableCollection<MenuItemViewModel>();
            this.Days = new ObservableCollection<DayViewModel>();
            this.DaysFavorites = new ObservableCollection<DayViewModel>();
            this.LastestActivities = new ObservableCollection<ActivityViewModel>();
            this.TopActivities = new ObservableCollection<ActivityViewModel>();
            this.MapActivities = new ObservableCollection<ActivityViewModel>();
            this.FoundActivities = new ObservableCollection<ActivityViewModel>();
            this.People = new ObservableCollection<PersonViewModel>();
            this.TopPeople = new ObservableCollection<PersonViewModel>();
            this.FilteredPeople = new ObservableCollection<PersonViewModel>();
            this.PeopleGroups = new ObservableCollection<GroupViewModel>();
            this.PeopleCategories = new ObservableCollection<GroupViewModel>();
            this.Sponsors = new ObservableCollection<SponsorViewModel>();
            this.Issues = new ObservableCollection<IssueViewModel>();
            this.ChildrenIssues = new ObservableCollection<IssueViewModel>();
            this.Notifications = new ObservableCollection<NotificationViewModel>();
            this.ItemTypes = new ObservableCollection<ItemTypeViewModel>();
            this.TopItems = new ObservableCollection<ItemViewModel>();
            this.FoundItems = new ObservableCollection<ItemViewModel>();
            this.FeedsRss = new ObservableCollection<FeedRssViewModel>();
            this.Locations = new ObservableCollection<LocationViewModel>();
            this.CommentTypes = new ObservableCollection<TypeViewModel>();
            this.Comments = new ObservableCollection<CommentViewModel>();
            this.ChildrenComments = new ObservableCollection<CommentViewModel>();
            this.FoundComments = new ObservableCollection<CommentViewModel>();
            this.FilterOptions = new ObservableCollection<string>();
            this.SectionsItems = new ObservableCollection<MenuItemViewModel>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until LoadEvent has read the event.
        /// </summary>
        public ApplicationViewModel ApplicationInfo
        {
            get { return this.applicationInfo; }
            set { this.Set(ref this.applicationInfo, value); }
        }

        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get { return this.menuItems; }
            // Each setter goes through Set: assigning the same instance raises nothing, replacing
            // a collection raises this property's change, and filling a collection in place raises
            // only the collection's own events.
            set { this.Set(ref this.menuItems, value); }
        }

        /// <summary>
        /// The entry whose section is open. LoadSchedule and LoadFavorites read its
        /// IsGroupingEnabled and LoadLatestActivities its TopItemsCount, so it must be set before
        /// they run.
        /// </summary>
        public MenuItemViewModel SelectedMenuItem
        {
            get { return this.selectedMenuItem; }
            set { this.Set(ref this.selectedMenuItem, value); }
        }

        public string StatusMessage
        {
            get { return this.statusMessage; }
            set { this.Set(ref this.statusMessage, value); }
        }

        public bool IsBusy
        {
            get { return this.isBusy; }
            set { this.Set(ref this.isBusy, value); }
        }

        /// <summary>
        /// HomePage sets it true while shown and false when it leaves.
        /// </summary>
        public bool IsHome
        {
            get { return this.isHome; }
            set { this.Set(ref this.isHome, value); }
        }

        public ObservableCollection<DayViewModel> Days
        {
            get { return this.days; }
            set { this.Set(ref this.days, value); }
        }

        public ObservableCollection<DayViewModel> DaysFavorites
        {
            get { return this.daysFavorites; }
            set { this.Set(ref this.daysFavorites, value); }
        }

        /// <summary>
        /// SelectDayCommand sets it to the first day whose Date matches, or null when none does.
        /// </summary>
        public DayViewModel SelectedDay
        {
            get { return this.selectedDay; }
            set { this.Set(ref this.selectedDay, value); }
        }

        public DayViewModel SelectedDayFavorite
        {
            get { return this.selectedDayFavorite; }
            set { this.Set(ref this.selectedDayFavorite, value); }
        }

        public ActivityViewModel SelectedActivity
        {
            get { return this.selectedActivity; }
            set { this.Set(ref this.selectedActivity, value); }
        }

        public CategoryViewModel SelectedCategory
        {
            get { return this.selectedCategory; }
            set { this.Set(ref this.selectedCategory, value); }
        }

        public ObservableCollection<ActivityViewModel> LastestActivities
        {
            get { return this.lastestActivities; }
            set { this.Set(ref this.lastestActivities, value); }
        }

        /// <summary>
        /// The activities of every home section; TopElementViewModel finds its activity here by
        /// Name.
        /// </summary>
        public ObservableCollection<ActivityViewModel> TopActivities
        {
            get { return this.topActivities; }
            set { this.Set(ref this.topActivities, value); }
        }

        /// <summary>
        /// The map's pins: activities with coordinates, narrowed by FilterMapActivities.
        /// </summary>
        public ObservableCollection<ActivityViewModel> MapActivities
        {
            get { return this.mapActivities; }
            set { this.Set(ref this.mapActivities, value); }
        }

        /// <summary>
        /// What SearchActivityCommand found, shown by SearchActivityPage.
        /// </summary>
        public ObservableCollection<ActivityViewModel> FoundActivities
        {
            get { return this.foundActivities; }
            set { this.Set(ref this.foundActivities, value); }
        }

        /// <summary>
        /// LoadPeople and LoadPeopleActivity both fill this same list.
        /// </summary>
        public ObservableCollection<PersonViewModel> People
        {
            get { return this.people; }
            set { this.Set(ref this.people, value); }
        }

        /// <summary>
        /// The people of every People home section, joined in section order by FillSections.
        /// </summary>
        public ObservableCollection<PersonViewModel> TopPeople
        {
            get { return this.topPeople; }
            set { this.Set(ref this.topPeople, value); }
        }

        public ObservableCollection<PersonViewModel> FilteredPeople
        {
            get { return this.filteredPeople; }
            set { this.Set(ref this.filteredPeople, value); }
        }

        public ObservableCollection<GroupViewModel> PeopleGroups
        {
            get { return this.peopleGroups; }
            set { this.Set(ref this.peopleGroups, value); }
        }

        public ObservableCollection<GroupViewModel> PeopleCategories
        {
            get { return this.peopleCategories; }
            set { this.Set(ref this.peopleCategories, value); }
        }

        public GroupViewModel SelectedGroup
        {
            get { return this.selectedGroup; }
            set { this.Set(ref this.selectedGroup, value); }
        }

        public PersonViewModel SelectedPerson
        {
            get { return this.selectedPerson; }
            set { this.Set(ref this.selectedPerson, value); }
        }

        /// <summary>
        /// LoadSponsors and LoadSponsorsActivity both fill this same list.
        /// </summary>
        public ObservableCollection<SponsorViewModel> Sponsors
        {
            get { return this.sponsors; }
            set { this.Set(ref this.sponsors, value); }
        }

        public ObservableCollection<IssueViewModel> Issues
        {
            get { return this.issues; }
            set { this.Set(ref this.issues, value); }
        }

        public ObservableCollection<IssueViewModel> ChildrenIssues
        {
            get { return this.childrenIssues; }
            set { this.Set(ref this.childrenIssues, value); }
        }

        public IssueViewModel SelectedIssue
        {
            get { return this.selectedIssue; }
            set { this.Set(ref this.selectedIssue, value); }
        }

        public IssueViewModel SelectedParentIssue
        {
            get { return this.selectedParentIssue; }
            set { this.Set(ref this.selectedParentIssue, value); }
        }

        /// <summary>
        /// Null after LoadNotifications when the API gave no list.
        /// </summary>
        public ObservableCollection<NotificationViewModel> Notifications
        {
            get { return this.notifications; }
            set { this.Set(ref this.notifications, value); }
        }

        public NotificationViewModel SelectedNotification
        {
            get { return this.selectedNotification; }
            set { this.Set(ref this.selectedNotification, value); }
        }

        /// <summary>
        /// ShowAnnouncement sets it true together with SelectedNotification.
        /// </summary>
        public bool IsSelectedNotification
        {
            get { return this.isSelectedNotification; }
            set { this.Set(ref this.isSelectedNotification, value); }
        }

        public bool IsDisplayedAnnouncement
        {
            get { return this.isDisplayedAnnouncement; }
            set { this.Set(ref this.isDisplayedAnnouncement, value); }
        }

        public ObservableCollection<ItemTypeViewModel> ItemTypes
        {
            get { return this.itemTypes; }
            set { this.Set(ref this.itemTypes, value); }
        }

        public ObservableCollection<ItemViewModel> TopItems
        {
            get { return this.topItems; }
            set { this.Set(ref this.topItems, value); }
        }

        /// <summary>
        /// What SearchItemsCommand found, shown by SearchItemsPage.
        /// </summary>
        public ObservableCollection<ItemViewModel> FoundItems
        {
            get { return this.foundItems; }
            set { this.Set(ref this.foundItems, value); }
        }

        public ItemViewModel SelectedItem
        {
            get { return this.selectedItem; }
            set { this.Set(ref this.selectedItem, value); }
        }

        /// <summary>
        /// Filled by LoadFeedRss; Rss opens the feed page only when it is non-empty afterwards.
        /// </summary>
        public ObservableCollection<FeedRssViewModel> FeedsRss
        {
            get { return this.feedsRss; }
            set { this.Set(ref this.feedsRss, value); }
        }

        /// <summary>
        /// LoadLocations lists them all; on the locations map FilterLocations narrows them.
        /// </summary>
        public ObservableCollection<LocationViewModel> Locations
        {
            get { return this.locations; }
            set { this.Set(ref this.locations, value); }
        }

        public LocationViewModel SelectedLocation
        {
            get { return this.selectedLocation; }
            set { this.Set(ref this.selectedLocation, value); }
        }

        public MessageViewModel SelectedMessage
        {
            get { return this.selectedMessage; }
            set { this.Set(ref this.selectedMessage, value); }
        }

        /// <summary>
        /// Filled by LoadForum before the comments, which are built against it; a new root comment
        /// takes its first type.
        /// </summary>
        public ObservableCollection<TypeViewModel> CommentTypes
        {
            get { return this.commentTypes; }
            set { this.Set(ref this.commentTypes, value); }
        }

        /// <summary>
        /// The forum's root comments.
        /// </summary>
        public ObservableCollection<CommentViewModel> Comments
        {
            get { return this.comments; }
            set { this.Set(ref this.comments, value); }
        }

        public ObservableCollection<CommentViewModel> ChildrenComments
        {
            get { return this.childrenComments; }
            set { this.Set(ref this.childrenComments, value); }
        }

        /// <summary>
        /// What SearchResponsesCommand found, shown by SearchResponsesPage.
        /// </summary>
        public ObservableCollection<CommentViewModel> FoundComments
        {
            get { return this.foundComments; }
            set { this.Set(ref this.foundComments, value); }
        }

        /// <summary>
        /// A new reply made through NewCommentCommand answers this comment.
        /// </summary>
        public CommentViewModel SelectedComment
        {
            get { return this.selectedComment; }
            set { this.Set(ref this.selectedComment, value); }
        }

        /// <summary>
        /// The form of NewCommentPage: a root comment or a reply to SelectedComment.
        /// </summary>
        public CommentViewModel NewComment
        {
            get { return this.newComment; }
            set { this.Set(ref this.newComment, value); }
        }

        /// <summary>
        /// The picker items of the schedule, map and locations map pages; the first one shows all.
        /// </summary>
        public ObservableCollection<string> FilterOptions
        {
            get { return this.filterOptions; }
            set { this.Set(ref this.filterOptions, value); }
        }

        /// <summary>
        /// The picker's chosen item; null or the first option shows all.
        /// </summary>
        public string SelectedFilterOption
        {
            get { return this.selectedFilterOption; }
            set { this.Set(ref this.selectedFilterOption, value); }
        }

        /// <summary>
        /// The home sections in the order FillSections added them; FillSections only appends to it.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> SectionsItems
        {
            get { return this.sectionsItems; }
            set { this.Set(ref this.sectionsItems, value); }
        }

        /// <summary>
        /// Only FillSections sets it, after its loop; a failure in any section leaves it false.
        /// </summary>
        public bool FilledSections
        {
            get { return this.filledSections; }
            set { this.Set(ref this.filledSections, value); }
        }

        /// <summary>
        /// True while the embedded stream pop-up is open: Streaming sets it and StreamingClose
        /// clears it.
        /// </summary>
        public bool IsActiveStreaming
        {
            get { return this.isActiveStreaming; }
            set { this.Set(ref this.isActiveStreaming, value); }
        }

        #endregion

        #region Commands

        public ICommand StreamingCommand
        {
            // Every read builds a new RelayCommand around a method; the commands hold no state of
            // their own.
            get { return new RelayCommand(this.Streaming); }
        }

        /// <summary>
        /// An embedded stream opens in the home page's pop-up; otherwise StreamingUrl opens outside.
        /// </summary>
        private void Streaming()
        {
            // Needs ApplicationInfo, so streaming works only after LoadEvent.
            if (!string.IsNullOrEmpty(this.ApplicationInfo.StreamingEmbedded))
            {
                this.IsActiveStreaming = true;
            }
            else
            {
                this.crossService.OpenLink(this.ApplicationInfo.StreamingUrl);
            }
        }

        public ICommand RssCommand
        {
            get { return new RelayCommand(this.Rss); }
        }

        /// <summary>
        /// The event's own feed, opened as a feed menu entry would be.
        /// </summary>
        private async void Rss()
        {
            // This replaces whatever entry was selected, so LoadFeedRss and the feed page both see
            // this made-up entry for the event's feed.
            this.SelectedMenuItem = new MenuItemViewModel() { Name = "Blog", Url = this.ApplicationInfo.FeedRSS };
            await this.LoadFeedRss(this.SelectedMenuItem);

            // Count is read after the load, so a feed with no posts ends in the message instead of
            // an empty page.
            if (this.FeedsRss.Count > 0)
            {
                await this.navigationService.Navigate("FeedRssPage");
            }
            else
            {
                await this.ShowMessage("NoRssPostsDialogMessage");
            }
        }

        public ICommand OpenLinkCommand
        {
            // The command parameter is the link OpenLink receives.
            get { return new RelayCommand<string>(this.crossService.OpenLink); }
        }

        public ICommand LoadFavoritesCommand
        {
            get { return new RelayCommand(this.LoadFavorites); }
        }

        public ICommand SelectDayCommand
        {
            // Matches by exact DateTime equality, so the parameter must carry the same time part
            // as the day's Date; a date at 09:00 does not match a day stored at midnight, and
            // SelectedDay becomes null.
            get { return new RelayCommand<DateTime>(date => this.SelectedDay = this.Days.Where(d => d.Date == date).FirstOrDefault()); }
        }

        public ICommand SelectFavoriteDayCommand
        {
            // Same exact-date matching as SelectDayCommand, over the favourites' days.
            get { return new RelayCommand<DateTime>(date => this.SelectedDayFavorite = this.DaysFavorites.Where(d => d.Date == date).FirstOrDefault()); }
        }

        public ICommand SearchActivityCommand
        {
            get { return new RelayCommand<string>(this.SearchActivity); }
        }

        /// <summary>
        /// Looks through the loaded schedule's activities by name and keywords, ignoring case, and
        /// shows what it found on SearchActivityPage, an activity on several days once.
        /// </summary>
        private async void SearchActivity(string text)
        {
            // A null search becomes empty, and every string contains the empty string, so every
            // activity with a name or keywords is then found.
            text = text ?? string.Empty;
            this.FoundActivities.Clear();
            // Only the days LoadSchedule has already built are searched; no API call is made.
            // DistinctBy keeps the first copy in day order, so an activity listed on Monday and
            // Tuesday with one ActivityId is shown once, as found on Monday.
            foreach (var activity in this.Days.SelectMany(d => d.Activities)
                                        .Where(a => (a.Name != null && a.Name.Contains(text, StringComparison.OrdinalIgnoreCase))
                                                || (a.Keywords != null && a.Keywords.Contains(text, StringComparison.OrdinalIgnoreCase)))
                                        .DistinctBy(a => a.ActivityId))
            {
                this.FoundActivities.Add(activity);
            }

            // Opens the results page even when nothing was found.
            await this.navigationService.Navigate("SearchActivityPage");
        }

        public ICommand SearchItemsCommand
        {
            get { return new RelayCommand<string>(this.SearchItems); }
        }

        /// <summary>
        /// Asks the API rather than searching locally, fills FoundItems with the answer or an empty
        /// list, and stays on the current page.
        /// </summary>
        private async void SearchItems(string text)
        {
            this.progressDialogService.Show(true, "");
            try
            {
                var response = await this.apiService.SearchItems(this.ApplicationInfo.ApplicationVersionId, text);
                ViewModelHelper.SetItems(this.FoundItems, response?.Items ?? new List<Item>(), true);
            }
            finally
            {
                // Hide runs in finally, so a failing call still closes the dialog; the exception
                // then leaves this async void method.
                this.progressDialogService.Hide();
            }
        }

        public ICommand NewCommentCommand
        {
            get { return new RelayCommand<string>(this.CreateComment); }
        }

        /// <summary>
        /// isRoot arrives as the command parameter text, "True" from the forum for a root comment
        /// and "False" from a response for a reply to SelectedComment, as CommentViewModel.Send
        /// reads it.
        /// </summary>
        private async void CreateComment(string isRoot)
        {
            // Convert.ToBoolean reads "True" or "False" in any case, gives false for null, and
            // throws FormatException for any other text.
            this.NewComment = new CommentViewModel() { IsRoot = Convert.ToBoolean(isRoot) };

            if (this.NewComment.IsRoot)
            {
                // A root comment starts with the first comment type, or null when LoadForum found
                // none; a reply takes no type here.
                this.NewComment.Type = this.CommentTypes.FirstOrDefault();
            }

            await this.navigationService.Navigate("NewCommentPage");
        }

        public ICommand SearchResponsesCommand
        {
            get { return new RelayCommand<string>(this.SearchResponses); }
        }

        /// <summary>
        /// Unlike SearchItems it opens its results page, after the dialog has been hidden.
        /// </summary>
        private async void SearchResponses(string text)
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // Searches by the event's Id, not the version id.
                var response = await this.apiService.GetCommentsByCriteria(this.ApplicationInfo.Id, text);
                ViewModelHelper.SetComments(this.FoundComments, response.Comments ?? new List<Comment>(), this.CommentTypes, this.ApplicationInfo);
            }
            finally
            {
                this.progressDialogService.Hide();
            }

            await this.navigationService.Navigate("SearchResponsesPage");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads this application's event and menu. Returns false when the admin API answers 403
        /// (the application is out of service); any other failure throws an exception whose message
        /// is a localized text for the error page.
        /// </summary>
        public async Task<bool> LoadEvent()
        {
            // The first call goes to the admin API with the "ApplicationId" setting; the event's
            // own API is not known until it answers.
            var adminResponse = await this.apiService.GetApplicationAdmin(this.settingsService.GetSetting("ApplicationId"));

            // Tested before VerifyResponse, so an out-of-service answer returns false instead of
            // throwing the load error for its missing data.
            if (adminResponse.HttpResponse.StatusCode == HttpStatusCode.Forbidden)
            {
                return false;
            }

            this.VerifyResponse(adminResponse, adminResponse.ApplicationInfo);

            // The event API address and key from the admin answer must be set before the event,
            // version and menu reads that follow.
            var api = adminResponse.ApplicationApiInfo;
            this.apiService.InitializeApi(api.Url, api.ApiKey);

            // The event record is read by the id the admin record gave.
            var applicationResponse = await this.apiService.GetApplication(adminResponse.ApplicationInfo.Id);
            this.VerifyResponse(applicationResponse, applicationResponse.ApplicationInfo);

            var versionResponse = await this.apiService.GetCurrentVersion(applicationResponse.ApplicationInfo.Id);
            // The ?. lets a null version response reach VerifyResponse, which throws the load
            // error for it instead of a NullReferenceException.
            this.VerifyResponse(versionResponse, versionResponse?.Version);

            // GetEvent merges the event record, the admin record and the API info into the one
            // view model the pages use; the version id and number are added after it.
            var applicationInfo = ViewModelHelper.GetEvent(applicationResponse.ApplicationInfo, adminResponse.ApplicationInfo, api);
            applicationInfo.ApplicationVersionId = versionResponse.Version.Id;
            applicationInfo.VersionNumber = versionResponse.Version.VersionNumber;

            // The event's icons and images go into the Images folder under the personal path.
            await this.downloadService.DownloadFiles(new List<string>
            {
                applicationInfo.AuthorImageUrl, applicationInfo.AuthorAlternateImageUrl, applicationInfo.CalendarIconUrl,
                applicationInfo.RemoveCalendarIconUrl, applicationInfo.EmailIconUrl, applicationInfo.FacebookIconUrl,
                applicationInfo.InstagramIconUrl, applicationInfo.FavoriteIconUrl, applicationInfo.FooterImageUrl,
                applicationInfo.HeaderImageUrl, applicationInfo.LinkIconUrl, applicationInfo.MapIconUrl,
                applicationInfo.PhoneIconUrl, applicationInfo.ShareIconUrl, applicationInfo.SpeakerIconUrl,
                applicationInfo.SponsorsIconUrl, applicationInfo.TwitterIconUrl, applicationInfo.UnfavoriteIconUrl
            }, ImagesFolder);

            var path = this.fileService.GetPersonalPath(ImagesFolder);
            ViewModelHelper.SetImagesPathAfterDownload(applicationInfo, path);
            // ApplicationInfo is assigned only after SetImagesPathAfterDownload has been given the
            // folder, so the one PropertyChanged it raises already carries the finished object.
            this.ApplicationInfo = applicationInfo;

            // Menu entries are read for this version, and their types separately; both must return
            // data or the start fails with an exception.
            var menuItemsResponse = await this.apiService.GetMenuItems(applicationInfo.ApplicationVersionId);
            this.VerifyResponse(menuItemsResponse, menuItemsResponse.MenuItems);
            var menuItemTypesResponse = await this.apiService.GetMenuItemTypes();
            this.VerifyResponse(menuItemTypesResponse, menuItemTypesResponse.MenuItemTypes);

            // SetMenuItems points each menu icon at the images folder, so the icons are downloaded
            // there first.
            await this.downloadService.DownloadFiles(menuItemsResponse.MenuItems.Select(m => m.ImageUrl).ToList(), ImagesFolder);
            ViewModelHelper.SetMenuItems(this.MenuItems, menuItemsResponse.MenuItems, menuItemTypesResponse.MenuItemTypes, applicationInfo, path);

            // The local store and notification registration come last, so they run only when the
            // whole event loaded without an exception.
            await this.localDataService.Initialize();
            this.notificationService.RegisterNotifications();

            return true;
        }

        /// <summary>
        /// Reports this device as a connected user, tagged with the platform name and the device
        /// id.
        /// </summary>
        public async Task ReportUserConnected()
        {
            // ApplicationInfo is still null when the application is out of service.
            await this.apiService.ReportConnectedUser(new Track
            {
                Type = TrackType.User.ToString(),
                Platform = this.crossService.Platform,
                Device = this.platformService.Id,
                EventId = this.ApplicationInfo?.Id
            });
        }

        /// <summary>
        /// Both limit checks read ApplicationInfo.Id, so they can only follow a successful
        /// LoadEvent.
        /// </summary>
        public async Task<bool> CallsLimitExceeded()
        {
            return await this.apiService.GetCallsLimitExceeded(this.ApplicationInfo.Id);
        }

        public async Task<bool> UsersLimitExceeded()
        {
            return await this.apiService.GetUsersLimitExceeded(this.ApplicationInfo.Id);
        }

        /// <summary>
        /// Restarts the app when the event changed on the server after it was loaded. A failed read
        /// leaves the update date at its minimum, so nothing happens.
        /// </summary>
        public async Task VerifyEventUpdates()
        {
            // Before the event is loaded there is nothing to compare, so nothing happens.
            if (this.ApplicationInfo != null)
            {
                var response = await this.apiService.GetEventUpdateDate(this.ApplicationInfo.Id);

                // Only a strictly later server date restarts: loaded with 10:00 and answered 10:05
                // restarts, while 10:00 again does nothing.
                if (response.UpdateDate > this.ApplicationInfo.UpdatedDate)
                {
                    this.navigationService.Restart();
                }
            }
        }

        public void TrackPage(string page)
        {
            this.apiService.TrackPage(this.platformService.Id, page, this.ApplicationInfo.Id);
        }

        /// <summary>
        /// Unlike TrackPage it sends no event id, so it works before the event is loaded.
        /// </summary>
        public void TrackException(string description, bool isFatal)
        {
            this.apiService.TrackException(this.platformService.Id, description, isFatal);
        }

        /// <summary>
        /// Opens the first announcement that opens at start, unless one was closed in this session
        /// or it is the one the user asked not to see again.
        /// </summary>
        public async Task ShowAnnouncement()
        {
            // IsDisplayedAnnouncement is not set here, so each call asks the API again until
            // something else sets it.
            if (!this.IsDisplayedAnnouncement)
            {
                var response = await this.apiService.GetAnnouncement(this.ApplicationInfo.Id);

                if (response.Notifications != null)
                {
                    // The dismissed announcement id is kept in storage under "AnnouncementId"; a
                    // stored value that is not a string counts as none.
                    var dismissedId = this.storageSettingsService.Contains("AnnouncementId")
                                        ? this.storageSettingsService.GetValue("AnnouncementId") as string
                                        : null;
                    // Among the notifications that open at start, the first whose Id differs from
                    // the dismissed one is taken; with no dismissed id the first one qualifies.
                    var announcement = response.Notifications.Where(n => n.OpenInStart && n.Id != dismissedId).FirstOrDefault();

                    if (announcement != null)
                    {
                        this.SelectedNotification = ViewModelHelper.GetAnnouncement(announcement, this.ApplicationInfo);
                        this.IsSelectedNotification = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the home sections, in TopItemsOrder, one "TopItemAdded" per section added. The
        /// elements' own view models are kept in the lists TopElementViewModel searches.
        /// </summary>
        public async Task FillSections()
        {
            var versionId = this.ApplicationInfo.ApplicationVersionId;
            // The three home lists are cleared, and Notifications replaced with a new empty list,
            // because every section below only appends to them.
            this.TopActivities.Clear();
            this.TopPeople.Clear();
            this.TopItems.Clear();
            this.Notifications = new ObservableCollection<NotificationViewModel>();

            // ToList takes a copy before the first await, so MenuItems can change meanwhile
            // without breaking the loop. OrderBy puts a null TopItemsOrder first and keeps menu
            // order for equal values: orders 2, null, 1 run as null, 1, 2.
            foreach (var menuItem in this.MenuItems.Where(m => m.ShowTopItemsAtHome).OrderBy(m => m.TopItemsOrder).ToList())
            {
                // Types not handled below still get an entry in SectionsItems and a "TopItemAdded"
                // notice.
                switch (menuItem.Type)
                {
                    case MenuItemTypes.Schedule:
                    case MenuItemTypes.LastestActivities:
                        // Schedule and LastestActivities sections both read the top activities,
                        // with categories attached.
                        var activities = await this.GetActivitiesWithCategories(await this.apiService.GetTopActivities(versionId, menuItem.TopItemsCount));
                        // Two sets of view models come from the same activities: the section's
                        // TopElements, and activity view models marked with the stored favourites,
                        // joined onto TopActivities.
                        ViewModelHelper.SetTopActivities(menuItem.TopElements, activities, this.ApplicationInfo, menuItem);
                        var activityViewModels = new ObservableCollection<ActivityViewModel>();
                        ViewModelHelper.SetActivities(activityViewModels, activities, await this.localDataService.GetFavorites(), this.ApplicationInfo);
                        ViewModelHelper.JoinCollection(this.TopActivities, activityViewModels);
                        break;

                    case MenuItemTypes.People:
                        // Asks for TopItemsCount people of the entry's ResourceTypeId; both the
                        // section and TopPeople are built from this one answer.
                        var peopleResponse = await this.apiService.GetTopPeople(versionId, menuItem.TopItemsCount, menuItem.ResourceTypeId);
                        ViewModelHelper.SetTopPeople(menuItem.TopElements, peopleResponse?.People, this.ApplicationInfo, menuItem);
                        var personViewModels = new ObservableCollection<PersonViewModel>();
                        ViewModelHelper.SetPeople(personViewModels, peopleResponse?.People, this.ApplicationInfo, menuItem);
                        ViewModelHelper.JoinCollection(this.TopPeople, personViewModels);
                        break;

                    // Issues, and sponsors below, only fill the section's own elements; no shared
                    // list keeps their view models.
                    case MenuItemTypes.Issues:
                        var issuesResponse = await this.apiService.GetTopIssues(versionId, menuItem.TopItemsCount, menuItem.ResourceTypeId);
                        ViewModelHelper.SetTopIssues(menuItem.TopElements, issuesResponse?.Issues, this.ApplicationInfo, menuItem);
                        break;

                    case MenuItemTypes.Sponsors:
                        var sponsorsResponse = await this.apiService.GetTopSponsors(versionId, menuItem.TopItemsCount);
                        ViewModelHelper.SetTopSponsors(menuItem.TopElements, sponsorsResponse?.Sponsors ?? new List<Sponsor>(), this.ApplicationInfo, menuItem);
                        break;

                    case MenuItemTypes.Notifications:
                        // Notifications are read by the event's Id, not the version id, and marked
                        // with the stored notification reminders.
                        var notificationsResponse = await this.apiService.GetTopNotifications(this.ApplicationInfo.Id, menuItem.TopItemsCount);
                        var topNotifications = notificationsResponse?.Notifications ?? new List<Notification>();
                        var reminders = await this.localDataService.GetReminders(ReminderType.Notification);
                        ViewModelHelper.SetTopNotifications(menuItem.TopElements, topNotifications, this.ApplicationInfo, reminders, menuItem);
                        var notificationViewModels = new ObservableCollection<NotificationViewModel>();
                        ViewModelHelper.SetNotifications(notificationViewModels, topNotifications, this.ApplicationInfo, reminders);
                        ViewModelHelper.JoinCollection(this.Notifications, notificationViewModels);
                        break;

                    case MenuItemTypes.Items:
                        // Items of the entry's ResourceTypeId, or an empty list when the API gave
                        // none.
                        var itemsResponse = await this.apiService.GetTopItems(versionId, menuItem.TopItemsCount, menuItem.ResourceTypeId);
                        var items = itemsResponse?.Items ?? new List<Item>();
                        ViewModelHelper.SetTopItems(menuItem.TopElements, items, this.ApplicationInfo, menuItem);
                        var itemViewModels = new ObservableCollection<ItemViewModel>();
                        ViewModelHelper.SetItems(itemViewModels, items);
                        ViewModelHelper.JoinCollection(this.TopItems, itemViewModels);
                        break;
                }

                // The section is added only after its elements are filled, and "TopItemAdded" is
                // raised as a property name once per section, so a listener can react to each one.
                this.SectionsItems.Add(menuItem);
                this.RaisePropertyChanged("TopItemAdded");
            }

            // Reached only when every section finished without an exception.
            this.FilledSections = true;
        }

        /// <summary>
        /// Closes the embedded stream pop-up that Streaming opened.
        /// </summary>
        public void StreamingClose()
        {
            this.IsActiveStreaming = false;
        }

        /// <summary>
        /// Builds the days of the schedule with their favorites and opens it, or says there are no
        /// activities.
        /// </summary>
        public async Task LoadSchedule()
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // Activities are read with the event's HasCriticalSchedule setting, and get their
                // categories before the days are built.
                var activities = await this.GetActivitiesWithCategories(
                    await this.apiService.GetActivities(this.ApplicationInfo.ApplicationVersionId, this.ApplicationInfo.HasCriticalSchedule));
                // SetDays groups the activities by day and marks the stored favourites; the
                // selected menu entry decides grouping.
                ViewModelHelper.SetDays(this.Days, activities, await this.localDataService.GetFavorites(), this.ApplicationInfo, this.SelectedMenuItem.IsGroupingEnabled);
                // ActiveFilter runs on every load, so the schedule's picker is rebuilt and any
                // earlier choice is dropped.
                this.ActiveFilter("SchedulePage");
            }
            finally
            {
                this.progressDialogService.Hide();
            }

            // The decision comes after the dialog is hidden: with no days a message is shown and
            // the page does not open.
            if (this.Days.Count > 0)
            {
                await this.navigationService.Navigate("SchedulePage");
            }
            else
            {
                await this.ShowMessage("NoActivitiesDialogMessage");
            }
        }

        /// <summary>
        /// Builds the favourites' days, selects the first (none when there are no favourites) and
        /// opens the favourites page.
        /// </summary>
        public async void LoadFavorites()
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // Built only from local storage; no API call is made.
                ViewModelHelper.SetDays(this.DaysFavorites, await this.localDataService.GetFavorites(), this.ApplicationInfo, this.SelectedMenuItem.IsGroupingEnabled);
                this.SelectedDayFavorite = this.DaysFavorites.FirstOrDefault();
                // The favourites page gets its own filter, over DaysFavorites.
                this.ActiveFilter("FavoritesPage");
            }
            finally
            {
                this.progressDialogService.Hide();
            }

            // Unlike LoadSchedule, it opens the page even with no favourites.
            await this.navigationService.Navigate("FavoritesPage");
        }

        /// <summary>
        /// Fills FilterOptions with the categories of the days of the given page ("FavoritesPage"
        /// or the schedule), the first option showing all, and remembers those days unfiltered.
        /// </summary>
        public void ActiveFilter(string page)
        {
            // Any page name other than "FavoritesPage" selects the schedule's days.
            this.filterDays = page == "FavoritesPage" ? this.DaysFavorites : this.Days;

            // Days already recorded are skipped, so a day narrowed by an earlier Filter keeps its
            // first, full lists instead of the narrowed ones now on it.
            foreach (var day in this.filterDays.Where(d => !this.unfilteredActivities.ContainsKey(d)))
            {
                this.unfilteredActivities[day] = day.Activities;
                this.unfilteredCategories[day] = day.Categories;
            }

            // Options come from the recorded full categories, not the day's current ones, so
            // narrowing never shrinks the picker: days with Talks, Music and Talks give the
            // show-all option, Talks and Music.
            this.SetFilterOptions(this.filterDays.SelectMany(d => this.unfilteredCategories[d]).Select(c => c.Name));
        }

        /// <summary>
        /// Shows on each day of the filtered page only the activities and categories of the chosen
        /// category.
        /// </summary>
        public void Filter()
        {
            // ActiveFilter must run first, since filterDays is set only there; days it did not
            // record are left as they are.
            foreach (var day in this.filterDays.Where(d => this.unfilteredActivities.ContainsKey(d)))
            {
                if (this.IsAllOption())
                {
                    // The show-all option puts back the same recorded collection instances, not
                    // copies.
                    day.Activities = this.unfilteredActivities[day];
                    day.Categories = this.unfilteredCategories[day];
                }
                else
                {
                    // Narrowing always starts from the recorded full lists, so choices do not
                    // compound: picking Music after Talks still finds every Music activity. Every
                    // activity needs a Category here, since its Name is read.
                    day.Activities = new ObservableCollection<ActivityViewModel>(this.unfilteredActivities[day].Where(a => a.Category.Name == this.SelectedFilterOption));
                    day.Categories = new ObservableCollection<CategoryViewModel>(this.unfilteredCategories[day].Where(c => c.Name == this.SelectedFilterOption));
                }
            }
        }

        /// <summary>
        /// The activities that have coordinates, as map pins, with their category names as filter
        /// options (none when there is nothing to show).
        /// </summary>
        public async Task LoadMap()
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // Reads the whole schedule again from the API rather than reusing the built days.
                var activities = await this.GetActivitiesWithCategories(
                    await this.apiService.GetActivities(this.ApplicationInfo.ApplicationVersionId, this.ApplicationInfo.HasCriticalSchedule));
                // Only activities with both coordinates non-empty become pins; whether that text
                // parses as a number is left to the map page.
                ViewModelHelper.SetActivities(this.MapActivities,
                    activities.Where(a => !string.IsNullOrEmpty(a.Latitude) && !string.IsNullOrEmpty(a.Longitude)).ToList(),
                    await this.localDataService.GetFavorites(), this.ApplicationInfo);
                // The full pin list is copied before any narrowing, so FilterMapActivities always
                // starts from it.
                this.allMapActivities = this.MapActivities.ToList();
                // Every mapped activity needs a Category, since its Name becomes a filter option.
                this.SetFilterOptions(this.allMapActivities.Select(a => a.Category.Name));
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        /// <summary>
        /// Clears and re-adds into the same MapActivities instance instead of assigning a new one,
        /// because the map page follows that instance's CollectionChanged; each Clear and Add
        /// redraws the pins. With Music chosen, only activities of category Music come back.
        /// </summary>
        public void FilterMapActivities()
        {
            this.MapActivities.Clear();
            foreach (var activity in this.allMapActivities.Where(a => this.IsAllOption() || a.Category.Name == this.SelectedFilterOption))
            {
                this.MapActivities.Add(activity);
            }
        }

        public async Task LoadLocations()
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // Fills Locations with every location, with or without coordinates. allLocations
                // is left as the last LoadLocationsMap made it, so FilterLocations fits only after
                // that load.
                var response = await this.apiService.GetLocations(this.ApplicationInfo.ApplicationVersionId);
                ViewModelHelper.SetLocations(this.Locations, response?.Locations ?? new List<Location>(), this.ApplicationInfo);
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        /// <summary>
        /// The locations that have coordinates, as map pins, with their type names as filter options
        /// (none when there is nothing to show).
        /// </summary>
        public async Task LoadLocationsMap()
        {
            this.progressDialogService.Show(true, "");
            try
            {
                var response = await this.apiService.GetLocations(this.ApplicationInfo.ApplicationVersionId);
                // Unlike LoadLocations, only entries with both coordinates are kept, in the same
                // Locations list.
                ViewModelHelper.SetLocations(this.Locations,
                    (response?.Locations ?? new List<Location>()).Where(l => !string.IsNullOrEmpty(l.Latitude) && !string.IsNullOrEmpty(l.Longitude)).ToList(),
                    this.ApplicationInfo);
                this.allLocations = this.Locations.ToList();
                // Locations without a Type give no option.
                this.SetFilterOptions(this.allLocations.Where(l => l.Type != null).Select(l => l.Type.Name));
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        /// <summary>
        /// Works like FilterMapActivities, on Locations, from the copy LoadLocationsMap kept.
        /// </summary>
        public void FilterLocations()
        {
            this.Locations.Clear();
            foreach (var location in this.allLocations.Where(l => this.IsAllOption() || (l.Type != null && l.Type.Name == this.SelectedFilterOption)))
            {
                this.Locations.Add(location);
            }
        }

        public async Task LoadLatestActivities()
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // A missing TopItemsCount on the selected menu entry is sent as 0.
                var activities = await this.GetActivitiesWithCategories(
                    await this.apiService.GetLastestActivities(this.ApplicationInfo.ApplicationVersionId, this.SelectedMenuItem.TopItemsCount ?? 0));
                ViewModelHelper.SetActivities(this.LastestActivities, activities, await this.localDataService.GetFavorites(), this.ApplicationInfo);
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        public async Task LoadPeople(string typeId, MenuItemViewModel menuItem)
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // Reads the people of typeId for the current version; the menu entry goes on to
                // SetPeople.
                var response = await this.apiService.GetPeople(this.ApplicationInfo.ApplicationVersionId, typeId);
                ViewModelHelper.SetPeople(this.People, response?.People, this.ApplicationInfo, menuItem);
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        /// <summary>
        /// The caller shows the progress dialog around this and LoadSponsorsActivity. With a single
        /// person the caller opens that person's detail page, so the person is selected here.
        /// </summary>
        public async Task LoadPeopleActivity(string activityId, MenuItemViewModel menuItem)
        {
            // Reads the people by the activity id alone, with no event or version id.
            var response = await this.apiService.GetPeopleByActivity(activityId);
            ViewModelHelper.SetPeople(this.People, response?.People, this.ApplicationInfo, menuItem);
            // With none or several people, SelectedPerson keeps its previous value.
            if (this.People.Count == 1)
            {
                this.SelectedPerson = this.People[0];
            }
        }

        public async Task LoadSponsorsActivity(string activityId, MenuItemViewModel menuItem)
        {
            // A missing sponsors list becomes empty before the view models are built.
            var response = await this.apiService.GetSponsorsActivity(activityId);
            ViewModelHelper.SetSponsors(this.Sponsors, response?.Sponsors ?? new List<Sponsor>(), this.ApplicationInfo, menuItem);
        }

        public async Task LoadIssues(string typeId, MenuItemViewModel menuItem)
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // Reads the issues of typeId for the current version; the menu entry goes on to
                // SetIssues.
                var response = await this.apiService.GetIssues(this.ApplicationInfo.ApplicationVersionId, typeId);
                ViewModelHelper.SetIssues(this.Issues, response?.Issues, this.ApplicationInfo, menuItem);
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        public async Task LoadSponsors(MenuItemViewModel menuItem)
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // Reads every sponsor of the current version; a missing list becomes empty.
                var response = await this.apiService.GetSponsors(this.ApplicationInfo.ApplicationVersionId);
                ViewModelHelper.SetSponsors(this.Sponsors, response?.Sponsors ?? new List<Sponsor>(), this.ApplicationInfo, menuItem);
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        /// <summary>
        /// All the event's notifications, marked when a reminder is stored for them; Notifications
        /// becomes null when the API gave no list. showLoader picks the progress dialog or IsBusy.
        /// </summary>
        public async Task LoadNotifications(bool showLoader)
        {
            this.progressDialogService.Show(showLoader, "");
            try
            {
                var response = await this.apiService.GetNotifications(this.ApplicationInfo.Id, 0);

                if (response == null || response.Notifications == null)
                {
                    this.Notifications = null;
                }
                else
                {
                    // Built in a new collection and assigned whole, so bindings see one property
                    // change; this also replaces the instance FillSections joined its
                    // notifications into.
                    var notificationViewModels = new ObservableCollection<NotificationViewModel>();
                    ViewModelHelper.SetNotifications(notificationViewModels, response.Notifications, this.ApplicationInfo,
                        await this.localDataService.GetReminders(ReminderType.Notification));
                    this.Notifications = notificationViewModels;
                }
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        /// <summary>
        /// With downloadImages the item images are downloaded first and the items point at the
        /// local copies.
        /// </summary>
        public async Task LoadItems(bool downloadImages, string typeId)
        {
            this.progressDialogService.Show(true, "");
            try
            {
                var response = await this.apiService.GetItems(this.ApplicationInfo.ApplicationVersionId, typeId);
                var items = response?.Items ?? new List<Item>();
                // Without downloadImages path stays null, and SetItemTypes gets null instead of
                // the folder.
                string path = null;

                if (downloadImages)
                {
                    // Every item image is downloaded before the view models are built, so the
                    // folder is known when they are.
                    await this.downloadService.DownloadFiles(items.Select(i => i.ImageUrl).ToList(), ImagesFolder);
                    path = this.fileService.GetPersonalPath(ImagesFolder);
                }

                ViewModelHelper.SetItemTypes(this.ItemTypes, items, path);
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        public async Task LoadFeedRss(MenuItemViewModel menuItem)
        {
            this.progressDialogService.Show(true, "");
            try
            {
                // The feed is read from the menu entry's Url; a missing response or channel passes
                // a null item list on.
                var response = await this.apiService.GetFeedRSS(menuItem.Url);
                ViewModelHelper.SetFeedRss(this.FeedsRss, response?.Channel?.Item, this.ApplicationInfo, menuItem);
            }
            finally
            {
                this.progressDialogService.Hide();
            }
        }

        /// <summary>
        /// Loads the comment types and root comments and opens the forum, or shows why the types
        /// could not be read.
        /// </summary>
        public async Task LoadForum(MenuItemViewModel menuItem)
        {
            // Declared outside the try so the status check after the dialog closes can read it.
            GetCommentTypesResponse typesResponse;

            this.progressDialogService.Show(true, "");
            try
            {
                typesResponse = await this.apiService.GetCommentTypes(this.ApplicationInfo.Id);
                // Types are filled before the comments because SetComments is given CommentTypes.
                ViewModelHelper.SetCommentTypes(this.CommentTypes, typesResponse.CommentTypes ?? new List<Models.Type>(), this.ApplicationInfo, menuItem);
                var commentsResponse = await this.apiService.GetComments(this.ApplicationInfo.Id);
                ViewModelHelper.SetComments(this.Comments, commentsResponse.Comments ?? new List<Comment>(), this.CommentTypes, this.ApplicationInfo);
            }
            finally
            {
                this.progressDialogService.Hide();
            }

            // Comments are loaded even when the types read failed; the status only decides between
            // opening the forum and showing the result message.
            if (typesResponse.HttpResponse.IsSuccessStatusCode)
            {
                await this.navigationService.Navigate("ForumPage");
            }
            else
            {
                await MessageHelper.ShowResultMessage(this.dialogService, this.settingsService, typesResponse);
            }
        }

        /// <summary>
        /// The activities of a response with their categories attached; empty when there are none.
        /// </summary>
        private async Task<List<Activity>> GetActivitiesWithCategories(GetActivitiesResponse response)
        {
            // Categories are read by the event's Id on every call, and SetCategories attaches them
            // to the same activity objects that are returned.
            var activities = response?.Activities ?? new List<Activity>();
            var categoriesResponse = await this.apiService.GetCategories(this.ApplicationInfo.Id);
            ViewModelHelper.SetCategories(categoriesResponse?.Categories ?? new List<Category>(), activities);
            return activities;
        }

        /// <summary>
        /// The option that shows everything first, then each distinct name; nothing when there are
        /// no names.
        /// </summary>
        private void SetFilterOptions(IEnumerable<string> names)
        {
            // SelectedFilterOption is reset together with the list, so every newly loaded page
            // starts unfiltered.
            this.FilterOptions.Clear();
            this.SelectedFilterOption = null;

            // Distinct drops repeats in first-seen order, and the show-all option goes in only
            // before the first name, so no names leave the picker empty: Talks, Music, Talks give
            // show-all, Talks, Music.
            foreach (var name in names.Distinct())
            {
                if (this.FilterOptions.Count == 0)
                {
                    // The show-all option's text is the localized "AllFilterOption" setting.
                    this.FilterOptions.Add(this.settingsService.GetSetting("AllFilterOption"));
                }

                this.FilterOptions.Add(name);
            }
        }

        /// <summary>
        /// Null, the state SetFilterOptions leaves, counts as show-all, just like the first option.
        /// </summary>
        private bool IsAllOption()
        {
            return this.SelectedFilterOption == null || this.SelectedFilterOption == this.FilterOptions.FirstOrDefault();
        }

        /// <summary>
        /// Throws when a start-up read gave no data: the message is the localized text for no
        /// connection (408) or for a failed load.
        /// </summary>
        private void VerifyResponse(ResponseBase response, object data)
        {
            // Only data is tested: a success status with no data still throws, and a null response
            // gives the load message. A 408 with no version gives the connection text; a 500 gives
            // the load text.
            if (data == null)
            {
                throw new Exception(this.settingsService.GetSetting(
                    response != null && response.HttpResponse != null && response.HttpResponse.StatusCode == HttpStatusCode.RequestTimeout
                        ? "ConnectionErrorStatusMessage"
                        : "LoadEventErrorStatusMessage"));
            }
        }

        /// <summary>
        /// Shows the localized text for key, with the app name as title and the localized OK
        /// button.
        /// </summary>
        private async Task ShowMessage(string key)
        {
            await this.dialogService.ShowMessage(
                this.settingsService.GetSetting(key),
                this.settingsService.GetSetting("ApplicationName"),
                this.settingsService.GetSetting("OkDialogButton"));
        }

        #endregion
    }
}
