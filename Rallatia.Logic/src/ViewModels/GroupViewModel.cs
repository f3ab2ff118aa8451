/*
 * A group in the people listing that drives filtered navigation. ViewDetails marks MainViewModel
 * busy and records this group as selected. It then rebuilds FilteredPeople from People and
 * navigates to "PeopleFilteredGroupPage", clearing the busy flag afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;

namespace Rallatia.Logic.ViewModels
{
    #region GroupViewModel
    public class GroupViewModel : BindableBase
    {
        #region Properties
        private INavigationService navigationService;
        #endregion

        #region Constructor
        public GroupViewModel()
        {
            this.navigationService = this.GetInstance<INavigationService>();
        }
        #endregion

        #region Commands

        public String Id { get; set; }


        public String Name { get; set; }


        public String FontColor { get; set; }


        public String ApplicationFontColor { get; set; }


        public String Color { get; set; }


        public ICommand ViewDetailsCommand
        {
            get
            {
                return new RelayCommand(ViewDetails);
            }
        }

        /// <summary>
        /// Order matters here. IsBusy goes up first, and the old filter is cleared before
        /// SelectedGroup is set and the list is refilled. IsBusy is reset only after the awaited
        /// navigation completes.
        /// </summary>
        private async void ViewDetails()
        {
            var mainViewModel = this.GetInstance<MainViewModel>();
            mainViewModel.IsBusy = true;
            // The existing collection is cleared and refilled rather than replaced, so holders of
            // a reference to it see the new contents.
            mainViewModel.FilteredPeople.Clear();
            mainViewModel.SelectedGroup = this;
            List<PersonViewModel> people;
            // Groups without an Id match people by the text of their Group, so a Name of "Drivers"
            // selects people whose Group is "Drivers". Groups with an Id match on p.Type.Id
            // instead.
            if (String.IsNullOrEmpty(this.Id))
            {
                people = mainViewModel.People.Where(p => p.Group == this.Name).ToList();
            }
            else
            {
                people = mainViewModel.People.Where(p => p.Type.Id == this.Id).ToList();
            }

            foreach (var person in people)
            {
                mainViewModel.FilteredPeople.Add(person);
            }

            await this.navigationService.Navigate("PeopleFilteredGroupPage");
            mainViewModel.IsBusy = false;
        }
        #endregion
    }
    #endregion
}
