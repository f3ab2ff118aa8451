// Stand-in for Plugin.Connectivity, the device capability that tells the app whether the phone
// has a network connection. The device stand-in puts the phone offline or online through
// IsConnected, so the app's cache and offline paths can be tried.
namespace Plugin.Connectivity
{
    /// <summary>
    /// Entry point to the connectivity of the current device.
    /// </summary>
    public static class CrossConnectivity
    {
        private static readonly Connectivity current = new Connectivity();

        /// <summary>
        /// The connectivity of the current device.
        /// </summary>
        public static Connectivity Current
        {
            get { return current; }
        }
    }

    /// <summary>
    /// Network state of the device: connected until the device is put offline.
    /// </summary>
    public class Connectivity
    {
        private volatile bool isConnected = true;

        /// <summary>
        /// Whether the device has a network connection; the device stand-in sets it.
        /// </summary>
        public bool IsConnected
        {
            get { return this.isConnected; }
            set { this.isConnected = value; }
        }
    }
}
