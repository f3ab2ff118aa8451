/*
 * Checks how the app starts and what its home pages do, using the shared device and served data of
 * DeviceTests. Each test sets what the server returns with Serve, sometimes changing the
 * application record, then starts the device and reads the screen dump for page stacks, status
 * texts and home contents. Some tests skip Serve to start against a backend that is down, or
 * switch connectivity, to reach the error page. StartWithHomeStyle sets the home style, the
 * streaming fields and the paid flag before a start.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using ByteSmith.WindowsAzure.Messaging;
using EventApi;
using Newtonsoft.Json.Linq;
using Phone;
using Plugin.Connectivity;
using Rallatia.Cross.Services;
using Rallatia.Logic.Resources;
using Xunit;

namespace Rallatia.Tests
{
    /// <summary>
    /// The start-up jobs: loading, the home pages, the error and out-of-service pages, back,
    /// resume and push.
    /// </summary>
    public class DeviceJobsTests : DeviceTests
    {
        [Fact]
        public void StartShowsTheLoadingPageThenTheHomePageWithTheEventsMenuAndColours()
        {
            this.Serve();

            // With settle set to false, Start returns as soon as the loading page shows; Wait then
            // returns the screen once the home is ready.
            Assert.Contains("pages: LoadingPageiOS", this.device.Start(settle: false));
            string home = this.device.Wait();

            // The bar shows the application's name with its bar and text colours.
            Assert.Contains("[Harbor Lights Festival] bar #0B3D6E text #FFFFFF", home);
            Assert.Contains("pages: ExtendedNavigationPage > HomePage", home);
            // Every item in the served menu file must appear as a row on the home page.
            foreach (JToken menuItem in JArray.Parse(File.ReadAllText(Path.Combine(Data, "menuitems.json"))))
            {
                Assert.Contains("- " + menuItem["Name"] + " | ", home);
            }
        }

        [Fact]
        public void AnApplicationOutOfServiceShowsTheOutOfServicePage()
        {
            this.Serve(app => app["OutOfService"] = true);

            string screen = this.device.Start();

            Assert.Contains("pages: OutOfServicePage", screen);
            Assert.Contains(Text("OutOfServiceStatusMessage"), screen);
        }

        [Fact]
        public void AnExceededCallsOrUsersLimitShowsTheQuotaTextAndNoLimitsLoadTheHome()
        {
            // A calls limit of 1 already shows the quota text at start, and a users limit of 0
            // does too. The home loads only when both limits are null.
            this.Serve(app => app["CallsLimit"] = 1);
            Assert.Contains(Text("QuotaExceededStatusMessage"), this.device.Start());

            this.Serve(app => { app["CallsLimit"] = null; app["UsersLimit"] = 0; });
            Assert.Contains(Text("QuotaExceededStatusMessage"), this.device.Start());

            this.Serve(app => { app["CallsLimit"] = null; app["UsersLimit"] = null; });
            Assert.Contains("> HomePage", this.device.Start());
        }

        [Fact]
        public void WithTheBackendDownTheErrorPageRetriesOnceItIsUp()
        {
            // Nothing is served before this start, so loading fails and the error page shows.
            // Serving afterwards lets Retry reach the home.
            string screen = this.device.Start();
            Assert.Contains("pages: ErrorPage", screen);
            Assert.Contains(Text("LoadEventErrorStatusMessage"), screen);

            this.Serve();

            Assert.Contains("> HomePage", this.device.Command("tap Retry"));
        }

        [Fact]
        public void StartedOfflineTheErrorPageRetriesOnceOnline()
        {
            this.Serve();
            // Connectivity reports offline before the start, which gives the connection message
            // instead of the load error. The online command restores the connection before Retry.
            CrossConnectivity.Current.IsConnected = false;

            string screen = this.device.Start();
            Assert.Contains("pages: ErrorPage", screen);
            Assert.Contains(Text("ConnectionErrorStatusMessage"), screen);

            this.device.Command("online");

            Assert.Contains("> HomePage", this.device.Command("tap Retry"));
        }

        [Fact]
        public void HomeStylesShowTheirPagesAndTheMasterDetailOnesOnlyWhenPaid()
        {
            // Without payment, styles 1 and 3 show the alternate home and style 2 the plain one.
            // With payment, styles 2 and 3 use a master-detail page whose menu page depends on the
            // style.
            Assert.Contains("> AlternateHomePage", this.StartWithHomeStyle(1, paid: false));
            Assert.Contains("> HomePage", this.StartWithHomeStyle(2, paid: false));
            Assert.Contains("> AlternateHomePage", this.StartWithHomeStyle(3, paid: false));
            Assert.Contains("pages: MasterPage(menu: AlternateMenuPage) > ExtendedNavigationPage > AlternateMainPage", this.StartWithHomeStyle(3, paid: true));

            string home = this.StartWithHomeStyle(2, paid: true);
            Assert.Contains("pages: MasterPage(menu: MenuPage) > ExtendedNavigationPage > AlternateMainPage", home);

            // One control per section, in order, each with its top elements.
            var lines = home.Split(Environment.NewLine).Select(l => l.Trim()).ToList();
            var sections = JArray.Parse(File.ReadAllText(Path.Combine(Data, "menuitems.json")))
                .Where(m => (bool)m["ShowTopItemsAtHome"]).OrderBy(m => (int)m["TopItemsOrder"]).Select(m => (string)m["TitleInHome"]).ToList();
            Assert.Equal(sections, lines.Where(sections.Contains).ToList());
            Assert.All(sections, title => Assert.StartsWith("-", lines[lines.IndexOf(title) + 1]));

            // The announcement pops up until the user asks not to see it again.
            Assert.Contains("Welcome to Harbor Lights", home);
            // Close hides the announcement only until the next start, while Don't show again keeps
            // it hidden after a restart.
            Assert.DoesNotContain("Welcome to Harbor Lights", this.device.Command("tap Close"));
            Assert.Contains("Welcome to Harbor Lights", this.device.Start());
            this.device.Command("tap Don't show again");
            home = this.device.Start();
            Assert.DoesNotContain("Welcome to Harbor Lights", home);

            // Streaming, RSS and the menu key.
            Assert.Contains("WebView http://127.0.0.1:5080/pages/stream.html", this.device.Command("tap Streaming"));
            Assert.DoesNotContain("WebView", this.device.Command("tap Close"));
            string feed = this.device.Command("tap Blog");
            Assert.Contains("pages: MasterPage(menu: MenuPage) > ExtendedNavigationPage > FeedRssPage", feed);
            Assert.Contains("- Lanterns in the making", feed);
            this.device.Command("back");
            // The menu command opens the master page's menu.
            Assert.Contains("pages: MasterPage(menu open: MenuPage) > MenuPage", this.device.Command("menu"));
        }

        [Fact]
        public void TopElementsWhoseEntryIsGoneAtHomeOpenNothing()
        {
            this.StartWithHomeStyle(2, paid: true);
            this.device.Command("tap Close");

            // A news item renamed since the home was built: its entry says there are no news.
            this.Serve("issues.json", issues => issues.First(i => (string)i["Title"] == "Programme announced")["Title"] = "Programme changed");
            Assert.Contains(Text("NoIssuesDialogMessage"), this.device.Command("tap Programme announced"));
            this.device.Command("tap " + Text("OkDialogButton"));

            // Offline, the notices list is gone: the home's Add reminder adds none.
            this.device.Command("offline");
            this.device.Command("tap Notices");
            this.device.Command("back");
            string home = this.device.Command("tap Add reminder");
            Assert.DoesNotContain(Text("ReminderCreatedDialogMessage"), home);
            Assert.Contains("[Add reminder]", home);
        }

        [Fact]
        public void BackAsksToLeaveOnTheHomePageAndGoesBackElsewhere()
        {
            this.Serve();
            this.device.Start();

            // Back on the home page asks whether to leave. Cancel keeps the activity running and
            // Accept finishes it, while back on any other page returns to the home.
            Assert.Contains("dialog: " + Text("ApplicationName") + " | " + Text("ExitApplicationDialogMessage"), this.device.Command("back"));
            Assert.DoesNotContain("dialog:", this.device.Command("tap " + Text("CancelDialogButton")));
            Assert.False(this.device.Activity.IsFinishing);

            Assert.Contains("> AboutPage", this.device.Command("tap About"));
            Assert.Contains("> HomePage", this.device.Command("back"));

            this.device.Command("back");
            this.device.Command("tap " + Text("AcceptDialogButton"));
            Assert.True(this.device.Activity.IsFinishing);
        }

        [Fact]
        public void ResumeReloadsTheEventAfterItsUpdateDateMovesOn()
        {
            this.Serve();
            this.device.Start();

            // Only the served data changes here; on resume the app sees the later UpdatedAt and
            // shows the new name without a restart.
            this.Serve(app => { app["Name"] = "Harbor Lights Festival 2027"; app["UpdatedAt"] = DateTime.Parse("2027-01-05T08:00:00"); });

            Assert.Contains("[Harbor Lights Festival 2027]", this.device.Command("resume"));
        }

        [Fact]
        public void PushRegistersWithTheHubAndShowsAMessageAsANotification()
        {
            JToken app = ExampleApplication();
            var hub = new NotificationHub((string)app["HubName"], (string)app["HubConnectionString"]);
            // Unregistering first ensures that the registration checked below comes from this
            // start.
            hub.UnregisterNativeAsync().Wait();
            this.Serve();

            this.device.Start();
            // The hub's registration must carry the device's registration id and exactly one tag.
            Assert.Equal(NotificationService.myRegistrationID, hub.Registration.PNSHandle);
            Assert.Equal(new[] { PushHandlerBroadcastReceiver.Tag }, hub.Registration.Tags);

            // A push with message and sender extras shows the message as notification 1 under the
            // receiver's application name. It is also stored under last_msg in the activity's
            // private preferences.
            string screen = this.device.Command("push message=Gates open at nine sender=crew");

            Assert.Contains("notification 1: " + PushHandlerBroadcastReceiver.ApplicationName + " | Gates open at nine", screen);
            string stored = this.device.Activity.GetSharedPreferences(this.device.Activity.PackageName, FileCreationMode.Private).GetString("last_msg", null);
            Assert.Contains("message=Gates open at nine", stored);
            Assert.Contains("sender=crew", stored);
        }

        #region Helpers

        /// <summary>
        /// Serves data with the given home style and streaming shown at home, embedding the same
        /// URL as StreamingUrl. It then sets whether the server reports the application as paid and
        /// returns the screen after the start.
        /// </summary>
        private string StartWithHomeStyle(int style, bool paid)
        {
            this.Serve(app => { app["HomeStyle"]["EnumId"] = style; app["ShowStreamingAtHome"] = true; app["StreamingEmbedded"] = app["StreamingUrl"]; });
            this.server.IsPaid = paid;
            return this.device.Start();
        }

        #endregion
    }
}
