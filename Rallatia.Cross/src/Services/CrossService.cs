/*
 * Provides platform services on top of Xamarin.Forms Device: it reports the running OS, opens
 * dialer and link URIs, and recolors the navigation bar. SetHeaderColor reads the current
 * selection from the MainViewModel exposed by the "Locator" application resource. It picks a
 * background and text color for the named page, falls back to the application header colors when
 * either is empty, and writes both to App.Navigator. So the locator resource and App.Navigator
 * must both exist before SetHeaderColor is called.
 */
using System;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Xamarin.Forms;
using Infrastructure.Shared;
using Rallatia.Logic.ViewModels;

namespace Rallatia.Cross.Services
{
    public class CrossService : BindableBase, ICrossService
    {
        #region Fields

        private IDialogService dialogService;

        #endregion

        public CrossService()
        {
            // Resolved once at construction through the inherited GetInstance, which relies on the
            // container that the ViewModelLocator constructor assigns to BindableBase.Container.
            dialogService = GetInstance<IDialogService>();
        }

        #region Properties

        #endregion

        #region ICrossService

        public string Platform
        {
            // Returns the name of the Device.OS enum value, for example "iOS" or "Android".
            get { return Device.OS.ToString(); }
        }

        public void OpenDialPhone(string phoneNumber)
        {
            // Null or empty numbers are ignored; otherwise the "tel:" scheme makes the OS hand the
            // number to its dialer, so "555123" becomes "tel:555123".
            if (!String.IsNullOrEmpty(phoneNumber))
            {
                Device.OpenUri(new Uri("tel:" + phoneNumber));
            }
        }

        public void OpenLink(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // Null or empty values are ignored, but new Uri throws UriFormatException for a
                // relative or malformed string.
                Device.OpenUri(new Uri(url));
            }
        }

        public void SetHeaderColor(string viewName)
        {
            // Uses the same MainViewModel that the locator resolves from the container, so the
            // colors follow its current selections.
            var viewModel = ((ViewModelLocator)Application.Current.Resources["Locator"]).Main;
            string headerColor = string.Empty;
            string headerFontColor = string.Empty;

            // List and section pages take their colors from the selected menu item; with no item
            // selected both stay empty and the defaults below apply.
            switch (viewName)
            {
                case "FavoritesPage":
                case "LastestActivitiesPage":
                case "SchedulePage":
                case "MapPage":
                case "DaysPage":
                case "DynamicContentPage":
                case "PeoplePage":
                case "IssuesPage":
                case "IssueChildrenPage":
                case "SearchActivityPage":
                case "SearchResponsesPage":
                case "SponsorsPage":
                case "ItemsGroupPage":
                case "ItemsPage":
                case "SupportPage":
                    if (viewModel.SelectedMenuItem != null)
                    {
                        headerColor = viewModel.SelectedMenuItem.Color;
                        headerFontColor = viewModel.SelectedMenuItem.FontColor;
                    }
                    break;
                // The detail branches read their selection without a null check, so the matching
                // selection must be set before the page asks for its colors.
                case "PersonDetailPage":
                    headerColor = viewModel.SelectedPerson.Color;
                    headerFontColor = viewModel.SelectedPerson.FontColor;
                    break;
                case "ActivityDetailPage":
                    headerColor = viewModel.SelectedActivity.Category.Color;
                    headerFontColor = viewModel.SelectedActivity.Category.FontColor;
                    break;

                case "IssueDetailPage":
                    // The issue's own colors win, and each empty one falls back to the colors of
                    // the issue's type.
                    headerColor = string.IsNullOrEmpty(viewModel.SelectedIssue.Color) ? viewModel.SelectedIssue.Type.Color : viewModel.SelectedIssue.Color;
                    headerFontColor = string.IsNullOrEmpty(viewModel.SelectedIssue.FontColor) ? viewModel.SelectedIssue.Type.FontColor : viewModel.SelectedIssue.FontColor;

                    break;

                case "ItemDetailPage":


                    headerColor = viewModel.SelectedItem.DetailColor;
                    headerFontColor = viewModel.SelectedItem.DetailFontColor;

                    break;

                case "ResponseDetailPage":
                case "CommentsPage":
                    headerColor = viewModel.SelectedComment.Type.Color;
                    headerFontColor = viewModel.SelectedComment.Type.FontColor;

                    break;

                case "NewCommentPage":
                    // A root comment uses the menu item colors, while a reply uses the colors of
                    // the type of the comment being answered.
                    headerColor = viewModel.NewComment.IsRoot ? viewModel.SelectedMenuItem.Color : viewModel.SelectedComment.Type.Color;
                    headerFontColor = viewModel.NewComment.IsRoot ? viewModel.SelectedMenuItem.FontColor : viewModel.SelectedComment.Type.FontColor;

                    break;

                default:

                    headerColor = viewModel.ApplicationInfo.HeaderColor;
                    headerFontColor = viewModel.ApplicationInfo.HeaderFontColor;

                    break;
            }

            // Each color falls back on its own, so an item with a background color but no font
            // color still gets the application's default font color.
            if(string.IsNullOrEmpty(headerColor))
            {
                headerColor = viewModel.ApplicationInfo.HeaderColor;
            }

            if (string.IsNullOrEmpty(headerFontColor))
            {
                headerFontColor = viewModel.ApplicationInfo.HeaderFontColor;
            }

            // Color.FromHex parses hex strings such as "#RRGGBB".
            App.Navigator.BarBackgroundColor = Color.FromHex(headerColor);
            App.Navigator.BarTextColor = Color.FromHex(headerFontColor);
        }
        #endregion
    }
}
