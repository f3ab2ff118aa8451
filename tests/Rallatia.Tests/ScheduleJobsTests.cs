/*
 * End-to-end tests that run the app on a device object driven by text commands such as tap, pick,
 * type and back. Each command returns a text dump of the current pages, and the tests assert on
 * that dump. The device, Open, Serve, Pins and Text come from DeviceTests; Serve changes a served
 * JSON file, and the later device.Start restarts the app on that data. Favourites are read
 * straight from ILocalDataService, and reminders are checked by deleting their calendar rows,
 * where the row count shows whether the row still existed. Steps run in order, and each relies on
 * the navigation state left by the one before.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Provider;
using Infrastructure.Common;
using Rallatia.Logic.Contracts;
using Rallatia.Logic.Models;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Xunit;

namespace Rallatia.Tests
{
    /// <summary>
    /// The schedule jobs on the device: days, filter, favourites, activity detail, latest
    /// activities, map and activity search, on the example event (12 to 14 March 2027).
    /// </summary>
    public class ScheduleJobsTests : DeviceTests
    {
        [Fact]
        public void TheScheduleShowsADayButtonPerDayAndTheChosenDaysActivitiesByCategory()
        {
            string schedule = this.Open("Schedule");

            // Each day button is listed in brackets with its Spanish short day name and number.
            Assert.Contains(Lines("[vie. 12]", "[sáb. 13]", "[dom. 14]"), schedule);
            Assert.Contains(Lines("Music", "Opening concert", "Talks", "The lighthouse through the ages"), schedule);
            // On opening, only the first day's button is coloured (not white), which marks it as
            // the chosen day.
            Assert.Equal(new[] { true, false, false }, DayButtons().Select(b => b.BackgroundColor != Color.White));

            // Tapping another day swaps the listed activities and moves the coloured button to
            // that day.
            string saturday = this.device.Command("tap sáb. 13");
            Assert.Contains(Lines("Market", "Harbor craft market", "Workshops", "Knot-tying workshop"), saturday);
            Assert.DoesNotContain("Opening concert", saturday);
            Assert.Equal(new[] { false, true, false }, DayButtons().Select(b => b.BackgroundColor != Color.White));

            // The market spans Saturday and Sunday.
            Assert.Contains(Lines("Market", "Harbor craft market"), this.device.Command("tap dom. 14"));

            // Emptying the activities and restarting makes opening the schedule show a dialog with
            // the app name and the no-activities message, which is then dismissed with the OK
            // button.
            this.Serve("activities.json", activities => activities.Clear());
            this.device.Start();
            Assert.Contains("dialog: " + Text("ApplicationName") + " | " + Text("NoActivitiesDialogMessage"), this.device.Command("tap Schedule"));
            this.device.Command("tap " + Text("OkDialogButton"));
        }

        [Fact]
        public void TheFilterOffersTheDaysCategoriesNarrowsToOneAndItsFirstOptionShowsAllAgain()
        {
            // The localized all option comes first, followed by the category names.
            Assert.Contains("Picker Filter:  {" + Text("AllFilterOption") + " | Music | Talks | Market | Workshops}", this.Open("Schedule"));
            this.device.Command("tap sáb. 13");

            // Only Music activities of the chosen day stay; Sailing the north coast, a Talks
            // activity in the map test, disappears.
            string music = this.device.Command("pick Filter = Music");
            Assert.Contains(Lines("Music", "Night lantern parade"), music);
            Assert.DoesNotContain("Sailing the north coast", music);

            // Picking the first option again restores the full list.
            Assert.Contains("Sailing the north coast", this.device.Command("pick Filter = " + Text("AllFilterOption")));
        }

        [Fact]
        public void AFavouriteIsStoredWithItsReminderListedByDayKeptOverARestartAndRemovedEverywhere()
        {
            this.Open("Schedule");
            this.device.Command("tap sáb. 13");
            this.device.Command("tap Knot-tying workshop");
            // Tapping the unfavourite icon stores the favourite and swaps the icon.
            Assert.Contains("[icon-favorite.png]", this.device.Command("tap icon-unfavorite.png"));
            Favorite stored = Favorites().Single();
            Assert.Equal("act-knots", stored.ActivityId);
            // The reminder id must parse as a long because it is the calendar event id that
            // DeleteReminder puts into the URI.
            Assert.True(long.TryParse(stored.ReminderId, out _));

            this.device.Command("back");
            // The favourite.png button opens the favourites page, which groups favourites under
            // their day.
            string favourites = this.device.Command("tap favorite.png");
            Assert.Contains("> FavoritesPageiOS", favourites);
            Assert.Contains("[sáb. 13]", favourites);
            Assert.Contains("- Knot-tying workshop", favourites);

            // After a restart the schedule's copy is still a favourite; removing it there empties
            // the favourites, the row and the calendar.
            this.device.Start();
            Assert.Contains("- Knot-tying workshop", this.device.Command("tap My schedule"));
            this.device.Command("back");
            this.device.Command("tap Schedule");
            this.device.Command("tap sáb. 13");
            Assert.Contains("[icon-favorite.png]", this.device.Command("tap Knot-tying workshop"));
            this.device.Command("tap icon-favorite.png");
            this.device.Command("back");
            Assert.Contains("[icon-unfavorite.png]", this.device.Command("tap Knot-tying workshop"));
            Assert.Empty(Favorites());
            // A delete count of 0 shows that removing the favourite also removed its calendar row.
            Assert.Equal(0, this.DeleteReminder(stored.ReminderId));
            this.device.Command("back");
            this.device.Command("back");
            Assert.DoesNotContain("Knot-tying workshop", this.device.Command("tap My schedule"));

            // Each day of the market is a favourite of its own: removing Sunday's keeps Saturday's
            // reminder.
            this.device.Command("back");
            this.device.Command("tap Schedule");
            // Marking the market on each of its two days creates two favourites, each with its own
            // reminder.
            foreach (string day in new[] { "sáb. 13", "dom. 14" })
            {
                this.device.Command("tap " + day);
                this.device.Command("tap Harbor craft market");
                this.device.Command("tap icon-unfavorite.png");
                this.device.Command("back");
            }
            List<Favorite> market = Favorites();
            // The two favourites are told apart by their StartDate day.
            Favorite saturday = market.Single(f => f.StartDate.Day == 13), sunday = market.Single(f => f.StartDate.Day == 14);
            // The loop ended on Sunday, so this removes Sunday's copy.
            this.device.Command("tap Harbor craft market");
            this.device.Command("tap icon-favorite.png");
            Assert.Equal(saturday.Id, Favorites().Single().Id);
            Assert.Equal(0, this.DeleteReminder(sunday.ReminderId));
            // Saturday's reminder still existed, so one row is deleted; this call also removes it.
            Assert.Equal(1, this.DeleteReminder(saturday.ReminderId));
        }

        [Fact]
        public void TheActivityDetailSharesMailsLinksMapsAndOpensItsPeopleAndSponsors()
        {
            this.Open("Schedule");
            this.device.Command("tap sáb. 13");
            string detail = this.device.Command("tap Night lantern parade");
            Assert.Contains("pages: ExtendedNavigationPage > ActivityDetailPage", detail);

            // Share starts a chooser around a plain-text SEND whose text holds the date, the name,
            // "en" with the location, and the event hashtag.
            Assert.Contains("intent started: android.intent.action.CHOOSER android.intent.extra.INTENT=(android.intent.action.SEND text/plain android.intent.extra.TEXT=03/13/2027 21:00:00 - Night lantern parade en Harbor promenade #HarborLights)", this.device.Command("tap Share"));
            // Email starts an rfc822 SEND with an empty recipient and the subject "Invitación: "
            // followed by the activity name.
            Assert.Contains("intent started: android.intent.action.SEND message/rfc822 android.intent.extra.EMAIL= android.intent.extra.SUBJECT=Invitación: Night lantern parade", this.device.Command("tap Email"));
            Assert.Contains("link opened: http://127.0.0.1:5080/pages/welcome.html", this.device.Command("tap Link"));

            // Tapping the location opens a map with one pin at the activity's coordinates.
            Assert.Contains("pin Night lantern parade 43.3609, -8.4098", this.device.Command("tap Harbor promenade"));
            // Back closes the map, so it is no longer in the page stack.
            string closed = this.device.Command("back");
            Assert.Contains("> ActivityDetailPage", closed);
            Assert.DoesNotContain("Map", closed);

            // With more than one person, People opens a list of them with their roles.
            string people = this.device.Command("tap People");
            Assert.Contains(Lines("> PeopleByActivityPage", "    - The Tidewater Band | Sea shanties", "    - Lena Sorensen | Singer"), people);
            Assert.Contains("> PersonDetailPage", this.device.Command("tap Lena Sorensen"));
            this.device.Command("back");
            // The first back leaves the person detail, the second leaves the people list.
            this.device.Command("back");
            string sponsors = this.device.Command("tap Sponsors");
            Assert.Contains("> SponsorsByActivityPage", sponsors);
            Assert.Contains("- Bayline Ferries | Gold", sponsors);
            Assert.Contains("- Saltworks Bakery | Silver", sponsors);

            // With one person, People opens that person.
            this.device.Command("back");
            this.device.Command("back");
            this.device.Command("tap vie. 12");
            this.device.Command("tap Opening concert");
            Assert.Contains(Lines("> PersonDetailPage", "  Image http://127.0.0.1:5080/images/per-tidewater.png", "  The Tidewater Band"), this.device.Command("tap People"));

            // With no latitude, the map opens without a pin.
            this.Serve("activities.json", activities => activities.Single(a => (string)a["Id"] == "act-parade")["Latitude"] = "");
            this.device.Start();
            this.device.Command("tap Schedule");
            this.device.Command("tap sáb. 13");
            this.device.Command("tap Night lantern parade");
            string map = this.device.Command("tap Harbor promenade");
            Assert.Contains("> ActivityDetailPage", map);
            Assert.Equal(0, Pins(map));
        }

        [Fact]
        public void LatestActivitiesListTheNewestAndAFavouriteToggledThereIsRemovedAgain()
        {
            string latest = this.Open("Latest activities");
            // Activities are listed newest first, with date and time; the earliest, Opening
            // concert, is not among them.
            Assert.Contains(Lines("    - Closing concert | 03/14/2027 18:00", "    - Kids' boat building | 03/14/2027 10:30",
                "    - Night lantern parade | 03/13/2027 21:00", "    - Sailing the north coast | 03/13/2027 16:00"), latest);
            Assert.DoesNotContain("Opening concert", latest);

            this.device.Command("tap Closing concert");
            this.device.Command("tap icon-unfavorite.png");
            Assert.Single(Favorites());
            this.device.Command("tap icon-favorite.png");
            Assert.Empty(Favorites());

            // Opened again, the list knows a stored favourite, and removing it there deletes its row.
            this.device.Command("tap icon-unfavorite.png");
            this.device.Command("back");
            this.device.Command("back");
            this.device.Command("tap Latest activities");
            Assert.Contains("[icon-favorite.png]", this.device.Command("tap Closing concert"));
            this.device.Command("tap icon-favorite.png");
            Assert.Empty(Favorites());

            // An activity whose category is not among the event's is still listed.
            this.Serve("activities.json", activities => activities.Single(a => (string)a["Id"] == "act-northcoast")["CategoryId"] = "cat-unknown");
            this.device.Start();
            Assert.Contains("- Sailing the north coast", this.device.Command("tap Latest activities"));

            // With no activities, this list shows the same no-activities dialog as the schedule.
            this.Serve("activities.json", activities => activities.Clear());
            this.device.Start();
            Assert.Contains(Text("NoActivitiesDialogMessage"), this.device.Command("tap Latest activities"));
            this.device.Command("tap " + Text("OkDialogButton"));
        }

        [Fact]
        public void TheMapShowsTheActivitiesPinsAndTheCategoryPickerNarrowsThem()
        {
            string map = this.Open("Festival map");
            Assert.Contains("> MapPage", map);
            // Eight pins, one for each activity shown on the map.
            Assert.Equal(8, Pins(map));

            // The Talks filter leaves two pins, and both share one set of coordinates.
            string talks = this.device.Command("pick Filter = Talks");
            Assert.Equal(2, Pins(talks));
            Assert.Contains("pin The lighthouse through the ages 43.3619, -8.4121", talks);
            Assert.Contains("pin Sailing the north coast 43.3619, -8.4121", talks);

            Assert.Equal(8, Pins(this.device.Command("pick Filter = " + Text("AllFilterOption"))));
        }

        [Fact]
        public void SearchFindsActivitiesByNameOrKeywordOnceEachAndOpensThem()
        {
            this.Open("Schedule");
            // Typing fills the search entry and tapping Search runs it; the upper-case LANTERN
            // still finds the lower-case name, so matching ignores case.
            this.device.Command("type Search = LANTERN");
            Assert.Contains(Lines("> SearchActivityPage", "    - Night lantern parade | 03/13/2027 21:00"), this.device.Command("tap Search"));
            Assert.Contains("> ActivityDetailPage", this.device.Command("tap Night lantern parade"));
            this.device.Command("back");
            this.device.Command("back");

            // "food" is one of the market's keywords; the market is on two days but found once.
            this.device.Command("type Search = food");
            // food is matched through the market's keywords, and the market is listed on one line
            // even though it runs over two days.
            string found = this.device.Command("tap Search");
            Assert.Single(found.Split(System.Environment.NewLine), line => line.Contains("Harbor craft market"));
            Assert.DoesNotContain("Night lantern parade", found);
        }

        private static string Lines(params string[] lines)
        {
            // Lines starting with a space or ">" are kept as they are, and any other line gets two
            // leading spaces; for example "Music" becomes "  Music". This matches the dump's
            // indentation, so Contains checks consecutive dump lines.
            return string.Join(System.Environment.NewLine, lines.Select(l => l.StartsWith(" ") || l.StartsWith(">") ? l : "  " + l));
        }

        private static List<Button> DayButtons()
        {
            // Reads the current page of the NavigationPage that is MainPage, then the children of
            // its StackLayout named Days; Cast throws if any child is not a Button.
            var page = (ContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
            return page.FindByName<StackLayout>("Days").Children.Cast<Button>().ToList();
        }

        private int DeleteReminder(string reminderId)
        {
            // Appends the id to the calendar events URI and deletes that row, returning the number
            // of rows deleted: 0 if the row was already gone, and the row is removed as a side
            // effect.
            return this.device.Activity.ContentResolver.Delete(Android.Net.Uri.Parse(CalendarContract.Events.ContentUri + "/" + reminderId), null, null);
        }

        private static List<Favorite> Favorites()
        {
            // Reads favourites through the static container and blocks on Result until the read
            // completes.
            return BindableBase.Container.Resolve<ILocalDataService>().GetFavorites().Result;
        }
    }
}
