/*
 * Reports the device's hardware serial as its id and the Android API level as an integer.
 */
using Infrastructure.Common.Contracts;

namespace Rallatia.Cross.Services
{
	public class PlatformService : IPlatformService
	{
		public string Id
		{
            get
            {
                return global::Android.OS.Build.Serial;
            }
		}

        public int SdkVersionNumber
        {
            get 
            {
                // SdkInt is an enum of API levels; the cast yields its number.
                return (int)global::Android.OS.Build.VERSION.SdkInt;
            }
        }
    }
}
