// Stand-in for Mono.Android's Android.OS: bundles, the build facts of this device, and wake lock flags.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ICollection<string> KeySet()
        {
            return this.values.Keys;
        }

        public object Get(string key)
        {
            return this.values.TryGetValue(key, out object value) ? value : null;
        }

        public string GetString(string key)
        {
            return this.Get(key) as string;
        }

        public void PutString(string key, string value)
        {
            this.values[key] = value;
        }

        internal void Put(string key, object value)
        {
            this.values[key] = value;
        }
    }

    public enum BuildVersionCodes
    {
        P = 28
    }

    public static class Build
    {
        /// <summary>
        /// The hardware serial: this machine's name stands for it.
        /// </summary>
        public static string Serial => Environment.MachineName;

        public static class VERSION
        {
            /// <summary>
            /// The device runs Android 9.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1
    }
}
