/*
 * Represents a content item with details, colours and an optional gallery. Items in Images point
 * back through Parent. SelectImageCommand on one of them sets the parent's SelectedImage to itself
 * and raises the parent's IsSelectedImage flag. ViewDetailsCommand first clears this item's
 * selection state, then stores the item as MainViewModel.SelectedItem and navigates to
 * "ItemDetailPage". The navigation and cross services are resolved in the constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;

namespace Rallatia.Logic.ViewModels
{
    #region ItemViewModel
    public class ItemViewModel : BindableBase
    {
        #region Properties

        private INavigationService navigationService;
        private ICrossService crossService;
        private String imageUrl;
        /// <summary>
        /// State for the enlarged-image view. Only the parent of the gallery entries carries these
        /// values, written by a child's SelectImage.
        /// </summary>
        private ItemViewModel selectedImage;
        private bool isSelectedImage;

        #endregion

        #region Constructors
        public ItemViewModel()
        {
            this.navigationService = this.GetInstance<INavigationService>();
            this.crossService = this.GetInstance<ICrossService>();
        }
        #endregion

        #region Attributes

        public String Id { get; set; }


        public String DetailColor { get; set; }


        public String DetailFontColor { get; set; }


        public String BorderColor { get; set; }


        public ItemTypeViewModel Type { get; set; }
        

        public String Title { get; set; }


        public String Description { get; set; }


        public String Value { get; set; }


        public String Keywords { get; set; }


        public String Author { get; set; }


        public int Order { get; set; }


        public string Url { get; set; }


        public bool IsOnTop { get; set; }
        

        public String ImageUrl
        {
            get { return this.imageUrl; }
            set { this.Set(ref this.imageUrl, value); }
        }


        /// <summary>
        /// Computed on each read from Rating and Value. For example, Rating 3 with Value "12" gives
        /// true, while Rating 0 or an empty Value gives false.
        /// </summary>
        public bool IsValueVisible
        {
            get
            {
                if (this.Rating > 0 && !String.IsNullOrEmpty(this.Value))
                {
                    return true;
                }

                return false;
            }
        }


        public int Rating { get; set; }


        public String Color { get; set; }


        public String FontColor { get; set; }
        
        
        public String TypeId { get; set; }


        /// <summary>
        /// The item that owns this entry's gallery. SelectImage dereferences it, so it must be set
        /// on gallery entries before that command runs.
        /// </summary>
        public ItemViewModel Parent { get; set; }


        public ObservableCollection<ItemViewModel> Images { get; set; }
        

        public ItemViewModel SelectedImage
        {
            get { return this.selectedImage; }
            set { this.Set(ref this.selectedImage, value); }
        }
        

        public bool IsSelectedImage
        {
            get { return this.isSelectedImage; }
            set { this.Set(ref this.isSelectedImage, value); }
        }

        #endregion


        #region Commands
        public ICommand ViewDetailsCommand
        {
            get
            {
                return new RelayCommand(ViewDetails);
            }
        }

        /// <summary>
        /// Resets the gallery selection before storing this item on MainViewModel, so the detail
        /// page starts without a previously enlarged image.
        /// </summary>
        private void ViewDetails()
        {
            var mainViewModel = this.GetInstance<MainViewModel>();
            this.SelectedImage = null;
            this.IsSelectedImage = false;
            mainViewModel.SelectedItem = this;
            this.navigationService.Navigate("ItemDetailPage");
        }


        public ICommand SelectImageCommand
        {
            get
            {
                return new RelayCommand(SelectImage);
            }
        }

        /// <summary>
        /// Runs on the gallery entry and writes to its parent. The flag is raised before
        /// SelectedImage is assigned.
        /// </summary>
        private void SelectImage()
        {
            this.Parent.IsSelectedImage = true;
            this.Parent.SelectedImage = this;
        }


        public ICommand CloseSelectedImageCommand
        {
            get
            {
                return new RelayCommand(CloseSelectedImage);
            }
        }

        /// <summary>
        /// Clears only this instance's flag. SelectedImage keeps its last value.
        /// </summary>
        private void CloseSelectedImage()
        {
            this.IsSelectedImage = false;
        }


        public ICommand OpenLinkCommand
        {
            get
            {
                return new RelayCommand(OpenLink);
            }
        }
        
        
        public String ThumbnailImageUrl { get; internal set; }

        private void OpenLink()
        {

        }
        #endregion
    }
    #endregion
}
