/*
 * Builds view-model objects and observable collections from the app's data models, and turns a few
 * view models back into records (favorites, reminders, messages and comments). Most Set methods
 * clear the collection they are given and refill it, so a collection already bound to a view is
 * replaced in place rather than swapped for a new one. Image and icon URLs move between remote and
 * local form: SetImagesPathAfterDownload keeps only the last '/' segment joined to a local folder,
 * and ClearEventImages removes that folder text again. The two SetDays overloads group activities
 * or favorites into per-date days with per-category sublists, limited by the event's DaysToShow
 * window. Empty colors usually fall back from the item to its type and then to the event.
 */
using Rallatia.Logic.Models;
using Rallatia.Logic.ViewModels;
using Rallatia.Logic.Enumerations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace Rallatia.Logic.Helpers
{
    /// <summary>
    /// Holds no fields and every member is static, so results depend only on the arguments, the
    /// current time and the objects passed in, several of which are modified in place.
    /// </summary>
    class ViewModelHelper
    {
        /// <summary>
        /// Writes into localEventInfo the image and icon URLs of eventInfo with personalPath
        /// removed, and leaves its other fields alone; it undoes the prefixing that
        /// SetImagesPathAfterDownload applies to the same 18 fields. For example, with personalPath
        /// "/data/app" a stored "/data/app/logo.png" becomes "/logo.png", because only the exact
        /// prefix text is removed and the separator after it stays. A null source URL becomes an
        /// empty string.
        /// </summary>
        public static void ClearEventImages(ApplicationViewModel localEventInfo, ApplicationViewModel eventInfo, string personalPath)
        {
            // Each value is read from eventInfo and written to localEventInfo, so passing the same
            // object twice cleans it in place.
            localEventInfo.AuthorImageUrl = CleanImagePath(eventInfo.AuthorImageUrl, personalPath);
            localEventInfo.AuthorAlternateImageUrl = CleanImagePath(eventInfo.AuthorAlternateImageUrl, personalPath);
            localEventInfo.CalendarIconUrl = CleanImagePath(eventInfo.CalendarIconUrl, personalPath);
            localEventInfo.RemoveCalendarIconUrl = CleanImagePath(eventInfo.RemoveCalendarIconUrl, personalPath);
            localEventInfo.EmailIconUrl = CleanImagePath(eventInfo.EmailIconUrl, personalPath);
            localEventInfo.FacebookIconUrl = CleanImagePath(eventInfo.FacebookIconUrl, personalPath);
            localEventInfo.InstagramIconUrl = CleanImagePath(eventInfo.InstagramIconUrl, personalPath);
            localEventInfo.FavoriteIconUrl = CleanImagePath(eventInfo.FavoriteIconUrl, personalPath);
            localEventInfo.FooterImageUrl = CleanImagePath(eventInfo.FooterImageUrl, personalPath);
            localEventInfo.HeaderImageUrl = CleanImagePath(eventInfo.HeaderImageUrl, personalPath);
            localEventInfo.LinkIconUrl = CleanImagePath(eventInfo.LinkIconUrl, personalPath);
            localEventInfo.MapIconUrl = CleanImagePath(eventInfo.MapIconUrl, personalPath);
            localEventInfo.PhoneIconUrl = CleanImagePath(eventInfo.PhoneIconUrl, personalPath);
            localEventInfo.ShareIconUrl = CleanImagePath(eventInfo.ShareIconUrl, personalPath);
            localEventInfo.SpeakerIconUrl = CleanImagePath(eventInfo.SpeakerIconUrl, personalPath);
            localEventInfo.SponsorsIconUrl = CleanImagePath(eventInfo.SponsorsIconUrl, personalPath);
            localEventInfo.TwitterIconUrl = CleanImagePath(eventInfo.TwitterIconUrl, personalPath);
            localEventInfo.UnfavoriteIconUrl = CleanImagePath(eventInfo.UnfavoriteIconUrl, personalPath);
        }

        /// <summary>
        /// Removes every occurrence of personalPath anywhere in imagePath, not only a leading one.
        /// A null imagePath gives an empty string rather than null. personalPath must be a
        /// non-empty string, because String.Replace throws when the search text is null or empty.
        /// </summary>
        public static string CleanImagePath(string imagePath, string personalPath)
        {
            if (imagePath == null)
                return string.Empty;

            return imagePath.Replace(personalPath, string.Empty);
        }

        /// <summary>
        /// Maps a URL to a file under path by keeping only the text after the last '/'. For
        /// example, "a/b/logo.png" with path P gives Path.Combine(P, "logo.png"). A null or empty
        /// imageUrl gives null, which differs from CleanImagePath, where null input gives an empty
        /// string.
        /// </summary>
        public static string SetImagePath(string imageUrl, string path)
        {
            if (!string.IsNullOrEmpty(imageUrl))
            {
                // A URL with no '/' splits into one element, the whole string, so the whole URL
                // becomes the file name. A URL that ends in '/' leaves an empty last element, and
                // Path.Combine then returns path unchanged.
                var imageUrlList = imageUrl.Split('/').ToList();

                if (imageUrlList.Count > 0)
                    return Path.Combine(path, imageUrlList.Last());
                else
                    return Path.Combine(path, imageUrl);
            }
            return null;
        }

        /// <summary>
        /// Rewrites the same 18 image and icon fields that ClearEventImages handles, in place on
        /// eventInfo, into local file paths under personalPath. Fields that are null or empty
        /// become null.
        /// </summary>
        public static void SetImagesPathAfterDownload(ApplicationViewModel eventInfo, string personalPath)
        {
            eventInfo.AuthorImageUrl = SetImagePath(eventInfo.AuthorImageUrl, personalPath);
            eventInfo.AuthorAlternateImageUrl = SetImagePath(eventInfo.AuthorAlternateImageUrl, personalPath);
            eventInfo.CalendarIconUrl = SetImagePath(eventInfo.CalendarIconUrl, personalPath);
            eventInfo.RemoveCalendarIconUrl = SetImagePath(eventInfo.RemoveCalendarIconUrl, personalPath);
            eventInfo.EmailIconUrl = SetImagePath(eventInfo.EmailIconUrl, personalPath);
            eventInfo.FacebookIconUrl = SetImagePath(eventInfo.FacebookIconUrl, personalPath);
            eventInfo.InstagramIconUrl = SetImagePath(eventInfo.InstagramIconUrl, personalPath);
            eventInfo.FavoriteIconUrl = SetImagePath(eventInfo.FavoriteIconUrl, personalPath);
            eventInfo.FooterImageUrl = SetImagePath(eventInfo.FooterImageUrl, personalPath);
            eventInfo.HeaderImageUrl = SetImagePath(eventInfo.HeaderImageUrl, personalPath);
            eventInfo.LinkIconUrl = SetImagePath(eventInfo.LinkIconUrl, personalPath);
            eventInfo.MapIconUrl = SetImagePath(eventInfo.MapIconUrl, personalPath);
            eventInfo.PhoneIconUrl = SetImagePath(eventInfo.PhoneIconUrl, personalPath);
            eventInfo.ShareIconUrl = SetImagePath(eventInfo.ShareIconUrl, personalPath);
            eventInfo.SpeakerIconUrl = SetImagePath(eventInfo.SpeakerIconUrl, personalPath);
            eventInfo.SponsorsIconUrl = SetImagePath(eventInfo.SponsorsIconUrl, personalPath);
            eventInfo.TwitterIconUrl = SetImagePath(eventInfo.TwitterIconUrl, personalPath);
            eventInfo.UnfavoriteIconUrl = SetImagePath(eventInfo.UnfavoriteIconUrl, personalPath);
        }

        /// <summary>
        /// Returns a new ApplicationViewModel with eventInfo's values. Empty or null colors get
        /// defaults: #ffffff for the background, alternate background and header colors, and
        /// #000000 for the font, alternate font, secondary, alternate secondary and header font
        /// colors. AllowChangeDesign, UserMode and VersionNumber are not among the copied fields.
        /// </summary>
        public static ApplicationViewModel Clone(ApplicationViewModel eventInfo)
        {
            return new ApplicationViewModel
            {
                AlternateBackgroundColor = string.IsNullOrEmpty(eventInfo.AlternateBackgroundColor) ? "#ffffff" : eventInfo.AlternateBackgroundColor,
                AlternateFontColor = string.IsNullOrEmpty(eventInfo.AlternateFontColor) ? "#000000" : eventInfo.AlternateFontColor,
                BackgroundColor = string.IsNullOrEmpty(eventInfo.BackgroundColor) ? "#ffffff" : eventInfo.BackgroundColor,
                DaysToShow = eventInfo.DaysToShow,
                Description = eventInfo.Description,
                EndDate = eventInfo.EndDate,
                ApplicationVersionId = eventInfo.ApplicationVersionId,
                SecondaryFontColor = string.IsNullOrEmpty(eventInfo.SecondaryFontColor) ? "#000000" : eventInfo.SecondaryFontColor,
                AlternateSecondaryFontColor = string.IsNullOrEmpty(eventInfo.AlternateSecondaryFontColor) ? "#000000" : eventInfo.AlternateSecondaryFontColor,
                FontColor = string.IsNullOrEmpty(eventInfo.FontColor) ? "#000000" : eventInfo.FontColor,
                HeaderColor = string.IsNullOrEmpty(eventInfo.HeaderColor) ? "#ffffff" : eventInfo.HeaderColor,
                HeaderFontColor = string.IsNullOrEmpty(eventInfo.HeaderFontColor) ? "#000000" : eventInfo.HeaderFontColor,
                HomeStyle = eventInfo.HomeStyle,
                Id = eventInfo.Id,
                Name = eventInfo.Name,
                Organizer = eventInfo.Organizer,
                Latitude = eventInfo.Latitude,
                Longitude = eventInfo.Longitude,
                MapZoom = eventInfo.MapZoom,
                Sponsors = eventInfo.Sponsors,
                StartDate = eventInfo.StartDate,
                UpdatedDate = eventInfo.UpdatedDate,
                Url = eventInfo.Url,
                IsPaid = eventInfo.IsPaid,
				IsDemo = eventInfo.IsDemo,
                HasCriticalSchedule = eventInfo.HasCriticalSchedule,
                UsersLimit = eventInfo.UsersLimit,
                CallsLimit = eventInfo.CallsLimit,
                UnfavoriteIconUrl = eventInfo.UnfavoriteIconUrl,
                FavoriteIconUrl = eventInfo.FavoriteIconUrl,
                MapIconUrl = eventInfo.MapIconUrl,
                EmailIconUrl = eventInfo.EmailIconUrl,
                ShareIconUrl = eventInfo.ShareIconUrl,
                SponsorsIconUrl = eventInfo.SponsorsIconUrl,
                CalendarIconUrl = eventInfo.CalendarIconUrl,
                RemoveCalendarIconUrl = eventInfo.RemoveCalendarIconUrl,
                PhoneIconUrl = eventInfo.PhoneIconUrl,
                SpeakerIconUrl = eventInfo.SpeakerIconUrl,
                LinkIconUrl = eventInfo.LinkIconUrl,
                FacebookIconUrl = eventInfo.FacebookIconUrl,
                InstagramIconUrl = eventInfo.InstagramIconUrl,
                TwitterIconUrl = eventInfo.TwitterIconUrl,
                AuthorImageUrl = eventInfo.AuthorImageUrl,
                AuthorAlternateImageUrl = eventInfo.AuthorAlternateImageUrl,
                FooterImageUrl = eventInfo.FooterImageUrl,
                HeaderImageUrl = eventInfo.HeaderImageUrl,
                ProjectId = eventInfo.ProjectId,
                ProjectNumber = eventInfo.ProjectNumber,
                HubConnectionString = eventInfo.HubConnectionString,
                HubName = eventInfo.HubName,
                Responsible = eventInfo.Responsible,
                ShowResponsible = eventInfo.ShowResponsible,
                Phone = eventInfo.Phone,
                Address = eventInfo.Address,
                Email = eventInfo.Email,
                TwitterUrl = eventInfo.TwitterUrl,
                FacebookUrl = eventInfo.FacebookUrl,
                InstagramUrl = eventInfo.InstagramUrl,
                Hashtag = eventInfo.Hashtag,
                About = eventInfo.About,
                Policies = eventInfo.Policies,
                ShowRSSAtHome = eventInfo.ShowRSSAtHome,
                FeedRSS = eventInfo.FeedRSS,
                ShowStreamingAtHome = eventInfo.ShowStreamingAtHome,
                StreamingUrl = eventInfo.StreamingUrl,
                StreamingEmbedded = eventInfo.StreamingEmbedded,
                ApiServiceKey = eventInfo.ApiServiceKey,
                ApiServiceUrl = eventInfo.ApiServiceUrl
            };
        }

        /// <summary>
        /// Merges three records into one view model. Project, hub, display flags and HomeStyle come
        /// from applicationAdminInfo, the API key and URL come from applicationApiInfo, and
        /// content, dates, colors and image URLs come from applicationInfo. Colors get the same
        /// empty-value defaults as Clone, and UpdatedDate is taken from UpdatedAt.
        /// ApplicationVersionId and VersionNumber are not set here.
        /// </summary>
        internal static ApplicationViewModel GetEvent(Application applicationInfo, Application applicationAdminInfo, ApplicationApi applicationApiInfo)
        {
            // With no admin HomeStyle the view uses HomeBasic. Otherwise the type's EnumId is cast
            // straight to HomeStyles, so its numbers must match that enumeration's values.
            return new ApplicationViewModel
            {
                ProjectId = applicationAdminInfo.ProjectId,
                ProjectNumber = applicationAdminInfo.ProjectNumber,
                HubName = applicationAdminInfo.HubName,
                HubConnectionString = applicationAdminInfo.HubConnectionString,
                HasCriticalSchedule = applicationAdminInfo.HasCriticalSchedule,
                AllowChangeDesign = applicationAdminInfo.AllowChangeDesign,
                UserMode = applicationAdminInfo.UserMode,
                ShowResponsible = applicationAdminInfo.ShowResponsible,
                IsDemo = applicationAdminInfo.IsDemo,
                IsPaid = applicationAdminInfo.IsPaid,
                EndDate = applicationInfo.EndDate,
                StartDate = applicationInfo.StartDate,
                HomeStyle = applicationAdminInfo.HomeStyle == null ? HomeStyles.HomeBasic : (HomeStyles)applicationAdminInfo.HomeStyle.EnumId,
                ApiServiceKey = applicationApiInfo.ApiKey,
                ApiServiceUrl = applicationApiInfo.Url,
                Id = applicationInfo.Id,
                AlternateBackgroundColor = string.IsNullOrEmpty(applicationInfo.AlternateBackgroundColor) ? "#ffffff" : applicationInfo.AlternateBackgroundColor,
                AlternateFontColor = string.IsNullOrEmpty(applicationInfo.AlternateFontColor) ? "#000000" : applicationInfo.AlternateFontColor,
                BackgroundColor = string.IsNullOrEmpty(applicationInfo.BackgroundColor) ? "#ffffff" : applicationInfo.BackgroundColor,
                DaysToShow = applicationInfo.DaysToShow,
                Description = applicationInfo.Description,
                SecondaryFontColor = string.IsNullOrEmpty(applicationInfo.SecondaryFontColor) ? "#000000" : applicationInfo.SecondaryFontColor,
                AlternateSecondaryFontColor = string.IsNullOrEmpty(applicationInfo.AlternateSecondaryFontColor) ? "#000000" : applicationInfo.AlternateSecondaryFontColor,
                FontColor = string.IsNullOrEmpty(applicationInfo.FontColor) ? "#000000" : applicationInfo.FontColor,
                HeaderColor = string.IsNullOrEmpty(applicationInfo.HeaderColor) ? "#ffffff" : applicationInfo.HeaderColor,
                HeaderFontColor = string.IsNullOrEmpty(applicationInfo.HeaderFontColor) ? "#000000" : applicationInfo.HeaderFontColor,
                Name = applicationInfo.Name,
                Organizer = applicationInfo.Organizer,
                Latitude = applicationInfo.Latitude,
                Longitude = applicationInfo.Longitude,
                MapZoom = applicationInfo.MapZoom,
                Sponsors = applicationInfo.Sponsors,
                UpdatedDate = applicationInfo.UpdatedAt,
                Url = applicationInfo.Url,
                UsersLimit = applicationInfo.UsersLimit,
                CallsLimit = applicationInfo.CallsLimit,
                UnfavoriteIconUrl = applicationInfo.UnfavoriteIconUrl,
                FavoriteIconUrl = applicationInfo.FavoriteIconUrl,
                MapIconUrl = applicationInfo.MapIconUrl,
                EmailIconUrl = applicationInfo.EmailIconUrl,
                ShareIconUrl = applicationInfo.ShareIconUrl,
                SponsorsIconUrl = applicationInfo.SponsorsIconUrl,
                CalendarIconUrl = applicationInfo.CalendarIconUrl,
                RemoveCalendarIconUrl = applicationInfo.RemoveCalendarIconUrl,
                PhoneIconUrl = applicationInfo.PhoneIconUrl,
                SpeakerIconUrl = applicationInfo.SpeakerIconUrl,
                LinkIconUrl = applicationInfo.LinkIconUrl,
                FacebookIconUrl = applicationInfo.FacebookIconUrl,
                InstagramIconUrl = applicationInfo.InstagramIconUrl,
                TwitterIconUrl = applicationInfo.TwitterIconUrl,
                Hashtag = applicationInfo.Hashtag,
                AuthorImageUrl = applicationInfo.AuthorImageUrl,
                AuthorAlternateImageUrl = applicationInfo.AuthorAlternateImageUrl,
                FooterImageUrl = applicationInfo.FooterImageUrl,
                HeaderImageUrl = applicationInfo.HeaderImageUrl,
                Responsible = applicationInfo.Responsible,
                Phone = applicationInfo.Phone,
                Address = applicationInfo.Address,
                Email = applicationInfo.Email,
                TwitterUrl = applicationInfo.TwitterUrl,
                FacebookUrl = applicationInfo.FacebookUrl,
                InstagramUrl = applicationInfo.InstagramUrl,
                About = applicationInfo.About,
                Policies = applicationInfo.Policies,
                ShowRSSAtHome = applicationInfo.ShowRSSAtHome,
                FeedRSS = applicationInfo.FeedRSS,
                ShowStreamingAtHome = applicationInfo.ShowStreamingAtHome,
                StreamingUrl = applicationInfo.StreamingUrl,
                StreamingEmbedded = applicationInfo.StreamingEmbedded
            };
        }

        /// <summary>
        /// Rebuilds existingDays as a date-ordered schedule. There is one day per distinct activity
        /// start date. An activity with an end date is repeated on each date from its start through
        /// its end, at the same clock times, and dates reached only by such spans get days too.
        /// Favorites mark matching entries. After merging and the DaysToShow window, each remaining
        /// day gets one category group per category that has activities on it. Every activity needs
        /// a non-null Category, because its Id and Name are read.
        /// </summary>
        internal static void SetDays(ObservableCollection<DayViewModel> existingDays, List<Activity> activities, List<Favorite> favorites, ApplicationViewModel eventInfo, bool isGroupingEnabled)
        {
            // Clearing first means the bound collection ends up holding only the days built in
            // this call.
            existingDays.Clear();
            // Categories are made distinct by Id. For each Id, the Category object of the first
            // activity that has it stands for all of them, and later activities' Name or Color for
            // that Id are ignored.
            var categoryIds = activities.Select(a => a.Category.Id).Distinct().ToList();
            var allDays = new List<DayViewModel>();
            var categories = new List<Category>();

            foreach (var id in categoryIds)
            {
                categories.Add(activities.Select(a => a.Category).Where(c => c.Id == id).First());
            }

            // These are start dates with the time removed, ascending; a day is created here only
            // for a date on which some activity starts.
            var days = activities.Select(a => a.Date.Date).Distinct().OrderBy(a => a.Date).ToList();

            // Day names come from the es-ES culture no matter what the device culture is, and are
            // indexed by DayOfWeek, where Sunday is 0.
            CultureInfo ci = new CultureInfo("es-ES");

            foreach (var day in days)
            {
                // Number is the day of the month as text without padding, for example "5" for the
                // fifth.
                allDays.Add(new DayViewModel()
                    {
                        Categories = new ObservableCollection<CategoryViewModel>(),
                        Activities = new ObservableCollection<ActivityViewModel>(),
                        Number = day.Day.ToString(),
                        Name = ci.DateTimeFormat.DayNames[(int)day.DayOfWeek],
                        Date = day.Date,
                        IsGroupingEnabled = isGroupingEnabled
                    }
                );
            }

            // extraDays gathers dates that fall inside some activity's span but on which no
            // activity starts.
            var extraDays = new List<DayViewModel>();

            foreach (var day in allDays)
            {
                // Days are handled in ascending order. A span that starts on an earlier day has
                // already added its copy to this day's Activities before this day's own activities
                // are added, so day.Activities is not fully in time order; only the category lists
                // built later are sorted.
                var workActivities = activities.Where(p => p.Date.Date == day.Date.Date).ToList().OrderBy(p => p.Date);
                foreach (var activityBase in workActivities.ToList())
                {
                    // An EndDate equal to DateTime.MinValue means no end was set. The activity
                    // goes only into its start day, and AddActivityToList shows it with a one-hour
                    // length.
                    if (activityBase.EndDate == DateTime.MinValue)
                        AddActivityToList(day.Activities, activityBase, favorites, eventInfo);
                    else
                    {
                        // The original end is kept to bound the loop, because the clone's EndDate
                        // is moved onto the start date on the next lines.
                        var endDate = activityBase.EndDate;
                        // The loop advances Date and EndDate, so it works on a copy and the
                        // Activity in the caller's list keeps its values.
                        var activityCloned = Clone(activityBase);

                        // The clone ends on its start date at the original end's time of day, as
                        // local time. For example, an activity from day D at 09:00 to day D+2 at
                        // 17:00 yields three entries, on D, D+1 and D+2, each running from 09:00
                        // to 17:00.
                        activityCloned.EndDate = new DateTime(activityBase.Date.Year, activityBase.Date.Month, activityBase.Date.Day, activityBase.EndDate.Hour, activityBase.EndDate.Minute, activityBase.EndDate.Second, DateTimeKind.Local);

                        // The bound compares dates only, so the end date is included even when its
                        // time is earlier than the start time. If the end date falls before the
                        // start date, the body never runs and the activity appears on no day.
                        while (activityCloned.Date.Date <= endDate.Date)
                        {
                            // Covered days that no activity starts on are not in allDays. They are
                            // collected in extraDays, and each such date is created only once
                            // however many activities cover it.
                            var existingDay = allDays.Where(p => p.Date.Date == activityCloned.Date.Date).FirstOrDefault();

                            if (existingDay == null)
                            {
                                var extraDay = extraDays.Where(p => p.Date.Date == activityCloned.Date.Date).FirstOrDefault();

                                if (extraDay == null)
                                {
                                    extraDay = new DayViewModel()
                                    {
                                        Categories = new ObservableCollection<CategoryViewModel>(),
                                        Activities = new ObservableCollection<ActivityViewModel>(),
                                        Number = activityCloned.Date.Date.Day.ToString(),
                                        Name = ci.DateTimeFormat.DayNames[(int)activityCloned.Date.Date.DayOfWeek],
                                        Date = activityCloned.Date.Date,
                                        IsGroupingEnabled = isGroupingEnabled
                                    };
                                    extraDays.Add(extraDay);
                                }

                                // Each copy carries the covered date as its Date, so a favorite is
                                // matched against that date and not against the activity's first
                                // day.
                                AddActivityToList(extraDay.Activities, activityCloned, favorites, eventInfo);
                            }

                            else
                            {
                                // Covered dates that already have a start-day entry get the copy
                                // appended to that day.
                                AddActivityToList(existingDay.Activities, activityCloned, favorites, eventInfo);
                            }

                            // Both ends move forward by one day together, so each copy keeps the
                            // same times. DateTime is a value type and AddActivityToList has
                            // already read these values, so entries added earlier do not change.
                            activityCloned.Date = activityCloned.Date.AddDays(1);
                            activityCloned.EndDate = activityCloned.EndDate.AddDays(1);
                        }
                    }
                }
            }

            // extraDays holds only dates missing from allDays, but the list is still passed
            // through OrderAndGroup. That puts every day in date order and folds together any
            // entries that share a date.
            allDays.AddRange(extraDays);

            // OrderAndGroup returns the same day objects rather than copies, so the activities
            // added above stay attached to them.
            var existingDaysOrdered = OrderAndGroup(allDays);

            // minDate is today at midnight, while maxDate keeps the current time of day. A day
            // exactly DaysToShow days ahead is still kept, because its midnight comes before
            // maxDate. A negative DaysToShow puts maxDate before today, and then every day is
            // removed.
            var minDate = DateTime.Now.Date;
            var maxDate = DateTime.Now.AddDays(Convert.ToDouble(eventInfo.DaysToShow));

            // A DaysToShow of zero disables the window, and every day is kept. Otherwise only days
            // from today up to now plus DaysToShow days remain. For example, DaysToShow = 7 keeps
            // dates up to seven days ahead of the current time.
            if (eventInfo.DaysToShow != 0)
                existingDaysOrdered.RemoveAll(p => p.Date.Date < minDate || p.Date.Date > maxDate);

            // Each day is added to the bound collection first, and its category groups are
            // appended to it afterwards.
            foreach (var day in existingDaysOrdered)
            {
                existingDays.Add(day);
                // A category is grouped on this day when at least one of the day's activities has
                // the same Category.Name. Groups follow the order in which categories first
                // appeared among the activities.
                var categoriesForDay = categories.Where(c => day.Activities.Count(a => a.Category.Name == c.Name) > 0).ToList();
                foreach (var category in categoriesForDay.ToList())
                {
                    var categoryVm = new CategoryViewModel()
                    {
                        Id = category.Id,
                        Color = category.Color,
                        Activities = new ObservableCollection<ActivityViewModel>(),
                        Name = category.Name
                    };
                    // Each group is sorted by start time. It holds the same ActivityViewModel
                    // instances as day.Activities, so a change to one of them, such as IsFavorite,
                    // shows in both lists.
                    foreach (var activityBase in day.Activities.ToList().Where(a => a.Category.Name == category.Name).OrderBy(a => a.Date))
                    {
                        categoryVm.Activities.Add(activityBase);
                    }
                    if (categoryVm.Activities.Count > 0)
                    {
                        day.Categories.Add(categoryVm);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one day per distinct Date in ascending order. For each date it keeps the first
        /// day seen and adds into it the activities and categories from every other day with that
        /// Date that it does not already contain, by the elements' Equals. The kept days are the
        /// input objects, so their collections change in place. Dates are compared with their time
        /// included; SetDays gives every day a midnight time, so matching dates merge.
        /// </summary>
        private static List<DayViewModel> OrderAndGroup(List<DayViewModel> days)
        {
            var mergedDays = new List<DayViewModel>();

            // OrderBy is a stable sort, so among days with the same date the one that came first
            // in the input is the one kept.
            foreach (var item in days.OrderBy(p => p.Date))
            {
                // If a date is already in mergedDays, this item was folded into an earlier day and
                // is skipped.
                if (mergedDays.Where(x => x.Date == item.Date).Count() == 0)
                {
                    var day = item;
                    // copyDays includes item itself, whose entries Contains finds at once, so they
                    // are not added a second time.
                    var copyDays = days.OrderBy(p => p.Date).Where(x => x.Date == item.Date);
                    foreach (var copyDay in copyDays)
                    {
                        foreach (var activity in copyDay.Activities)
                        {
                            if (!day.Activities.Contains(activity))
                                day.Activities.Add(activity);
                        }

                        foreach (var category in copyDay.Categories)
                        {
                            if (!day.Categories.Contains(category))
                                day.Categories.Add(category);
                        }
                    }

                    mergedDays.Add(day);
                }                
            }

            return mergedDays;
        }

        /// <summary>
        /// Copies an activity into a new Activity with its own Category holding Id, Color and Name,
        /// which are the only Category fields AddActivityToList reads. The span loop in SetDays can
        /// then move Date and EndDate without touching the caller's activity. CategoryId is not
        /// among the copied fields.
        /// </summary>
        private static Activity Clone(Activity activity)
        {
            return new Activity
            {
                Id = activity.Id,
                Date = activity.Date,
                EndDate = activity.EndDate,
                Description = activity.Description,
                CalendarVersionId = activity.CalendarVersionId,
                Category = new Category { Id = activity.Category.Id, Color = activity.Category.Color, Name = activity.Category.Name },
                Keywords = activity.Keywords,
                Location = activity.Location,
                Name = activity.Name,
                Responsible = activity.Responsible,
                Email = activity.Email,
                ImageUrl = activity.ImageUrl,
                Latitude = activity.Latitude,
                Url = activity.Url,
                Longitude = activity.Longitude
            };
        }

        /// <summary>
        /// Appends one view model for activity to list. A favorite matches when its ActivityId
        /// equals the activity's Id and its StartDate falls on the same date as activity.Date. The
        /// first match supplies Id and ReminderId and sets IsFavorite; with no match, Id is 0 and
        /// ReminderId is empty. Id therefore holds the favorite's Id, while ActivityId holds the
        /// activity's Id.
        /// </summary>
        private static void AddActivityToList(ObservableCollection<ActivityViewModel> list, Activity activity, List<Favorite> favorites, ApplicationViewModel eventInfo)
        {
            var favorite = favorites
                .Where(p => p.ActivityId == activity.Id && p.StartDate.Date == activity.Date.Date)
                .FirstOrDefault();

            // An activity with no end date (DateTime.MinValue) is shown ending one hour after its
            // start; for example, a 09:00 start ends at 10:00. EventFontColor comes from the
            // event, so every entry uses the event's font color.
            list.Add(new ActivityViewModel()
            {
                Id = favorite == null ? 0 : favorite.Id,
                ReminderId = favorite == null ? string.Empty : favorite.ReminderId,
                Date = activity.Date,
                EndDate = activity.EndDate == DateTime.MinValue ? activity.Date.AddHours(1) : activity.EndDate,
                Description = activity.Description,
                ActivityId = activity.Id,
                Category = new CategoryViewModel
                {
                    Id = activity.Category.Id,
                    Name = activity.Category.Name,
                    Color = activity.Category.Color
                },
                Keywords = activity.Keywords,
                Name = activity.Name,
                IsFavorite = favorite != null,
                Location = activity.Location,
                Responsible = activity.Responsible,
                Email = activity.Email,
                ImageUrl = activity.ImageUrl,
                Latitude = activity.Latitude,
                Url = activity.Url,
                Longitude = activity.Longitude,
                EventFontColor = eventInfo.FontColor
            });
        }

        /// <summary>
        /// Turns an activity view model into a Favorite record, the reverse of the favorite
        /// overload of AddActivityToList. Date becomes StartDate, and the category is flattened
        /// into CategoryId, CategoryName, CategoryColor and CategoryFontColor. Id and ReminderId
        /// are passed through as they are, so a view model not yet marked as a favorite gives Id 0
        /// and an empty ReminderId. Category must be non-null.
        /// </summary>
        internal static Favorite GetFavorite(ActivityViewModel activityViewModel)
        {
            return new Favorite
            {
                Id = activityViewModel.Id,
                ActivityId = activityViewModel.ActivityId,
                StartDate = activityViewModel.Date,
                EndDate = activityViewModel.EndDate,
                Description = activityViewModel.Description,
                CategoryId = activityViewModel.Category.Id,
                CategoryName = activityViewModel.Category.Name,
                CategoryColor = activityViewModel.Category.Color,
                CategoryFontColor = activityViewModel.Category.FontColor,
                Keywords = activityViewModel.Keywords,
                Location = activityViewModel.Location,
                Name = activityViewModel.Name,
                Responsible = activityViewModel.Responsible,
                Email = activityViewModel.Email,
                ImageUrl = activityViewModel.ImageUrl,
                Latitude = activityViewModel.Latitude,
                Longitude = activityViewModel.Longitude,
                Url = activityViewModel.Url,
                ReminderId = activityViewModel.ReminderId
            };
        }

        /// <summary>
        /// Rebuilds days from saved favorites alone. There is one day per distinct StartDate date,
        /// holding that date's favorites sorted by start time, plus a group for each category
        /// present that day. Entries come from the favorite overload of AddActivityToList, so each
        /// one is marked IsFavorite. Nothing spans several days: a favorite appears only on its
        /// StartDate.
        /// </summary>
        internal static void SetDays(ObservableCollection<DayViewModel> days, List<Favorite> favorites, ApplicationViewModel eventInfo, bool isGroupingEnabled)
        {
            // Days are appended one by one as they pass the window, so the bound collection gets
            // one add notification per kept day after the reset.
            days.Clear();
            // Categories here are made distinct by CategoryName. Each one takes its Id, Color and
            // FontColor from the first favorite with that name.
            var categoryNames = favorites.Select(a => a.CategoryName).Distinct().ToList();
            var categories = new List<Category>();

            foreach (var name in categoryNames)
            {
                categories.Add(favorites
                    .Select(a => new Category { Id = a.CategoryId, Name = a.CategoryName, Color = a.CategoryColor, FontColor = a.CategoryFontColor })
                    .Where(c => c.Name == name).First());
            }

            CultureInfo ci = new CultureInfo("es-ES");

            // The dates are ascending, so days are appended in date order without a separate sort.
            var favoriteDates = favorites
                .Select(a => a.StartDate.Date)
                .Distinct()
                .OrderBy(a => a.Date)
                .ToList();

            var minDate = DateTime.Now.Date;
            // maxDate keeps the current time of day, so a day whose midnight falls on the last
            // date in range is kept. For example, with DaysToShow = 3 the date three days from now
            // passes.
            var maxDate = DateTime.Now.AddDays(Convert.ToDouble(eventInfo.DaysToShow));

            foreach (var date in favoriteDates)
            {
                var day = new DayViewModel()
                {
                    Categories = new ObservableCollection<CategoryViewModel>(),
                    Activities = new ObservableCollection<ActivityViewModel>(),
                    Number = date.Day.ToString(),
                    Name = ci.DateTimeFormat.DayNames[(int)date.DayOfWeek],
                    Date = date.Date,
                    IsGroupingEnabled = isGroupingEnabled
                };

                // favoritesForDate decides both the day's activity list and which categories get a
                // group.
                var favoritesForDate = favorites.Where(p => p.StartDate.Date == date).OrderBy(p => p.StartDate).ToList();
                foreach (var favorite in favoritesForDate)
                {
                    AddActivityToList(day.Activities, favorite);
                }

                // Only categories with at least one favorite on this date get a group, in the
                // order they first appeared in favorites.
                var categoriesForDay = categories.Where(c => favoritesForDate.Count(a => a.CategoryName == c.Name) > 0).ToList();
                foreach (var category in categoriesForDay.ToList())
                {
                    var categoryVm = new CategoryViewModel()
                    {
                        Id = category.Id,
                        Color = category.Color,
                        Activities = new ObservableCollection<ActivityViewModel>(),
                        Name = category.Name
                    };
                    // Unlike the activity overload, each group gets its own new view models,
                    // separate from those in day.Activities, so a change to an entry in one list
                    // does not show in the other.
                    foreach (var favorite in favorites.Where(p => p.StartDate.Date == date).Where(p => p.CategoryName == category.Name).OrderBy(p => p.StartDate).ToList())
                    {
                        AddActivityToList(categoryVm.Activities, favorite);
                    }
                    day.Categories.Add(categoryVm);
                }

                // A DaysToShow of zero keeps every day. Otherwise a day is kept only when its date
                // falls between today and the current time plus DaysToShow days.
                if (eventInfo.DaysToShow == 0)
                    days.Add(day);
                else if (day.Date.Date >= minDate && day.Date.Date <= maxDate)
                    days.Add(day);
            }
        }

        /// <summary>
        /// Builds a view model straight from a stored favorite, with IsFavorite set and Id and
        /// ReminderId taken from the favorite. The category, FontColor included, is rebuilt from
        /// the favorite's flattened fields. EndDate is copied as it is, with no one-hour default,
        /// and EventFontColor is not set.
        /// </summary>
        private static void AddActivityToList(ObservableCollection<ActivityViewModel> list, Favorite favorite)
        {
            list.Add(new ActivityViewModel()
            {
                Date = favorite.StartDate,
                EndDate = favorite.EndDate,
                Description = favorite.Description,
                Id = favorite.Id,
                ActivityId = favorite.ActivityId,
                Category = new CategoryViewModel
                {
                    Id = favorite.CategoryId,
                    Name = favorite.CategoryName,
                    Color = favorite.CategoryColor,
                    FontColor = favorite.CategoryFontColor
                },
                Keywords = favorite.Keywords,
                Name = favorite.Name,
                IsFavorite = true,
                Location = favorite.Location,
                Responsible = favorite.Responsible,
                Url = favorite.Url,
                Email = favorite.Email,
                ImageUrl = favorite.ImageUrl,
                Latitude = favorite.Latitude,
                Longitude = favorite.Longitude,
                ReminderId = favorite.ReminderId
            });
        }

        /// <summary>
        /// Builds a calendar reminder for an activity with a fixed lead of 10 minutes and the
        /// activity Name as title. A null EndDate becomes one hour after the start; for example, a
        /// 14:30 start ends at 15:30. Id is the view model's Id, which for favorite-backed entries
        /// is the favorite's Id.
        /// </summary>
        internal static Infrastructure.Common.Model.Reminder GetReminder(ActivityViewModel activityViewModel)
        {
            return new Infrastructure.Common.Model.Reminder
            {
                Description = activityViewModel.Description,
                Id = activityViewModel.Id,
                MinutesToReminder = 10,
                Location = activityViewModel.Location,
                StartDate = activityViewModel.Date,
                EndDate = activityViewModel.EndDate ?? activityViewModel.Date.AddHours(1),
                Title = activityViewModel.Name
            };
        }

        /// <summary>
        /// Rebuilds menu from menuItems in ascending Order. Each item's TypeId needs a matching
        /// entry in types, whose EnumId is cast to MenuItemTypes. A non-empty ImageUrl is rewritten
        /// on the source MenuItem itself to path plus its last '/' segment, so the caller's list
        /// changes too. When a header value is missing, height 150, opacity 0.6 and header color
        /// #000000 are used.
        /// </summary>
        internal static void SetMenuItems(ObservableCollection<MenuItemViewModel> menu, List<MenuItem> menuItems, List<MenuItemType> types, ApplicationViewModel eventInfo, string path)
        {
            menu.Clear();
            // OrderBy is stable, so items with equal Order keep their input order.
            foreach (MenuItem item in menuItems.OrderBy(p => p.Order).ToList())
            {
                var typeEnumId = types.Where(t => t.Id == item.TypeId).FirstOrDefault().EnumId;

                if (!string.IsNullOrEmpty(item.ImageUrl))
                {
                    // For example, "img/menu/home.png" with path P becomes Path.Combine(P,
                    // "home.png"), and that value is what Icon receives below.
                    var imageUrlList = item.ImageUrl.Split('/').ToList();
                    item.ImageUrl = Path.Combine(path, imageUrlList.Last());
                }

                menu.Add(new MenuItemViewModel
                {
                    Color = item.Color,
                    Content = item.Content,
                    Description = item.Description,
                    InternalDescription = item.InternalDescription,
                    Icon = item.ImageUrl,
                    InternalImageUrl = item.InternalImageUrl,
                    IsOpen = item.IsOpen,
                    AllowUserInteraction = item.AllowUserInteraction,
                    Url = item.Url,
                    ExternalNavigation = item.ExternalNavigation,
                    FontColor = item.FontColor,
                    AlternateFontColor = eventInfo.AlternateFontColor,
                    AlternateSecondaryFontColor = eventInfo.AlternateSecondaryFontColor,
                    Name = item.Name,
                    Order = item.Order,
                    Type = (MenuItemTypes)typeEnumId,
                    ShowTopItemsAtHome = item.ShowTopItemsAtHome,
                    ShowMoreButton = item.ShowMoreButton,
                    TopItemsCount = item.TopItemsCount,
                    TopItemsOrder = item.TopItemsOrder,
                    ResourceTypeId = item.ResourceTypeId,
                    DownloadImages = item.DownloadImages,
                    RoundedImages = item.RoundedImages,
                    TitleInHome = item.TitleInHome,
                    ShowListDecorator = item.ShowListDecorator,
                    ShowInternalDescription = item.ShowInternalDescription,
                    ShowInternalImage = item.ShowInternalImage,
                    ViewCategoryFirst = item.ViewCategoryFirst,
                    ViewGroupFirst = item.ViewGroupFirst,
                    UseSecondaryAction = item.UseSecondaryAction,
                    IsGroupingEnabled = item.IsGroupingEnabled,
                    HeaderTextColor = item.HeaderColor == null ? "#ffffff" : item.HeaderTextColor,
                    HeaderHeight = item.HeaderHeight == null ? 150 : item.HeaderHeight.Value,
                    HeaderOpacity = item.HeaderOpacity == null ? 0.6 : item.HeaderOpacity.Value,
                    HeaderColor = item.HeaderColor == null ? "#000000" : item.HeaderColor
                });
            }
        }

        /// <summary>
        /// Rebuilds peopleCollection in ascending Order and leaves it empty when people is null.
        /// Group is trimmed, and "-" stands for no group, so names that differ only in outer spaces
        /// fall into one group when SetPeopleGroups reads them. An empty person Color falls back to
        /// the type's color. ShowListDecorator comes from the menu item for every person, and the
        /// type view model also carries the event's font and header colors.
        /// </summary>
        internal static void SetPeople(ObservableCollection<PersonViewModel> peopleCollection, List<Person> people, ApplicationViewModel eventInfo, MenuItemViewModel menuItem)
        {
            peopleCollection.Clear();

            if (people != null)
            {
                foreach (var person in people.OrderBy(p => p.Order).ToList())
                {
                    peopleCollection.Add(new PersonViewModel()
                    {
                        Biography = person.Biography,
                        RemoteImageUrl = person.RemoteImageUrl,
                        ReferenceUrl = person.ReferenceUrl,
                        Name = person.Name,
                        Group = person.Group == null ? "-" : person.Group.Trim(),
                        ShortComment = person.ShortComment,
                        ShowListDecorator = menuItem.ShowListDecorator,
                        Order = person.Order,
                        Color = string.IsNullOrEmpty(person.Color) ? person.Type.Color : person.Color,
                        FontColor = person.FontColor,
                        ThumbnailImageUrl = person.ThumbnailImageUrl,
                        Type = person.Type == null ? null : new TypeViewModel
                        {
                            Id = person.Type.Id,
                            Name = person.Type.Name,
                            Color = person.Type.Color,
                            FontColor = person.Type.FontColor,
                            Order = person.Type.Order,
                            EventFontColor = eventInfo.FontColor,
                            EventColor = eventInfo.HeaderColor
                        },
                        EventFontColor = eventInfo.FontColor
                    });
                }
            }
        }

        /// <summary>
        /// Rebuilds collection with top-level issues only, those whose ParentPublicationId is null,
        /// in input order. Each one carries its direct children from GetIssueChildren, one level
        /// deep. It leaves the collection empty when issues is null.
        /// </summary>
        internal static void SetIssues(ObservableCollection<IssueViewModel> collection, List<Issue> issues, ApplicationViewModel eventInfo, MenuItemViewModel menuItem)
        {
            collection.Clear();
            if (issues != null)
            {
                foreach (var issue in issues.ToList())
                {
                    if (issue.ParentPublicationId == null)
                    {
                        
                        // The podcast URL is rewritten on the source Issue to a file of the same
                        // name in the system temp folder. For example, "a/b/ep1.mp3" becomes
                        // Path.GetTempPath() joined with "ep1.mp3". Only top-level issues pass
                        // through here, so children keep their PodcastUrl as received.
                        if (!string.IsNullOrEmpty(issue.PodcastUrl))
                        {
                            var podcastUrlParts = issue.PodcastUrl.Split('/').ToList();                            
                            issue.PodcastUrl = Path.Combine(Path.GetTempPath(), podcastUrlParts.Last());
                        }

                        // ChildrenIssues is built from the full issues list inside this
                        // initializer, before Color and FontColor are resolved below.
                        IssueViewModel issueVM = new IssueViewModel()
                        {
                            Content = issue.Content,
                            EventId = issue.EventId,
                            EventFontColor = eventInfo.FontColor,
                            ImageUrl = issue.ImageUrl,
                            ThumbnailImageUrl = issue.ThumbnailImageUrl,
                            ParentIssueId = issue.ParentPublicationId,
                            Id = issue.Id,
                            Excerpt = issue.Excerpt,
                            Source = issue.Source,
                            Author = issue.Author,
                            Title = issue.Title,
                            Description = issue.Description,
                            PodcastUrl = issue.PodcastUrl,
                            VideoUrl = issue.VideoUrl,
                            ShowListDecorator = menuItem.ShowListDecorator,
                            Order = issue.Order,
                            ChildrenIssues = GetIssueChildren(issue, issues, eventInfo),
                            Type = issue.Type == null ? null : new TypeViewModel
                            {
                                Id = issue.Type.Id,
                                Name = issue.Type.Name,
                                Order = issue.Type.Order,
                                Color = issue.Type.Color,
                                FontColor = issue.Type.FontColor
                            }
                        };

                        // Color uses the issue's own Color first, then its type's Color, then the
                        // event's BackgroundColor. For example, an issue with no color whose type
                        // has one takes the type's color.
                        if (string.IsNullOrEmpty(issue.Color))
                        {
                            if (issue.Type == null || string.IsNullOrEmpty(issue.Type.Color))
                            {
                                issueVM.Color = eventInfo.BackgroundColor;
                            }
                            else
                            {
                                issueVM.Color = issue.Type.Color;
                            }
                        }
                        else
                        {
                            issueVM.Color = issue.Color;
                        }


                        // FontColor follows the same order: the issue's own value, then the
                        // type's, then the event's FontColor.
                        if (string.IsNullOrEmpty(issue.FontColor))
                        {
                            if (issue.Type == null || string.IsNullOrEmpty(issue.Type.FontColor))
                            {
                                issueVM.FontColor = eventInfo.FontColor;
                            }
                            else
                            {
                                issueVM.FontColor = issue.Type.FontColor;
                            }
                        }
                        else
                        {
                            issueVM.FontColor = issue.FontColor;
                        }

                        collection.Add(issueVM);
                    }
                }
            }
        }

        /// <summary>
        /// Builds view models, in list order, for the issues whose ParentPublicationId equals
        /// issue.Id. An empty child Color or FontColor takes the parent Issue's own field, so it
        /// stays empty when the parent has none either. The child Type holds only Color and
        /// FontColor. ShowListDecorator and Order are not set, and the children's own children are
        /// not collected.
        /// </summary>
        private static ObservableCollection<IssueViewModel> GetIssueChildren(Issue issue, List<Issue> issues, ApplicationViewModel eventInfo)
        {
            var childrenList = new ObservableCollection<IssueViewModel>();
            foreach (var child in issues.Where(x => x.ParentPublicationId == issue.Id).ToList())
            {
                childrenList.Add(new IssueViewModel
                {
                    Color = string.IsNullOrEmpty(child.Color) ? issue.Color : child.Color,
                    Content = child.Content,
                    Excerpt = child.Excerpt,
                    EventId = child.EventId,
                    FontColor = string.IsNullOrEmpty(child.FontColor) ? issue.FontColor : child.FontColor,
                    ImageUrl = child.ImageUrl,
                    ParentIssueId = child.ParentPublicationId,
                    Id = child.Id,
                    Source = child.Source,
                    ThumbnailImageUrl = child.ThumbnailImageUrl,
                    Author = child.Author,
                    Title = child.Title,
                    Description = child.Description,
                    PodcastUrl = child.PodcastUrl,
                    EventFontColor = eventInfo.FontColor,
                    VideoUrl = child.VideoUrl,
                    Type = child.Type == null ? null : new TypeViewModel { Color = child.Type.Color, FontColor = child.Type.FontColor }
                });
            }
            return childrenList;
        }

        /// <summary>
        /// Rebuilds the collection from activities in input order. Category becomes a
        /// CategoryViewModel and its Id becomes CategoryId, and both are null when the activity has
        /// no Category. ActivityId, favorite data and event colors are not set.
        /// </summary>
        internal static void SetActivities(ObservableCollection<ActivityViewModel> activitiesCollection, List<Activity> activities)
        {
            activitiesCollection.Clear();

            activitiesCollection.OrderBy(a => a.Date);
            foreach (var activity in activities)
            {
                activitiesCollection.Add(new ActivityViewModel
                {
                    Latitude = activity.Latitude,
                    Longitude = activity.Longitude,
                    Name = activity.Name,
                    Location = activity.Location,
                    CategoryId = activity.Category?.Id,
                    Date = activity.Date,
                    Email = activity.Email,
                    Description  = activity.Description,
                    EndDate = activity.EndDate,
                    ImageUrl = activity.ImageUrl,
                    Keywords = activity.Keywords,
                    Responsible = activity.Responsible,
                    Url = activity.Url,
                    Category = activity.Category == null? null: new CategoryViewModel
                    {
                        Id = activity.Category.Id,
                        Name = activity.Category.Name,
                        Color = activity.Category.Color,
                        FontColor = activity.Category.FontColor
                    }
                });
            }
        }

        /// <summary>
        /// Maps activities as the shorter overload does, adding ActivityId and the event's font and
        /// background colors, and then marks favorites in a second pass. An entry matches a
        /// favorite by ActivityId and start date, so a favorite saved for one date of an activity
        /// marks only the entry on that date.
        /// </summary>
        internal static void SetActivities(ObservableCollection<ActivityViewModel> activitiesCollection, List<Activity> activities, List<Favorite> favorites, ApplicationViewModel eventInfo)
        {
            // Clear runs only when there are items to remove, so an empty collection raises no
            // reset notification.
            if (activitiesCollection.Count > 0)
                activitiesCollection.Clear();

            activitiesCollection.OrderBy(a => a.Date);
            foreach (var activity in activities)
            {
                activitiesCollection.Add(
                    new ActivityViewModel
                    {
                        ActivityId = activity.Id,
                        Latitude = activity.Latitude,
                        Longitude = activity.Longitude,
                        Name = activity.Name,
                        Location = activity.Location,
                        CategoryId = activity.Category?.Id,
                        Date = activity.Date,
                        Email = activity.Email,
                        Description  = activity.Description,
                        EndDate = activity.EndDate,
                        ImageUrl = activity.ImageUrl,
                        Keywords = activity.Keywords,
                        Responsible = activity.Responsible,
                        Url = activity.Url,
                        Category = activity.Category == null? null: new CategoryViewModel
                        {
                            Id = activity.Category.Id,
                            Name = activity.Category.Name,
                            Color = activity.Category.Color,
                            FontColor = activity.Category.FontColor
                        },
                        EventFontColor = eventInfo.FontColor,
                        EventBackgroundColor = eventInfo.BackgroundColor
                    }
                );
            }

            foreach (var item in favorites)
            {
                // The first entry with the same ActivityId and the same date takes the favorite's
                // Id and ReminderId and becomes a favorite. Favorites with no such entry have no
                // effect, and the search is linear over the collection for each favorite.
                var foundActivity = activitiesCollection.Where(a => a.ActivityId == item.ActivityId && a.Date.Date == item.StartDate.Date).FirstOrDefault();
                if (foundActivity != null)
                {
                    foundActivity.Id = item.Id;
                    foundActivity.ReminderId = item.ReminderId;
                    foundActivity.IsFavorite = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds sponsorsCollection from sponsors in input order. The sponsor's own colors are
        /// copied with no fallback, and a full TypeViewModel is added when a type is set.
        /// ShowListDecorator comes from the menu item. sponsors must be non-null, since it is
        /// enumerated without a check.
        /// </summary>
        internal static void SetSponsors(ObservableCollection<SponsorViewModel> sponsorsCollection, List<Sponsor> sponsors, ApplicationViewModel eventInfo, MenuItemViewModel menuItem)
        {
            sponsorsCollection.Clear();
            foreach (var sponsor in sponsors)
            {
                sponsorsCollection.Add(new SponsorViewModel
                {
                    Color = sponsor.Color,
                    FontColor = sponsor.FontColor,
                    EventFontColor = eventInfo.FontColor,
                    Logo = sponsor.Logo,
                    Name = sponsor.Name,
                    Url = sponsor.Url,
                    Order = sponsor.Order,
                    ShowListDecorator = menuItem.ShowListDecorator,
                    Type = sponsor.Type == null ? null : new TypeViewModel
                    {
                        Id = sponsor.Type.Id,
                        Name = sponsor.Type.Name,
                        Color = sponsor.Type.Color,
                        FontColor = sponsor.Type.FontColor,
                        Order = sponsor.Type.Order
                    }
                });
            }
        }

        /// <summary>
        /// Rebuilds collection from notifications sorted by DateTime, ascending. Color and
        /// FontColor come from the notification type when one is set and from the event's
        /// BackgroundColor and FontColor otherwise. IsScheduled is true when any reminder's
        /// SourceId equals the notification's Id. The calendar icon URLs come from the event.
        /// </summary>
        internal static void SetNotifications(ObservableCollection<NotificationViewModel> collection, List<Notification> notifications, ApplicationViewModel eventInfo, List<Reminder> reminders)
        {
            collection.Clear();

            foreach (Notification item in notifications.OrderBy(n => n.DateTime))
            {
                collection.Add(new NotificationViewModel()
                {
                    CalendarIconUrl = eventInfo.CalendarIconUrl,
                    RemoveCalendarIconUrl = eventInfo.RemoveCalendarIconUrl,
                    DateTime = item.DateTime,
                    Description = item.Description,
                    Color = item.NotificationType != null ? item.NotificationType.Color : eventInfo.BackgroundColor,
                    FontColor = item.NotificationType != null ? item.NotificationType.FontColor : eventInfo.FontColor,
                    EventFontColor = eventInfo.FontColor,
                    EventId = item.ApplicationId,
                    Id = item.Id,
                    ImageUrl = item.ImageUrl,
                    IsReminder = item.IsReminder,
                    IsScheduled = reminders.Exists(r => r.SourceId == item.Id),
                    NotificationTypeId = item.NotificationTypeId,
                    ResourceId = item.ResourceId,
                    ResourceTypeId = item.ResourceTypeId,
                    Tags = item.Tags,
                    Title = item.Title,
                    Url = item.Url
                });
            }
        }

        /// <summary>
        /// Copies a stored event view model into a new instance with no color defaults, unlike
        /// Clone. VersionNumber and ApplicationVersionId are carried over, while MapZoom, IsDemo,
        /// HasCriticalSchedule, UsersLimit, CallsLimit, AllowChangeDesign and UserMode are not
        /// among the copied fields.
        /// </summary>
        internal static ApplicationViewModel GetLocalEvent(ApplicationViewModel localEventInfo)
        {
            return new ApplicationViewModel
            {
                VersionNumber = localEventInfo.VersionNumber,
                ApplicationVersionId = localEventInfo.ApplicationVersionId,
                BackgroundColor = localEventInfo.BackgroundColor,
                FontColor = localEventInfo.FontColor,
                HeaderColor = localEventInfo.HeaderColor,
                HeaderFontColor = localEventInfo.HeaderFontColor,
                AlternateBackgroundColor = localEventInfo.AlternateBackgroundColor,
                AlternateFontColor = localEventInfo.AlternateFontColor,
                SecondaryFontColor = localEventInfo.SecondaryFontColor,
                AlternateSecondaryFontColor = localEventInfo.AlternateSecondaryFontColor,
                DaysToShow = localEventInfo.DaysToShow,
                Description = localEventInfo.Description,
                EndDate = localEventInfo.EndDate,
                HomeStyle = localEventInfo.HomeStyle,
                Id = localEventInfo.Id,
                Name = localEventInfo.Name,
                Organizer = localEventInfo.Organizer,
                Latitude = localEventInfo.Latitude,
                Longitude = localEventInfo.Longitude,
                Sponsors = localEventInfo.Sponsors,
                StartDate = localEventInfo.StartDate,
                UpdatedDate = localEventInfo.UpdatedDate,
                Url = localEventInfo.Url,
                IsPaid = localEventInfo.IsPaid,
                UnfavoriteIconUrl = localEventInfo.UnfavoriteIconUrl,
                FavoriteIconUrl = localEventInfo.FavoriteIconUrl,
                MapIconUrl = localEventInfo.MapIconUrl,
                EmailIconUrl = localEventInfo.EmailIconUrl,
                ShareIconUrl = localEventInfo.ShareIconUrl,
                SponsorsIconUrl = localEventInfo.SponsorsIconUrl,
                CalendarIconUrl = localEventInfo.CalendarIconUrl,
                RemoveCalendarIconUrl = localEventInfo.RemoveCalendarIconUrl,
                SpeakerIconUrl = localEventInfo.SpeakerIconUrl,
                LinkIconUrl = localEventInfo.LinkIconUrl,
                FacebookIconUrl = localEventInfo.FacebookIconUrl,
                InstagramIconUrl = localEventInfo.InstagramIconUrl,
                TwitterIconUrl = localEventInfo.TwitterIconUrl,
                PhoneIconUrl = localEventInfo.PhoneIconUrl,
                AuthorImageUrl = localEventInfo.AuthorImageUrl,
                AuthorAlternateImageUrl = localEventInfo.AuthorAlternateImageUrl,
                FooterImageUrl = localEventInfo.FooterImageUrl,
                HeaderImageUrl = localEventInfo.HeaderImageUrl,
                ProjectId = localEventInfo.ProjectId,
                ProjectNumber = localEventInfo.ProjectNumber,
                HubConnectionString = localEventInfo.HubConnectionString,
                HubName = localEventInfo.HubName,
                Responsible = localEventInfo.Responsible,
                ShowResponsible = localEventInfo.ShowResponsible,
                Phone = localEventInfo.Phone,
                Address = localEventInfo.Address,
                Email = localEventInfo.Email,
                TwitterUrl = localEventInfo.TwitterUrl,
                FacebookUrl = localEventInfo.FacebookUrl,
                InstagramUrl = localEventInfo.InstagramUrl,
                Hashtag = localEventInfo.Hashtag,
                About = localEventInfo.About,
                Policies = localEventInfo.Policies,
                ShowRSSAtHome = localEventInfo.ShowRSSAtHome,
                FeedRSS = localEventInfo.FeedRSS,
                ShowStreamingAtHome = localEventInfo.ShowStreamingAtHome,
                StreamingUrl = localEventInfo.StreamingUrl,
                StreamingEmbedded = localEventInfo.StreamingEmbedded,
                ApiServiceKey = localEventInfo.ApiServiceKey,
                ApiServiceUrl = localEventInfo.ApiServiceUrl
            };
        }

        /// <summary>
        /// Rebuilds collection with one view model per type, in input order; unlike the items
        /// overload, no Items list is attached.
        /// </summary>
        internal static void SetItemTypes(ObservableCollection<ItemTypeViewModel> collection, List<Models.Type> itemTypes)
        {
            collection.Clear();

            foreach (Models.Type itemType in itemTypes)
            {
                collection.Add(new ItemTypeViewModel
                {
                    Id = itemType.Id,
                    Name = itemType.Name,
                    Description = itemType.Description,
                    Color = itemType.Color,
                    FontColor = itemType.FontColor
                });
            }
        }

        /// <summary>
        /// Groups items by TypeId into one type view model each, in order of first appearance. Each
        /// group holds its items as view models whose Type points back to that group. When path is
        /// given, image URLs are rewritten on the source Item to path plus the last '/' segment.
        /// Each item's comma-separated UrlCollection becomes child entries in Images, each with
        /// Parent set to the item.
        /// </summary>
        internal static void SetItemTypes(ObservableCollection<ItemTypeViewModel> itemTypesCollection, List<Item> items, string path)
        {
            itemTypesCollection.Clear();

            IEnumerable<string> typeIds = items.Select(i => i.TypeId).Distinct();
            List<Models.Type> itemTypes = new List<Models.Type>();
            foreach (string id in typeIds)
            {
                // The Type of the first item with this TypeId stands for the whole group; the Type
                // objects of the other items are not read.
                itemTypes.Add(items.Where(i => i.TypeId == id).Select(i => i.Type).FirstOrDefault());
            }

            foreach (Models.Type itemType in itemTypes)
            {
                var itemTypeVM = new ItemTypeViewModel
                {
                    Id = itemType.Id,
                    Name = itemType.Name,
                    Description = itemType.Description,
                    Color = itemType.Color,
                    FontColor = itemType.FontColor
                };

                // Members are then selected by itemType.Id, not by the TypeId used for grouping,
                // so each Type's Id must equal its items' TypeId for them to land in the group.
                var itemTypeItems = items.Where(i => i.TypeId == itemType.Id);
                itemTypeVM.Items = new ObservableCollection<ItemViewModel>();
                foreach (var item in itemTypeItems)
                {
                    // When path is null or empty, the URL is kept as received.
                    if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(item.ImageUrl))
                    {
                        var imageUrlList = item.ImageUrl.Split('/').ToList();
                        item.ImageUrl = Path.Combine(path, imageUrlList.Last());
                    }

                    var itemViewModel = new ItemViewModel
                    {
                        Title = item.Title,
                        Description = item.Description,
                        Color = item.Color,
                        FontColor = item.FontColor,
                        BorderColor = item.BorderColor,
                        ImageUrl = item.ImageUrl,
                        Rating = item.Rating,
                        Url = item.Url,
                        Value = item.Value,
                        TypeId = item.TypeId,
                        Images = new ObservableCollection<ItemViewModel>(),
                        Type = itemTypeVM
                    };

                    // The detail colors come from the item only when it has its own Color.
                    // Otherwise both come from the type, even when the item sets its own
                    // FontColor.
                    if (string.IsNullOrEmpty(itemViewModel.Color))
                    {
                        itemViewModel.DetailColor = itemViewModel.Type.Color;
                        itemViewModel.DetailFontColor = itemViewModel.Type.FontColor;
                    }
                    else
                    {
                        itemViewModel.DetailColor = itemViewModel.Color;
                        itemViewModel.DetailFontColor = itemViewModel.FontColor;
                    }

                    itemTypeVM.Items.Add(itemViewModel);

                    if (!string.IsNullOrEmpty(item.UrlCollection))
                    {
                        // Split on ',' neither trims nor drops empty parts. For example, "a.png,
                        // b.png" yields "a.png" and " b.png", and a trailing comma adds an empty
                        // URL.
                        foreach (var image in item.UrlCollection.Split(','))
                        {
                            itemViewModel.Images.Add(new ItemViewModel
                            {
                                Parent = itemViewModel,
                                ImageUrl = image
                            });
                        }
                    }
                }

                itemTypesCollection.Add(itemTypeVM);
            }
        }

        /// <summary>
        /// Rebuilds collection from items, one view model each with its own images list. With
        /// fromSearch, items are sorted by Title and then by whether ImageUrl ends in .jpg, .jpeg,
        /// .png or .gif, a case-sensitive test. OrderBy is stable, so the second sort puts image
        /// items first and keeps titles in order within each group. For example, B (png), A (no
        /// image) and C (jpg) come out as B, C, A.
        /// </summary>
        internal static void SetItems(ObservableCollection<ItemViewModel> collection, List<Item> items, bool fromSearch = false)
        {
            collection.Clear();

            // ImageUrl must be non-null on every item, since EndsWith is called on it here and in
            // the loop below.
            if (fromSearch)
                items = items.OrderBy(i => i.Title).OrderBy
                    (
                        i => i.ImageUrl.EndsWith(".jpg") ||
                                i.ImageUrl.EndsWith(".jpeg") ||
                                i.ImageUrl.EndsWith(".png") ||
                                i.ImageUrl.EndsWith(".gif")
                            ? 0 : 1).ToList();

            foreach (Item item in items)
            {
                var itemViewModel = new ItemViewModel
                {
                    Title = item.Title,
                    Description = item.Description,
                    Color = item.Color,
                    FontColor = item.FontColor,
                    BorderColor = item.BorderColor,
                    ImageUrl = item.ImageUrl,
                    Author = item.Author,
                    Rating = item.Rating,
                    ThumbnailImageUrl = item.ThumbnailImageUrl,
                    Url = item.Url,
                    Value = item.Value,
                    TypeId = item.TypeId,
                    Images = new ObservableCollection<ItemViewModel>(),
                    Type = item.Type == null? null: new ItemTypeViewModel
                    {
                        Color = item.Type.Color,
                        FontColor = item.Type.FontColor
                    }
                };

                if (item.ImageUrl.EndsWith(".jpg") ||
                    item.ImageUrl.EndsWith(".jpeg") ||
                    item.ImageUrl.EndsWith(".png") ||
                    item.ImageUrl.EndsWith(".gif"))
                    itemViewModel.ImageUrl = item.ImageUrl;

                // As in SetItemTypes, the item's own colors are used when it has a Color and the
                // type's colors otherwise.
                if (string.IsNullOrEmpty(itemViewModel.Color))
                {
                    itemViewModel.DetailColor = itemViewModel.Type.Color;
                    itemViewModel.DetailFontColor = itemViewModel.Type.FontColor;
                }
                else
                {
                    itemViewModel.DetailColor = itemViewModel.Color;
                    itemViewModel.DetailFontColor = itemViewModel.FontColor;
                }

                collection.Add(itemViewModel);

                // Each comma-separated URL becomes a child entry linked back through Parent, with
                // the same splitting as in SetItemTypes.
                if (!string.IsNullOrEmpty(item.UrlCollection))
                {
                    foreach (var image in item.UrlCollection.Split(','))
                    {
                        itemViewModel.Images.Add(new ItemViewModel
                        {
                            Parent = itemViewModel,
                            ImageUrl = image
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds collection from the feed items and leaves it empty when the array is null. Each
        /// description loses its tabs, newlines and carriage returns, then everything from '&lt;'
        /// to the next '&gt;', and is then trimmed. For example,
        /// "&lt;p&gt;Hello\n&lt;b&gt;world&lt;/b&gt;&lt;/p&gt;" becomes "Helloworld", because line
        /// breaks are deleted rather than turned into spaces. HTML entities are left as they are.
        /// </summary>
        internal static void SetFeedRss(ObservableCollection<FeedRssViewModel> collection, FeedRssItem[] feedRssItems, ApplicationViewModel eventInfo, MenuItemViewModel menuItem)
        {
            collection.Clear();

            if (feedRssItems != null)
            {
                foreach (FeedRssItem item in feedRssItems.ToList())
                {
                    collection.Add(new FeedRssViewModel
                    {
                        Author = item.Author,
                        EventFontColor = eventInfo.FontColor,
                        MenuItemColor = menuItem.Color,
                        Description = Regex.Replace(Regex.Replace(item.Description, @"\t|\n|\r", ""), "<[^>]*>", string.Empty).Trim(),
                        Link = item.Link,
                        ShowListDecorator = menuItem.ShowListDecorator,
                        PubDate = item.PubDate,
                        Title = item.Title
                    });
                }
            }
        }

        /// <summary>
        /// Builds an outgoing Message with a new GUID string as Id on each call, so two calls for
        /// the same form give two distinct messages.
        /// </summary>
        internal static Message GetMessage(MessageViewModel messageViewModel)
        {
            return new Message
            {
                Email = messageViewModel.Email,
                Id = Guid.NewGuid().ToString(),
                Name = messageViewModel.Name,
                Notes = messageViewModel.Notes,
                Subject = messageViewModel.Subject,
            };
        }

        /// <summary>
        /// Builds a reminder for a notification from its title, description and time only. Unlike
        /// the activity overload, it sets no Id, Location, EndDate or MinutesToReminder.
        /// </summary>
        internal static Infrastructure.Common.Model.Reminder GetReminder(NotificationViewModel notificationViewModel)
        {
            return new Infrastructure.Common.Model.Reminder
            {
                Description = notificationViewModel.Description,
                StartDate = notificationViewModel.DateTime,
                Title = notificationViewModel.Title
            };
        }

        /// <summary>
        /// Rebuilds collection from comments in input order. Type is looked up by TypeId in
        /// typesCollection, so SetCommentTypes must fill that collection first; an unknown TypeId
        /// leaves Type null while TypeId is still copied. IsEventUser is true when the comment has
        /// an ApplicationUser. CreatedAt is converted to local time, and ToLocalTime treats a value
        /// of unspecified kind as UTC.
        /// </summary>
        internal static void SetComments(ObservableCollection<CommentViewModel> collection, List<Comment> comments, ObservableCollection<TypeViewModel> typesCollection, ApplicationViewModel eventViewModel)
        {
            collection.Clear();

            foreach (var comment in comments)
            {
                collection.Add(new CommentViewModel()
                {
                    Content = comment.Content,
                    EventFontColor = eventViewModel.FontColor,
                    EventBackgroundColor = eventViewModel.BackgroundColor,
                    EventAlternateFontColor = eventViewModel.AlternateFontColor,
                    EventAlternateBackgroundColor = eventViewModel.AlternateBackgroundColor,
                    Id = comment.Id,
                    IsPublished = comment.IsPublished,
                    ParentCommentId = comment.ParentCommentId,
                    Subject = comment.Subject,
                    Type = typesCollection.Where(t => t.Id == comment.TypeId).FirstOrDefault(),
                    TypeId = comment.TypeId,
                    IsEventUser = comment.ApplicationUser != null,
                    Date = comment.CreatedAt.ToLocalTime(),
                    User = GetUser(comment)
                });
            }
        }

        /// <summary>
        /// Uses the ApplicationUser's display name when there is one, otherwise the User's, and the
        /// fixed name "Administrador" when neither is set. Only Name is filled.
        /// </summary>
        private static UserViewModel GetUser(Comment comment)
        {
            if (comment.ApplicationUser == null)
                return new UserViewModel()
                {
                    Name = comment.User == null ? "Administrador" : comment.User.DisplayName
                };

            return new UserViewModel()
            {
                Name = comment.ApplicationUser.DisplayName
            };
        }

        /// <summary>
        /// Rebuilds the comment types in input order. SetComments later attaches these same
        /// TypeViewModel instances, so a change to one shows on every comment of that type.
        /// </summary>
        internal static void SetCommentTypes(ObservableCollection<TypeViewModel> collection, List<Models.Type> commentTypes, ApplicationViewModel eventViewModel, MenuItemViewModel menuItem)
        {
            collection.Clear();

            foreach (var commentType in commentTypes)
            {
                collection.Add(new TypeViewModel()
                {
                    Id = commentType.Id,
                    Name = commentType.Name,
                    Color = commentType.Color,
                    ShowListDecorator = menuItem.ShowListDecorator,
                    FontColor = commentType.FontColor
                });
            }
        }

        /// <summary>
        /// Builds a new Comment with a new GUID Id and an ApplicationUser made from the view
        /// model's user, with the device as UserName and Source "Local". With isRoot true, the
        /// comment keeps its own ParentCommentId and Type, and selectedCommentViewModel is not read
        /// and may be null. With isRoot false, it becomes a reply: the selected comment's Id is its
        /// parent and that comment's Type is its type. User and Type are set to null, so the type
        /// is sent only as TypeId.
        /// </summary>
        internal static Comment GetComment(CommentViewModel commentViewModel, CommentViewModel selectedCommentViewModel, bool isRoot)
        {
            return new Comment()
            {
                Content = commentViewModel.Content,
                ApplicationId = commentViewModel.EventId,
                ApplicationUser = new User()
                {
                    UserName = commentViewModel.User.Device,
                    DisplayName = commentViewModel.User.Name,
                    Email = commentViewModel.User.Email,
                    Source = "Local",
                    ApplicationId = commentViewModel.EventId
                },
                Id = Guid.NewGuid().ToString(),
                ParentCommentId = isRoot ? commentViewModel.ParentCommentId : selectedCommentViewModel.Id,
                IsPublished = commentViewModel.IsPublished,
                Subject = commentViewModel.Subject,
                TypeId = isRoot ? commentViewModel.Type.Id : selectedCommentViewModel.Type.Id,
                User = null,
                Type = null
            };
        }

        /// <summary>
        /// Fills a TopElementViewModel list with top-level issues only, in input order, each built
        /// with the menu item. The thumbnail is used as ImageUrl and Author is shown as Team.
        /// Colors are copied without the fallbacks SetIssues applies, and MenuType, TypeSection and
        /// ResourceTypeId come from the menu item.
        /// </summary>
        internal static void SetTopIssues(ObservableCollection<TopElementViewModel> collection, List<Issue> issues, ApplicationViewModel eventInfo, MenuItemViewModel contextMenuItem)
        {
            collection.Clear();

            if (issues != null)
            {
                foreach (var issue in issues)
                {
                    if (issue.ParentPublicationId == null)
                    {
                        collection.Add(new TopElementViewModel(contextMenuItem)
                        {
                            Color = issue.Color,
                            Content = issue.Content,
                            EventId = issue.EventId,
                            FontColor = issue.FontColor,
                            EventFontColor = eventInfo.FontColor,
                            ImageUrl = issue.ThumbnailImageUrl,
                            ParentIssueId = issue.ParentPublicationId,
                            Id = issue.Id,
                            Team = issue.Author,
                            Title = issue.Title,
                            Description = issue.Description,
                            MenuType = contextMenuItem.Type,
                            TypeSection = contextMenuItem.TypeSection,
                            ResourceTypeId = contextMenuItem.ResourceTypeId
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Sorts by the sponsor type's Order and then by the sponsor's own Order, so every sponsor
        /// needs a Type. The sponsor URL is used as both Description and Url.
        /// </summary>
        internal static void SetTopSponsors(ObservableCollection<TopElementViewModel> collection, List<Sponsor> sponsors, ApplicationViewModel eventInfo, MenuItemViewModel contextMenuItem)
        {
            collection.Clear();
            
            foreach (var sponsor in sponsors.OrderBy(c => c.Type.Order).ThenBy(n => n.Order))
            {
                collection.Add(new TopElementViewModel(contextMenuItem)
                {
                    Color = sponsor.Color,
                    FontColor = sponsor.FontColor,
                    EventFontColor = eventInfo.FontColor,
                    Title = sponsor.Name,
                    Description = sponsor.Url,
                    ImageUrl = sponsor.Logo,
                    MenuType = contextMenuItem.Type,
                    Url = sponsor.Url,
                    TypeSection = contextMenuItem.TypeSection
                });
            }
        }

        /// <summary>
        /// Uses the same order as SetTopSponsors, type Order then person Order, so every person
        /// needs a Type. An empty person Color falls back to the type's color, as in SetPeople. A
        /// null people list leaves the collection empty.
        /// </summary>
        internal static void SetTopPeople(ObservableCollection<TopElementViewModel> collection, List<Person> people, ApplicationViewModel eventInfo, MenuItemViewModel contextMenuItem)
        {
            collection.Clear();

            if (people != null)
            {
                foreach (var person in people.OrderBy(c => c.Type.Order).ThenBy(n => n.Order))
                {
                    var topElement = new TopElementViewModel(contextMenuItem)
                    {
                        ImageUrl = person.ThumbnailImageUrl,
                        Title = person.Name,
                        Description = person.ShortComment,
                        Color = string.IsNullOrEmpty(person.Color) ? person.Type.Color : person.Color,
                        FontColor = person.FontColor,
                        EventFontColor = eventInfo.FontColor,
                        MenuType = contextMenuItem.Type,
                        TypeSection = contextMenuItem.TypeSection
                    };

                    collection.Add(topElement);
                }
            }
        }

        /// <summary>
        /// Keeps input order. Description shows the start on a 12-hour clock with the culture's
        /// AM/PM designator, and '/' in the pattern is replaced by the culture's date separator. A
        /// 14:05 start shows as 02:05 PM in an English culture. A default date, with year 1, gives
        /// an empty string. Every activity needs a Category, because its colors are read.
        /// </summary>
        internal static void SetTopActivities(ObservableCollection<TopElementViewModel> collection, List<Activity> activities, ApplicationViewModel eventInfo, MenuItemViewModel contextMenuItem)
        {
            collection.Clear();

            foreach (var item in activities)
            {
                collection.Add(new TopElementViewModel(contextMenuItem)
                {
                    Title = item.Name,
                    SubTitle = item.Location,
                    Description = item.Date.Year == 1 ? "" : item.Date.ToString("yyyy/MM/dd hh:mm tt"),
                    SubDescription = item.Responsible,
                    ImageUrl = item.ImageUrl,
                    Color = item.Category.Color,
                    FontColor = item.Category.FontColor,
                    EventFontColor = eventInfo.FontColor,
                    MenuType = contextMenuItem.Type,
                    TypeSection = contextMenuItem.TypeSection
                });
            }
        }

        /// <summary>
        /// Keeps input order, unlike SetNotifications, which sorts by DateTime. The formatted date,
        /// empty for year 1, goes into Description and the notification's Description into
        /// SubTitle. Colors use the same type-or-event fallback as SetNotifications, and
        /// IsScheduled uses the same SourceId match.
        /// </summary>
        internal static void SetTopNotifications(ObservableCollection<TopElementViewModel> collection, List<Notification> notifications, ApplicationViewModel eventInfo, List<Reminder> reminders, MenuItemViewModel contextMenuItem)
        {
            collection.Clear();

            foreach (Notification item in notifications)
            {
                collection.Add(new TopElementViewModel(contextMenuItem)
                {
                    Description = item.DateTime.Year == 1 ? "" : item.DateTime.ToString("yyyy/MM/dd hh:mm tt"),
                    SubTitle = item.Description,
                    Color = item.NotificationType != null ? item.NotificationType.Color : eventInfo.BackgroundColor,
                    FontColor = item.NotificationType != null ? item.NotificationType.FontColor : eventInfo.FontColor,
                    EventFontColor = eventInfo.FontColor,
                    Title = item.Title,
                    ImageUrl = item.ImageUrl,
                    MenuType = contextMenuItem.Type,
                    IsScheduled = reminders.Exists(r => r.SourceId == item.Id),
                    IsReminder = item.IsReminder,
                    CalendarIconUrl = eventInfo.CalendarIconUrl,
                    RemoveCalendarIconUrl = eventInfo.RemoveCalendarIconUrl,
                    TypeSection = contextMenuItem.TypeSection
                });
            }
        }

        /// <summary>
        /// Maps items in input order, showing ThumbnailImageUrl rather than ImageUrl and copying
        /// Rating and Value. Colors are the item's own, with no fallback to its type.
        /// </summary>
        internal static void SetTopItems(ObservableCollection<TopElementViewModel> collection, List<Item> items, ApplicationViewModel eventInfo, MenuItemViewModel contextMenuItem)
        {
            collection.Clear();

            foreach (Item item in items)
            {
                collection.Add(new TopElementViewModel(contextMenuItem)
                {
                    Title = item.Title,
                    BorderColor = item.BorderColor,
                    Description = item.Description,
                    Color = item.Color,
                    FontColor = item.FontColor,
                    ImageUrl = item.ThumbnailImageUrl,
                    EventFontColor = eventInfo.FontColor,
                    MenuType = contextMenuItem.Type,
                    Rating = item.Rating,
                    Value = item.Value,
                    TypeSection = contextMenuItem.TypeSection
                });
            }
        }

        /// <summary>
        /// Rebuilds collection sorted by Name with the default string comparer, which depends on
        /// the current culture. Each entry also gets the event's font and background colors.
        /// </summary>
        internal static void SetLocations(ObservableCollection<LocationViewModel> collection, List<Location> locations, ApplicationViewModel eventInfo)
        {
            collection.Clear();
            foreach (var location in locations.OrderBy(l => l.Name))
            {
                collection.Add(new LocationViewModel
                {
                    Address = location.Address,
                    Description = location.Description,
                    ImageUrl = location.ImageUrl,
                    ThumbnailImageUrl = location.ThumbnailImageUrl,
                    Email = location.Email,
                    Latitude = location.Latitude,
                    Longitude = location.Longitude,
                    Name = location.Name,
                    Type = location.Type == null ? null : new TypeViewModel
                    {
                        Color = location.Type.Color,
                        FontColor = location.Type.FontColor,
                        Id = location.Type.Id,
                        Name = location.Type.Name,
                        Order = location.Type.Order
                    },
                    TypeId = location.TypeId,
                    PhoneNumber = location.PhoneNumber,
                    SecondPhoneNumber = location.SecondPhoneNumber,
                    Url = location.Url,
                    EventFontColor = eventInfo.FontColor,
                    EventBackgroundColor = eventInfo.BackgroundColor
                });
            }
        }

        /// <summary>
        /// Appends each item of collectionNew to collectionBase in order, with no duplicate check
        /// and one change notification per item. Passing the same collection as both arguments
        /// would change it while it is being enumerated, and the collection's enumerator throws in
        /// that case.
        /// </summary>
        internal static void JoinCollection<T>(ObservableCollection<T> collectionBase, ObservableCollection<T> collectionNew)
        {
            foreach (var item in collectionNew)
            {
                collectionBase.Add(item);
            }
        }

        /// <summary>
        /// Builds one notification view model with the same type-or-event color fallback as
        /// SetNotifications, plus OpenInStart. IsScheduled is not set, since no reminders are
        /// passed in.
        /// </summary>
        internal static NotificationViewModel GetAnnouncement(Notification notification, ApplicationViewModel applicationInfo)
        {
            var notificationViewModel = new NotificationViewModel();
            notificationViewModel.DateTime = notification.DateTime;
            notificationViewModel.Description = notification.Description;
            notificationViewModel.Color = notification.NotificationType != null ? notification.NotificationType.Color : applicationInfo.BackgroundColor;
            notificationViewModel.FontColor = notification.NotificationType != null ? notification.NotificationType.FontColor : applicationInfo.FontColor;
            notificationViewModel.EventFontColor = applicationInfo.FontColor;
            notificationViewModel.EventId = notification.ApplicationId;
            notificationViewModel.Id = notification.Id;
            notificationViewModel.CalendarIconUrl = applicationInfo.CalendarIconUrl;
            notificationViewModel.RemoveCalendarIconUrl = applicationInfo.RemoveCalendarIconUrl;
            notificationViewModel.NotificationTypeId = notification.NotificationTypeId;
            notificationViewModel.OpenInStart = notification.OpenInStart;
            notificationViewModel.ResourceId = notification.ResourceId;
            notificationViewModel.ResourceTypeId = notification.ResourceTypeId;
            notificationViewModel.Tags = notification.Tags;
            notificationViewModel.Title = notification.Title;
            notificationViewModel.Url = notification.Url;
            notificationViewModel.IsReminder = notification.IsReminder;
            notificationViewModel.ImageUrl = notification.ImageUrl;
            return notificationViewModel;
        }

        /// <summary>
        /// Sets each activity's Category, in place, to the category whose Id equals its CategoryId,
        /// replacing any earlier value; with no match it becomes null. SetDays and SetTopActivities
        /// read Category on every activity, so each activity needs a match before they are called.
        /// </summary>
        internal static void SetCategories(List<Category> categories, List<Activity> activities)
        {
            foreach (var activity in activities)
            {
                activity.Category = categories.Where(c => c.Id == activity.CategoryId).FirstOrDefault();
            }
        }

        /// <summary>
        /// Rebuilds groups with one entry per distinct Group value, in order of first appearance,
        /// each colored with the event's header colors. People built by SetPeople have trimmed
        /// groups and "-" for no group, so each name yields one group.
        /// </summary>
        internal static void SetPeopleGroups(ObservableCollection<GroupViewModel> groups, ObservableCollection<PersonViewModel> people, ApplicationViewModel applicationInfo)
        {
            groups.Clear();
            foreach (var group in people.Select(p => p.Group).Distinct())
            {
                groups.Add(new GroupViewModel
                {
                    Name = group,
                    Color = applicationInfo.HeaderColor,
                    FontColor = applicationInfo.HeaderFontColor,
                    ApplicationFontColor = applicationInfo.FontColor
                });
            }
        }

        /// <summary>
        /// Builds one entry per distinct Type.Id among the people, in order of first appearance,
        /// taking its name and colors from the first person whose Type has that Id. Every person
        /// must have a Type, since Type.Id is read for each.
        /// </summary>
        internal static void SetPeopleCategories(ObservableCollection<GroupViewModel> categories, ObservableCollection<PersonViewModel> people)
        {
            categories.Clear();
            foreach (var typeId in people.Select(p => p.Type.Id).Distinct())
            {
                var type = people.Select(p => p.Type).Where(t => t.Id == typeId).FirstOrDefault();
                categories.Add(new GroupViewModel
                {
                    Id = type.Id,
                    Name = type.Name,
                    Color = type.Color,
                    FontColor = type.FontColor
                });
            }
        }
    }
}
