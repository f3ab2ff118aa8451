// Stand-in for Mono.Android's Android.Util.Log: writes to the trace listeners, as Android writes to logcat.
using System.Diagnostics;

namespace Android.Util
{
    public static class Log
    {
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Warn(string tag, string msg) => Write("W", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            string line = level + "/" + tag + ": " + msg;
            Trace.WriteLine(line);
            return line.Length;
        }
    }
}
