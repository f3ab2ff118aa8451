// Stand-in for the event's backend API: the admin and event web API that the app's ApiService
// calls, at the paths its settings name. A small ASP.NET Core server on 127.0.0.1 that serves one
// example event from a data folder (one JSON file per collection, public files under "public"),
// checks the X-ZUMO-APPLICATION key, counts calls and connected devices, and keeps posted
// messages, comments and analytics hits in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EventApi
{
    /// <summary>
    /// The running stand-in. Program.Main and the tests start it the same way, with Start.
    /// </summary>
    public class EventApiServer
    {
        #region Variables

        private const string KeyHeader = "X-ZUMO-APPLICATION";

        private readonly Dictionary<string, JArray> collections = new Dictionary<string, JArray>();
        private readonly ConcurrentDictionary<string, int> calls = new ConcurrentDictionary<string, int>();
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, bool>> devices = new ConcurrentDictionary<string, ConcurrentDictionary<string, bool>>();
        private readonly object sync = new object();
        private WebApplication app;

        #endregion

        #region Properties

        /// <summary>
        /// Purchase flag answered in every application record. Always false; only a test's own
        /// code may set it.
        /// </summary>
        public bool IsPaid { get; set; }

        /// <summary>
        /// Trial flag answered in every application record. Always false; only a test's own code
        /// may set it.
        /// </summary>
        public bool IsDemo { get; set; }

        /// <summary>
        /// Messages posted to api/messages, in arrival order.
        /// </summary>
        public JArray Messages { get; } = new JArray();

        /// <summary>
        /// Bodies posted to /analytics, in arrival order.
        /// </summary>
        public ConcurrentQueue<string> AnalyticsHits { get; } = new ConcurrentQueue<string>();

        #endregion

        #region Start and stop

        /// <summary>
        /// Reads the data folder and starts listening on url (e.g. http://127.0.0.1:5080).
        /// </summary>
        public static EventApiServer Start(string dataFolder, string url)
        {
            var server = new EventApiServer();
            dataFolder = Path.GetFullPath(dataFolder);
            foreach (var file in Directory.GetFiles(dataFolder, "*.json"))
            {
                server.collections[Path.GetFileNameWithoutExtension(file)] = JArray.Parse(File.ReadAllText(file));
            }

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = dataFolder });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            server.app = builder.Build();
            server.Map(Path.Combine(dataFolder, "public"));
            server.app.StartAsync().GetAwaiter().GetResult();
            return server;
        }

        public void WaitForShutdown()
        {
            this.app.WaitForShutdown();
        }

        public void Stop()
        {
            this.app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)this.app).Dispose();
        }

        #endregion

        #region Routes

        private void Map(string publicFolder)
        {
            this.app.Use(this.CheckKey);
            this.app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(publicFolder) });

            // Admin API: the application records and the menu item types.
            this.Get("/api/admin/applications", q =>
            {
                var application = this.One("applications", "Id", q["applicationId"]);
                if (application == null) return Results.NotFound();
                if ((bool?)application["OutOfService"] == true) return Results.StatusCode(403);
                return Json(this.WithFlags(application));
            });
            this.Get("/api/admin/applicationapis", q => JsonOrNotFound(this.One("applicationapis", "Id", q["applicationApiId"])));
            this.Get("/api/admin/menuitemtypes", q => Json(this.All("menuitemtypes")));

            // Event API: the event, its version and its lists.
            this.Get("/api/applications", q =>
            {
                var application = this.One("applications", "Id", q["eventId"]);
                return application == null ? Results.NotFound() : Json(this.WithFlags(application));
            });
            this.Get("/api/applications/updatedate", q => JsonOrNotFound(this.One("applications", "Id", q["eventId"])?["UpdatedAt"]));
            this.Get("/api/versions/current", q => JsonOrNotFound(
                this.Where("versions", "ApplicationId", q["eventId"]).OrderByDescending(v => (int)v["VersionNumber"]).FirstOrDefault()));
            this.Get("/api/menuitems", q => Json(this.Where("menuitems", "VersionId", q["versionId"]).OrderBy(m => (int?)m["Order"])));
            this.Get("/api/categories", q => Json(this.Where("categories", "EventId", q["eventId"])));

            this.Get("/api/activities", q => Json(this.Where("activities", "CalendarVersionId", q["versionId"])));
            this.Get("/api/activities/compressed", q => Json(new JObject
            {
                ["Data"] = Compress(new JArray(this.Where("activities", "CalendarVersionId", q["versionId"])).ToString(Formatting.None))
            }));
            this.Get("/api/activities/latest", q => Json(Newest(this.Where("activities", "CalendarVersionId", q["versionId"]), "Date", q["count"])));

            this.Get("/api/people", q => Json(this.Where("people", "VersionId", q["versionId"], "Type.Id", q["typeId"])));
            this.Get("/api/people/top", q => Json(Newest(this.Where("people", "VersionId", q["versionId"], "Type.Id", q["typeId"]), null, q["count"])));
            this.Get("/api/people/byactivity", q => Json(this.OfActivity("people", "PeopleIds", q["activityId"])));

            this.Get("/api/sponsors", q => Json(this.Where("sponsors", "VersionId", q["versionId"])));
            this.Get("/api/sponsors/top", q => Json(Newest(this.Where("sponsors", "VersionId", q["versionId"]), null, q["count"])));
            this.Get("/api/sponsors/byactivity", q => Json(this.OfActivity("sponsors", "SponsorIds", q["activityId"])));

            // Publications have no date, so the data file lists them newest first.
            this.Get("/api/issues", q => Json(this.Where("issues", "VersionId", q["versionId"], "Type.Id", q["typeId"])));
            this.Get("/api/issues/latest", q => Json(Newest(this.Where("issues", "VersionId", q["versionId"], "Type.Id", q["typeId"]), null, q["count"])));

            this.Get("/api/notifications", q => Json(Newest(this.Where("notifications", "ApplicationId", q["eventId"]), "DateTime", q["count"])));
            this.Get("/api/notifications/instart", q => Json(this.Where("notifications", "ApplicationId", q["applicationId"], "OpenInStart", "True")));

            this.Get("/api/items", q => Json(this.Where("items", "VersionId", q["versionId"], "TypeId", q["typeId"])));
            this.Get("/api/items/top", q => Json(Newest(this.Where("items", "VersionId", q["versionId"], "TypeId", q["typeId"]), null, q["count"])));
            this.Get("/api/items/search", q => Json(this.Where("items", "VersionId", q["versionId"])
                .Where(i => Contains(i, q["keyword"], "Title", "Description", "Author"))));
            this.Get("/api/itemtypes", q => Json(this.Where("itemtypes", "EventId", q["eventId"])));

            this.Get("/api/locations", q => Json(this.Where("locations", "VersionId", q["versionId"])));

            // Forum: comments are kept in memory, posted ones included.
            this.Get("/api/commenttypes", q => Json(this.Where("commenttypes", "EventId", q["eventId"])));
            this.Get("/api/comments/root", q => Json(Newest(this.Where("comments", "ApplicationId", q["eventId"])
                .Where(c => string.IsNullOrEmpty((string)c["ParentCommentId"])), "CreatedAt", q["count"])));
            this.Get("/api/comments", q => Json(this.Where("comments", "ParentCommentId", q["commentId"]).OrderBy(c => (DateTime?)c["CreatedAt"])));
            this.Get("/api/comments/search", q => Json(Newest(this.Where("comments", "ApplicationId", q["eventId"])
                .Where(c => Contains(c, q["criteria"], "Subject", "Content")), "CreatedAt", q["count"])));
            this.Get("/api/comments/bytype", q => Json(Newest(this.Where("comments", "ApplicationId", q["eventId"], "TypeId", q["type"]), "CreatedAt", q["count"])));
            this.Post("/api/comments", body =>
            {
                if (body["CreatedAt"] == null || (DateTime)body["CreatedAt"] == default(DateTime))
                {
                    body["CreatedAt"] = DateTime.UtcNow;
                }
                this.All("comments").Add(body);
            });
            this.Post("/api/messages", body => this.Messages.Add(body));

            // Connected devices and the two limits.
            this.Post("/api/tracks/users", body => this.devices.GetOrAdd((string)body["eventId"] ?? string.Empty, e => new ConcurrentDictionary<string, bool>())
                                                        .TryAdd((string)body["device"] ?? string.Empty, true));
            this.Get("/api/limits/calls", q => Json(this.Exceeded(q["eventId"], "CallsLimit", this.calls.TryGetValue(q["eventId"].ToString(), out var n) ? n : 0)));
            this.Get("/api/limits/users", q => Json(this.Exceeded(q["eventId"], "UsersLimit", this.devices.TryGetValue(q["eventId"].ToString(), out var d) ? d.Count : 0)));

            // Analytics hits come as key=value text with no key header.
            this.app.MapPost("/analytics", async (HttpContext context) =>
            {
                this.AnalyticsHits.Enqueue(await new StreamReader(context.Request.Body).ReadToEndAsync());
                return Results.Ok();
            });
        }

        /// <summary>
        /// Every /api call carries a key: the admin key for /api/admin, otherwise the ApiKey of an
        /// application's API record, whose applications get the call counted.
        /// </summary>
        private async Task CheckKey(HttpContext context, Func<Task> next)
        {
            var path = context.Request.Path.Value ?? string.Empty;
            if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
            {
                var key = context.Request.Headers[KeyHeader].ToString();
                bool allowed;
                if (path.StartsWith("/api/admin/", StringComparison.OrdinalIgnoreCase))
                {
                    allowed = this.Where("adminkeys", "Key", key).Any();
                }
                else
                {
                    var api = this.One("applicationapis", "ApiKey", key);
                    allowed = api != null;
                    if (allowed)
                    {
                        foreach (var application in this.Where("applications", "ApplicationApiId", (string)api["Id"]))
                        {
                            this.calls.AddOrUpdate((string)application["Id"], 1, (id, n) => n + 1);
                        }
                    }
                }

                if (string.IsNullOrEmpty(key) || !allowed)
                {
                    context.Response.StatusCode = 401;
                    return;
                }
            }

            await next();
        }

        private void Get(string path, Func<IQueryCollection, IResult> answer)
        {
            this.app.MapGet(path, (HttpContext context) =>
            {
                lock (this.sync)
                {
                    return answer(context.Request.Query);
                }
            });
        }

        private void Post(string path, Action<JObject> keep)
        {
            this.app.MapPost(path, async (HttpContext context) =>
            {
                var body = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
                lock (this.sync)
                {
                    keep(body);
                }
                return Results.Ok();
            });
        }

        #endregion

        #region Helpers

        private JArray All(string collection)
        {
            if (!this.collections.TryGetValue(collection, out var records))
            {
                records = this.collections[collection] = new JArray();
            }
            return records;
        }

        /// <summary>
        /// The records whose property (a path such as "Type.Id") equals each value given; a null
        /// or empty value does not filter.
        /// </summary>
        private IEnumerable<JObject> Where(string collection, params string[] pathsAndValues)
        {
            var records = this.All(collection).OfType<JObject>();
            for (int i = 0; i < pathsAndValues.Length; i += 2)
            {
                var path = pathsAndValues[i];
                var value = pathsAndValues[i + 1];
                if (!string.IsNullOrEmpty(value))
                {
                    records = records.Where(r => string.Equals(Text(r.SelectToken(path)), value, StringComparison.Ordinal));
                }
            }
            return records.ToList();
        }

        private JObject One(string collection, string path, string value)
        {
            return string.IsNullOrEmpty(value) ? null : this.Where(collection, path, value).FirstOrDefault();
        }

        /// <summary>
        /// The records whose ids the activity lists in its idsProperty.
        /// </summary>
        private IEnumerable<JObject> OfActivity(string collection, string idsProperty, string activityId)
        {
            var ids = (this.One("activities", "Id", activityId)?[idsProperty] as JArray ?? new JArray()).Select(t => (string)t).ToList();
            return this.All(collection).OfType<JObject>().Where(r => ids.Contains((string)r["Id"])).ToList();
        }

        /// <summary>
        /// The application record with the purchase and trial flags set by this server alone.
        /// </summary>
        private JObject WithFlags(JObject application)
        {
            var copy = (JObject)application.DeepClone();
            copy["IsPaid"] = this.IsPaid;
            copy["IsDemo"] = this.IsDemo;
            return copy;
        }

        /// <summary>
        /// The newest count records by dateProperty (or the first count in data order when the
        /// model has no date); an empty or zero count means all of them.
        /// </summary>
        private static IEnumerable<JObject> Newest(IEnumerable<JObject> records, string dateProperty, string count)
        {
            if (dateProperty != null)
            {
                records = records.OrderByDescending(r => (DateTime?)r[dateProperty]);
            }
            return int.TryParse(count, out var n) && n > 0 ? records.Take(n) : records;
        }

        private static bool Contains(JObject record, string text, params string[] properties)
        {
            return !string.IsNullOrEmpty(text) && properties.Any(p => ((string)record[p] ?? string.Empty).Contains(text, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Whether the event has used more than its limit (CallsLimit or UsersLimit); no limit is
        /// never exceeded.
        /// </summary>
        private bool Exceeded(string eventId, string limitProperty, int used)
        {
            var limit = this.One("applications", "Id", eventId)?[limitProperty];
            return limit != null && limit.Type == JTokenType.Integer && used > (int)limit;
        }

        private static string Text(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null) return null;
            return token.Type == JTokenType.Boolean ? ((bool)token ? "True" : "False") : (string)token;
        }

        /// <summary>
        /// The layout FileService.Decompress reads: base64 of the 4-byte length of the UTF-8 text,
        /// in the platform's byte order, followed by the gzip of that text.
        /// </summary>
        private static string Compress(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            using (var memoryStream = new MemoryStream())
            {
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
                {
                    gZipStream.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(BitConverter.GetBytes(bytes.Length).Concat(memoryStream.ToArray()).ToArray());
            }
        }

        private static IResult Json(object value)
        {
            var token = value is IEnumerable<JObject> records ? new JArray(records) : JToken.FromObject(value);
            return Results.Content(token.ToString(Formatting.None), "application/json");
        }

        private static IResult JsonOrNotFound(JToken value)
        {
            return value == null ? Results.NotFound() : Json(value);
        }

        #endregion
    }
}
