// Stand-in for the Xamarin.Forms Android platform services: Forms' link to the device, headless. Work
// for the main thread goes to the DeviceScreen's UI loop, links open on its screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient httpClient = new HttpClient();

        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            DeviceScreen.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new HeadlessTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public string GetMD5Hash(string input)
        {
            return this.GetHash(input);
        }

        /// <summary>
        /// Android's text sizes in scaled pixels.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return useOldSizes ? 9 : 10;
                case NamedSize.Small: return useOldSizes ? 12 : 14;
                case NamedSize.Medium: return useOldSizes ? 14 : 17;
                case NamedSize.Large: return useOldSizes ? 18 : 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
            }
        }

        /// <summary>
        /// The device has no named platform colors.
        /// </summary>
        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return httpClient.GetStreamAsync(uri, cancellationToken);
        }

        /// <summary>
        /// The app's own storage, a folder in its files folder (HOME); Forms keeps its image cache there.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new IsolatedStorageFile(Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? AppContext.BaseDirectory, ".isolated-storage"));
        }

        public void OpenUriAction(Uri uri)
        {
            DeviceScreen.OpenedLinks.Add(uri.ToString());
        }

        /// <summary>
        /// Runs the callback on the UI loop after each interval for as long as it returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Delay(interval).ContinueWith(t => DeviceScreen.Post(() =>
            {
                if (callback())
                {
                    this.StartTimer(interval, callback);
                }
            }));
        }

        public void QuitApplication()
        {
            (Forms.Context as Activity)?.Finish();
        }

        /// <summary>
        /// No native views are drawn, so they take no room.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(0, 0));
        }

        /// <summary>
        /// Animations are off on this device, so each one ends at once on the UI loop.
        /// </summary>
        private class HeadlessTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
                DeviceScreen.Post(this.SendFinish);
            }

            protected override void DisableTimer()
            {
            }
        }
    }

    /// <summary>
    /// A store of files under one folder, as the platform's isolated storage is.
    /// </summary>
    internal class IsolatedStorageFile : IIsolatedStorageFile
    {
        private readonly string root;

        public IsolatedStorageFile(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Path.Combine(this.root, path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Path.Combine(this.root, path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(System.IO.File.Exists(Path.Combine(this.root, path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(System.IO.File.GetLastWriteTime(Path.Combine(this.root, path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return this.OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Path.Combine(this.root, path), mode, access, share));
        }
    }

    /// <summary>
    /// The device's system resources: it defines none.
    /// </summary>
    internal class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Keeps Application.Properties in the app's files folder (HOME), as the platform keeps them in
    /// the app's storage, so they last from one start to the next.
    /// </summary>
    internal class Deserializer : IDeserializer
    {
        private static string File => Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? AppContext.BaseDirectory, "PropertyStore.forms");

        private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!System.IO.File.Exists(File))
            {
                return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
            }
            using (var stream = System.IO.File.OpenRead(File))
            {
                return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)serializer.ReadObject(stream));
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (serializer)
            {
                // Written beside and then moved in place, so a device switched off mid-write keeps the last store.
                using (var stream = System.IO.File.Create(File + ".new"))
                {
                    serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                }
                System.IO.File.Move(File + ".new", File, true);
            }
            return Task.CompletedTask;
        }
    }
}
