/*
 * Represents one configurable menu entry and runs what happens when the user picks it. Most
 * properties are plain values that the menu and its pages read. When GoToMenuOptionCommand fires,
 * the entry makes itself MainViewModel's selected item, tracks the page by its Type name, clears
 * the navigation stack and raises "CloseMenu". It then switches on Type: a branch either loads
 * data through MainViewModel and navigates when something was loaded, or shows a localized dialog
 * when nothing was. The injected services are resolved once in the constructor, while
 * MainViewModel is resolved again on every run of the command.
 */
namespace Rallatia.Logic.ViewModels
{
    using Enumerations;
    using Helpers;
    using Infrastructure.Common;
    using Infrastructure.Common.Contracts;
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    public class MenuItemViewModel : BindableBase
    {
        private IDialogService dialogService;
        private INavigationService navigationService;
        private ICrossService crossService;
        private ILocalizedSettingsService settingsService;

        private ObservableCollection<TopElementViewModel> topElements;

        /// <summary>
        /// The services are fetched from the shared container when the entry is constructed and
        /// kept for its lifetime. TopElements starts as an empty collection rather than null, so
        /// consumers can iterate it without a null check.
        /// </summary>
        public MenuItemViewModel()
        {
            this.dialogService = GetInstance<IDialogService>();
            this.navigationService = GetInstance<INavigationService>();
            this.crossService = GetInstance<ICrossService>();
            this.settingsService = GetInstance<ILocalizedSettingsService>();

            TopElements = new ObservableCollection<TopElementViewModel>();
        }

        // General properties
        public string Name { get; set; }
        public string Description { get; set; }
        public int Order { get; set; }
        public MenuItemTypes Type { get; set; }

        // Visual features
        public string Color { get; set; }
        public string FontColor { get; set; }
        public string AlternateFontColor { get; set; }
        public string Icon { get; set; }

        // Type Content properties
        public string Content { get; set; }
        public int TypeSection { get; set; }
        public bool DownloadImages { get; set; }

        // Type FeedRss properties
        public string Url { get; set; }
        public bool ExternalNavigation { get; set; }

        // Notifications visual attributes
        public string AlternateSecondaryFontColor { get; set; }
        public string InternalImageUrl { get; set; }
        public string InternalDescription { get; set; }

        // SideMenu properties
        public bool IsOpen { get; set; }
        public bool AllowUserInteraction { get; set; }

        // TopMenu properties
        public bool ShowTopItemsAtHome { get; set; }
        public int? TopItemsCount { get; set; }
        public int? TopItemsOrder { get; set; }

        // TopElement properties
        public bool ShowMoreButton { get; set; }
        public string ResourceTypeId { get; set; }
        public bool RoundedImages { get; set; }
        public string TitleInHome { get; set; }
        public bool ShowListDecorator { get; set; }
        public bool ShowInternalDescription { get; set; }
        public bool ShowInternalImage { get; set; }

        /// <summary>
        /// This is the only property here whose setter goes through Set. All other properties are
        /// plain auto-properties, so replacing TopElements is the only change on this class a
        /// binding is told about.
        /// </summary>
        public ObservableCollection<TopElementViewModel> TopElements
        {
            get { return this.topElements; }
            set { this.Set(ref this.topElements, value); }
        }

        /// <summary>
        /// A new RelayCommand wrapping GoToMenuOption is built on every read, so two reads return
        /// different command instances.
        /// </summary>
        public ICommand GoToMenuOptionCommand
        {
            get { return new RelayCommand(GoToMenuOption); }
        }

        /// <summary>
        /// The header values have internal setters, so only code in this assembly can assign them,
        /// while bindings can still read them.
        /// </summary>
        public string HeaderColor { get; internal set; }
        public int HeaderHeight { get; internal set; }
        public double HeaderOpacity { get; internal set; }
        public string HeaderTextColor { get; internal set; }

        /// <summary>
        /// Both flags are only tested with == true, so null and false behave the same: the People
        /// branch goes straight to the plain list page.
        /// </summary>
        public bool? ViewCategoryFirst { get; set; }

        public bool? ViewGroupFirst { get; set; }

        /// <summary>
        /// This is async void so it can serve as the RelayCommand action; callers cannot await it.
        /// Each branch finishes its awaited load before deciding whether to navigate.
        /// </summary>
        private async void GoToMenuOption()
        {
            var main = GetInstance<MainViewModel>();
            // This must come first because later branches read
            // main.SelectedMenuItem.ResourceTypeId and its View*First flags, which at this point
            // are this same instance's values.
            main.SelectedMenuItem = this;
            main.TrackPage(this.Type.ToString());

            // The stack is cleared and the CloseMenu notification raised before the switch, so
            // they run for every Type, including Link, Forum and the unsupported default case that
            // never navigate here.
            navigationService.ClearStack();
            main.RaisePropertyChanged("CloseMenu");

            switch (this.Type)
            {
                
                case MenuItemTypes.Schedule:
                    
                    await main.LoadSchedule();

                    break;

                case MenuItemTypes.Favorites:

                    main.LoadFavorites();

                    break;

                // Map navigates only when filter options were loaded. Unlike most branches, an
                // empty result shows no dialog, and the user simply stays where they were.
                case MenuItemTypes.Map:
                    
                    await main.LoadMap();

                    if (main.FilterOptions.Count > 0)
                    {
                        await navigationService.Navigate("MapPage");
                    }

                    break;

                case MenuItemTypes.Web:

                    await navigationService.Navigate("DynamicContentPage");

                    break;

                case MenuItemTypes.People:

                    // ResourceTypeId decides the page. If it is empty, ViewCategoryFirst == true
                    // leads to the categories page and anything else to PeoplePage. If it is set,
                    // ViewGroupFirst == true leads to the groups page and anything else to
                    // PeopleGroupPage. For example, ResourceTypeId "" with ViewCategoryFirst true
                    // fills the categories and opens PeopleCategoriesPage.
                    await main.LoadPeople(main.SelectedMenuItem.ResourceTypeId, this);

                    if (main.People.Count > 0)
                    {
                        if (string.IsNullOrEmpty(main.SelectedMenuItem.ResourceTypeId))
                        {
                            if (main.SelectedMenuItem.ViewCategoryFirst == true)
                            {
                                // The categories are built from the loaded people before
                                // navigating, so the page opens with its list already filled. The
                                // groups call below does the same.
                                ViewModelHelper.SetPeopleCategories(main.PeopleCategories, main.People);
                                await navigationService.Navigate("PeopleCategoriesPage");
                            }
                            else
                            {
                                await navigationService.Navigate("PeoplePage");
                            }
                        }
                        else
                        {
                            if (main.SelectedMenuItem.ViewGroupFirst == true)
                            {
                                ViewModelHelper.SetPeopleGroups(main.PeopleGroups, main.People, main.ApplicationInfo);
                                await navigationService.Navigate("PeopleGroupsPage");
                            }
                            else
                            {
                                await navigationService.Navigate("PeopleGroupPage");
                            }
                        }
                    }
                    else
                    {
                        // All empty-result dialogs follow this pattern: a type-specific localized
                        // message, with ApplicationName as the title and OkDialogButton as the
                        // button text.
                        await dialogService.ShowMessage(
                            this.settingsService.GetSetting("NoPeopleDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
                    }

                    break;

                case MenuItemTypes.Items:

                    // DownloadImages is passed through to the loader. The emptiness check uses
                    // ItemTypes, not an item list. An empty ResourceTypeId opens the group page
                    // and a set one opens ItemsPage.
                    await main.LoadItems(this.DownloadImages, main.SelectedMenuItem.ResourceTypeId);

                    if (main.ItemTypes.Count > 0)
                    {
                        if (string.IsNullOrEmpty(main.SelectedMenuItem.ResourceTypeId))
                        {
                            await navigationService.Navigate("ItemsGroupPage");
                        }
                        else
                        {
                            await navigationService.Navigate("ItemsPage");
                        }
                    }
                    else
                    {
                        await dialogService.ShowMessage(
                            this.settingsService.GetSetting("NoItemsDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
                    }

                    break;

                case MenuItemTypes.Support:

                    // A fresh MessageViewModel is assigned before navigating, so the support form
                    // always opens with empty fields. Contact does the same.
                    main.SelectedMessage = new MessageViewModel();
                    await navigationService.Navigate("SupportPage");

                    break;

                case MenuItemTypes.About:

                    await navigationService.Navigate("AboutPage");

                    break;

                case MenuItemTypes.Policies:

                    await navigationService.Navigate("PoliciesPage");

                    break;

                case MenuItemTypes.Issues:

                    // Here the mapping runs the other way from Items: an empty ResourceTypeId
                    // opens IssuesPage and a set one opens IssuesGroupPage.
                    await main.LoadIssues(main.SelectedMenuItem.ResourceTypeId, this);

                    if (main.Issues.Count > 0)
                    {
                        if (string.IsNullOrEmpty(main.SelectedMenuItem.ResourceTypeId))
                        {
                            await navigationService.Navigate("IssuesPage");
                        }
                        else
                        {
                            await navigationService.Navigate("IssuesGroupPage");
                        }
                    }
                    else
                    {
                        await dialogService.ShowMessage(
                            this.settingsService.GetSetting("NoIssuesDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
                    }

                    break;

                case MenuItemTypes.LastestActivities:

                    await main.LoadLatestActivities();
                    
                    if (main.LastestActivities.Count > 0)
                    {
                        await navigationService.Navigate("LastestActivitiesPage");
                    }
                    else
                    {
                        await dialogService.ShowMessage(
                            this.settingsService.GetSetting("NoActivitiesDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
                    }

                    break;

                case MenuItemTypes.Notifications:

                    // A null Notifications list also navigates. Only a non-null, empty list shows
                    // the dialog.
                    await main.LoadNotifications(true);

                    if (main.Notifications == null || main.Notifications.Count > 0)
                    {
                        await navigationService.Navigate("NotificationsPage");
                    }
                    else
                    {
                        await dialogService.ShowMessage(
                            this.settingsService.GetSetting("NoNotificationsDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
                    }

                    break;

                case MenuItemTypes.Sponsors:

                    await main.LoadSponsors(this);

                    if (main.Sponsors.Count > 0)
                    {
                        await navigationService.Navigate("SponsorsPage");
                    }
                    else
                    {
                        await dialogService.ShowMessage(
                            this.settingsService.GetSetting("NoSponsorsDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
                    }

                    break;

                case MenuItemTypes.Link:
                    
                    // The URL is handed to the platform service without an emptiness check, and no
                    // in-app page is opened.
                    crossService.OpenLink(this.Url);

                    break;

                case MenuItemTypes.FeedRss:

                    // A missing Url and a feed that loads with zero posts both end in the same
                    // NoRssPostsDialogMessage dialog.
                    if (!string.IsNullOrEmpty(Url))
                    {
                        await main.LoadFeedRss(this);

                        if (main.FeedsRss.Count > 0)
                        {
                            await navigationService.Navigate("FeedRssPage");
                        }
                        else
                        {
                            await dialogService.ShowMessage(
                                this.settingsService.GetSetting("NoRssPostsDialogMessage"),
                                this.settingsService.GetSetting("ApplicationName"),
                                this.settingsService.GetSetting("OkDialogButton"));
                        }
                    }
                    else
                    {
                        await dialogService.ShowMessage(
                                this.settingsService.GetSetting("NoRssPostsDialogMessage"),
                                this.settingsService.GetSetting("ApplicationName"),
                                this.settingsService.GetSetting("OkDialogButton"));
                    }

                    break;

                case MenuItemTypes.Contact:
                    
                    main.SelectedMessage = new MessageViewModel();
                    await navigationService.Navigate("ContactPage");
                    break;

                case MenuItemTypes.Forum:

                    // No navigation or dialog happens in this branch; whatever follows depends
                    // entirely on LoadForum.
                    await main.LoadForum(this);
                    break;


                case MenuItemTypes.LocationsMap:

                    // Like Map, this branch does nothing further when no filter options were
                    // loaded.
                    await main.LoadLocationsMap();

                    if (main.FilterOptions.Count > 0)
                    {
                        await navigationService.Navigate("LocationsMapPage");
                    }

                    break;

                case MenuItemTypes.Locations:

                    await main.LoadLocations();

                    if (main.Locations.Count > 0)
                    {
                        await navigationService.Navigate("LocationsPage");
                    }
                    else
                    {
                        await dialogService.ShowMessage(
                            this.settingsService.GetSetting("NoLocationsDialogMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));
                    }

                    break;

                case MenuItemTypes.SearchItems:

                    await navigationService.Navigate("SearchItems");

                    break;

                // Any Type value without its own case above, including Schedule-like values not
                // listed, ends here with the unsupported-module dialog after the stack has already
                // been cleared.
                default:

                    await dialogService.ShowMessage(
                            this.settingsService.GetSetting("ModuleUnsupportedMessage"),
                            this.settingsService.GetSetting("ApplicationName"),
                            this.settingsService.GetSetting("OkDialogButton"));

                    break;
            }
        }

        public bool IsGroupingEnabled { get; set; }
        public bool UseSecondaryAction { get; set; }
    }
}
