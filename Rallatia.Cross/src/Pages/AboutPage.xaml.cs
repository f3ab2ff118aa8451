/*
 * Code-behind for a page that shows application information, colours the shared navigation bar and
 * slides a map overlay in and out. OnAppearing reads the MainViewModel from BindingContext. It
 * adds a chat toolbar button when the selected menu item has a Url. It then takes the bar colours
 * from that menu item, falling back to the application header colours. ShowMap and HideMap wrap
 * the view model's show and hide commands in animations, and while IsMapVisible is true the back
 * button closes the overlay instead of leaving the page.
 */
using System;
using System.Globalization;
using System.Linq;
using Rallatia.Logic.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Rallatia.Cross.Pages
{
    public partial class AboutPage : ContentPage
    {
        /// <summary>
        /// Created lazily once and reused, so later appearances never add a second chat button; its
        /// command parameter stays the Url seen when it was first created.
        /// </summary>
        private ToolbarItem btnChat;

        public AboutPage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            var main = (MainViewModel)this.BindingContext;
            
            this.CheckToolbarItems();

            // A null or empty menu item colour means the application header colour is used;
            // whichever string is chosen goes to Color.FromHex.
            if (string.IsNullOrEmpty(main.SelectedMenuItem.Color))
            {
                App.Navigator.BarBackgroundColor = Color.FromHex(main.ApplicationInfo.HeaderColor);
            }
            else
            {
                App.Navigator.BarBackgroundColor = Color.FromHex(main.SelectedMenuItem.Color);
            }

            if (string.IsNullOrEmpty(main.SelectedMenuItem.FontColor))
            {
                App.Navigator.BarTextColor = Color.FromHex(main.ApplicationInfo.HeaderFontColor);
            }
            else
            {
                App.Navigator.BarTextColor = Color.FromHex(main.SelectedMenuItem.FontColor);
            }
        }

        private async void ShowMap(object sender, EventArgs e)
        {
            var main = (MainViewModel)this.BindingContext;
            var applicationInfo = main.ApplicationInfo;
            applicationInfo.ShowMapCommand.Execute(null);
            // A 1 ms move parks the frame 200 units down before the grid fades in, so the
            // following 200 ms move slides it up into place.
            await this.frmMap.TranslateTo(0, 200, 1, Easing.Linear);
            await this.grdMap.FadeTo(1, 200);
            await this.frmMap.TranslateTo(0, 0, 200, Easing.Linear);
            // Coordinates are held as strings and parsed with the invariant culture, so they must
            // use a dot as the decimal separator whatever the device locale.
            if (!string.IsNullOrEmpty(applicationInfo.Latitude) && !string.IsNullOrEmpty(applicationInfo.Longitude))
            {
                var latitude = double.Parse(applicationInfo.Latitude, CultureInfo.InvariantCulture);
                var longitude = double.Parse(applicationInfo.Longitude, CultureInfo.InvariantCulture);
                // The span in degrees halves for each zoom step. For example, MapZoom 0 gives 360
                // and MapZoom 10 gives 360/1024 ≈ 0.35, and that value is used for both latitude
                // and longitude.
                var degreeRadius = 360 / Math.Pow(2, applicationInfo.MapZoom);

                this.map.MoveToRegion(new MapSpan(new Position(latitude, longitude), degreeRadius, degreeRadius));
                // A new pin is added every time the map is shown.
                this.map.Pins.Add(new Pin()
                {
                    Address = applicationInfo.Address,
                    Label = applicationInfo.Name,
                    Position = new Position(latitude, longitude),
                });
            }
        }

        private async void HideMap(object sender, EventArgs e)
        {
            var main = (MainViewModel)this.BindingContext;
            var applicationInfo = main.ApplicationInfo;
            // This reverses the show animation: slide down, fade out, and only then run
            // HideMapCommand.
            await this.frmMap.TranslateTo(0, 200, 200, Easing.Linear);
            await this.grdMap.FadeTo(0, 150);
            applicationInfo.HideMapCommand.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press so that only the overlay closes; HideMap is
            // async void, so it returns before its animations finish.
            if (((MainViewModel)this.BindingContext).ApplicationInfo.IsMapVisible)
            {
                this.HideMap(null, null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the chat button only when the menu item has a Url; nothing here removes it once it
        /// has been added.
        /// </summary>
        private void CheckToolbarItems()
        {
            var main = (MainViewModel)this.BindingContext;
            if (!string.IsNullOrEmpty(main.SelectedMenuItem.Url))
            {
                if (this.btnChat == null)
                {
                    this.btnChat = new ToolbarItem()
                    {
                        Command = main.OpenLinkCommand,
                        CommandParameter = main.SelectedMenuItem.Url,
                        Icon = "chat.png",
                    };
                }

                if (!this.ToolbarItems.Contains(this.btnChat))
                {
                    this.ToolbarItems.Add(this.btnChat);
                }
            }
        }
    }
}
