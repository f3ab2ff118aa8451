/*
 * Represents one scheduled activity for binding, plus the commands a page runs on it: opening its
 * details, toggling it as a favorite, opening its link, e-mailing or sharing it, showing its map,
 * and jumping to its people or sponsors. Most commands get the shared MainViewModel through
 * GetInstance and write its selection fields before navigating, so the target page reads what was
 * just set. A favorite lives in three places that have to stay in step: the local store, whose
 * generated key becomes Id; a calendar reminder whose event id is written back to the stored
 * record; and the in-memory day lists Days and DaysFavorites. Both directions set IsFavorite as
 * their last step.
 */
using Rallatia.Logic.Contracts;
using Rallatia.Logic.Helpers;
using Rallatia.Logic.Models;
using Rallatia.Logic.Models.Responses;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Infrastructure.Common.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Rallatia.Logic.ViewModels
{
    /// <summary>
    /// Only IsMapVisible and IsFavorite route their setters through Set. The other properties are
    /// plain auto-properties, so changing them raises nothing from this class.
    /// </summary>
    public class ActivityViewModel : BindableBase
    {
        #region Services

        private INavigationService navigationService;

        private ILocalDataService localDataService;

        private IDialogService dialogService;

        private ICalendarService calendarService;

        private ICrossService crossService;

        private ISocialService socialService;

        private IProgressDialogService progressDialogService;

        #endregion

        #region Constructors

        /// <summary>
        /// Resolves all seven services once, so every instance holds its own references for the
        /// commands below.
        /// </summary>
        public ActivityViewModel()
        {
            this.navigationService = GetInstance<INavigationService>();
            this.localDataService = GetInstance<ILocalDataService>();
            this.dialogService = GetInstance<IDialogService>();
            this.calendarService = GetInstance<ICalendarService>();
            this.crossService = GetInstance<ICrossService>();
            this.socialService = GetInstance<ISocialService>();
            this.progressDialogService = GetInstance<IProgressDialogService>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Local favorite key. It is assigned from AddFavorite's return value on save and passed to
        /// DeleteFavorite on removal. Matching copies in Days get the same value on save and are
        /// reset to 0 on removal.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Activity key used to load people and sponsors and, together with the calendar day of
        /// Date, to find the stored favorite.
        /// </summary>
        public string ActivityId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Start time. Its date part is the key that matches this entry to a day in Days and
        /// DaysFavorites.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// When null, the reminder spans one hour from Date, and string concatenation prints
        /// nothing after the end-date label in the e-mail body.
        /// </summary>
        public DateTime? EndDate { get; set; }

        public string Responsible { get; set; }

        public string ReminderId { get; set; }

        /// <summary>
        /// Group this activity sits under. Removal finds the matching category by its Id, while
        /// saving into Days finds it by its Name.
        /// </summary>
        public CategoryViewModel Category { get; set; }

        public string CategoryId { get; set; }

        public string Location { get; set; }

        public string Keywords { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string Url { get; set; }

        public string ImageUrl { get; set; }

        public string Email { get; set; }

        private bool isMapVisible;
        public bool IsMapVisible
        {
            get
            {
                return this.isMapVisible;
            }
            set
            {
                this.Set(ref this.isMapVisible, value);
            }
        }

        private bool isFavorite;
        /// <summary>
        /// ToggleFavorite reads this to choose between removing and saving.
        /// </summary>
        public bool IsFavorite
        {
            get
            {
                return this.isFavorite;
            }
            set
            {
                this.Set(ref this.isFavorite, value);
            }
        }

        public string EventFontColor { get; set; }

        public string EventBackgroundColor { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of a command property builds a new RelayCommand, and the other commands below
        /// follow the same pattern.
        /// </summary>
        public ICommand ViewDetailsCommand
        {
            get
            {
                return new RelayCommand(this.ViewDetails);
            }
        }

        /// <summary>
        /// Resets the main view model's people list, sponsor list and selected person, reloads both
        /// lists for this activity under the current menu item, then selects this activity and
        /// navigates. The progress dialog is shown across all the awaits.
        /// </summary>
        private async void ViewDetails()
        {
            this.progressDialogService.Show(true,"");

            var main = this.GetInstance<MainViewModel>();

            main.People = new ObservableCollection<PersonViewModel>();

            main.SelectedPerson = new PersonViewModel();
            // Both loads are awaited before SelectedActivity is set and navigation starts.
            await main.LoadPeopleActivity(this.ActivityId, main.SelectedMenuItem);

            main.Sponsors = new ObservableCollection<SponsorViewModel>();
            await main.LoadSponsorsActivity(this.ActivityId, main.SelectedMenuItem);

            main.SelectedActivity = this;
            await this.navigationService.Navigate("ActivityDetailPage");

            this.progressDialogService.Hide();
        }

        public ICommand AddFavoriteCommand
        {
            get
            {
                return new RelayCommand(this.ToggleFavorite);
            }
        }

        /// <summary>
        /// Both branches are async void and are not awaited here, so IsFavorite changes only when
        /// the chosen branch reaches its final line.
        /// </summary>
        public void ToggleFavorite()
        {

            if (this.IsFavorite)
            {
                RemoveFromFavorites();
            }
            else
            {
                SaveInFavorites();
            }
        }

        public ICommand GoToUrlCommand
        {
            get
            {
                return new RelayCommand(this.GoToUrl);
            }
        }

        private void GoToUrl()
        {
            // Url is passed unchanged to the platform link opener.
            this.crossService.OpenLink(this.Url);
        }

        public ICommand SendEmailCommand
        {
            get
            {
                return new RelayCommand(this.SendEmail);
            }
        }

        private void SendEmail()
        {

            // Builds a single-line body from description, start, end and responsible, separated by
            // spaces. The dates use the current culture's default DateTime text. With no end date,
            // two spaces follow the end-date label.
            string body = this.Description + " "
                + "Fecha: " + this.Date + " "
                + "Fecha Fin: " + this.EndDate + " "
                + this.Responsible;

            // Passes an empty recipient array. The subject is the label prefix followed by Name.
            this.socialService.SendEmail(new string[0], "Invitación: " + this.Name, body);
        }

        public ICommand ShowMapCommand
        {
            get
            {
                return new RelayCommand(this.ShowMap);
            }
        }

        private void ShowMap()
        {
            // Nothing in this class sets IsMapVisible back to false.
            this.IsMapVisible = true;
        }

        public ICommand ShareCommand
        {
            get
            {
                return new RelayCommand(this.Share);
            }
        }

        private void Share()
        {
            var main = this.GetInstance<MainViewModel>();
            // Produces "<date> - <name> en <location> <hashtag>". For example, Name "Opening" and
            // Location "Hall A" give "<date> - Opening en Hall A #tag", with the date in the
            // current culture's default format.
            string text = string.Format("{0} - {1} en {2} {3}",
                                 this.Date,
                                 this.Name,
                                 this.Location,
                                 main.ApplicationInfo.Hashtag);

            this.socialService.ShareMessage(text);
        }

        public ICommand PeopleCommand
        {
            get
            {
                return new RelayCommand(this.People);
            }
        }

        /// <summary>
        /// Sets the menu selection by name, then picks the page from the count already in
        /// main.People, which ViewDetails fills. More than one person opens the list page; a count
        /// of 1 or 0 opens the single-person detail page.
        /// </summary>
        private void People()
        {
            var main = this.GetInstance<MainViewModel>();
            main.SelectedMenuItem = new MenuItemViewModel() { Name = "Personas" };

            if (main.People.Count > 1)
            {
                this.navigationService.Navigate("PeopleByActivityPage");
            }
            else
            {
                this.navigationService.Navigate("PersonDetailPage");
            }
        }

        public ICommand SponsorsCommand
        {
            get
            {
                return new RelayCommand(this.Sponsors);
            }
        }

        /// <summary>
        /// Always opens the sponsor list page, whatever the count, unlike People.
        /// </summary>
        private void Sponsors()
        {
            var main = this.GetInstance<MainViewModel>();
            main.SelectedMenuItem = new MenuItemViewModel() { Name = "Patrocinadores" };

            this.navigationService.Navigate("SponsorsByActivityPage");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Matches on ActivityId and this entry's calendar day, not on the local Id; returns null
        /// when no stored favorite has that activity on that day.
        /// </summary>
        private async Task<Favorite> GetFavorite(string activityId)
        {
            var list = await this.localDataService.GetFavorites();
            // If the same ActivityId is stored for two days, only the record whose StartDate falls
            // on this Date's day is returned.
            return list.Where(f => f.ActivityId == activityId && f.StartDate.Date == this.Date.Date).FirstOrDefault();
        }

        /// <summary>
        /// Gets the stored favorite to learn its reminder id, asks the calendar to drop that
        /// reminder, and deletes the local record only in the callback. It then removes this
        /// instance from the favorites day and its category, and clears the favorite state on
        /// matching entries in Days, which are kept rather than removed.
        /// </summary>
        public async void RemoveFromFavorites()
        {
            var main = this.GetInstance<MainViewModel>();

            var favorite = await GetFavorite(this.ActivityId);

            // DeleteFavorite runs only when the calendar service invokes this callback. It reads
            // this.Id at that moment.
            this.calendarService.RemoveReminder(favorite.ReminderId, async () =>
            {

                await this.localDataService.DeleteFavorite(this.Id);
            });

            if (main.DaysFavorites != null && main.DaysFavorites.Count > 0)
            {
                // Matches the favorites day by calendar date, then removes this instance from both
                // the day's flat list and its category's list.
                var day = main.DaysFavorites.Where(p => p.Date.Date == this.Date.Date).FirstOrDefault();
                if (day != null)
                {
                    if (day.Activities != null)
                        day.Activities.Remove(this);

                    if (day.Categories != null)
                        day.Categories.Where(p => p.Id == this.Category.Id)
                                        .FirstOrDefault()
                                        .Activities.Remove(this);
                }
            }

            if (main.Days != null && main.Days.Count > 0)
            {
                var scheduleDay = main.Days.Where(p => p.Date.Date == this.Date.Date).FirstOrDefault();
                if (scheduleDay != null)
                {
                    var category = scheduleDay.Categories.Where(p => p.Id == this.Category.Id).FirstOrDefault();
                    if (scheduleDay.Activities != null)
                    {
                        // Matching by Id works because SaveInFavorites gave the Days copy the same
                        // Id.
                        var activity = scheduleDay.Activities.Where(p => p.Id == this.Id).FirstOrDefault();
                        if (activity != null)
                        {
                            // Id 0 and IsFavorite false return the schedule entry to its unsaved
                            // state, so its next toggle saves it again.
                            activity.Id = 0;
                            activity.IsFavorite = false;
                        }
                    }

                    if (category.Activities != null)
                    {
                        var activity = category.Activities.Where(p => p.Id == this.Id).FirstOrDefault();
                        if (activity != null)
                        {
                            activity.Id = 0;
                            activity.IsFavorite = false;
                        }
                    }
                }
            }
            this.IsFavorite = false;
        }

        /// <summary>
        /// Stores the favorite first to get its key, then marks matching entries in Days. Next it
        /// adds this instance to DaysFavorites, creating the day and category groups as needed, and
        /// finally requests a calendar reminder whose event id is stored back on the favorite.
        /// </summary>
        private async void SaveInFavorites()
        {

            var main = this.GetInstance<MainViewModel>();

            int newId = await this.localDataService.AddFavorite(ViewModelHelper.GetFavorite(this));
            // The key is set before the lookups below so the Days copies and the reminder carry
            // it.
            this.Id = newId;

            if (main.Days != null && main.Days.Count > 0)
            {
                var day = main.Days.Where(p => p.Date.Date == this.Date.Date).FirstOrDefault();
                if (day != null)
                {
                    if (day.Categories != null)
                    {
                        // Categories here are matched by Name and activities by ActivityId, not by
                        // the local Id used on removal.
                        var category = day.Categories.Where(p => p.Name == this.Category.Name).FirstOrDefault();
                        if (category.Activities != null)
                        {
                            var activity = category.Activities.Where(p => p.ActivityId == this.ActivityId).FirstOrDefault();
                            if (activity != null)
                            {
                                activity.Id = newId;
                                activity.IsFavorite = true;
                            }
                        }
                           
                    }

                    if (day.Activities != null)
                    {
                        var activity = day.Activities.Where(p => p.ActivityId == this.ActivityId).FirstOrDefault();
                        if (activity != null)
                        {
                            activity.Id = newId;
                            activity.IsFavorite = true;
                        }
                    }
                }
            }

            // Entries are added only when the list already holds at least one day. A null or empty
            // list is left as it is.
            if (main.DaysFavorites != null && main.DaysFavorites.Count > 0)
            {
                var day = main.DaysFavorites.Where(p => p.Date.Date == this.Date.Date).FirstOrDefault();

                var spanishCulture = new CultureInfo("es-ES");

                if (day == null)
                {
                    // A new favorites day takes its name from the es-ES day names indexed by
                    // DayOfWeek, where Sunday is 0. Number is the day of the month, so 5 March
                    // gives "5".
                    var newDay = new DayViewModel()
                    {
                        Activities = new ObservableCollection<ActivityViewModel>(),
                        Categories = new ObservableCollection<CategoryViewModel>(),
                        Date = this.Date.Date,
                        Name = spanishCulture.DateTimeFormat.DayNames[(int)this.Date.DayOfWeek],
                        Number = this.Date.Day.ToString()
                    };

                    newDay.Activities.Add(this);

                    // A separate category copy with its own Activities list is built for the
                    // favorites tree, so adding here leaves the schedule's category untouched.
                    var category = new CategoryViewModel()
                    {
                        Activities = new ObservableCollection<ActivityViewModel>(),
                        Description = this.Category.Description,
                        Id = this.Category.Id,
                        Name = this.Category.Name,
                        Color = this.Category.Color,
                        FontColor = this.Category.FontColor

                    };

                    category.Activities.Add(this);
                    newDay.Categories.Add(category);
                    main.DaysFavorites.Add(newDay);
                }
                else
                {
                    day.Activities.Add(this);

                    // Reuses the day's category group with the same Id, or builds one the same way
                    // as above.
                    var category = day.Categories.Where(p => p.Id == this.Category.Id).FirstOrDefault();

                    if (category == null)
                    {
                        category = new CategoryViewModel()
                        {
                            Activities = new ObservableCollection<ActivityViewModel>(),
                            Description = this.Category.Description,
                            Id = this.Category.Id,
                            Name = this.Category.Name,
                            Color = this.Category.Color,
                            FontColor = this.Category.FontColor
                        };
                        category.Activities.Add(this);

                        day.Categories.Add(category);
                    }
                    else
                    {
                        category.Activities.Add(this);
                    }
                }
            }

            // Without an end date, the reminder lasts one hour from the start.
            this.calendarService.AddReminder(new Infrastructure.Common.Model.Reminder()
            {
                Id = newId,
                StartDate = this.Date,
                EndDate = this.EndDate ?? this.Date.AddHours(1),
                Description = this.Description,
                Location = this.Location,
                Title = this.Name,
            },  async (eventId) => 
            {

                // Stores the calendar event id against the captured key newId. A later removal
                // reads it back as ReminderId through GetFavorite.
                await this.localDataService.UpdateFavoriteReminder(newId, eventId);
            });

            // The stored record already exists at this point; only its reminder id may still be
            // pending in the callback.
            this.IsFavorite = true;
        }

        #endregion
    }
}
