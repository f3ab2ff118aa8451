/*
 * A menu entry as the API returns it for one event version. SetMenuItems turns these into the
 * MenuItemViewModels behind both the menu and the home sections, after their ImageUrl icons are
 * downloaded to the images folder.
 */
namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Menu entry of an event version; TypeId refers to a MenuItemType.
    /// </summary>
    public class MenuItem : ModelBase
    {
        public string TypeId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public int Order { get; set; }

        public string Color { get; set; }

        public string FontColor { get; set; }

        public string ImageUrl { get; set; }

        public string Content { get; set; }

        public string Url { get; set; }

        public bool ExternalNavigation { get; set; }

        public string InternalDescription { get; set; }

        public string InternalImageUrl { get; set; }

        public bool IsOpen { get; set; }

        public bool AllowUserInteraction { get; set; }

        /// <summary>
        /// FillSections builds a home section only for entries with this set, in ascending
        /// TopItemsOrder, asking the API for TopItemsCount elements.
        /// </summary>
        public bool ShowTopItemsAtHome { get; set; }

        public bool ShowMoreButton { get; set; }

        public int? TopItemsCount { get; set; }

        public int? TopItemsOrder { get; set; }

        /// <summary>
        /// Passed as the type filter when a home section reads its top people, issues or items.
        /// </summary>
        public string ResourceTypeId { get; set; }

        public bool DownloadImages { get; set; }

        public bool RoundedImages { get; set; }

        public string TitleInHome { get; set; }

        public bool ShowListDecorator { get; set; }

        public bool ShowInternalDescription { get; set; }

        public bool ShowInternalImage { get; set; }

        public bool? ViewCategoryFirst { get; set; }

        public bool? ViewGroupFirst { get; set; }

        public bool UseSecondaryAction { get; set; }

        /// <summary>
        /// Handed to SetDays when the schedule or the favourites are built.
        /// </summary>
        public bool IsGroupingEnabled { get; set; }

        public string HeaderColor { get; set; }

        public string HeaderTextColor { get; set; }

        public int? HeaderHeight { get; set; }

        public double? HeaderOpacity { get; set; }
    }
}
