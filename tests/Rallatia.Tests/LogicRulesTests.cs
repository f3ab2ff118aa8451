/*
 * Unit tests, run without a device, for ViewModelHelper's builders of days, issues and menu items,
 * and for the validation of the message and comment view models. Each test class sets
 * BindableBase.Container to a TestContainer in its constructor, because the view models under test
 * resolve services such as the platform id and stored settings from that static container. The
 * helper tests share an ApplicationViewModel whose colours are the last fallback when colours are
 * resolved and whose DaysToShow sets the window of days that is kept. The validation tests read
 * the expected messages through LocalizedSettingsService, so they follow whatever text the
 * settings hold.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Rallatia.Logic.Enumerations;
using Rallatia.Logic.Helpers;
using Rallatia.Logic.Models;
using Rallatia.Logic.Services;
using Rallatia.Logic.ViewModels;
using Xunit;
using LogicType = Rallatia.Logic.Models.Type;

namespace Rallatia.Tests
{
    public class LogicHelperTests
    {
        /// <summary>
        /// DaysToShow 0 means no date window. xUnit builds a new instance for each test, so when
        /// one test changes this object the others do not see it.
        /// </summary>
        private readonly ApplicationViewModel eventInfo = new ApplicationViewModel { DaysToShow = 0, FontColor = "#event-font", BackgroundColor = "#event-bg", AlternateFontColor = "#alt-font" };

        public LogicHelperTests()
        {
            BindableBase.Container = new TestContainer();
        }

        /// <summary>
        /// One string gives a category its id, name and colour, for example "talks" gives "#talks",
        /// so the assertions can match categories by name.
        /// </summary>
        private static Activity NewActivity(string id, DateTime date, DateTime endDate, string category) =>
            new Activity { Id = id, Name = id, Date = date, EndDate = endDate, Category = new Category { Id = category, Name = category, Color = "#" + category } };

        [Fact]
        public void SetDaysSpreadsAMultiDayActivityOverEachDayAndMarksTheFavoritedDay()
        {
            var first = new DateTime(2030, 3, 4, 9, 0, 0);
            // Starts at 9:00 and ends two dates later at 17:30, so it covers three dates.
            var span = NewActivity("span", first, first.AddDays(2).Date.AddHours(17.5), "talks");
            // DateTime.MinValue as EndDate means the activity has no end.
            var single = NewActivity("single", first.AddDays(1).Date.AddHours(10), DateTime.MinValue, "food");
            // The favourite points at the span's copy on the second date, through its StartDate,
            // with Id 7 and reminder "r7".
            var favorites = new List<Favorite> { new Favorite { Id = 7, ActivityId = "span", StartDate = first.AddDays(1), ReminderId = "r7" } };
            // The stale day already in the collection must be replaced, since exactly three dates
            // are expected afterwards.
            var days = new ObservableCollection<DayViewModel> { new DayViewModel() };

            ViewModelHelper.SetDays(days, new List<Activity> { single, span }, favorites, this.eventInfo, true);

            // One day per covered date, in date order; the third day is started by no activity.
            Assert.Equal(new[] { first.Date, first.Date.AddDays(1), first.Date.AddDays(2) }, days.Select(d => d.Date));
            // The day name comes from the es-ES culture, and Number is the day of the month with
            // no padding ("4").
            Assert.Equal(new CultureInfo("es-ES").DateTimeFormat.DayNames[(int)first.DayOfWeek], days[0].Name);
            Assert.Equal("4", days[0].Number);
            // Each date gets its own copy of the span, moved to that date but keeping the 9:00
            // start and the 17:30 end. Only the copy on the favourite's date is marked favourite
            // and takes its Id and reminder; the others get 0 and an empty string.
            foreach (var day in days)
            {
                var copy = day.Activities.Single(a => a.ActivityId == "span");
                Assert.Equal(day.Date.AddHours(9), copy.Date);
                Assert.Equal(day.Date.AddHours(17.5), copy.EndDate);
                Assert.Equal(day.Date == first.Date.AddDays(1), copy.IsFavorite);
                Assert.Equal(copy.IsFavorite ? 7 : 0, copy.Id);
                Assert.Equal(copy.IsFavorite ? "r7" : string.Empty, copy.ReminderId);
            }
            // The source activity keeps its date, so SetDays works on copies.
            Assert.Equal(first, span.Date);

            // Categories per day, by the activities that day holds.
            Assert.Equal(new[] { "talks" }, days[0].Categories.Select(c => c.Name));
            // The order of categories within a day is not asserted, so the names are sorted before
            // comparing.
            Assert.Equal(new[] { "food", "talks" }, days[1].Categories.Select(c => c.Name).OrderBy(n => n));
            Assert.Equal(new[] { "single" }, days[1].Categories.Single(c => c.Name == "food").Activities.Select(a => a.ActivityId));
            // An activity with no end lasts an hour.
            Assert.Equal(single.Date.AddHours(1), days[1].Activities.Single(a => a.ActivityId == "single").EndDate);
        }

        [Fact]
        public void SetDaysKeepsOnlyTheDaysToShowWindowUnlessItIsZero()
        {
            // The window counts from DateTime.Now, so the activities are placed relative to today.
            var today = DateTime.Now.Date;
            var offsets = new[] { -1, 0, 1, 3, 4 };
            var activities = offsets.Select(o => NewActivity("a" + o, today.AddDays(o).AddHours(12), DateTime.MinValue, "talks")).ToList();
            var days = new ObservableCollection<DayViewModel>();

            // With 3, offsets 0, 1 and 3 are kept, while yesterday (-1) and four days ahead (4)
            // are dropped. Offset 2 has no activity, so it gets no day.
            this.eventInfo.DaysToShow = 3;
            ViewModelHelper.SetDays(days, activities, new List<Favorite>(), this.eventInfo, false);
            Assert.Equal(new[] { today, today.AddDays(1), today.AddDays(3) }, days.Select(d => d.Date));

            this.eventInfo.DaysToShow = 0;
            // The same collection is reused, so SetDays must clear it before refilling; with 0,
            // all five dates appear, the past one included.
            ViewModelHelper.SetDays(days, activities, new List<Favorite>(), this.eventInfo, false);
            Assert.Equal(offsets.Select(o => today.AddDays(o)), days.Select(d => d.Date));
        }

        [Fact]
        public void SetIssuesListsTopLevelIssuesWithChildrenAndResolvesColours()
        {
            var typed = new LogicType { Id = "t", Color = "#type", FontColor = "#type-font" };
            var issues = new List<Issue>
            {
                new Issue { Id = "own", Color = "#own", Type = typed },
                new Issue { Id = "child-plain", ParentPublicationId = "own" },
                new Issue { Id = "byType", Type = new LogicType { Color = "#type", FontColor = "" } },
                new Issue { Id = "child-coloured", ParentPublicationId = "own", Color = "#child", FontColor = "#child-font" },
                new Issue { Id = "grandchild", ParentPublicationId = "child-plain" },
                new Issue { Id = "byEvent", FontColor = "#own-font" },
            };
            var collection = new ObservableCollection<IssueViewModel>();

            ViewModelHelper.SetIssues(collection, issues, this.eventInfo, new MenuItemViewModel());

            // Only issues with no ParentPublicationId are listed at the top level, in input order.
            Assert.Equal(new[] { "own", "byType", "byEvent" }, collection.Select(i => i.Id));
            // Own colour, then the type's, then the event's; font colour the same way.
            Assert.Equal(new[] { "#own", "#type", "#event-bg" }, collection.Select(i => i.Color));
            // "own" has no font colour, so it takes its type's. byType's type has an empty font
            // colour, which counts as missing, so the event's is used. byEvent keeps its own.
            Assert.Equal(new[] { "#type-font", "#event-font", "#own-font" }, collection.Select(i => i.FontColor));

            // Direct children only, falling back to the parent's own raw colours.
            var children = collection[0].ChildrenIssues;
            // grandchild's parent is child-plain, so it is not listed under "own".
            Assert.Equal(new[] { "child-plain", "child-coloured" }, children.Select(c => c.Id));
            Assert.Equal(new[] { "#own", "#child" }, children.Select(c => c.Color));
            // child-plain falls back to the parent's raw FontColor, which is null; the type's font
            // colour is not used here.
            Assert.Equal(new[] { null, "#child-font" }, children.Select(c => c.FontColor));
            // An issue with no children still gets an empty collection, not null.
            Assert.Empty(collection[1].ChildrenIssues);
        }

        [Fact]
        public void SetMenuItemsOrdersMapsTypesLocalizesIconsAndDefaultsHeaders()
        {
            var types = new List<MenuItemType> { new MenuItemType { Id = "ty-map", EnumId = (int)MenuItemTypes.Map }, new MenuItemType { Id = "ty-forum", EnumId = (int)MenuItemTypes.Forum } };
            // Only a header text colour is set here, yet all four header values come out as the
            // defaults asserted below.
            var plain = new MenuItem { Id = "plain", Order = 3, TypeId = "ty-map", HeaderTextColor = "#ignored" };
            var styled = new MenuItem { Id = "styled", Order = 1, TypeId = "ty-forum", ImageUrl = "http://host/img/forum.png", HeaderColor = "#head", HeaderTextColor = "#text", HeaderHeight = 80, HeaderOpacity = 0.3 };
            // The stale entry must be replaced, since exactly two items are expected.
            var menu = new ObservableCollection<MenuItemViewModel> { new MenuItemViewModel() };

            ViewModelHelper.SetMenuItems(menu, new List<MenuItem> { plain, styled }, types, this.eventInfo, "/local");

            // Items are ordered by Order ascending, and each TypeId is mapped through its
            // MenuItemType's EnumId.
            Assert.Equal(new[] { 1, 3 }, menu.Select(m => m.Order));
            Assert.Equal(new[] { MenuItemTypes.Forum, MenuItemTypes.Map }, menu.Select(m => m.Type));
            // The icon is the file name of the image URL, forum.png, joined to the local folder
            // "/local".
            Assert.Equal(Path.Combine("/local", "forum.png"), menu[0].Icon);
            // The source model's ImageUrl is also rewritten to the local path.
            Assert.Equal(menu[0].Icon, styled.ImageUrl);
            // An item with no ImageUrl gets a null icon.
            Assert.Null(menu[1].Icon);
            Assert.Equal(("#head", "#text", 80, 0.3), (menu[0].HeaderColor, menu[0].HeaderTextColor, menu[0].HeaderHeight, menu[0].HeaderOpacity));
            Assert.Equal(("#000000", "#ffffff", 150, 0.6), (menu[1].HeaderColor, menu[1].HeaderTextColor, menu[1].HeaderHeight, menu[1].HeaderOpacity));
            // Every item takes the event's alternate font colour.
            Assert.All(menu, m => Assert.Equal("#alt-font", m.AlternateFontColor));
        }
    }

    public class LogicFormValidationTests
    {
        /// <summary>
        /// Kept as a field so tests can resolve the same services the view models use.
        /// </summary>
        private readonly TestContainer container = new TestContainer();

        public LogicFormValidationTests()
        {
            BindableBase.Container = this.container;
        }

        /// <summary>
        /// A fresh settings service gives the localized message for a key.
        /// </summary>
        private static string Text(string key) => new LocalizedSettingsService().GetSetting(key);

        [Fact]
        public void MessageRequiresNameEmailSubjectAndNotesWithAWellFormedEmail()
        {
            // All-space and tab-only values count as missing, the same as an empty one; an unset
            // Email gets the null message.
            var message = new MessageViewModel { Name = "  ", Subject = "", Notes = "\t" };
            message.Validate();
            Assert.False(message.IsValid);
            Assert.Equal(Text("NameValidation"), message.ValidationErrors["Name"]);
            Assert.Equal(Text("EmailNullValidation"), message.ValidationErrors["Email"]);
            Assert.Equal(Text("SubjectValidation"), message.ValidationErrors["Subject"]);
            Assert.Equal(Text("NotesValidation"), message.ValidationErrors["Notes"]);

            // An all-space Email gets the format message, not the null one, and so do an address
            // with no @ and a domain with no dot.
            foreach (var badEmail in new[] { "   ", "ana.example.com", "ana@example" })
            {
                message.Email = badEmail;
                message.Validate();
                Assert.Equal(Text("EmailFormatValidation"), message.ValidationErrors["Email"]);
            }

            message.Name = "Ana";
            message.Email = "ana.ruiz@example.com";
            message.Subject = "Parking";
            message.Notes = "Is there parking?";
            message.Validate();
            Assert.True(message.IsValid);
        }

        [Fact]
        public void CommentRequiresAuthorNameEmailAndSubjectAndTakesTheStoredAuthor()
        {
            // The constructor creates a User whose Device is the platform service's Id.
            var comment = new CommentViewModel { Subject = " " };
            Assert.Equal(this.container.Resolve<IPlatformService>().Id, comment.User.Device);
            comment.Validate();
            Assert.False(comment.IsValid);
            // The author's name and email errors are kept under the keys Name and Email, even
            // though the values live on User.
            Assert.Equal(Text("NameValidation"), comment.ValidationErrors["Name"]);
            Assert.Equal(Text("EmailNullValidation"), comment.ValidationErrors["Email"]);
            Assert.Equal(Text("SubjectValidation"), comment.ValidationErrors["Subject"]);

            // An address with nothing after the @ fails the format check.
            comment.User.Email = "ana@";
            comment.Validate();
            Assert.Equal(Text("EmailFormatValidation"), comment.ValidationErrors["Email"]);

            // A stored author fills the form, so only the subject is left to write.
            this.container.Resolve<IStorageSettingsService>().AddOrUpdateValue("User", new UserViewModel { Name = "Ana", Email = "ana@example.com" });
            // This comment is built after the store, so it picks up the stored name and email; the
            // earlier instance keeps its own empty author.
            var next = new CommentViewModel { Subject = "Schedule" };
            next.Validate();
            Assert.True(next.IsValid);
        }
    }
}
