using System;
using System.IO;
using System.Linq;
using Android.App;
using EventApi;
using Newtonsoft.Json.Linq;
using Phone;
using Plugin.Connectivity;
using Rallatia.Logic.Resources;

namespace Rallatia.Tests
{
    /// <summary>
    /// Base of the tests that drive the app through the device stand-in as a user would:
    /// MainActivity, the real App and the stand-ins, with the event API on 127.0.0.1:5080.
    /// </summary>
    public abstract class DeviceTests : IDisposable
    {
        protected static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");
        private static readonly string AppData = Path.Combine(Data, "com.example.eventapp");
        private readonly string changedData = Path.Combine(Path.GetTempPath(), "rallatia-device-" + Guid.NewGuid().ToString("N"));
        protected readonly Device device = new Device();
        protected EventApiServer server;

        /// <summary>
        /// A phone with the app freshly installed, online, with nothing on its screen.
        /// </summary>
        protected DeviceTests()
        {
            if (Directory.Exists(AppData))
            {
                Directory.Delete(AppData, true);
            }
            CrossConnectivity.Current.IsConnected = true;
            while (DeviceScreen.Dialog != null)
            {
                DeviceScreen.Press(DeviceScreen.Dialog.Buttons[0]);
            }
            DeviceScreen.RunPending();
            DeviceScreen.Notifications.Clear();
            DeviceScreen.OpenedLinks.Clear();
            DeviceScreen.StartedIntents.Clear();
        }

        public void Dispose()
        {
            this.server?.Stop();
            if (Directory.Exists(this.changedData))
            {
                Directory.Delete(this.changedData, true);
            }
        }

        /// <summary>
        /// Serves the example event, or a copy of it whose application record change edits.
        /// </summary>
        protected void Serve(Action<JObject> change = null)
        {
            this.Serve("applications.json", change == null ? null : list => change((JObject)list[0]));
        }

        /// <summary>
        /// Serves a copy of the example event whose list in file change edits. The phone's cached
        /// answers go, as once they are older than the app's cache time.
        /// </summary>
        protected void Serve(string file, Action<JArray> change)
        {
            this.server?.Stop();
            string cache = Path.Combine(AppData, "files", "Documents", "Cache");
            if (Directory.Exists(cache))
            {
                Directory.Delete(cache, true);
            }
            string folder = Data;
            if (change != null)
            {
                folder = this.changedData;
                foreach (string json in Directory.GetFiles(Data, "*.json"))
                {
                    Directory.CreateDirectory(folder);
                    File.Copy(json, Path.Combine(folder, Path.GetFileName(json)), true);
                }
                CopyFolder(Path.Combine(Data, "public"), Path.Combine(folder, "public"));
                var list = JArray.Parse(File.ReadAllText(Path.Combine(folder, file)));
                change(list);
                File.WriteAllText(Path.Combine(folder, file), list.ToString());
            }
            this.server = EventApiServer.Start(folder, "http://127.0.0.1:5080");
        }

        /// <summary>
        /// Serves the example event, starts the app and opens the menu entry with this name.
        /// </summary>
        protected string Open(string entry)
        {
            this.Serve();
            this.device.Start();
            return this.device.Command("tap " + entry);
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        /// <summary>
        /// The example event's application record.
        /// </summary>
        protected static JToken ExampleApplication()
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(Data, "applications.json")))[0];
        }

        /// <summary>
        /// How many map pins the screen shows.
        /// </summary>
        protected static int Pins(string screen)
        {
            return screen.Split(Environment.NewLine).Count(line => line.TrimStart().StartsWith("pin "));
        }

        protected static string Text(string key)
        {
            return AppResources.ResourceManager.GetString(key);
        }
    }
}
