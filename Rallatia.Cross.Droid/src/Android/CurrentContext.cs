/*
 * Holds one static, settable Activity reference that any code can read.
 */
using Android.App;

namespace Rallatia.Cross.Android
{
	public class CurrentContext
	{
		public static Activity Context { get; set; }
	}
}
