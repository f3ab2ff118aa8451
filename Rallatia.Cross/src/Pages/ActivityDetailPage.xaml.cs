/*
 * Code-behind for an activity's detail page. OnAppearing colours the navigation bar from the
 * selected activity's category, falling back to the application header colours. It loads the
 * description into a web view, sets the favourite icon and subscribes to the activity's
 * PropertyChanged so the icon follows IsFavorite. OnDisappearing unsubscribes and clears
 * IsMapVisible; both the subscription and its removal go through main.SelectedActivity, so they
 * pair up only while that reference stays the same. ShowMap and HideMap animate a map overlay
 * centred on the activity, and a back press closes that overlay first.
 */
using System;
using Rallatia.Logic;
using Rallatia.Logic.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Rallatia.Cross.Pages
{
    public partial class ActivityDetailPage : ContentPage
    {
        public ActivityDetailPage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            var main = (MainViewModel)this.BindingContext;

            #region NavBar

            if (string.IsNullOrEmpty(main.SelectedActivity.Category.Color))
            {
                App.Navigator.BarBackgroundColor = Color.FromHex(main.ApplicationInfo.HeaderColor);
            }
            else
            {
                App.Navigator.BarBackgroundColor = Color.FromHex(main.SelectedActivity.Category.Color);
            }

            if (string.IsNullOrEmpty(main.SelectedActivity.Category.FontColor))
            {
                App.Navigator.BarTextColor = Color.FromHex(main.ApplicationInfo.HeaderFontColor);
            }
            else
            {
                App.Navigator.BarTextColor = Color.FromHex(main.SelectedActivity.Category.FontColor);
            }

            #endregion

            #region Controls

            // The string converts implicitly to a URL web view source, so Description is loaded as
            // an address.
            this.webView.Source = main.SelectedActivity.Description;

            if (main.SelectedActivity.IsFavorite)
            {
                this.btnFavorite.Source = main.ApplicationInfo.FavoriteIconUrl;
            }
            else
            {
                this.btnFavorite.Source = main.ApplicationInfo.UnfavoriteIconUrl;
            }

            // Paired with the removal in OnDisappearing: each appearance adds one handler and each
            // disappearance removes one.
            main.SelectedActivity.PropertyChanged += SelectedActivity_PropertyChanged;

            #endregion
        }

        private async void ShowMap(object sender, EventArgs e)
        {
            var main = (MainViewModel)this.BindingContext;
            var activity = main.SelectedActivity;
            activity.ShowMapCommand.Execute(null);
            // A 1 ms move puts the frame 200 units down before the fade, so the next 200 ms move
            // slides it up into view.
            await this.frmMap.TranslateTo(0, 200, 1, Easing.Linear);
            await this.grdMap.FadeTo(1, 200);
            await this.frmMap.TranslateTo(0, 0, 200, Easing.Linear);
            if (!string.IsNullOrEmpty(activity.Latitude) && !string.IsNullOrEmpty(activity.Longitude))
            {
                var latitude = double.Parse(activity.Latitude, System.Globalization.CultureInfo.InvariantCulture);
                var longitude = double.Parse(activity.Longitude, System.Globalization.CultureInfo.InvariantCulture);

                // Uses a fixed 0.3-mile radius around the activity rather than a zoom level.
                this.map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromMiles(0.3)));
                this.map.Pins.Add(new Pin() { Address = activity.Location, Label = activity.Name, Position = new Position(latitude, longitude) });
            }
        }

        private async void HideMap(object sender, EventArgs e)
        {
            var main = (MainViewModel)this.BindingContext;
            await this.frmMap.TranslateTo(0, 200, 200, Easing.Linear);
            await this.grdMap.FadeTo(0, 150);
            // Clears the flag directly, after the animations finish, instead of running a command.
            main.SelectedActivity.IsMapVisible = false;
        }

        private void SelectedActivity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var main = (MainViewModel)this.BindingContext;
            // Only IsFavorite changes are handled, and the name is matched as a string literal, so
            // renaming the property would quietly stop the icon from updating.
            if (e.PropertyName == "IsFavorite")
            {
                if (main.SelectedActivity.IsFavorite)
                {
                    this.btnFavorite.Source = main.ApplicationInfo.FavoriteIconUrl;
                }
                else
                {
                    this.btnFavorite.Source = main.ApplicationInfo.UnfavoriteIconUrl;
                }
            }
        }

        protected override void OnDisappearing()
        {
            var main = (MainViewModel)this.BindingContext;
            main.SelectedActivity.PropertyChanged -= SelectedActivity_PropertyChanged;
            // Reset here so that the overlay is not reported as open the next time the page
            // appears.
            main.SelectedActivity.IsMapVisible = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // While the map is open, the back press hides it and is consumed; otherwise normal
            // back navigation goes ahead.
            if (((MainViewModel)this.BindingContext).SelectedActivity.IsMapVisible)
            {
                this.HideMap(null, null);
                return true;
            }

            return false;
        }
    }
}
