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

            // The picker's filter changes MapActivities in place, so the pins follow that list.
            ((MainViewModel)this.BindingContext).MapActivities.CollectionChanged += (sender, e) => this.ShowPins();
            this.ShowPins();
        }

        private void ShowPins()
        {
            this.map.Pins.Clear();
            foreach (var activity in ((MainViewModel)this.BindingContext).MapActivities)
            {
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
