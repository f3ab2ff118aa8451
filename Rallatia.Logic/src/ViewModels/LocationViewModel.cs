/*
 * Represents a place with contact details and a type, plus four commands. ViewDetail records this
 * location as MainViewModel.SelectedLocation and navigates to "LocationDetailPage". Call passes
 * PhoneNumber to the dialler, SendEmail passes Email to the social service, and OpenUrl passes Url
 * to the link opener. The three services are resolved once in the constructor and reused by every
 * command.
 */
using System;
using System.Windows.Input;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;

namespace Rallatia.Logic.ViewModels
{
    #region LocationViewModel
    public class LocationViewModel : BindableBase
    {
        #region Properties

        private INavigationService navigationService;
        private ICrossService crossService;
        private ISocialService socialService;
        #endregion


        #region Constructor
        public LocationViewModel()
        {
            this.navigationService = this.GetInstance<INavigationService>();
            this.crossService = this.GetInstance<ICrossService>();
            this.socialService = this.GetInstance<ISocialService>();
        }

        #endregion


        #region Commands

        public TypeViewModel Type { get; set; }


        public String Name { get; set; }


        public String Description { get; set; }


        public String ImageUrl { get; set; }


        public String Email { get; set; }


        public String Url { get; set; }


        public String Latitude { get; set; }


        public String Longitude { get; set; }


        public string PhoneNumber { get; set; }


        public string SecondPhoneNumber { get; set; }


        public String Address { get; set; }
        

        public String TypeId { get; set; }


        public String EventFontColor { get; set; }


        public String EventBackgroundColor { get; set; }
        

        public ICommand ViewDetailCommand
        {
            get
            {
                return new RelayCommand(ViewDetail);
            }
        }

        private void ViewDetail()
        {
            // Selection is stored before navigating, so the value is already in place when
            // "LocationDetailPage" is reached.
            this.GetInstance<MainViewModel>().SelectedLocation = this;
            this.navigationService.Navigate("LocationDetailPage");
        }


        public ICommand CallCommand
        {
            get
            {
                return new RelayCommand(Call);
            }
        }

        private void Call()
        {
            // Only PhoneNumber is used; SecondPhoneNumber is not dialled here.
            this.crossService.OpenDialPhone(this.PhoneNumber);
        }


        public ICommand SendEmailCommand
        {
            get
            {
                return new RelayCommand(SendEmail);
            }
        }

        private void SendEmail()
        {
            // Wraps the single Email in a one-element recipient array and passes empty strings for
            // the two remaining arguments.
            this.socialService.SendEmail(new String[] { this.Email }, String.Empty, String.Empty);
        }


        public ICommand OpenUrlCommand
        {
            get
            {
                return new RelayCommand(OpenUrl);
            }
        }
        

        public String ThumbnailImageUrl { get; internal set; }

        private void OpenUrl()
        {
            // Passes Url as stored, with no check for null or empty values.
            this.crossService.OpenLink(this.Url);
        }
        #endregion
    }
    #endregion
}
