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

            // The picker's filter changes Locations in place, so the pins follow that list.
            ((MainViewModel)this.BindingContext).Locations.CollectionChanged += (sender, e) => this.ShowPins();
            this.ShowPins();
        }

        private void ShowPins()
        {
            this.map.Pins.Clear();
            foreach (var location in ((MainViewModel)this.BindingContext).Locations)
            {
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
