/*
 * Checks the content screens: each test opens a home menu entry, follows taps through list and
 * detail pages, and compares the returned screen dump with the served data. Several tests empty
 * one served JSON list with Serve and tap the entry again without restarting, and the entry then
 * shows its no-data dialog, so the data is read when the entry is tapped. Tests that change a menu
 * item or a record used at start restart the device after Serve.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Rallatia.Tests
{
    /// <summary>
    /// The content jobs: people, sponsors, news and podcasts, items, item search, locations and
    /// the locations map. A test closes the dialog it ends on: the test waits for the tap's work,
    /// which waits for the dialog.
    /// </summary>
    public class ContentJobsTests : DeviceTests
    {
        /// <summary>
        /// The People entry shows categories first. A category lists its people, and a person with
        /// a biography opens a detail page.
        /// </summary>
        [Fact]
        public void PeopleShowTheirCategoriesOrGroupsFirstAndOpenAPersonWithABiography()
        {
            string screen = this.Open("People");
            Assert.Contains("> PeopleCategoriesPage", screen);
            Assert.Contains("- Speakers", screen);

            screen = this.device.Command("tap Speakers");
            Assert.Contains("> PeopleFilteredGroupPage", screen);
            // The filtered Speakers list leaves out a person who is not in that category.
            Assert.DoesNotContain("Lena Sorensen", screen);
            screen = this.device.Command("tap Marta Quiroga");
            Assert.Contains("> PersonDetailPage", screen);
            Assert.Contains("Historian of the Galician coast", screen);

            this.device.Command("back");
            this.device.Command("back");
            // A person without a biography opens no page and shows the no-data dialog instead.
            this.device.Command("tap Staff");
            Assert.Contains("dialog: Harbor Lights | " + Text("NoDataMessage"), this.device.Command("tap Tom Alvarez"));
            this.device.Command("tap OK");

            // The Speakers entry names a type and asks for its groups first.
            this.device.Command("back");
            this.device.Command("back");
            screen = this.device.Command("tap Speakers");
            // This home entry, unlike People, shows the groups of its type before any person.
            Assert.Contains("> PeopleGroupsPage", screen);
            Assert.Contains("- Workshops", screen);
            // Picking the Talks group lists only that group's members.
            screen = this.device.Command("tap Talks");
            Assert.Contains("- Marta Quiroga", screen);
            Assert.DoesNotContain("Daniel Okafor", screen);
        }

        [Fact]
        public void PeopleWithoutCategoriesOrGroupsFirstAreListedAndNoneShowsTheDialog()
        {
            // Turning both flags off makes both entries list people directly, with no categories
            // or groups first.
            this.Serve("menuitems.json", menu =>
            {
                menu.Single(m => (string)m["Id"] == "mi-people")["ViewCategoryFirst"] = false;
                menu.Single(m => (string)m["Id"] == "mi-people-speakers")["ViewGroupFirst"] = false;
            });
            this.device.Start();

            string screen = this.device.Command("tap People");
            Assert.Contains("> PeoplePage", screen);
            Assert.Contains("- Lena Sorensen", screen);
            Assert.Contains("- Priya Nair", screen);
            this.device.Command("back");
            screen = this.device.Command("tap Speakers");
            // The Speakers entry then lists its whole group on one page, still limited to its own
            // type.
            Assert.Contains("> PeopleGroupPage", screen);
            Assert.Contains("- Daniel Okafor", screen);
            Assert.DoesNotContain("Lena Sorensen", screen);
            this.device.Command("back");

            // With the people list emptied and no restart, the next tap on People reads the empty
            // list and shows the no-people dialog.
            this.Serve("people.json", people => people.Clear());
            Assert.Contains("dialog: Harbor Lights | " + Text("NoPeopleDialogMessage"), this.device.Command("tap People"));
            this.device.Command("tap OK");
        }

        [Fact]
        public void SponsorsAreListedAndOpenTheirUrlsAndNoneShowsTheDialog()
        {
            string screen = this.Open("Sponsors");
            Assert.Contains("> SponsorsPage", screen);
            // Each sponsor row shows the sponsor's name and level, and tapping a sponsor opens its
            // URL.
            Assert.Contains("- Bayline Ferries | Gold", screen);

            Assert.Contains("link opened: https://saltworks.example/", this.device.Command("tap Saltworks Bakery"));

            this.device.Command("back");
            this.Serve("sponsors.json", sponsors => sponsors.Clear());
            Assert.Contains("dialog: Harbor Lights | " + Text("NoSponsorsDialogMessage"), this.device.Command("tap Sponsors"));
            this.device.Command("tap OK");
        }

        [Fact]
        public void NewsOpenTheChildrenOrTheDetailWithItsSourceVideoAndShareAndNoneShowsTheDialog()
        {
            string screen = this.Open("News");
            Assert.Contains("> IssuesPage", screen);
            Assert.Contains("- Festival guide", screen);

            // A news item with children opens a list of them. A child opens its detail, whose bar
            // shows the child's title and the colour given in its data.
            Assert.Contains("> IssueChildrenPage", this.device.Command("tap Festival guide"));
            screen = this.device.Command("tap Where to eat");
            Assert.Contains("> IssueDetailPage", screen);
            Assert.Contains("[Where to eat] bar #2E7D32", screen);

            this.device.Command("back");
            this.device.Command("back");
            // A top-level item without children opens its detail directly, with no Play button.
            // Source and Video open links, and Share sends the title, the source link and a
            // hashtag as the shared text.
            screen = this.device.Command("tap Programme announced");
            Assert.Contains("Everything about programme announced.", screen);
            Assert.DoesNotContain("[Play]", screen);
            Assert.Contains("link opened: http://127.0.0.1:5080/pages/welcome.html", this.device.Command("tap Source"));
            Assert.Contains("link opened: http://127.0.0.1:5080/pages/video.html", this.device.Command("tap Video"));
            Assert.Contains("android.intent.extra.TEXT=Programme announced http://127.0.0.1:5080/pages/welcome.html #HarborLights", this.device.Command("tap Share"));

            this.device.Command("back");
            this.device.Command("back");
            this.Serve("issues.json", issues => issues.Clear());
            Assert.Contains("dialog: Harbor Lights | " + Text("NoIssuesDialogMessage"), this.device.Command("tap News"));
            this.device.Command("tap OK");
        }

        [Fact]
        public void APodcastPlaysPausesAndStopsThroughTheMediaPlayer()
        {
            // The podcasts entry opens a group page, and an episode's detail starts with only a
            // Play button.
            Assert.Contains("> IssuesGroupPage", this.Open("Podcasts"));
            string screen = this.device.Command("tap Harbor stories");
            Assert.Contains("[Play]", screen);
            Assert.DoesNotContain("[Stop]", screen);

            // Play swaps to Pause. Pause shows Play and Stop, so a paused episode can still be
            // stopped.
            screen = this.device.Command("tap Play");
            Assert.DoesNotContain("[Play]", screen);
            Assert.Contains("[Pause]", screen);
            screen = this.device.Command("tap Pause");
            Assert.Contains("[Play]", screen);
            Assert.Contains("[Stop]", screen);
            this.device.Command("tap Play");

            // The player reports the end of the media only when it really played the episode.
            screen = this.device.Command("media-end");
            Assert.Contains("[Play]", screen);
            Assert.DoesNotContain("[Stop]", screen);

            this.device.Command("tap Play");
            // Stop during playback also returns to Play, with no Pause shown.
            screen = this.device.Command("tap Stop");
            Assert.Contains("[Play]", screen);
            Assert.DoesNotContain("[Pause]", screen);
        }

        [Fact]
        public void ItemsShowTheirGroupsOrOneTypeAndTheDetailImagesOpenAndCloseAndNoneShowsTheDialog()
        {
            string screen = this.Open("Shop");
            Assert.Contains("> ItemsGroupPage", screen);
            // The shop entry lists its items under group headings.
            Assert.Contains("  Prints", screen);

            // The shop downloads the item images, so the detail shows the device's copy.
            screen = this.device.Command("tap Lighthouses of the coast");
            Assert.Contains("> ItemDetailPage", screen);
            Assert.Contains("Image itm-lighthouses.png", screen);
            // The image file must exist somewhere under the app's data folder; every subdirectory
            // is searched.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(Data, "com.example.eventapp"), "itm-lighthouses.png", SearchOption.AllDirectories));
            // Tapping a thumbnail opens an enlarged view with a Close button, so the image name
            // appears on two lines. Close removes that view.
            screen = this.device.Command("tap itm-lighthouses-2.png");
            Assert.Contains("[Close]", screen);
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("itm-lighthouses-2.png")));
            Assert.DoesNotContain("[Close]", this.device.Command("tap Close"));

            this.device.Command("back");
            this.device.Command("back");
            // The Books entry lists a single type, without the poster. Its detail shows the image
            // from the server URL, not a local copy.
            screen = this.device.Command("tap Books");
            Assert.Contains("> ItemsPage", screen);
            Assert.DoesNotContain("Festival poster", screen);
            Assert.Contains("Image http://127.0.0.1:5080/images/itm-knots.png", this.device.Command("tap The little book of knots"));

            this.device.Command("back");
            this.device.Command("back");
            this.Serve("items.json", items => items.Clear());
            Assert.Contains("dialog: Harbor Lights | " + Text("NoItemsDialogMessage"), this.device.Command("tap Shop"));
            this.device.Command("tap OK");
        }

        [Fact]
        public void SearchItemsListsTheMatchesImagesFirstAndEachOpensItsDetail()
        {
            // The poster's image URL is changed to a PDF before the restart. The search still
            // lists the poster, but after the chart.
            this.Serve("items.json", items => items.Single(i => (string)i["Id"] == "itm-poster")["ImageUrl"] = "http://127.0.0.1:5080/images/itm-poster.pdf");
            this.device.Start();
            this.device.Command("tap Search the shop");
            this.device.Command("type Search = harbor");

            string screen = this.device.Command("tap Search");

            // Result rows are the lines that begin with a dash once their indentation is trimmed;
            // exactly two items match the term.
            var rows = screen.Split('\n').Where(l => l.TrimStart().StartsWith("- ")).ToList();
            Assert.Equal(2, rows.Count);
            Assert.Contains("Old harbor chart", rows[0]);
            Assert.Contains("Festival poster 2027", rows[1]);
            screen = this.device.Command("tap Old harbor chart");
            Assert.Contains("> ItemDetailPage", screen);
            Assert.Contains("A reprint of the 1890 harbor chart.", screen);
        }

        [Fact]
        public void LocationsAreListedByNameAndTheDetailCallsWritesAndOpensItsUrlAndNoneShowsTheDialog()
        {
            string screen = this.Open("Places");
            Assert.Contains("> LocationsPage", screen);
            // The rows are trimmed, and sorting them with the default string order must give back
            // the same list, so the page shows four locations in name order.
            var rows = screen.Split('\n').Where(l => l.TrimStart().StartsWith("- ")).Select(l => l.Trim()).ToList();
            Assert.Equal(rows.OrderBy(r => r).ToList(), rows);
            Assert.Equal(4, rows.Count);

            // The first-aid detail opens its phone number as a tel link, its email as a SEND
            // intent of type message/rfc822, and its web address as a link.
            Assert.Contains("> LocationDetailPage", this.device.Command("tap First aid"));
            Assert.Contains("link opened: tel:+34 981 000 119", this.device.Command("tap +34 981 000 119"));
            Assert.Contains("intent started: android.intent.action.SEND message/rfc822 android.intent.extra.EMAIL=info@harborlights.example", this.device.Command("tap info@harborlights.example"));
            Assert.Contains("link opened: http://127.0.0.1:5080/pages/welcome.html", this.device.Command("tap http://127.0.0.1:5080/pages/welcome.html"));

            this.device.Command("back");
            this.device.Command("back");
            this.Serve("locations.json", locations => locations.Clear());
            Assert.Contains("dialog: Harbor Lights | " + Text("NoLocationsDialogMessage"), this.device.Command("tap Places"));
            this.device.Command("tap OK");
        }

        [Fact]
        public void TheLocationsMapShowsThePinsThatTheTypePickerNarrows()
        {
            string screen = this.Open("Places map");
            Assert.Contains("> LocationsMapPage", screen);
            Assert.Equal(4, Pins(screen));

            screen = this.device.Command("pick Filter = Services");
            // A pin line carries the location's name followed by its latitude and longitude.
            Assert.Contains("pin First aid 43.3612, -8.4101", screen);
            Assert.Contains("pin Information point", screen);
            Assert.DoesNotContain("pin Main stage", screen);
            Assert.Equal(4, Pins(this.device.Command("pick Filter = All")));

            // With no locations the entry stays on the home page.
            this.device.Command("back");
            // With no locations, the tap leaves the app on the home page, with no map and no
            // dialog checked.
            this.Serve("locations.json", locations => locations.Clear());
            Assert.Contains("> HomePage", this.device.Command("tap Places map"));
        }
    }
}
