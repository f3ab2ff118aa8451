// Stand-in for Mono.Android's Android.Content: contexts, intents, the content resolver with the
// device's calendar provider, and shared preferences, kept in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Android.App;
using Android.OS;

// Gcm.Client reads the manifest as the system hands it to it.
[assembly: InternalsVisibleTo("Gcm.Client")]

namespace Android.Content
{
    #region Contexts

    public abstract class Context
    {
        public const string NotificationService = "notification";

        private static readonly ContentResolver contentResolver = new ContentResolver();
        private static readonly NotificationManager notificationManager = new NotificationManager();
        private static readonly Dictionary<string, ISharedPreferences> preferences = new Dictionary<string, ISharedPreferences>();
        private static XDocument manifest;

        /// <summary>
        /// The installed app's manifest, read as Android reads it from the package.
        /// </summary>
        internal static XDocument Manifest => manifest ?? (manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")));

        public ContentResolver ContentResolver => contentResolver;

        public string PackageName => (string)Manifest.Root.Attribute("package");

        /// <summary>
        /// Preferences are kept only in this static in-memory map, one object per name, and mode is
        /// ignored; Android instead stores each named set in a file in the app's data folder, so
        /// its values outlive the process.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out ISharedPreferences prefs))
                {
                    preferences[name] = prefs = new SharedPreferences();
                }
                return prefs;
            }
        }

        /// <summary>
        /// Every name but "notification" gives null here, unlike Android, which also serves other
        /// system services for their own names.
        /// </summary>
        public object GetSystemService(string name)
        {
            return name == NotificationService ? notificationManager : null;
        }

        /// <summary>
        /// The started activity comes up on the device's screen.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            // No activity is created or run here; the intent is only added to
            // DeviceScreen.StartedIntents, whereas Android starts the activity that the intent
            // names.
            DeviceScreen.StartedIntents.Add(intent);
        }
    }

    public abstract class ContextWrapper : Context
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }
    }

    #endregion

    #region Intents

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent()
        {
        }

        public Intent(string action)
        {
            this.Action = action;
        }

        /// <summary>
        /// packageContext is ignored and only the class is kept; Android builds the component from
        /// the context's package together with the class.
        /// </summary>
        public Intent(Context packageContext, System.Type type)
        {
            this.Component = type;
        }

        public string Action { get; private set; }

        public string Type { get; private set; }

        /// <summary>
        /// The activity class that this intent names, if any.
        /// </summary>
        public System.Type Component { get; }

        public Bundle Extras { get; private set; }

        public Intent SetAction(string action)
        {
            this.Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            this.Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            return this.Put(name, value);
        }

        public Intent PutExtra(string name, string[] value)
        {
            return this.Put(name, value);
        }

        /// <summary>
        /// An intent that lets the user pick which app handles target.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).Put(ExtraIntent, target).Put(ExtraTitle, title);
        }

        private Intent Put(string name, object value)
        {
            (this.Extras ?? (this.Extras = new Bundle())).Put(name, value);
            return this;
        }
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    #endregion

    #region Content provider

    public class ContentValues
    {
        internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public void Put(string key, int value)
        {
            this.Values[key] = value;
        }

        public void Put(string key, long value)
        {
            this.Values[key] = value;
        }

        public void Put(string key, string value)
        {
            this.Values[key] = value;
        }
    }

    /// <summary>
    /// The device's content providers: each table URI keeps its rows by row id, as the providers'
    /// databases do.
    /// </summary>
    public class ContentResolver
    {
        private readonly Dictionary<string, SortedDictionary<long, ContentValues>> tables = new Dictionary<string, SortedDictionary<long, ContentValues>>();

        internal ContentResolver()
        {
        }

        /// <summary>
        /// Adds a row and returns its URI, which ends in the new row id.
        /// </summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            lock (this.tables)
            {
                string table = url.ToString();
                if (!this.tables.TryGetValue(table, out var rows))
                {
                    this.tables[table] = rows = new SortedDictionary<long, ContentValues>();
                }
                long id = rows.Keys.DefaultIfEmpty(0).Max() + 1;
                rows[id] = values;
                return ContentUris.WithAppendedId(url, id);
            }
        }

        /// <summary>
        /// Removes the row that a row URI names; returns how many rows were removed.
        /// </summary>
        public int Delete(Android.Net.Uri url, string where, string[] selectionArgs)
        {
            lock (this.tables)
            {
                string text = url.ToString();
                string table = text.Substring(0, text.LastIndexOf('/'));
                // where and selectionArgs are ignored here, and at most the one row whose id ends
                // the URI is removed; Android hands the selection to the provider, which can
                // delete every matching row.
                return this.tables.TryGetValue(table, out var rows) && long.TryParse(url.LastPathSegment, out long id) && rows.Remove(id) ? 1 : 0;
            }
        }
    }

    public static class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id)
        {
            return Android.Net.Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
        }
    }

    #endregion

    #region Shared preferences

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();

        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        bool Commit();
    }

    internal class SharedPreferences : ISharedPreferences
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        public string GetString(string key, string defValue)
        {
            lock (this.values)
            {
                return this.values.TryGetValue(key, out string value) ? value : defValue;
            }
        }

        private class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, string> changes = new Dictionary<string, string>();

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                this.changes[key] = value;
                return this;
            }

            /// <summary>
            /// Writes the changes into the preferences at once.
            /// </summary>
            public bool Commit()
            {
                lock (this.owner.values)
                {
                    foreach (var change in this.changes)
                    {
                        this.owner.values[change.Key] = change.Value;
                    }
                }
                // Always true here; Android's Commit returns false when the new values cannot be
                // written to storage.
                return true;
            }
        }
    }

    #endregion
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }
}
