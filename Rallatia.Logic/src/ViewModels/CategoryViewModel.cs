/*
 * Holds one category group of activities with its display colors, and a command that records
 * itself as the main view model's SelectedCategory before opening the category detail page. Name,
 * Description, Color and FontColor notify through Set. Id and Activities are plain properties, so
 * replacing the Activities collection is not announced to bindings.
 */
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Rallatia.Logic.ViewModels
{
    public class CategoryViewModel : BindableBase
    {
        #region Services

        private INavigationService navigationService;

        #endregion

        #region Constructors

        public CategoryViewModel()
        {
            this.navigationService = GetInstance<INavigationService>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Key that ActivityViewModel uses to find this group within a day, both when removing
        /// favorites and when adding to favorite days.
        /// </summary>
        public string Id { get; set; }

        public ObservableCollection<ActivityViewModel> Activities { get; set; }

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

        private string description;
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.Set(ref this.description, value);
            }
        }

        private string color;
        public string Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.Set(ref this.color, value);
            }
        }

        private string fontColor;
        public string FontColor
        {
            get
            {
                return this.fontColor;
            }
            set
            {
                this.Set(ref this.fontColor, value);
            }
        }

        #endregion

        #region Commands

        public ICommand ViewDetailsCommand
        {
            get
            {
                return new RelayCommand(this.ViewDetails);
            }
        }

        private void ViewDetails()
        {
            // The selection has to be set before navigating so the detail page reads this
            // category.
            this.GetInstance<MainViewModel>().SelectedCategory = this;
            this.navigationService.Navigate("CategoryDetailPage");
        }

        #endregion
    }
}
