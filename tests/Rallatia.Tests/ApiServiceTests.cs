using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using EventApi;
using Infrastructure.Common;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rallatia.Logic.Services;
using Xunit;

namespace Rallatia.Tests
{
    /// <summary>
    /// Runs the event API stand-in with the example event at the address the settings name, and
    /// gives the app's files a home of their own: FileService writes under MyDocuments, which is
    /// ~/Documents and must exist (GetFolderPath gives "" for a missing folder).
    /// </summary>
    public class EventApiFixture : IDisposable
    {
        /// <summary>
        /// Guid "N" format gives 32 hex digits with no hyphens, so every fixture gets its own
        /// folder and parallel runs do not share files.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), "rallatia-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read while the fields are set up, before the constructor changes HOME, so Dispose can
        /// put back the old value; if HOME was unset this is null, and setting null removes the
        /// variable again.
        /// </summary>
        private readonly string previousHome = Environment.GetEnvironmentVariable("HOME");

        public EventApiFixture()
        {
            Directory.CreateDirectory(Path.Combine(this.home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", this.home);
            // The address must match the one the offline test expects in the admin record and the
            // one reused with a wrong key in the fallback test.
            this.Server = EventApiServer.Start(Path.Combine(AppContext.BaseDirectory, "data"), "http://127.0.0.1:5080");
        }

        public EventApiServer Server { get; }

        public void Dispose()
        {
            // The server is stopped before the folder it may be serving from the app's files is
            // deleted; Directory.Delete with true removes Documents and Cache with it.
            this.Server.Stop();
            Environment.SetEnvironmentVariable("HOME", this.previousHome);
            Directory.Delete(this.home, true);
        }
    }

    public class ApiServiceTests : IClassFixture<EventApiFixture>, IDisposable
    {
        private const string VersionId = "ver-harbor-lights-1";

        public ApiServiceTests(EventApiFixture fixture)
        {
            // BindableBase.Container is static, so every test puts in a new TestContainer rather
            // than inheriting the previous test's.
            BindableBase.Container = new TestContainer();
            // The offline test turns connectivity off; setting it back here and in Dispose keeps
            // one test's state from reaching the next.
            CrossConnectivity.Current.IsConnected = true;
            if (Directory.Exists(Cache))
            {
                Directory.Delete(Cache, true);
            }
        }

        /// <summary>
        /// Evaluated on every use, so it follows the HOME that the fixture set before any test
        /// instance is built.
        /// </summary>
        private static string Cache => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Cache");

        public void Dispose()
        {
            CrossConnectivity.Current.IsConnected = true;
        }

        /// <summary>
        /// An ApiService set up as the app does at start: the admin records name the event API.
        /// </summary>
        private static async Task<ApiService> StartedApi()
        {
            var api = new ApiService();
            // The admin call needs no InitializeApi; it is the call that supplies the URL and key
            // for the event API.
            var admin = await api.GetApplicationAdmin(new LocalizedSettingsService().GetSetting("ApplicationId"));
            Assert.Equal(HttpStatusCode.OK, admin.HttpResponse.StatusCode);
            api.InitializeApi(admin.ApplicationApiInfo.Url, admin.ApplicationApiInfo.ApiKey);
            return api;
        }

        [Fact]
        public async Task CompressedScheduleDecompressesIntoThePlainOne()
        {
            var api = await StartedApi();

            var plain = await api.GetActivities(VersionId, false);
            // Removing the cache between the calls means the compressed call cannot be answered by
            // a file that the plain call left, so both results come from the server.
            Directory.Delete(Cache, true);
            var compressed = await api.GetActivities(VersionId, true);

            Assert.Equal(HttpStatusCode.OK, plain.HttpResponse.StatusCode);
            // An answer read back from the cache has no HttpResponse: this one came from the
            // compressed endpoint itself.
            Assert.NotNull(compressed.HttpResponse);
            Assert.NotEmpty(plain.Activities);
            // Comparing the JSON text compares the two lists by content, field by field, not by
            // reference.
            Assert.Equal(JsonConvert.SerializeObject(plain.Activities), JsonConvert.SerializeObject(compressed.Activities));
        }

        [Fact]
        public async Task FailedRequestFallsBackToTheCacheFile()
        {
            var api = await StartedApi();
            var fresh = await api.GetActivities(VersionId, true);
            Assert.NotNull(fresh.HttpResponse);
            // Within the cache time the file itself answers; older, the server is asked again.
            Assert.Null((await api.GetActivities(VersionId, true)).HttpResponse);
            // Backdating the file by two days makes it older than the cache time, so the next call
            // goes to the server, here Cache/GetActivities_ver-harbor-lights-1.
            File.SetCreationTime(Path.Combine(Cache, "GetActivities_" + VersionId), DateTime.Now.AddDays(-2));

            // Same server, but a key other than the event's, so the request fails and the stale
            // file must supply the answer.
            api.InitializeApi("http://127.0.0.1:5080", "not-the-event-key");
            var fallback = await api.GetActivities(VersionId, true);

            Assert.NotNull(fallback);
            Assert.Null(fallback.HttpResponse);
            Assert.Equal(JsonConvert.SerializeObject(fresh.Activities), JsonConvert.SerializeObject(fallback.Activities));
        }
            [Fact]
        public async Task OfflineGivesTheSavedAdminRecordAndActivitiesOrRequestTimeout()
        {
            var api = await StartedApi();
            var fresh = await api.GetActivities(VersionId, true);
            // The fresh call above has just written the schedule's cache file, and StartedApi
            // saved the admin record, so these are the only answers the offline calls can use.
            CrossConnectivity.Current.IsConnected = false;

            var admin = await api.GetApplicationAdmin(new LocalizedSettingsService().GetSetting("ApplicationId"));
            var menu = await api.GetMenuItems(VersionId);
            var activities = await api.GetActivities(VersionId, true);
            // "ver-not-read" was never fetched, so no cache file exists for it and offline it
            // gives RequestTimeout, as the never-fetched menu does.
            var unread = await api.GetActivities("ver-not-read", true);

            Assert.Equal(HttpStatusCode.OK, admin.HttpResponse.StatusCode);
            Assert.Equal("http://127.0.0.1:5080", admin.ApplicationApiInfo.Url);
            Assert.Equal(HttpStatusCode.RequestTimeout, menu.HttpResponse.StatusCode);
            Assert.Equal(JsonConvert.SerializeObject(fresh.Activities), JsonConvert.SerializeObject(activities.Activities));
            Assert.Equal(HttpStatusCode.RequestTimeout, unread.HttpResponse.StatusCode);
        }

        [Fact]
        public async Task FailedAdminReadIsForbidden()
        {
            // No StartedApi here: admin reads work without InitializeApi, and this test never
            // reads the schedule or the menu.
            var api = new ApiService();

            var closed = await api.GetApplicationAdmin("app-closed-pier");
            var unknown = await api.GetApplicationAdmin("no-such-application");

            Assert.Equal(HttpStatusCode.Forbidden, closed.HttpResponse.StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, unknown.HttpResponse.StatusCode);
        }
    }
}
