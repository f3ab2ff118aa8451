// Stand-in for Xamarin.Forms.Maps.Android's FormsMaps: the device draws no map views, so there is no
// map service to start.
using Android.App;
using Android.OS;

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
