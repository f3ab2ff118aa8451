/*
 * Groups one calendar day both as a flat Activities list and as Categories, with a display Number
 * and Name; the main view model's DaysFavorites holds these. The filter command forwards a page
 * name to the main view model. RaiseChangeInCategories lets callers announce changes made inside
 * the Categories collection that its setter cannot see.
 */
using Infrastructure.Common;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Rallatia.Logic.ViewModels
{
    public class DayViewModel : BindableBase
    {
        #region Properties

        /// <summary>
        /// A plain property without notification. ActivityViewModel compares only its date part
        /// when matching days.
        /// </summary>
        public DateTime Date { get; set; }

        private string number;
        public string Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.Set(ref this.number, value);
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.Set(ref this.name, value);
            }
        }

        private ObservableCollection<CategoryViewModel> categories;
        public ObservableCollection<CategoryViewModel> Categories
        {
            get
            {
                return this.categories;
            }
            set
            {
                this.Set(ref this.categories, value);
            }
        }

        private ObservableCollection<ActivityViewModel> activities;
        public ObservableCollection<ActivityViewModel> Activities
        {
            get
            {
                return this.activities;
            }
            set
            {
                this.Set(ref this.activities, value);
            }
        }

        #endregion

        #region Commands

        public ICommand ActiveFilterCommand
        {
            get
            {
                return new RelayCommand<string>(this.ActiveFilter);
            }
        }

        /// <summary>
        /// Forwards the page name unchanged, so all filtering logic lives in MainViewModel.
        /// </summary>
        public void ActiveFilter(string page)
        {
            this.GetInstance<MainViewModel>().ActiveFilter(page);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises the Categories change by name, for example after items inside the current
        /// collection were edited, which Set does not detect.
        /// </summary>
        public void RaiseChangeInCategories()
        {
            this.RaisePropertyChanged("Categories");
        }

        #endregion

        public bool IsGroupingEnabled { get; set; }
    }
}
