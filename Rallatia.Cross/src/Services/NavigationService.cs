/*
 * Turns a page name into a new Xamarin.Forms page and pushes it onto the shared App.Navigator.
 * Before pushing, it clears the main view model's notification flag and has the cross service
 * recolour the header. The view-model locator is read from the application resources on every
 * Navigate call, while the cross service is fetched once through GetInstance in the constructor.
 * GoBack pops one page, ClearStack drops everything above the root, and Restart passes control to
 * the application context. All stack changes go through the static App.Navigator, so this class
 * keeps no navigation state of its own beyond the cross service reference.
 */
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Infrastructure.Shared;

using System.Threading.Tasks;
using Rallatia.Cross.Pages;
using Xamarin.Forms;

using Rallatia.Logic.ViewModels;

namespace Rallatia.Cross.Services
{
    /// <summary>
    /// Pages are chosen by name, not by type; the generic overload is not supported.
    /// </summary>
    public class NavigationService : BindableBase, INavigationService
    {
        #region Fields

        
        /// <summary>
        /// Set only in the constructor and read by Navigate, once per call, before any page is
        /// pushed; nothing reassigns it afterwards.
        /// </summary>
        private ICrossService crossService;

        #endregion

        public NavigationService()
        {
            
            // Resolved once at construction, so the container must already have ICrossService
            // registered.
            crossService = GetInstance<ICrossService>();
        }

