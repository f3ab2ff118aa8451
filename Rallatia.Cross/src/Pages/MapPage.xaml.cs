/*
 * Draws the MainViewModel's MapActivities as map pins, each labelled with the activity's name and
 * location text. Every redraw clears all pins and rebuilds them from the whole list, so each added
 * or removed activity repaints the map.
 */
using System.Collections.Specialized;
using System.Globalization;
using Rallatia.Logic.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Rallatia.Cross.Pages
{
    public partial class MapPage : ContentPage
    {
        public MapPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The picker's filter changes MapActivities in place, so the pins follow that list while the
        /// page is shown; OnDisappearing stops following it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((MainViewModel)this.BindingContext).MapActivities.CollectionChanged += this.ShowPins;
            // MapActivities may already hold pins before the page appears, so they are drawn at
            // once; the null arguments are never read.
            this.ShowPins(null, null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((MainViewModel)this.BindingContext).MapActivities.CollectionChanged -= this.ShowPins;
        }

        private void ShowPins(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.map.Pins.Clear();
            foreach (var activity in ((MainViewModel)this.BindingContext).MapActivities)
            {
                // Latitude and Longitude are parsed with the invariant culture, so a dot is always
                // the decimal separator: "2.17" gives 2.17 on any device; text that is not a
                // number throws.
                this.map.Pins.Add(new Pin()
                {
                    Label = activity.Name,
                    Address = activity.Location,
                    Position = new Position(double.Parse(activity.Latitude, CultureInfo.InvariantCulture), double.Parse(activity.Longitude, CultureInfo.InvariantCulture)),
                });
            }
        }
    }
}
