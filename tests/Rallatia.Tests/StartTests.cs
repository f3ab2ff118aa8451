/*
 * Start-up tests that run the app the way Android starts it, with no event API reachable. StartApp
 * deletes the app's files folder and starts a Phone.Device without settling it. It then runs an
 * optional check right after OnCreate, waits for the UI loop to go idle, and returns the
 * MainViewModel held by the application's Locator resource. The first test checks the state at
 * OnCreate, that start-up ends on the error page, and that every registered service resolves. The
 * second fills MainViewModel with one object of each kind and builds every page type on the UI
 * loop, collecting exceptions so that all failing pages are reported together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Android.App;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Infrastructure.Shared;
using Rallatia.Cross;
using Rallatia.Cross.Controls;
using Rallatia.Cross.Pages;
using Rallatia.Cross.Services;
using Rallatia.Logic.Contracts;
using Rallatia.Logic.ViewModels;
using Xunit;

namespace Rallatia.Tests
{
    /// <summary>
    /// The app started as Android starts it, on the Android stand-in, with no event API running.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// The pages that App, MainActivity and the navigation service create.
        /// </summary>
        private static readonly string[] listedPages =
        {
            "LoadingPage", "LoadingPageiOS", "ErrorPage", "OutOfServicePage", "HomePage", "AlternateHomePage",
            "AlternateMainPage", "MasterPage", "MenuPage", "AlternateMenuPage", "SupportPage", "ContactPage",
            "AboutPage", "PoliciesPage", "DynamicContentPage", "DaysPageiOS", "FavoritesPageiOS", "DaysPage",
            "MapPage", "LastestActivitiesPage", "ActivityDetailPage", "SearchActivityPage", "PeoplePage",
            "PeopleGroupPage", "PeopleGroupsPage", "PeopleFilteredGroupPage", "PeopleCategoriesPage",
            "PeopleByActivityPage", "PersonDetailPage", "SponsorsPage", "SponsorsByActivityPage", "IssuesPage",
            "IssuesGroupPage", "IssueChildrenPage", "IssueDetailPage", "NotificationsPage", "ItemsGroupPage",
            "ItemsPage", "ItemDetailPage", "SearchItemsPage", "FeedRssPage", "ForumPage", "NewCommentPage",
            "ResponseDetailPage", "CommentsPage", "SearchResponsesPage", "LocationsPage", "LocationDetailPage",
            "LocationsMapPage",
        };

        /// <summary>
        /// Wipes the app's files and starts the app on the device stand-in, which creates
        /// MainActivity and runs OnCreate; afterCreate looks at it before the UI loop runs on until
        /// the app is idle.
        /// </summary>
        private static MainViewModel StartApp(Action afterCreate = null)
        {
            // Deleting the files folder recursively makes each start begin with no stored data,
            // such as favourites or settings, left from an earlier test.
            string files = Path.Combine(AppContext.BaseDirectory, "data", "com.example.eventapp", "files");
            if (Directory.Exists(files))
            {
                Directory.Delete(files, true);
            }

            var device = new Phone.Device();
            // With settle false, Start returns right after OnCreate, so afterCreate sees the state
            // before Wait runs the loop until the app is idle.
            device.Start(settle: false);
            afterCreate?.Invoke();
            device.Wait();

            return ((ViewModelLocator)Xamarin.Forms.Application.Current.Resources["Locator"]).Main;
        }

        [Fact]
        public void OnCreateShowsTheLoadingPageAndStartEndsOnTheErrorPage()
        {
            MainViewModel main = StartApp(() =>
            {
                // Right after OnCreate: Forms is up, the App is current, the loading page shown.
                Assert.Equal("Android", Xamarin.Forms.Device.RuntimePlatform);
                Assert.IsType<App>(Xamarin.Forms.Application.Current);
                Assert.IsType<LoadingPageiOS>(Xamarin.Forms.Application.Current.MainPage);
                Assert.IsType<DependencyContainerService>(App.DependencyContainerService);
                // The static BindableBase.Container is the same object as App's container, so view
                // models resolve services from the app's registrations.
                Assert.Same(App.DependencyContainerService, BindableBase.Container);
                Assert.IsAssignableFrom<Rallatia.Cross.Contracts.IContext>(App.Context);
            });

            // App.Start ran through LoadEvent: with no event API it ends on the error page.
            var settings = App.DependencyContainerService.Resolve<ILocalizedSettingsService>();
            Assert.IsType<ErrorPage>(Xamarin.Forms.Application.Current.MainPage);
            // Either of the two status messages is accepted, and the next assertion requires that
            // some message was actually set.
            Assert.Contains(main.StatusMessage, new[] { settings.GetSetting("ConnectionErrorStatusMessage"), settings.GetSetting("LoadEventErrorStatusMessage") });
            Assert.False(string.IsNullOrEmpty(main.StatusMessage));

            // Every service that DependencyContainerService registers resolves.
            Type[] registered =
            {
                typeof(IPlatformService), typeof(IDialogService), typeof(IDbConnectionService), typeof(ILocalDataService),
                typeof(ISocialService), typeof(IFileService), typeof(ICrossService), typeof(IStorageSettingsService),
                typeof(IProgressDialogService), typeof(INavigationService), typeof(IHttpClientService),
                typeof(IDownloadService), typeof(IJsonService), typeof(ILocalizedSettingsService), typeof(IApiService),
                typeof(ICalendarService), typeof(IMediaService), typeof(IDependencyContainerService),
                typeof(INotificationService), typeof(MainViewModel),
            };
            // Resolve is generic, so MakeGenericMethod closes it for each type at run time, and
            // Invoke passes null because it takes no arguments.
            var resolve = typeof(IDependencyContainerService).GetMethod(nameof(IDependencyContainerService.Resolve));
            foreach (Type service in registered)
            {
                object instance = resolve.MakeGenericMethod(service).Invoke(App.DependencyContainerService, null);
                Assert.IsAssignableFrom(service, instance);
            }
            // MainViewModel resolves to the very instance the Locator holds, so there is one
            // shared instance.
            Assert.Same(main, App.DependencyContainerService.Resolve<MainViewModel>());
        }

        [Fact]
        public void EveryPageBuildsWithTheMainViewModelFilled()
        {
            MainViewModel main = StartApp();

            // A little data, through the view model's own members.
            var category = new CategoryViewModel { Id = "c1", Activities = new ObservableCollection<ActivityViewModel>() };
            var activity = new ActivityViewModel { ActivityId = "a1", Name = "Opening", Description = "Welcome", Date = DateTime.Today, Category = category, CategoryId = "c1", Location = "Main hall", Latitude = "41.38", Longitude = "2.17" };
            category.Activities.Add(activity);
            var day = new DayViewModel { Date = DateTime.Today, Name = "Monday", Number = "1", Activities = new ObservableCollection<ActivityViewModel> { activity }, Categories = new ObservableCollection<CategoryViewModel> { category } };
            var type = new TypeViewModel { Id = "t1", Name = "Speakers" };
            var issue = new IssueViewModel { Id = "i1", Title = "News", Description = "Text", PodcastUrl = "http://127.0.0.1/p.mp3", Type = type, ChildrenIssues = new ObservableCollection<IssueViewModel>() };
            var item = new ItemViewModel { Id = "it1", Title = "Poster", Description = "Text", Images = new ObservableCollection<ItemViewModel>() };
            var location = new LocationViewModel { Name = "Main hall", Address = "Harbour 1", Latitude = "41.38", Longitude = "2.17", PhoneNumber = "555", Type = type };
            var comment = new CommentViewModel { Id = "co1", Subject = "Hello", Content = "First", Date = DateTime.Now, Type = type };

            // Every selection and list the pages may bind to is given a value before any page is
            // built.
            main.ApplicationInfo = new ApplicationViewModel { Name = "Event", HeaderColor = "#112233", HeaderFontColor = "#FFFFFF", AlternateBackgroundColor = "#445566", AlternateFontColor = "#FFFFFF", Latitude = "41.38", Longitude = "2.17" };
            main.SelectedMenuItem = new MenuItemViewModel { Name = "Schedule", Content = "http://127.0.0.1/page.html", UseSecondaryAction = true, IsGroupingEnabled = true };
            main.MenuItems.Add(main.SelectedMenuItem);
            main.Days.Add(day);
            main.DaysFavorites.Add(day);
            main.SelectedDay = day;
            main.SelectedActivity = activity;
            main.LastestActivities.Add(activity);
            main.MapActivities.Add(activity);
            main.People.Add(new PersonViewModel { Name = "Ada", Biography = "Bio", Type = type });
            main.SelectedPerson = main.People[0];
            main.Sponsors.Add(new SponsorViewModel { Name = "Acme", Type = type });
            main.Issues.Add(issue);
            main.ChildrenIssues.Add(issue);
            main.SelectedIssue = issue;
            main.SelectedParentIssue = issue;
            main.Notifications.Add(new NotificationViewModel { Id = "n1", Title = "Notice", Description = "Text", DateTime = DateTime.Now });
            main.SelectedNotification = main.Notifications[0];
            main.SelectedItem = item;
            main.Locations.Add(location);
            main.SelectedLocation = location;
            main.SelectedMessage = new MessageViewModel { Name = "Ada", Email = "ada@example.com", Subject = "Hi", Notes = "Text" };
            main.CommentTypes.Add(type);
            main.Comments.Add(comment);
            main.SelectedComment = comment;
            main.NewComment = new CommentViewModel();
            main.FilterOptions.Add("All");

            // Every page of the list, and every other page type in Rallatia.Cross.Pages, built once on the UI loop.
            var assembly = typeof(App).Assembly;
            Type[] pageTypes = listedPages.Select(name => assembly.GetType("Rallatia.Cross.Pages." + name)).ToArray();
            // Each listed name must resolve to a type in Rallatia.Cross.Pages, so renaming a page
            // means updating listedPages.
            Assert.DoesNotContain(null, pageTypes);
            // Union adds every other concrete Page type in the namespace, without duplicates, so
            // new pages are built even if they are not listed.
            pageTypes = pageTypes.Union(assembly.GetTypes().Where(t => t.Namespace == "Rallatia.Cross.Pages" && typeof(Xamarin.Forms.Page).IsAssignableFrom(t) && !t.IsAbstract)).ToArray();

            var failures = new List<string>();
            // Post queues the work on the UI loop, and RunPending runs it before the failures are
            // checked.
            DeviceScreen.Post(() =>
            {
                foreach (Type pageType in pageTypes)
                {
                    try
                    {
                        Activator.CreateInstance(pageType);
                    }
                    catch (Exception exception)
                    {
                        // Activator wraps a constructor's exception in a
                        // TargetInvocationException, so the inner exception is recorded when there
                        // is one.
                        failures.Add(pageType.Name + ": " + (exception.InnerException ?? exception));
                    }
                }

                // The app's own page compositions (App.LoadHome).
                new ExtendedNavigationPage(new HomePage());
                new MasterPage { Master = new MenuPage(), Detail = new ExtendedNavigationPage(new AlternateMainPage()) };
                new MasterPage { Master = new AlternateMenuPage(), Detail = new ExtendedNavigationPage(new AlternateHomePage()) };
            });
            DeviceScreen.RunPending();

            Assert.Empty(failures);
        }
    }
}