        /// <summary>
        /// T is never read, and no mapping from type to page exists anywhere in this class; the
        /// method is here as part of INavigationService.
        /// </summary>
        public void Navigate<T>()
        {
            // Callers must use the string overload; this one always throws.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Matching is an exact, case-sensitive string comparison, so "supportpage" or "SupportPage
        /// " falls through to no case. A null viewName is passed on to SetHeaderColor and then
        /// matches no case, because a switch on a null string does not throw. The returned task
        /// completes only after the push completes, so an exception thrown by PushAsync reaches the
        /// awaiting caller.
        /// </summary>
        public async Task Navigate(string viewName)
        {
            // This needs Application.Current to be set and a "Locator" resource of type
            // ViewModelLocator. A resource of another type makes the cast throw before the flag or
            // the header colour changes.
            var locator = (ViewModelLocator)Application.Current.Resources["Locator"];
            // Any navigation clears the notification selection flag first, even when viewName
            // matches no page.
            locator.Main.IsSelectedNotification = false;

            // The header colour is set before the page is built and pushed, so the new page shows
            // with the right bar colours. This runs even for names with no case below.
            crossService.SetHeaderColor(viewName);

            // Each case builds a new page, gives it the localized "Back" label and pushes it. A
            // name with no case pushes nothing, but the header colour and flag above have already
            // changed. Names must match CrossService.SetHeaderColor for the colour to follow the
            // section.
            switch (viewName)
            {
                case "SupportPage":
                    var supportPage = new SupportPage();
                    
                    // This label is what pages pushed on top of this one show on their back
                    // button.
                    NavigationPage.SetBackButtonTitle(supportPage, locator.Resources["Back"]);
                    // Awaited, so the switch does not leave this case until the navigator has
                    // finished the push.
                    await App.Navigator.PushAsync(supportPage);

                    break;
                case "ItemDetailPage":
                    // Nothing that identifies an item is passed in, since the constructor takes no
                    // arguments. Whatever the detail page shows must come from state set before
                    // Navigate is called.
                    var itemDetailPage = new ItemDetailPage(); 


                    // The label is looked up in the locator's Resources again on every push rather
                    // than cached in this service.
                    NavigationPage.SetBackButtonTitle(itemDetailPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(itemDetailPage);
                    break;



                case "AboutPage":
                    var aboutPage = new AboutPage();
                    
                    NavigationPage.SetBackButtonTitle(aboutPage, locator.Resources["Back"]);
                    // Every case uses the same create, label and push steps. A page name is only
                    // reachable once a case for it exists here.
                    await App.Navigator.PushAsync(aboutPage);
                    break;



                case "ContactPage":
                    var contactPage = new ContactPage();
                    
                    NavigationPage.SetBackButtonTitle(contactPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(contactPage);
                    break;



                case "PoliciesPage":
                    var policiesPage = new PoliciesPage();
                    
                    NavigationPage.SetBackButtonTitle(policiesPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(policiesPage);
                    break;

                case "SchedulePage":

                    // The name "SchedulePage" opens the iOS days page, while "DaysPage" below
                    // opens the other days page.
                    var schedulePage = new DaysPageiOS();
                    
                    NavigationPage.SetBackButtonTitle(schedulePage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(schedulePage);
                    break;
                case "FavoritesPage":
                    // "FavoritesPage" always opens the iOS variant, whatever the platform.
                    var favoritesPage = new FavoritesPageiOS();
                    
              NavigationPage.SetBackButtonTitle(favoritesPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(favoritesPage);
                    break;



                // The name is spelled "Lastest" here and in SetHeaderColor; both must stay in
                // step.
                case "LastestActivitiesPage":
                    var latestActivitiesPage = new LastestActivitiesPage();
                    
                    NavigationPage.SetBackButtonTitle(latestActivitiesPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(latestActivitiesPage);
                    break;

                case "ForumPage":
                    // A new instance is created on each call, so navigating to the same name twice
                    // leaves two separate pages on the stack, and GoBack has to pop both.
                    var forumPage = new ForumPage();
                    
              NavigationPage.SetBackButtonTitle(forumPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(forumPage);
                    break;

                case "NewCommentPage":
                    var newCommentPage = new NewCommentPage();
                    
              NavigationPage.SetBackButtonTitle(newCommentPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(newCommentPage);
                    break;


                case "MapPage":
                    // "MapPage" and "LocationsMapPage" further down are separate names that open
                    // separate page classes.
                    var mapPage = new MapPage();
                    
                    NavigationPage.SetBackButtonTitle(mapPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(mapPage);
                    break;
                case "DaysPage":
                    // Together with "SchedulePage" above, two names now lead to a days page. Which
                    // one is used depends only on the string the caller passes.
                    var daysPage = new DaysPage();
                    
              NavigationPage.SetBackButtonTitle(daysPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(daysPage);
                    break;
                case "DynamicContentPage":

                    var dynamicContentPage = new DynamicContentPage();
                    
              NavigationPage.SetBackButtonTitle(dynamicContentPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(dynamicContentPage);
                    break;



                case "PeoplePage":
                    // The page type for each name is fixed at compile time. Adding a people page,
                    // or any other page, means adding a case to this switch.
                    var peoplePage = new PeoplePage();
                    
                    NavigationPage.SetBackButtonTitle(peoplePage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(peoplePage);
                    break;

                case "PeopleGroupPage":
                    var peopleGroupPage = new PeopleGroupPage();
                    
                    NavigationPage.SetBackButtonTitle(peopleGroupPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(peopleGroupPage);
                    break;

                case "PeopleGroupsPage":
                    var peopleGroupsPage = new PeopleGroupsPage();
                    
                    NavigationPage.SetBackButtonTitle(peopleGroupsPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(peopleGroupsPage);
                    break;
                case "PeopleFilteredGroupPage":
                    var peopleFilteredGroupPage = new PeopleFilteredGroupPage();
                    
                    NavigationPage.SetBackButtonTitle(peopleFilteredGroupPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(peopleFilteredGroupPage);
                    break;

                case "PeopleCategoriesPage":
                    var peopleCategoriesPage = new PeopleCategoriesPage();
                    
                    NavigationPage.SetBackButtonTitle(peopleCategoriesPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(peopleCategoriesPage);
                    break;

                case "PeopleByActivityPage":
                    var peopleByActivityPage = new PeopleByActivityPage();
                    
                    NavigationPage.SetBackButtonTitle(peopleByActivityPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(peopleByActivityPage);
                    break;
                case "SponsorsByActivityPage":
                    var sponsorsByActivityPage = new SponsorsByActivityPage();
                    
              NavigationPage.SetBackButtonTitle(sponsorsByActivityPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(sponsorsByActivityPage);
                    break;





                case "PersonDetailPage":
                    // As with ItemDetailPage, no person is passed to the page here. The page gets
                    // whatever it displays from elsewhere.
                    var personDetailPage = new PersonDetailPage();
                    
                    NavigationPage.SetBackButtonTitle(personDetailPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(personDetailPage);
                    break;

                case "ActivityDetailPage":
                    var activityDetailPage = new ActivityDetailPage();
                    
                    NavigationPage.SetBackButtonTitle(activityDetailPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(activityDetailPage);
                    break;

                case "SearchActivityPage":
                    var searchActivityPage = new SearchActivityPage();
                    
                    NavigationPage.SetBackButtonTitle(searchActivityPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(searchActivityPage);
                    break;

                case "SearchResponsesPage":
                    var searchResponsesPage = new SearchResponsesPage();
                    
              NavigationPage.SetBackButtonTitle(searchResponsesPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(searchResponsesPage);
                    break;

                case "IssuesPage":
                    // Nothing here checks what is already on the stack, so the issue pages can be
                    // pushed in any order and to any depth.
                    var issuesPage = new IssuesPage();
                    
                    NavigationPage.SetBackButtonTitle(issuesPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(issuesPage);
                    break;

                case "IssuesGroupPage":
                    var issuesGroupPage = new IssuesGroupPage();
                    
                    NavigationPage.SetBackButtonTitle(issuesGroupPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(issuesGroupPage);
                    break;

                case "IssueChildrenPage":
                    var issueChildrenPage = new IssueChildrenPage();
                    
                    NavigationPage.SetBackButtonTitle(issueChildrenPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(issueChildrenPage);
                    break;

                case "IssueDetailPage":
                    var issueDetailPage = new IssueDetailPage();
                    
              NavigationPage.SetBackButtonTitle(issueDetailPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(issueDetailPage);
                    break;

                case "SponsorsPage":
                    var sponsorsPage = new SponsorsPage();
                    
                    NavigationPage.SetBackButtonTitle(sponsorsPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(sponsorsPage);
                    break;

                case "NotificationsPage":
                    // The notification flag at the top of this method is cleared even when the
                    // target is NotificationsPage itself, because the reset runs before the
                    // switch.
                    var notificationsPage = new NotificationsPage();
                    
              NavigationPage.SetBackButtonTitle(notificationsPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(notificationsPage);
                    break;

                case "ItemsGroupPage":
                    var itemsGroupPage = new ItemsGroupPage();
                    
              NavigationPage.SetBackButtonTitle(itemsGroupPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(itemsGroupPage);
                    break;
                case "ItemsPage":
                    var itemsPage = new ItemsPage();
                    
                    NavigationPage.SetBackButtonTitle(itemsPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(itemsPage);
                    break;
                case "FeedRssPage":
                    // Like the other cases, this does not check whether a FeedRssPage is already
                    // on top. Repeated calls stack duplicates.
                    var feedRssPage = new FeedRssPage();
                    
              NavigationPage.SetBackButtonTitle(feedRssPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(feedRssPage);
                    break;

                case "ResponseDetailPage":
                    var responseDetailPage = new ResponseDetailPage();
                    
              NavigationPage.SetBackButtonTitle(responseDetailPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(responseDetailPage);
                    break;

                case "CommentsPage":
                    var commentsPage = new CommentsPage();
                    
              NavigationPage.SetBackButtonTitle(commentsPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(commentsPage);
                    break;

                case "LocationDetailPage":
                    // The location pages follow the same rule as the others: no location is passed
                    // in, and each call pushes a fresh instance.
                    var locationDetailPage = new LocationDetailPage();
                    
              NavigationPage.SetBackButtonTitle(locationDetailPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(locationDetailPage);
                    break;

                case "LocationsMapPage":
                    var locationsMapPage = new LocationsMapPage();
                    
              NavigationPage.SetBackButtonTitle(locationsMapPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(locationsMapPage);
                    break;

                case "LocationsPage":
                    var locationsPage = new LocationsPage();
                    
              NavigationPage.SetBackButtonTitle(locationsPage, locator.Resources["Back"]);
              await App.Navigator.PushAsync(locationsPage);
                    break;


                // This name has no "Page" suffix, unlike the class it opens; it also has no case
                // in SetHeaderColor, so it takes the application header colours.
                case "SearchItems":
                    // The variable and the class both carry the "Page" suffix; only the case label
                    // lacks it. Callers have to pass "SearchItems" exactly.
                    var searchItemsPage = new SearchItemsPage();
                    
                    NavigationPage.SetBackButtonTitle(searchItemsPage, locator.Resources["Back"]);
                    await App.Navigator.PushAsync(searchItemsPage);
                    break;


            }
        }


        /// <summary>
        /// Starts the application context again; the navigation stack is not cleared here.
        /// </summary>
        public void Restart()
        {
            // Synchronous: it returns when Start returns, and it changes neither the header colour
            // nor the notification flag.
            App.Context.Start();
        }

        /// <summary>
        /// The stack depth is not checked before popping. What happens when only the root page
        /// remains is up to the navigator.
        /// </summary>
        public async Task GoBack()
        {

            // Pops only the top page; the header colour is not restored for the page underneath.
            await App.Navigator.PopAsync();
        }

        /// <summary>
        /// Removes every page above the root, from the top down; the root at index 0 is kept. With
        /// one page or none, the loop does not run.
        /// </summary>
        public void ClearStack() {
            // Walking backwards keeps the indices of the remaining pages valid while pages are
            // removed.
            for (int i = App.Navigator.Navigation.NavigationStack.Count-1; i > 0; i--) {
                // Count is read once, when the loop starts, and each removal shrinks the stack by
                // one, so i always points at the current top. Example: with three pages, i starts
                // at 2 and removes that page, then removes index 1, which leaves only index 0.
                var page = App.Navigator.Navigation.NavigationStack[i];
                // RemovePage is synchronous and not awaited, so the whole loop runs in one pass
                // with no animation between removals.
                App.Navigator.Navigation.RemovePage(page);
            }
        }
    }
}
