/*
 * Draws the MainViewModel's Locations as map pins. Every redraw clears all pins and rebuilds them
 * from the whole list, so it does not matter which change raised it.
 */
using System.Collections.Specialized;
using System.Globalization;
using Rallatia.Logic.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Rallatia.Cross.Pages
{
    public partial class LocationsMapPage : ContentPage
    {
        public LocationsMapPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The picker's filter changes Locations in place, so the pins follow that list while the
        /// page is shown; OnDisappearing stops following it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((MainViewModel)this.BindingContext).Locations.CollectionChanged += this.ShowPins;
            // The list may already be full before the page appears, so the pins are drawn once at
            // once; the handler never reads its null arguments.
            this.ShowPins(null, null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((MainViewModel)this.BindingContext).Locations.CollectionChanged -= this.ShowPins;
        }

        private void ShowPins(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.map.Pins.Clear();
            foreach (var location in ((MainViewModel)this.BindingContext).Locations)
            {
                // Coordinates are text parsed with the invariant culture, so "41.38" reads as
                // 41.38 whatever the device's language; text that is not a number throws here.
                this.map.Pins.Add(new Pin()
                {
                    Label = location.Name,
                    Address = location.Address,
                    Position = new Position(double.Parse(location.Latitude, CultureInfo.InvariantCulture), double.Parse(location.Longitude, CultureInfo.InvariantCulture)),
                });
            }
        }
    }
}
