/*
 * Holds one application's configuration for binding: identity and version, event dates, colours,
 * icon and image URLs, contact and social links, hub settings, usage limits and home-page toggles.
 * Most members are plain auto-properties. Seven are backed by private fields and go through the
 * base class's Set helper. Two commands switch the one piece of UI state here, IsMapVisible:
 * ShowMapCommand sets it to true and HideMapCommand sets it to false.
 */
using System;
using System.Windows.Input;
using Infrastructure.Common;

namespace Rallatia.Logic.ViewModels
{
    #region ApplicationViewModel
    public class ApplicationViewModel : BindableBase
    {
        #region Attributes

        /// <summary>
        /// Backing fields for the seven properties that route their writes through Set. All other
        /// properties are auto-properties with no setter logic.
        /// </summary>
        private bool isMapVisible;
        private string description;
        private string backgroundColor;
        private string alternateBackgroundColor;
        private string alternateFontColor;
        private bool isPaid;
        private bool isDemo;
        #endregion


        #region Properties

        public String ApiServiceKey { get; set; }

        public String ApiServiceUrl { get; set; }

        public string Id { get; set; }

        public bool HasCriticalSchedule { get; set; }

        public int VersionNumber { get; set; }

        public string ApplicationVersionId { get; set; }
        
        
        public string Name { get; set; }

        public string Organizer { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Url { get; set; }

        public DateTime UpdatedDate { get; set; }


        public string Sponsors { get; set; }


        public string FontColor { get; set; }

        /// <summary>
        /// Uses the HomeStyles enumeration nested in Enumerations. The values it can take are
        /// defined there.
        /// </summary>
        public Enumerations.HomeStyles HomeStyle { get; set; }
        
        /// <summary>
        /// Nullable, so "not set" (null) stays distinct from an explicit 0.
        /// </summary>
        public int? DaysToShow { get; set; }
        

        /// <summary>
        /// Coordinates are kept as strings, together with Longitude. Any numeric use requires
        /// parsing them first.
        /// </summary>
        public string Latitude { get; set; }


        public string Longitude { get; set; }
        

        public string HeaderColor { get; set; }

        public string HeaderFontColor { get; set; }

        public string UnfavoriteIconUrl { get; set; }
        

        public string FavoriteIconUrl { get; set; }
        
        
        public string FacebookIconUrl { get; set; }


        public string InstagramIconUrl { get; set; }
        

        public string TwitterIconUrl { get; set; }
        

        public string PhoneIconUrl { get; set; }
        

        public string MapIconUrl { get; set; }

        
        public string EmailIconUrl { get; set; }
        

        public string ShareIconUrl { get; set; }


        public string SponsorsIconUrl { get; set; }

        
        public string CalendarIconUrl { get; set; }


        public string RemoveCalendarIconUrl { get; set; }
        

        public string SpeakerIconUrl { get; set; }


        public string LinkIconUrl { get; set; }
        

        public string AuthorImageUrl { get; set; }


        public string AuthorAlternateImageUrl { get; set; }
        

        public string FooterImageUrl { get; set; }
        

        public string HeaderImageUrl { get; set; }


        public string Hashtag { get; set; }
        

        public string ProjectId { get; set; }
        

        public string ProjectNumber { get; set; }
        

        public string HubConnectionString { get; set; }
        

        public string HubName { get; set; }
        

        /// <summary>
        /// Zoom level for the map, kept as a double. It is independent of the string coordinates
        /// above.
        /// </summary>
        public double MapZoom { get; set; }
        
        
        public string Responsible { get; set; }
        

        public string Phone { get; set; }
        

        public string Address { get; set; }
        

        public string Email { get; set; }


        public string TwitterUrl { get; set; }


        public string FacebookUrl { get; set; }
        

        public string InstagramUrl { get; set; }


        public string Policies { get; set; }
        

        public string About { get; set; }
        

        public bool AllowChangeDesign { get; set; }
        

        public string UserMode { get; set; }

        /// <summary>
        /// Written by ShowMap and HideMap, and also directly by anything holding the view model.
        /// Each write goes through Set, unlike the plain auto-properties.
        /// </summary>
        public bool IsMapVisible
        {
            get { return this.isMapVisible; }
            set { this.Set(ref this.isMapVisible, value); }
        }

        public string Description
        {
            get { return this.description; }
            set { this.Set(ref this.description, value); }
        }

        public string BackgroundColor
        {
            get { return this.backgroundColor; }
            set { this.Set(ref this.backgroundColor, value); }
        }

        public string AlternateBackgroundColor
        {
            get { return this.alternateBackgroundColor; }
            set { this.Set(ref this.alternateBackgroundColor, value); }
        }

        public string AlternateFontColor
        {
            get { return this.alternateFontColor; }
            set { this.Set(ref this.alternateFontColor, value); }
        }

        public bool IsPaid
        {
            get { return this.isPaid; }
            set { this.Set(ref this.isPaid, value); }
        }

        public bool IsDemo
        {
            get { return this.isDemo; }
            set { this.Set(ref this.isDemo, value); }
        }
        
        

        public string AlternateSecondaryFontColor { get; set; }
        

        public string SecondaryFontColor { get; set; }
        

        /// <summary>
        /// Both limits are nullable. A null value is distinct from a limit of zero.
        /// </summary>
        public int? UsersLimit { get; set; }
        

        public int? CallsLimit { get; set; }

        #endregion


        #region Commands

        /// <summary>
        /// A new RelayCommand is built on every read of this property, so two reads never return
        /// the same command instance.
        /// </summary>
        public ICommand ShowMapCommand
        {
            get
            {
                return new RelayCommand(ShowMap);
            }
        }

        /// <summary>
        /// Only ever sets the flag to true, so repeated invocations leave it unchanged.
        /// </summary>
        private void ShowMap()
        {
            IsMapVisible = true;
        }


        /// <summary>
        /// Like ShowMapCommand, each read of this property creates a fresh RelayCommand.
        /// </summary>
        public ICommand HideMapCommand
        {
            get
            {
                return new RelayCommand(HideMap);
            }
        }

        
        public bool ShowResponsible { get; set; }
        
        

        /// <summary>
        /// Counterpart of ShowMap. It only ever sets the flag to false.
        /// </summary>
        private void HideMap()
        {
            IsMapVisible = false;
        }
        
        
        /// <summary>
        /// Home-page toggles, each paired with its source: ShowRSSAtHome with FeedRSS, and
        /// ShowStreamingAtHome with StreamingUrl and StreamingEmbedded.
        /// </summary>
        public bool ShowRSSAtHome { get; set; }
        

        public string FeedRSS { get; set; }


        public bool ShowStreamingAtHome { get; set; }
        

        public string StreamingUrl { get; set; }


        public string StreamingEmbedded { get; set; }
        
        #endregion
    }

#endregion

}
