/*
 * Drives the community screens through the shared device and server of DeviceTests. Each test
 * opens a home menu entry, sends text commands such as tap, type and back, and checks the screen
 * dump each command returns. Sent forms are checked on the server's Messages. Some tests change
 * one served JSON file with Serve and restart the device, so the next tap reads the altered data.
 * A test that ends on a dialog taps its OK button last, and the message tests use SendMessage to
 * fill in one valid form.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Rallatia.Tests
{
    /// <summary>
    /// The community jobs: support and contact, about, policies, web content, link, RSS,
    /// notifications, forum, and a menu entry of an unknown type.
    /// </summary>
    public class CommunityJobsTests : DeviceTests
    {
        /// <summary>
        /// The support page checks every field before sending, sends a valid form once, and clears
        /// the form after a success. The contact page sends the same way, but with the server
        /// stopped it keeps what was typed.
        /// </summary>
        [Fact]
        public void TheMessageFormsValidateSendAndShowTheStatusOfAFailingApi()
        {
            string screen = this.Open("Support");
            Assert.Contains("> SupportPage", screen);

            // Sending an empty form shows one validation message for each of the four required
            // fields.
            screen = this.device.Command("tap Send");
            foreach (string key in new[] { "NameValidation", "EmailNullValidation", "SubjectValidation", "NotesValidation" })
            {
                Assert.Contains(Text(key), screen);
            }
            // An address with no at sign passes the required check but fails the format check.
            this.device.Command("type Email = ana.mail.example");
            Assert.Contains(Text("EmailFormatValidation"), this.device.Command("tap Send"));
            // Both failed attempts leave the server's message list empty, so validation stops the
            // send before any request is made.
            Assert.Empty(this.server.Messages);

            // A valid send shows the submitted dialog and empties Name and Notes. The server then
            // holds exactly one message, whose four properties match what SendMessage typed.
            screen = this.SendMessage();
            Assert.Contains("dialog: " + Text("ApplicationName") + " | " + Text("MessageSubmittedDialogMessage"), screen);
            Assert.Contains("Entry \"\" (Name)", screen);
            Assert.Contains("Entry \"\" (Notes)", screen);
            JToken message = Assert.Single(this.server.Messages);
            Assert.Equal(new[] { "Ana", "ana@mail.example", "Parking", "Is there parking?" },
                new[] { "Name", "Email", "Subject", "Notes" }.Select(p => (string)message[p]));

            // The contact form sends the same way; with the API down it shows MessageHelper's text.
            this.device.Command("tap " + Text("OkDialogButton"));
            this.device.Command("back");
            Assert.Contains("> ContactPage", this.device.Command("tap Contact"));
            // Stopping the server makes the contact page's send fail with the status text checked
            // below.
            this.server.Stop();
            this.server = null;
            screen = this.SendMessage();
            Assert.Contains("dialog: " + Text("ApplicationName") + " | Servicio no disponible.", screen);
            // After a failed send the typed name stays in the form, unlike the fields that a
            // successful send empties.
            Assert.Contains("Entry \"Ana\" (Name)", screen);
            this.device.Command("tap " + Text("OkDialogButton"));
        }

        /// <summary>
        /// Tapping the address shows the event as a pin at its coordinates. The map closes with
        /// back or Close, and the chat image opens the chat link.
        /// </summary>
        [Fact]
        public void AboutShowsTheEventItsMapUntilBackAndOpensTheChat()
        {
            JToken app = ExampleApplication();
            string screen = this.Open("About");
            foreach (string property in new[] { "Name", "Organizer", "About", "Phone", "Email", "Address" })
            {
                Assert.Contains((string)app[property], screen);
            }
            // The map is not part of the about page until the address is tapped.
            Assert.DoesNotContain("Map", screen);

            string pin = "pin " + app["Name"] + " " + app["Latitude"] + ", " + app["Longitude"];
            Assert.Contains(pin, this.device.Command("tap " + app["Address"]));
            // Back leaves the map and returns to the about page without it, so the map must be
            // opened again with a second tap.
            screen = this.device.Command("back");
            Assert.Contains("> AboutPage", screen);
            Assert.DoesNotContain("Map", screen);
            Assert.Contains(pin, this.device.Command("tap " + app["Address"]));
            Assert.DoesNotContain("Map", this.device.Command("tap Close"));

            Assert.Contains("link opened: https://chat.harborlights.example", this.device.Command("tap chat.png"));
        }

        [Fact]
        public void PoliciesWebContentAndLinkShowTheirContent()
        {
            JToken app = ExampleApplication();
            string screen = this.Open("Privacy");
            Assert.Contains("> PoliciesPage", screen);
            Assert.Contains((string)app["Policies"], screen);

            this.device.Command("back");
            // The web content entry loads its page inside a WebView on its own page.
            Assert.Contains("WebView http://127.0.0.1:5080/pages/welcome.html", this.device.Command("tap Welcome"));

            this.device.Command("back");
            // The link entry opens its address outside the app, and the app stays on the home
            // page.
            screen = this.device.Command("tap Tickets");
            Assert.Contains("> HomePage", screen);
            Assert.Contains("link opened: http://127.0.0.1:5080/pages/tickets.html", screen);
        }

        [Fact]
        public void TheFeedListsItsPostsWithoutMarkupOpensThemAndSaysWhenThereAreNone()
        {
            string screen = this.Open("Blog");
            Assert.Contains("> FeedRssPage", screen);
            Assert.Contains("- Lanterns in the making | Two hundred lanterns are being built by the school workshops.", screen);
            Assert.Contains("- Meet the Tidewater Band | Sea shanties with a brass section open the festival.", screen);
            Assert.Contains("link opened: http://127.0.0.1:5080/pages/welcome.html", this.device.Command("tap Lanterns"));

            // This loop covers two ways of having no posts: a feed entry without a Url, and a feed
            // that lists no items. Both leave the app on the home page with the same dialog.
            foreach (string url in new[] { null, "http://127.0.0.1:5080/rss/none.xml" })
            {
                // Serve alters the feed menu item before each restart, so each pass starts from
                // its own served menu.
                this.Serve("menuitems.json", menu => menu.First(m => (string)m["Id"] == "mi-feedrss")["Url"] = url);
                this.device.Start();
                screen = this.device.Command("tap Blog");
                Assert.Contains("> HomePage", screen);
                Assert.Contains(Text("NoRssPostsDialogMessage"), screen);
                this.device.Command("tap " + Text("OkDialogButton"));
            }
        }

        [Fact]
        public void NoticesListOldestFirstAddAndRemoveRemindersOpenLinksAndSayWhenThereAreNone()
        {
            string screen = this.Open("Notices");
            var titles = new[] { "Welcome to Harbor Lights", "Programme published", "Extra ferries", "Lantern parade tonight" };
            // Sorting the titles by where their rows appear on the screen must give back the
            // expected list, so the rows are shown in that order, oldest first.
            Assert.Equal(titles, titles.OrderBy(t => screen.IndexOf("- " + t + " |", StringComparison.Ordinal)));

            this.device.Command("tap Lantern parade tonight");
            // The reminder button toggles. Adding shows a confirmation, and after OK the button
            // reads Remove reminder; removing turns it back to Add reminder.
            Assert.Contains(Text("ReminderCreatedDialogMessage"), this.device.Command("tap Add reminder"));
            Assert.Contains("[Remove reminder]", this.device.Command("tap " + Text("OkDialogButton")));
            Assert.Contains(Text("ReminderDeletedDialogMessage"), this.device.Command("tap Remove reminder"));
            Assert.Contains("[Add reminder]", this.device.Command("tap " + Text("OkDialogButton")));

            this.device.Command("tap Close");
            this.device.Command("tap Extra ferries");
            Assert.Contains("link opened: https://bayline.example/", this.device.Command("tap Open link"));

            // With an emptied notifications list and a restart, tapping Notices stays on the home
            // page with the no-notifications dialog.
            this.Serve("notifications.json", list => list.Clear());
            this.device.Start();
            screen = this.device.Command("tap Notices");
            Assert.Contains("> HomePage", screen);
            Assert.Contains(Text("NoNotificationsDialogMessage"), screen);
            this.device.Command("tap " + Text("OkDialogButton"));
        }

        [Fact]
        public void TheForumListsTypesAndCommentsPostsValidatedRepliesAndCommentsAndSearchesResponses()
        {
            // The forum shows its post types as headings indented by two spaces, with each post
            // listed under its type with its author.
            string screen = this.Open("Forum");
            Assert.Contains("> ForumPage", screen);
            Assert.Contains("  Questions", screen);
            Assert.Contains("  Ideas", screen);
            Assert.Contains("- Are dogs allowed? | Ana", screen);
            Assert.Contains("- Boat rides | Luis", screen);

            // Opening a post shows its text, and Comments lists the replies to it.
            Assert.Contains("Can I bring my dog to the market?", this.device.Command("tap Are dogs allowed?"));
            Assert.Contains("- Re: Are dogs allowed? | Festival team", this.device.Command("tap Comments"));
            this.device.Command("back");

            // A reply is validated like the message form, posted and then listed among the responses.
            this.device.Command("tap Reply");
            // An empty reply stays on the new-comment page with no dialog and shows three
            // validation messages; there is none for the comment body.
            screen = this.device.Command("tap Send");
            Assert.Contains("> NewCommentPage", screen);
            Assert.DoesNotContain("dialog:", screen);
            foreach (string key in new[] { "NameValidation", "EmailNullValidation", "SubjectValidation" })
            {
                Assert.Contains(Text(key), screen);
            }
            this.device.Command("type Name = Eva");
            this.device.Command("type Email = eva@mail");
            Assert.Contains(Text("EmailFormatValidation"), this.device.Command("tap Send"));
            this.device.Command("type Email = eva@mail.example");
            this.device.Command("type Subject = Re: water");
            this.device.Command("type Comment = Are there water bowls?");
            Assert.Contains(Text("CommentSubmittedDialogMessage"), this.device.Command("tap Send"));
            Assert.Contains("> ResponseDetailPage", this.device.Command("tap " + Text("OkDialogButton")));
            Assert.Contains("- Re: water | Eva", this.device.Command("tap Comments"));

            // A root comment keeps the author, is posted and confirmed.
            this.device.Command("back");
            this.device.Command("back");
            // New comment starts with Name filled in from the reply just sent, so only Subject is
            // typed before sending.
            Assert.Contains("Entry \"Eva\" (Name)", this.device.Command("tap New comment"));
            this.device.Command("type Subject = Parking");
            Assert.Contains(Text("RootCommentSubmittedDialogMessage"), this.device.Command("tap Send"));
            Assert.Contains("> ForumPage", this.device.Command("tap " + Text("OkDialogButton")));
            this.device.Command("back");
            // Opening the forum again from home lists the new root comment with its author.
            Assert.Contains("- Parking | Eva", this.device.Command("tap Forum"));

            // The search lists the responses whose text matches.
            this.device.Command("type Search responses = LEAD");
            // The search opens its own results page. It lists the matching response and leaves out
            // the unrelated post.
            screen = this.device.Command("tap Search");
            Assert.Contains("> SearchResponsesPage", screen);
            Assert.Contains("- Re: Are dogs allowed? | Festival team", screen);
            Assert.DoesNotContain("Boat rides", screen);
        }

        [Fact]
        public void AMenuEntryOfATypeTheAppDoesNotKnowSaysTheModuleIsUnsupported()
        {
            // The forum's menu item type gets an EnumId of 99, which the test treats as a type the
            // app does not know. Tapping Forum then stays on the home page with the
            // unsupported-module dialog.
            this.Serve("menuitemtypes.json", types => types.First(t => (string)t["Id"] == "mit-forum")["EnumId"] = 99);
            this.device.Start();

            string screen = this.device.Command("tap Forum");

            Assert.Contains("> HomePage", screen);
            Assert.Contains("dialog: " + Text("ApplicationName") + " | " + Text("ModuleUnsupportedMessage"), screen);
            this.device.Command("tap " + Text("OkDialogButton"));
        }

        /// <summary>
        /// Fills all four message fields with valid values and returns the screen after Send. It is
        /// used for both the support and the contact form.
        /// </summary>
        private string SendMessage()
        {
            this.device.Command("type Name = Ana");
            this.device.Command("type Email = ana@mail.example");
            this.device.Command("type Subject = Parking");
            this.device.Command("type Notes = Is there parking?");
            return this.device.Command("tap Send");
        }
    }
}
