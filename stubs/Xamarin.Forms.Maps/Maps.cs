// Stand-in for Xamarin.Forms.Maps, which is not served: the map view and its geometry types that
// the app calls. The map has no tiles to draw; it keeps its pins and the region it was moved to,
// and the spans and distances are computed on a spherical earth as the real library does.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A latitude and longitude in degrees, clamped to [-90, 90] and [-180, 180].
    /// </summary>
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######}, {1:0.######}", Latitude, Longitude);
        }
    }

    /// <summary>
    /// A length on the earth's surface, kept in meters.
    /// </summary>
    public struct Distance
    {
        private const double MetersPerMile = 1609.344;
        private const double MetersPerKilometer = 1000.0;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers
        {
            get { return Meters / MetersPerKilometer; }
        }

        public static Distance FromMiles(double miles)
        {
            return new Distance(miles * MetersPerMile);
        }
    }

    /// <summary>
    /// The area a map shows: a center and its height and width in degrees.
    /// </summary>
    public sealed class MapSpan
    {
        private const double EarthCircumferenceKm = 40075.0;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(latitudeDegrees, 90.0);
            LongitudeDegrees = Math.Min(longitudeDegrees, 180.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>
        /// The span whose sides are twice the radius around the center.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            return new MapSpan(center, 2 * DistanceToLatitudeDegrees(radius), 2 * DistanceToLongitudeDegrees(center, radius));
        }

        private static double DistanceToLatitudeDegrees(Distance distance)
        {
            return distance.Kilometers / EarthCircumferenceKm * 360;
        }

        private static double DistanceToLongitudeDegrees(Position position, Distance distance)
        {
            return DistanceToLatitudeDegrees(distance) / Math.Cos(position.Latitude * Math.PI / 180);
        }
    }

    /// <summary>
    /// A marker on the map.
    /// </summary>
    public class Pin : Element
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), default(string));

        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), default(string));

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }
    }

    /// <summary>
    /// A map view: its pins and the region it shows.
    /// </summary>
    public class Map : View
    {
        private readonly ObservableCollection<Pin> pins = new ObservableCollection<Pin>();

        public System.Collections.Generic.IList<Pin> Pins
        {
            get { return pins; }
        }

        /// <summary>
        /// The region last moved to; null until the first move.
        /// </summary>
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
