/*
 * Wraps an event API, an admin API and an analytics endpoint in async methods that return response
 * objects carrying an HttpResponseMessage. InitializeApi sets the base address and key that every
 * event API request uses, while the constructor reads the admin address and key and the analytics
 * address from settings. Most reads take one of three shapes: a recent-cache check before the
 * network, the network first with a stored file as fallback, or the network only. In the cached
 * methods, a successful fetch replaces a per-method, per-argument file in the Cache folder. That
 * file is read back when offline, on a failure status or after an exception, depending on the
 * method. When there is no live answer, most methods return a synthesized status: RequestTimeout
 * without a connection and BadRequest after an exception.
 */
using Infrastructure.Common;
using Infrastructure.Common.Contracts;
using Infrastructure.Common.Model;
using Newtonsoft.Json;
using Rallatia.Logic.Contracts;
using Rallatia.Logic.Models;
using Rallatia.Logic.Models.Responses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Infrastructure.Common.Models;
using Type = Rallatia.Logic.Models.Type;

namespace Rallatia.Logic.Services
{
    /// <summary>
    /// Every event API call joins apiServiceUrl with a settings template filled by string.Format
    /// and sends it with apiServiceKey. It then wraps the parsed body and the HttpResponseMessage
    /// in a response object. Methods differ in the setting name, the format arguments, the cache
    /// file name and what they return when the live call cannot be used.
    /// </summary>
    public class ApiService : BindableBase, IApiService
    {
        /// <summary>
        /// Services resolved once in the constructor and shared by all calls. fileService saves,
        /// loads, deletes and age-checks the cache files, and it also decompresses the compressed
        /// activities payload.
        /// </summary>
        private IJsonService jsonService;
        private ILocalizedSettingsService settingsService;
        private IHttpClientService httpClientService;
        private IFileService fileService;
        private ILocalDataService localDataService;
        /// <summary>
        /// Used only by the issue methods, to fetch the podcast files named in freshly downloaded
        /// issues.
        /// </summary>
        private IDownloadService downloadService;

        /// <summary>
        /// Base address of the event API with a trailing slash, set by InitializeApi. Before that
        /// call it is null, and string concatenation then leaves just the formatted endpoint
        /// template as the request URL.
        /// </summary>
        private string apiServiceUrl;
        /// <summary>
        /// Key sent with every event API request; it is also null until InitializeApi runs.
        /// </summary>
        private string apiServiceKey;
        /// <summary>
        /// Admin API address and key, read from settings at construction and used by
        /// GetApplicationAdmin and GetMenuItemTypes. No slash is added here, so admin endpoint
        /// templates are appended to the setting exactly as written.
        /// </summary>
        private string adminApiServiceUrl;
        private string adminApiServiceKey;
        /// <summary>
        /// Target of the three tracking methods; it is passed in the argument slot where the other
        /// calls pass an API key.
        /// </summary>
        private string analyticsUrl;
        // Hours that a cache file counts as recent for ExistRecentCache.
        private int cacheTime = 24;

        /// <summary>
        /// Resolves each collaborator through GetInstance, then reads the admin and analytics
        /// settings. The settings service has to be resolved before the GetSetting calls below. The
        /// event API address is not read here, so a new instance cannot reach the event API until
        /// InitializeApi runs.
        /// </summary>
        public ApiService()
        {
            this.settingsService = this.GetInstance<ILocalizedSettingsService>();
            this.jsonService = this.GetInstance<IJsonService>();
            this.httpClientService = this.GetInstance<IHttpClientService>();
            this.fileService = this.GetInstance<IFileService>();
            this.localDataService = this.GetInstance<ILocalDataService>();
            this.downloadService = this.GetInstance<IDownloadService>();

            this.adminApiServiceUrl = this.settingsService.GetSetting("AdminApiServiceUrl");
            this.adminApiServiceKey = this.settingsService.GetSetting("AdminApiServiceKey");
            this.analyticsUrl = this.settingsService.GetSetting("AnalyticsUrl");
        }

        /// <summary>
        /// Sets the base and key used by every event API method; calling it again switches all
        /// later calls to the new API. A slash is always appended, so "host/api" becomes
        /// "host/api/", and an address that already ends in a slash ends up with two.
        /// </summary>
        public void InitializeApi(string url, string apiKey)
        {
            this.apiServiceUrl = url + "/";
            this.apiServiceKey = apiKey;
        }

        #region Service Method

        /// <summary>
        /// Fetches the application version for an event, network first. A successful answer
        /// replaces the stored copy. Offline, a failure status or an exception all return the last
        /// saved copy with no age limit. There is no recent-cache shortcut, so every connected call
        /// reaches the server.
        /// </summary>
        public async Task<GetApplicationVersionResponse> GetCurrentVersion(string eventId)
        {
            // Cache key built from the event id: event "e1" is stored as "GetCurrentVersion_e1" in
            // the Cache folder.
            string fileName = $"GetCurrentVersion_{eventId}";
            try
            {
                // Plugin.Connectivity reports whether the device has a network connection, not
                // whether the server answers. An unreachable server shows up later as an exception
                // or failure status and falls through to the cache.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The endpoint setting is a format template filled with eventId, and the
                    // result is appended to the base address, which already ends in a slash.
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey,
                                                                        this.apiServiceUrl + string.Format(this.settingsService.GetSetting("GetCurrentVersionEndPoint"), eventId));

                    if (response.IsSuccessStatusCode)
                    {
                        // The body is parsed into ApplicationVersion; a parse exception lands in
                        // the catch and returns the stored copy instead.
                        var serializedResponse = await this.jsonService.GetSerializedResponse<ApplicationVersion>(response);
                        var r = new GetApplicationVersionResponse() { Version = serializedResponse };
                        // The live HttpResponseMessage is attached before the object is handed to
                        // SaveAsync below.
                        r.HttpResponse = response;

                        // The old file is removed before writing, so the Cache folder holds one
                        // file per event with the newest version.
                        this.DeleteCache(fileName);
                        await this.fileService.SaveAsync<GetApplicationVersionResponse>(fileName, r, "Cache");

                        return r;
                    }
                    else
                    {
                        // A non-success status does not reach the caller, who gets the last stored
                        // version of any age instead.
                        return await this.GetCache<GetApplicationVersionResponse>(fileName);
                    }
                }
                else
                {
                    return await this.GetCache<GetApplicationVersionResponse>(fileName);
                }
            }
            catch (Exception ex)
            {
                // If no file exists, the returned response is null.
                return await this.GetCache<GetApplicationVersionResponse>(fileName);
            }
        }

        /// <summary>
        /// Reads the last update date of an event with no caching. Callers can tell success from
        /// failure only through HttpResponse.StatusCode.
        /// </summary>
        public async Task<GetApplicationUpdateDateResponse> GetEventUpdateDate(string eventId)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    //Await before return.
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                                                            this.settingsService.GetSetting("GetEventUpdateDateEndpoint"), eventId));

                    if (response.IsSuccessStatusCode)
                    {
                        // On success the body is parsed as a DateTime. In the other branches
                        // UpdateDate is left at its default value, so the status must be checked
                        // before the date is used.
                        var serializedResponse = await this.jsonService.GetSerializedResponse<DateTime>(response);
                        return new GetApplicationUpdateDateResponse() { UpdateDate = serializedResponse, HttpResponse = response } ;
                    }
                    else
                    {
                        // The server's own failure response is passed through unchanged, so its
                        // real status code reaches the caller.
                        return new GetApplicationUpdateDateResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    // No connection is reported as a synthesized RequestTimeout (408) with no
                    // content. Callers cannot tell this apart from a real 408 sent by the server.
                    return new GetApplicationUpdateDateResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a parse error, becomes a synthesized BadRequest (400),
                // and the exception itself is discarded.
                return new GetApplicationUpdateDateResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Loads the activities of an event version, cache first: a file younger than cacheTime (24
        /// hours) is returned without touching the network. Otherwise the live list is fetched,
        /// either plain or compressed, and cached when it is non-empty. On a failure status or
        /// exception, the stored list of any age is the fallback.
        /// </summary>
        public async Task<GetActivitiesResponse> GetActivities(string eventVersionId, bool hasCriticalSchedule)
        {
            // The key holds only eventVersionId, so the compressed and plain forms share one file.
            // Both decode to the same List<Activity>, so either one can satisfy a later call.
            string fileName = $"GetActivities_{eventVersionId}";
            try
            {
                // This check runs before the connectivity test, so a recent file wins even when
                // online. A file saved 3 hours ago is returned as is; one saved 30 hours ago is
                // fetched again.
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetActivitiesResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    // hasCriticalSchedule selects the compressed endpoint, and the same flag later
                    // selects the matching decoding path, so the two choices must stay in step.
                    var endPoint = hasCriticalSchedule ? this.settingsService.GetSetting("GetCompressedActivitiesEndPoint") :
                                    this.settingsService.GetSetting("GetActivitiesEndPoint");

                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                    string.Format(endPoint, eventVersionId));

                    if (response.IsSuccessStatusCode)
                    {
                        List<Activity> activities;

                        if (hasCriticalSchedule)
                        {
                            // The compressed answer is read as raw text and deserialized into
                            // CompressedActivities. Its Data is decompressed by fileService into a
                            // JSON string, which is then deserialized into the activity list.
                            var compressedJson = await response.Content.ReadAsStringAsync();
                            var compressedActivities = this.jsonService.Deserialize<CompressedActivities>(compressedJson);
                            var activitiesJson = this.fileService.Decompress(compressedActivities.Data);
                            activities = this.jsonService.Deserialize<List<Activity>>(activitiesJson);
                        }
                        else
                        {
                            // The plain endpoint returns the list directly, and jsonService parses
                            // it from the response.
                            activities = await this.jsonService.GetSerializedResponse<List<Activity>>(response);
                        }

                        var r = new GetActivitiesResponse() { Activities = activities };
                        r.HttpResponse = response;

                        // The old file is removed even when the new list is empty. In that case
                        // nothing is written, so the next call finds no cache and goes back to the
                        // server.
                        this.DeleteCache(fileName);

                        // An empty list is returned to the caller but never cached. If the parsed
                        // list were null, reading Count would throw and the catch would return the
                        // stored list instead.
                        if (r.Activities.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetActivitiesResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        // A failure status falls back to the stored list of any age, since the
                        // recent check at the top has already failed.
                        return await this.GetCache<GetActivitiesResponse>(fileName);
                    }
                }
                else
                {
                    // Offline, the cache is served only while it is recent. The same check already
                    // failed at the top, so this path normally ends in a synthesized
                    // RequestTimeout rather than stale data.
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetActivitiesResponse>(fileName);
                    }
                    else
                    {
                        return new GetActivitiesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions, including decoding and decompression failures, fall back to the
                // stored list with no age limit.
                return await this.GetCache<GetActivitiesResponse>(fileName);
            }
        }

        /// <summary>
        /// Loads the people linked to one activity with the same cache-first flow as GetActivities,
        /// keyed by activityId. The success path writes the file without deleting it first. So when
        /// the new list is empty, the previous, already stale file stays on disk and remains the
        /// fallback for later failures.
        /// </summary>
        public async Task<GetPeopleResponse> GetPeopleByActivity(string activityId)
        {
            var fileName = $"GetPeopleByActivity_{activityId}";

            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetPeopleResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                string.Format(this.settingsService.GetSetting("GetPeopleByActivityEndPoint"), activityId));

                    if (response.IsSuccessStatusCode)
                    {
                        var people = await this.jsonService.GetSerializedResponse<List<Person>>(response);
                        var r = new GetPeopleResponse() { People = people };
                        r.HttpResponse = response;

                        // Only a non-empty list is saved, but an empty answer is still returned to
                        // the caller.
                        if (r.People.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetPeopleResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }

                    else
                    {
                        // A failure status returns the stored list of any age.
                        return await this.GetCache<GetPeopleResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetPeopleResponse>(fileName);
                    }
                    else
                    {
                        return new GetPeopleResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions also return the stored list, whatever its age.
                return await this.GetCache<GetPeopleResponse>(fileName);
            }
        }

        /// <summary>
        /// Loads the sponsors of one activity. Its fallbacks differ from the other cached readers:
        /// a failure status is passed through and any exception yields BadRequest. A stored file is
        /// therefore read only while it is recent.
        /// </summary>
        public async Task<GetSponsorsResponse> GetSponsorsActivity(string activityId)
        {
            var fileName = $"GetSponsorsActivity_{activityId}";

            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetSponsorsResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                string.Format(this.settingsService.GetSetting("GetSponsorActivityEndPoint"), activityId));

                    if (response.IsSuccessStatusCode)
                    {
                        var sponsors = await this.jsonService.GetSerializedResponse<List<Sponsor>>(response);
                        var r = new GetSponsorsResponse() { Sponsors = sponsors };
                        r.HttpResponse = response;

                        // The file is deleted before the count check, so an empty answer clears
                        // the stored sponsors for this activity.
                        this.DeleteCache(fileName);
                        if (r.Sponsors.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetSponsorsResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        // The server's failure response is returned as is, not the stored list.
                        return new GetSponsorsResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetSponsorsResponse>(fileName);
                    }
                    else
                    {
                        return new GetSponsorsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch
            {
                // A bare catch maps every exception, including errors from the cache check at the
                // top, to BadRequest.
                return new GetSponsorsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Loads the categories of an event with the same flow and fallbacks as
        /// GetSponsorsActivity. A recent cache is used first, then a live fetch when connected, and
        /// a stale file is never used on failure or exception.
        /// </summary>
        public async Task<GetCategoriesResponse> GetCategories(string eventId)
        {
            // One file per event id, for example "GetCategories_e1".
            var fileName = $"GetCategories_{eventId}";

            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetCategoriesResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                string.Format(this.settingsService.GetSetting("GetCategoriesEndPoint"), eventId));

                    if (response.IsSuccessStatusCode)
                    {
                        var categories = await this.jsonService.GetSerializedResponse<List<Category>>(response);
                        var r = new GetCategoriesResponse() { Categories = categories };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Categories.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetCategoriesResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        // The server's failure response is returned instead of any stored
                        // categories.
                        return new GetCategoriesResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetCategoriesResponse>(fileName);
                    }
                    else
                    {
                        return new GetCategoriesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch
            {
                return new GetCategoriesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Loads all sponsors of an event version, recent cache first, then the live list, which is
        /// cached when non-empty. On a failure status or exception, the stored list of any age is
        /// the fallback.
        /// </summary>
        public async Task<GetSponsorsResponse> GetSponsors(string eventVersionId)
        {
            string fileName = $"GetSponsors_{eventVersionId}";
            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetSponsorsResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                    string.Format(this.settingsService.GetSetting("GetSponsorsEndPoint"), eventVersionId));

                    if (response.IsSuccessStatusCode)
                    {
                        var sponsors = await this.jsonService.GetSerializedResponse<List<Sponsor>>(response);
                        var r = new GetSponsorsResponse() { Sponsors = sponsors };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Sponsors.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetSponsorsResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        // A failure status falls back to the stored list here, where
                        // GetSponsorsActivity returns the server response instead.
                        return await this.GetCache<GetSponsorsResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetSponsorsResponse>(fileName);
                    }
                    else
                    {
                        return new GetSponsorsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }

            }
            catch (Exception ex)
            {
                return await this.GetCache<GetSponsorsResponse>(fileName);
            }
        }

        /// <summary>
        /// Reads the application description for an event with no caching. Outcomes are told apart
        /// by HttpResponse.StatusCode, and ApplicationInfo is set only on success.
        /// </summary>
        public async Task<GetApplicationResponse> GetApplication(string eventId)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                                        this.settingsService.GetSetting("GetApplicationEndPoint"), eventId));

                    if (response.IsSuccessStatusCode)
                    {
                        var app = await this.jsonService.GetSerializedResponse<Application>(response);

                        return new GetApplicationResponse() { ApplicationInfo = app, HttpResponse = response };
                    }
                    else
                    {
                        return new GetApplicationResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetApplicationResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetApplicationResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Loads the application and its API description from the admin API in two dependent calls,
        /// and keeps one copy on disk for offline use. Both calls must succeed for a result with
        /// data. When online, failures never read the saved copy; offline, the saved copy is used
        /// with no age limit.
        /// </summary>
        public async Task<GetApplicationResponse> GetApplicationAdmin(string applicationId)
        {
            // A fixed name shared by every applicationId, so offline the last loaded application
            // is returned whatever id is asked for.
            string fileName = "ApplicationAdmin";

            try
            {
                // Both requests use the admin key and address rather than the event API values, so
                // this method works before InitializeApi has run.
                if (CrossConnectivity.Current.IsConnected)
                {
                    //Lectura obligatoria de datos de la aplicacion
                    var response = await this.httpClientService.GetAsync(this.adminApiServiceKey, this.adminApiServiceUrl + string.Format(
                                                        this.settingsService.GetSetting("GetApplicationAdminEndPoint"), applicationId));

                    if (response.IsSuccessStatusCode)
                    {
                        // The first answer must be parsed before the second request, because the
                        // API endpoint is filled with app.ApplicationApiId taken from it.
                        var app = await this.jsonService.GetSerializedResponse<Application>(response);

                        //Lectura obligatoria de datos del API
                        var apiResponse = await this.httpClientService.GetAsync(this.adminApiServiceKey, this.adminApiServiceUrl + string.Format(
                                                this.settingsService.GetSetting("GetApplicationApiEndPoint"), app.ApplicationApiId));

                        // If the second call fails, the already parsed application is discarded
                        // and Forbidden is reported.
                        if (apiResponse.IsSuccessStatusCode)
                        {
                            var api = await this.jsonService.GetSerializedResponse<ApplicationApi>(apiResponse);

                            var responseApplication = new GetApplicationResponse() { ApplicationInfo = app, ApplicationApiInfo = api };
                            // The status comes from the first request; the second response is used
                            // only for its body.
                            responseApplication.HttpResponse = response;
                            // Saved without the Cache folder argument, unlike every other result
                            // here. DeleteCache and the Cache-folder age checks therefore never
                            // touch this file.
                            await this.fileService.SaveAsync<GetApplicationResponse>(fileName, responseApplication);

                            return responseApplication;
                        }
                        else
                        {
                            // A failing second call is reported as a synthesized Forbidden (403),
                            // hiding the server's real status.
                            return new GetApplicationResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.Forbidden } };
                        }
                    }
                    else
                    {
                        // A failing first call is also reported as Forbidden, so callers cannot
                        // tell which of the two requests failed.
                        return new GetApplicationResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.Forbidden } };
                    }
                }
                else
                {
                    // Offline, the copy is looked up with a null folder and loaded without a
                    // folder, the same way it was saved, and no age check is applied.
                    if (await fileService.FileExist(fileName, null))
                    {
                        var responseApplication = await fileService.LoadAsync<GetApplicationResponse>(fileName);
                        // The loaded object gets a fresh OK status, so callers treat the offline
                        // copy as a success whatever status was stored with it.
                        responseApplication.HttpResponse = new HttpResponseMessage(HttpStatusCode.OK);

                        return responseApplication;
                    }
                    else
                    {
                        // No connection and no saved copy is reported as RequestTimeout.
                        return new GetApplicationResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch
            {
                return new GetApplicationResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Reads the menu items of an event version from the event API without caching. Offline
        /// gives RequestTimeout, and any exception gives BadRequest.
        /// </summary>
        public async Task<GetMenuItemsResponse> GetMenuItems(string eventVersionId)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                    this.settingsService.GetSetting("GetMenuItemsEndPoint"), eventVersionId));

                    if (response.IsSuccessStatusCode)
                    {
                        var menuItems = await this.jsonService.GetSerializedResponse<List<MenuItem>>(response);

                        return new GetMenuItemsResponse() { MenuItems = menuItems, HttpResponse = response };
                    }
                    else
                    {
                        return new GetMenuItemsResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetMenuItemsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetMenuItemsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Reads the menu item types from the admin API, so unlike GetMenuItems it depends only on
        /// constructor settings, not on InitializeApi.
        /// </summary>
        public async Task<GetMenuItemTypesResponse> GetMenuItemTypes()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The endpoint setting is appended as is, with no string.Format, because this
                    // request takes no arguments.
                    var response = await this.httpClientService.GetAsync(this.adminApiServiceKey, this.adminApiServiceUrl + this.settingsService.GetSetting("GetMenuItemTypesEndPoint"));

                    if (response.IsSuccessStatusCode)
                    {
                        var menuItemTypes = await this.jsonService.GetSerializedResponse<List<MenuItemType>>(response);

                        return new GetMenuItemTypesResponse() { MenuItemTypes = menuItemTypes, HttpResponse = response };
                    }
                    else
                    {
                        return new GetMenuItemTypesResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetMenuItemTypesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetMenuItemTypesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Reads the comment types of an event without caching. The list is parsed into the aliased
        /// Rallatia.Logic.Models.Type, not System.Type.
        /// </summary>
        public async Task<GetCommentTypesResponse> GetCommentTypes(string eventId)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                                                string.Format(this.settingsService.GetSetting("GetCommentTypesEndPoint"), eventId));

                    if (response.IsSuccessStatusCode)
                    {
                        var commentTypes = await this.jsonService.GetSerializedResponse<List<Type>>(response);

                        return new GetCommentTypesResponse() { CommentTypes = commentTypes, HttpResponse = response };
                    }
                    else
                    {
                        return new GetCommentTypesResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetCommentTypesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetCommentTypesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Loads the people of an event version, optionally filtered by type, cache first. On a
        /// failure status or exception, the stored list of any age is the fallback.
        /// </summary>
        public async Task<GetPeopleResponse> GetPeople(string eventVersionId, string typeId = null)
        {
            // A null typeId interpolates as an empty string, so the unfiltered list is stored as
            // "GetPeople_v1_" and type "t2" as "GetPeople_v1_t2". Each filter therefore keeps its
            // own file.
            string fileName = $"GetPeople_{eventVersionId}_{typeId}";
            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetPeopleResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    HttpResponseMessage response;
                    // Without a type, the plain endpoint receives only the event version. With a
                    // type, the by-type endpoint receives the event version and the type id as
                    // format arguments, in that order.
                    if (typeId == null)
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                                    this.settingsService.GetSetting("GetPeopleEndPoint"), eventVersionId));
                    }
                    else
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                                     this.settingsService.GetSetting("GetPeopleByTypeEndPoint"), eventVersionId, typeId));
                    }

                    if (response.IsSuccessStatusCode)
                    {
                        var people = await this.jsonService.GetSerializedResponse<List<Person>>(response);
                        var r = new GetPeopleResponse() { People = people };
                        r.HttpResponse = response;

                        // The old file for this filter is removed even when the new list is empty,
                        // and in that case nothing replaces it.
                        this.DeleteCache(fileName);
                        if (r.People.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetPeopleResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetPeopleResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetPeopleResponse>(fileName);
                    }
                    else
                    {
                        return new GetPeopleResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception ex)
            {
                return await this.GetCache<GetPeopleResponse>(fileName);
            }
        }

        /// <summary>
        /// Shared cache reader: loads the named file from the Cache folder with no age check.
        /// Callers that care about freshness check ExistRecentCache before calling it.
        /// </summary>
        private async Task<T> GetCache<T>(string fileName)
        {
            return await this.fileService.LoadAsync<T>(fileName, "Cache");
        }

        /// <summary>
        /// Loads the issues of an event version, optionally by type, cache first like GetPeople.
        /// After a successful fetch it also downloads every issue's podcast file before returning.
        /// </summary>
        public async Task<GetIssuesResponse> GetIssues(string eventVersionId, string typeId = null)
        {
            // A null typeId gives a file name ending in an underscore, for example
            // "GetIssues_v1_".
            string fileName = $"GetIssues_{eventVersionId}_{typeId}";
            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetIssuesResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    HttpResponseMessage response;
                    if (typeId == null)
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                                    this.settingsService.GetSetting("GetIssuesEndPoint"), eventVersionId));
                    }
                    else
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                                    this.settingsService.GetSetting("GetIssuesByTypeEndPoint"), eventVersionId, typeId));
                    }

                    if (response.IsSuccessStatusCode)
                    {
                        var issues = await this.jsonService.GetSerializedResponse<List<Issue>>(response);
                        var r = new GetIssuesResponse() { Issues = issues };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Issues.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetIssuesResponse>(fileName, r, "Cache");
                        }

                        // Awaited after the cache write, so the caller waits for all podcast
                        // downloads. URLs are taken from every issue as they are, including issues
                        // whose PodcastUrl is empty. If the download throws, the catch returns the
                        // file just saved, or finds no file when the list was empty.
                        await this.downloadService.DownloadFilesTemporal(r.Issues.Select(x => x.PodcastUrl).ToList());

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetIssuesResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetIssuesResponse>(fileName);
                    }
                    else
                    {
                        return new GetIssuesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception ex)
            {
                return await this.GetCache<GetIssuesResponse>(fileName);
            }
        }

        /// <summary>
        /// Loads the notifications of an event, network first. The stored list is returned offline
        /// only while it is recent, but on a failure status or exception it is returned at any age.
        /// </summary>
        public async Task<GetNotificationsResponse> GetNotifications(string eventId, int count)
        {
            // count is sent to the server but is not part of the key. Calls with different counts
            // therefore overwrite the same file, and a fallback may return a list saved for
            // another count.
            string fileName = $"GetNotifications_{eventId}";
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                this.settingsService.GetSetting("GetNotificationsEndPoint"), eventId, count));
                    if (response.IsSuccessStatusCode)
                    {
                        var notifications = await this.jsonService.GetSerializedResponse<List<Notification>>(response);
                        var r = new GetNotificationsResponse() { Notifications = notifications };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Notifications.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetNotificationsResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetNotificationsResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetNotificationsResponse>(fileName);
                    }
                    else
                    {
                        return new GetNotificationsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception e)
            {
                return await this.GetCache<GetNotificationsResponse>(fileName);
            }
        }

        /// <summary>
        /// Reads the notifications to show at start for an application, with no caching. The
        /// settings key is read exactly as spelled in the GetSetting call below.
        /// </summary>
        public async Task<GetNotificationsResponse> GetAnnouncement(string applicationId)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                        string.Format(this.settingsService.GetSetting("GetNotificatonInStartEndPoint"), applicationId));

                    if (response.IsSuccessStatusCode)
                    {
                        var notifications = await this.jsonService.GetSerializedResponse<List<Notification>>(response);

                        return new GetNotificationsResponse() { Notifications = notifications, HttpResponse = response };
                    }
                    else
                    {
                        return new GetNotificationsResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetNotificationsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetNotificationsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Reads the latest activities of an event version with no caching. The URL is built by
        /// interpolation but yields the same base-plus-template string, with eventVersionId and
        /// count as format arguments.
        /// </summary>
        public async Task<GetActivitiesResponse> GetLastestActivities(string eventVersionId, int count)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey,
                                        $"{this.apiServiceUrl}{string.Format(this.settingsService.GetSetting("GetLastestActivitiesEndPoint"), eventVersionId, count)}");

                    if (response.IsSuccessStatusCode)
                    {
                        var activities = await this.jsonService.GetSerializedResponse<List<Activity>>(response);

                        return new GetActivitiesResponse() { Activities = activities, HttpResponse = response };
                    }
                    else
                    {
                        return new GetActivitiesResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetActivitiesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetActivitiesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Loads the latest issues, cache first. count is sent but is not part of the key. Podcast
        /// files are downloaded as in GetIssues before the result is returned.
        /// </summary>
        public async Task<GetIssuesResponse> GetLastestIssues(string eventVersionId, int count)
        {
            string fileName = $"GetLastestIssues_{eventVersionId}";
            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetIssuesResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                    this.settingsService.GetSetting("GetLastestIssuesEndPoint"), eventVersionId, count));

                    if (response.IsSuccessStatusCode)
                    {
                        var issues = await this.jsonService.GetSerializedResponse<List<Issue>>(response);
                        var r = new GetIssuesResponse() { Issues = issues };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);

                        if (r.Issues.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetIssuesResponse>(fileName, r, "Cache");
                        }

                        // This runs after the cache write, so a failed download leads the catch to
                        // return the file just saved.
                        await this.downloadService.DownloadFilesTemporal(r.Issues.Select(x => x.PodcastUrl).ToList());

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetIssuesResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetIssuesResponse>(fileName);
                    }
                    else
                    {
                        return new GetIssuesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception ex)
            {
                return await this.GetCache<GetIssuesResponse>(fileName);
            }
        }

        /// <summary>
        /// Loads the items of an event version, network first, with no recent-cache shortcut, so
        /// connected calls always reach the server. A failure status or exception returns the
        /// stored list at any age; offline returns it only while recent.
        /// </summary>
        public async Task<GetItemsResponse> GetItems(string eventVersionId, string typeId = null)
        {
            // Per-filter key with an empty suffix when no type is given, for example
            // "GetItems_v1_".
            string fileName = $"GetItems_{eventVersionId}_{typeId}";
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    HttpResponseMessage response;
                    if (typeId == null)
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                        this.settingsService.GetSetting("GetItemsEndPoint"), eventVersionId));
                    }
                    else
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                        this.settingsService.GetSetting("GetItemsByTypeEndPoint"), eventVersionId, typeId));
                    }

                    if (response.IsSuccessStatusCode)
                    {
                        var items = await this.jsonService.GetSerializedResponse<List<Item>>(response);
                        var r = new GetItemsResponse() { Items = items };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Items.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetItemsResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetItemsResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetItemsResponse>(fileName);
                    }
                    else
                    {
                        return new GetItemsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception ex)
            {
                return await this.GetCache<GetItemsResponse>(fileName);
            }
        }

        /// <summary>
        /// Reads the item types of an event without caching. As with comment types, the list uses
        /// the aliased Models.Type.
        /// </summary>
        public async Task<GetItemTypesResponse> GetItemTypes(string eventId)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                                                string.Format(this.settingsService.GetSetting("GetItemTypesEndPoint"), eventId));

                    if (response.IsSuccessStatusCode)
                    {
                        var itemTypes = await this.jsonService.GetSerializedResponse<List<Type>>(response);

                        return new GetItemTypesResponse() { ItemTypes = itemTypes, HttpResponse = response };
                    }
                    else
                    {
                        return new GetItemTypesResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetItemTypesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetItemTypesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Fetches an RSS feed through the HTTP service and keeps the last one on disk. The method
        /// has no try/catch, so errors from the fetch, the cache write or the cache read reach the
        /// caller.
        /// </summary>
        public async Task<GetRssResponse> GetFeedRSS(string feedRssUrl)
        {
            // One file serves every feed: fetching a second feed replaces the first. Offline, the
            // last fetched feed is returned whatever URL is passed.
            string fileName = "GetFeedRSS";
            if (CrossConnectivity.Current.IsConnected)
            {
                // The feed URL is used as given, not joined to apiServiceUrl. The result is cached
                // and returned without any status check in this method.
                var response = await this.httpClientService.GetRSSAsync<GetRssResponse>(feedRssUrl);
                this.DeleteCache(fileName);
                await fileService.SaveAsync<GetRssResponse>(fileName, response, "Cache");

                return response;
            }
            else
            {
                // Offline, the stored feed is read with no age check.
                return await this.GetCache<GetRssResponse>(fileName);
            }
        }

        /// <summary>
        /// Removes a named file from the Cache folder. GetApplicationAdmin's file lies outside that
        /// folder and is never removed this way.
        /// </summary>
        private void DeleteCache(string fileName)
        {
            this.fileService.DeleteCache(fileName, "Cache");
        }

        /// <summary>
        /// Posts a usage record for the connected user. It returns no result and does nothing when
        /// offline.
        /// </summary>
        public async Task ReportConnectedUser(Track userTrack)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The endpoint setting is formatted with no arguments, so it must hold no
                    // "{0}"-style placeholder. A placeholder would throw a FormatException, which
                    // the catch below turns into a tracking report.
                    await this.httpClientService.PostAsync<Track>(this.apiServiceKey, this.apiServiceUrl +
                    string.Format(this.settingsService.GetSetting("ReportConnectedUserEndPoint")), userTrack);
                }
            }
            catch
            {
                // The failed record is reported through TrackException, with the device as client
                // id and the whole record serialized to JSON as the description. The task is not
                // awaited, so this method returns at once while the report is sent; TrackException
                // catches its own errors.
                this.TrackException(userTrack.Device, JsonConvert.SerializeObject(userTrack), false);
            }
        }

        /// <summary>
        /// Posts a message and returns the raw server response for the caller to inspect. Offline
        /// gives RequestTimeout, and any exception gives BadRequest.
        /// </summary>
        public async Task<ResponseBase> SendMessage(Message message)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // As in ReportConnectedUser, the template is formatted with no arguments.
                    var response = await this.httpClientService.PostAsync<Message>(this.apiServiceKey, this.apiServiceUrl +
                        string.Format(this.settingsService.GetSetting("SendMessageEndPoint")), message);

                    return new ResponseBase() { HttpResponse = response };
                }
                else
                {
                    return new ResponseBase() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new ResponseBase() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Asks whether the event's call limit is exceeded. false covers both a real "no" and every
        /// case with no answer: offline, failure status or exception. Callers cannot tell these
        /// apart.
        /// </summary>
        public async Task<bool> GetCallsLimitExceeded(string eventId)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                    string.Format(this.settingsService.GetSetting("GetCallsLimitExceededEndpoint"), eventId));

                    if (response.IsSuccessStatusCode)
                    {
                        // The body is parsed as a bool; a malformed body throws and ends in false
                        // through the catch.
                        return await this.jsonService.GetSerializedResponse<bool>(response);
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same contract as GetCallsLimitExceeded, for the user limit: only a successful answer
        /// parsed as true returns true.
        /// </summary>
        public async Task<bool> GetUsersLimitExceeded(string eventId)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                    string.Format(this.settingsService.GetSetting("GetUsersLimitExceededEndpoint"), eventId));

                    if (response.IsSuccessStatusCode)
                    {
                        return await this.jsonService.GetSerializedResponse<bool>(response);
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Posts a comment with the same contract as SendMessage. The server response is returned,
        /// offline maps to RequestTimeout and exceptions map to BadRequest.
        /// </summary>
        public async Task<ResponseBase> SendComment(Comment comment)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.PostAsync<Comment>(this.apiServiceKey, this.apiServiceUrl +
                                string.Format(this.settingsService.GetSetting("SendCommentEndPoint")), comment);

                    return new ResponseBase() { HttpResponse = response };
                }
                else
                {
                    return new ResponseBase() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new ResponseBase() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Reads comments without caching, in one of two modes chosen by whether commentId is null.
        /// </summary>
        public async Task<GetCommentsResponse> GetComments(string eventId, string commentId = null, int count = 0)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // With no commentId, the root-comments template is filled with eventId and
                    // count, which is 0 unless given. With a commentId, the comments template
                    // receives only commentId, and eventId and count are not sent.
                    var endPoint = commentId == null ? "GetRootCommentsEndPoint" : "GetCommentsEndPoint";
                    var url = commentId == null ? this.apiServiceUrl + string.Format(this.settingsService.GetSetting(endPoint), eventId, count) :
                                                this.apiServiceUrl + string.Format(this.settingsService.GetSetting(endPoint), commentId);

                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, url);

                    if (response.IsSuccessStatusCode)
                    {
                        var comments = await this.jsonService.GetSerializedResponse<List<Comment>>(response);

                        return new GetCommentsResponse() { Comments = comments, HttpResponse = response };
                    }
                    else
                    {
                        return new GetCommentsResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetCommentsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetCommentsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Reads comments that match a search text. eventId, criteria and count are formatted into
        /// the template in that order, and criteria is inserted as given, with no URL escaping in
        /// this method.
        /// </summary>
        public async Task<GetCommentsResponse> GetCommentsByCriteria(string eventId, string criteria, int count = 0)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var url = this.apiServiceUrl + string.Format(this.settingsService.GetSetting("GetCommentsByCriteria"), eventId, criteria, count);
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, url);

                    if (response.IsSuccessStatusCode)
                    {
                        var comments = await this.jsonService.GetSerializedResponse<List<Comment>>(response);

                        return new GetCommentsResponse() { Comments = comments, HttpResponse = response };
                    }
                    else
                    {
                        return new GetCommentsResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetCommentsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetCommentsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Reads comments of one type with no caching, filling the template with eventId, type and
        /// count in that order.
        /// </summary>
        public async Task<GetCommentsResponse> GetCommentsByType(string eventId, string type, int count = 0)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var url = this.apiServiceUrl + string.Format(this.settingsService.GetSetting("GetCommentsByType"), eventId, type, count);
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, url);

                    if (response.IsSuccessStatusCode)
                    {
                        var comments = await this.jsonService.GetSerializedResponse<List<Comment>>(response);

                        return new GetCommentsResponse() { Comments = comments, HttpResponse = response };
                    }
                    else
                    {
                        return new GetCommentsResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetCommentsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch
            {
                return new GetCommentsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Loads top issues, cache first, through the "latest issues" endpoints, using the by-type
        /// variant when a type is given. A null count formats as an empty string in the URL, and
        /// count is not part of the cache key.
        /// </summary>
        public async Task<GetIssuesResponse> GetTopIssues(string eventVersionId, int? count, string typeId = null)
        {
            // Gives "GetTopIssues_v1_" when no type is given. This file is separate from
            // GetLastestIssues' file even though the untyped endpoint is the same.
            string fileName = $"GetTopIssues_{eventVersionId}_{typeId}";
            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetIssuesResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    HttpResponseMessage response;

                    if (typeId == null)
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey,
                                            this.apiServiceUrl + string.Format(this.settingsService.GetSetting("GetLastestIssuesEndPoint"), eventVersionId, count));
                    }
                    else
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey,
                                            this.apiServiceUrl + string.Format(this.settingsService.GetSetting("GetLastestIssuesByTypeEndPoint"), eventVersionId, count, typeId));
                    }

                    if (response.IsSuccessStatusCode)
                    {
                        var issues = await this.jsonService.GetSerializedResponse<List<Issue>>(response);
                        var r = new GetIssuesResponse() { Issues = issues };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Issues.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetIssuesResponse>(fileName, r, "Cache");
                        }

                        // Podcast files are fetched after caching and before returning, as in
                        // GetIssues.
                        await this.downloadService.DownloadFilesTemporal(r.Issues.Select(x => x.PodcastUrl).ToList());

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetIssuesResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetIssuesResponse>(fileName);
                    }
                    else
                    {
                        return new GetIssuesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception ex)
            {
                return await this.GetCache<GetIssuesResponse>(fileName);
            }
        }

        /// <summary>
        /// Loads the top sponsors of an event version, cache first. On a failure status or
        /// exception, the stored list of any age is the fallback. count is sent but is not part of
        /// the key.
        /// </summary>
        public async Task<GetSponsorsResponse> GetTopSponsors(string eventVersionId, int? count)
        {
            string fileName = $"GetTopSponsors_{eventVersionId}";
            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetSponsorsResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                    string.Format(this.settingsService.GetSetting("GetTopSponsorsEndPoint"), eventVersionId, count));

                    if (response.IsSuccessStatusCode)
                    {
                        var sponsors = await this.jsonService.GetSerializedResponse<List<Sponsor>>(response);
                        var r = new GetSponsorsResponse() { Sponsors = sponsors };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Sponsors.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetSponsorsResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetSponsorsResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetSponsorsResponse>(fileName);
                    }
                    else
                    {

                        return new GetSponsorsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception ex)
            {
                return await this.GetCache<GetSponsorsResponse>(fileName);
            }
        }

        /// <summary>
        /// Loads top people, network first, with no recent-cache shortcut. Offline, the stored list
        /// is used only while recent; a failure status or exception returns it at any age.
        /// </summary>
        public async Task<GetPeopleResponse> GetTopPeople(string eventVersionId, int? count, string typeId = null)
        {
            // Key per event version and type, for example "GetTopPeople_v1_t2"; count is not
            // included.
            string fileName = $"GetTopPeople_{eventVersionId}_{typeId}";
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    HttpResponseMessage response;
                    if (typeId == null)
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                        string.Format(this.settingsService.GetSetting("GetTopPeopleEndPoint"), eventVersionId, count));
                    }
                    else
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl +
                                        string.Format(this.settingsService.GetSetting("GetTopPeopleByTypeEndPoint"), eventVersionId, count, typeId));
                    }

                    if (response.IsSuccessStatusCode)
                    {
                        var people = await this.jsonService.GetSerializedResponse<List<Person>>(response);
                        var r = new GetPeopleResponse() { People = people };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.People.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetPeopleResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetPeopleResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetPeopleResponse>(fileName);
                    }
                    else
                    {
                        return new GetPeopleResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception ex)
            {
                return await this.GetCache<GetPeopleResponse>(fileName);
            }
        }

        /// <summary>
        /// Loads top activities through the same endpoint as GetLastestActivities, but network
        /// first and with a cache. A failure status or exception returns the stored list; offline,
        /// only a recent one is returned.
        /// </summary>
        public async Task<GetActivitiesResponse> GetTopActivities(string eventVersionId, int? count)
        {
            string fileName = $"GetTopActivities_{eventVersionId}";
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey,
                            this.apiServiceUrl + string.Format(this.settingsService.GetSetting("GetLastestActivitiesEndPoint"), eventVersionId, count));

                    if (response.IsSuccessStatusCode)
                    {
                        var activities = await this.jsonService.GetSerializedResponse<List<Activity>>(response);
                        var r = new GetActivitiesResponse() { Activities = activities };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Activities.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetActivitiesResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetActivitiesResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetActivitiesResponse>(fileName);
                    }
                    else
                    {
                        return new GetActivitiesResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception e)
            {
                return await this.GetCache<GetActivitiesResponse>(fileName);
            }
        }

        /// <summary>
        /// Uses the same endpoint as GetNotifications but its own file, so the two caches never
        /// overwrite each other. count may be null, and then it formats as an empty string.
        /// </summary>
        public async Task<GetNotificationsResponse> GetTopNotifications(string eventId, int? count)
        {
            string fileName = $"GetTopNotifications_{eventId}";
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey,
                                        this.apiServiceUrl + string.Format(this.settingsService.GetSetting("GetNotificationsEndPoint"), eventId, count));

                    if (response.IsSuccessStatusCode)
                    {
                        var notifications = await this.jsonService.GetSerializedResponse<List<Notification>>(response);
                        var r = new GetNotificationsResponse() { Notifications = notifications };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Notifications.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetNotificationsResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetNotificationsResponse>(fileName);
                    }
                }
                else
                {
                    if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                    {
                        return await this.GetCache<GetNotificationsResponse>(fileName);
                    }
                    else
                    {
                        return new GetNotificationsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                    }
                }
            }
            catch (Exception e)
            {
                return await this.GetCache<GetNotificationsResponse>(fileName);
            }
        }

        /// <summary>
        /// Loads top items, cache first. Unlike most cached readers, offline it returns the stored
        /// list with no age check rather than RequestTimeout.
        /// </summary>
        public async Task<GetItemsResponse> GetTopItems(string eventVersionId, int? count, string typeId = null)
        {
            string fileName = $"GetTopItems_{eventVersionId}_{typeId}";
            try
            {
                if (await fileService.ExistRecentCache(fileName, this.cacheTime, "Cache"))
                {
                    return await this.GetCache<GetItemsResponse>(fileName);
                }

                if (CrossConnectivity.Current.IsConnected)
                {
                    HttpResponseMessage response;
                    // With a type, the by-type template receives eventVersionId, count and typeId
                    // in that order; without one, only the first two are sent.
                    if (typeId == null)
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                        this.settingsService.GetSetting("GetTopItemsEndPoint"), eventVersionId, count));
                    }
                    else
                    {
                        response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                        this.settingsService.GetSetting("GetTopItemsByTypeEndPoint"), eventVersionId, count, typeId));
                    }

                    if (response.IsSuccessStatusCode)
                    {
                        var items = await this.jsonService.GetSerializedResponse<List<Item>>(response);
                        var r = new GetItemsResponse() { Items = items };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Items.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetItemsResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetItemsResponse>(fileName);
                    }
                }
                else
                {
                    // The offline branch reads the cache directly, with no recent check and no
                    // RequestTimeout result.
                    return await this.GetCache<GetItemsResponse>(fileName);
                }
            }
            catch (Exception ex)
            {
                return await this.GetCache<GetItemsResponse>(fileName);
            }
        }

        /// <summary>
        /// Loads the locations of an event version, network first. Offline, a failure status and
        /// exceptions all return the stored list with no age check, and this method never produces
        /// RequestTimeout.
        /// </summary>
        public async Task<GetLocationsResponse> GetLocations(string eventVersionId)
        {
            string fileName = $"GetLocations_{eventVersionId}";
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, this.apiServiceUrl + string.Format(
                                                                        this.settingsService.GetSetting("GetLocationsEndPoint"), eventVersionId));

                    if (response.IsSuccessStatusCode)
                    {
                        var locations = await this.jsonService.GetSerializedResponse<List<Location>>(response);
                        var r = new GetLocationsResponse() { Locations = locations };
                        r.HttpResponse = response;

                        this.DeleteCache(fileName);
                        if (r.Locations.Count > 0)
                        {
                            await this.fileService.SaveAsync<GetLocationsResponse>(fileName, r, "Cache");
                        }

                        return r;
                    }
                    else
                    {
                        return await this.GetCache<GetLocationsResponse>(fileName);
                    }
                }
                else
                {
                    return await this.GetCache<GetLocationsResponse>(fileName);
                }
            }
            catch (Exception ex)
            {
                return await this.GetCache<GetLocationsResponse>(fileName);
            }
        }

        /// <summary>
        /// Searches items by keyword with no caching. The keyword is formatted into the URL as
        /// given, with no escaping in this method.
        /// </summary>
        public async Task<GetItemsResponse> SearchItems(string eventVersionId, string keyword)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var url = this.apiServiceUrl + string.Format(this.settingsService.GetSetting("SearchItemsEndPoint"), eventVersionId, keyword);
                    var response = await this.httpClientService.GetAsync(this.apiServiceKey, url);

                    if (response.IsSuccessStatusCode)
                    {
                        var items = await this.jsonService.GetSerializedResponse<List<Item>>(response);

                        return new GetItemsResponse() { Items = items, HttpResponse = response };
                    }
                    else
                    {
                        return new GetItemsResponse() { HttpResponse = response };
                    }
                }
                else
                {
                    return new GetItemsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.RequestTimeout } };
                }
            }
            catch (Exception ex)
            {
                return new GetItemsResponse() { HttpResponse = new HttpResponseMessage() { StatusCode = HttpStatusCode.BadRequest } };
            }
        }

        /// <summary>
        /// Sends a screen view to the analytics endpoint; the event API base and key are not used.
        /// The ScreenViewTracking template is filled with the analytics id, cid, application name,
        /// page title and event id, in that order, and every error is swallowed.
        /// </summary>
        public async Task TrackPage(string cid, string pageTitle, string eventId)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The analytics URL fills the slot where other calls pass a key, and the
                    // formatted template fills the slot where they pass the URL. No body is sent,
                    // and the final true appears only in the three tracking methods.
                    await this.httpClientService.PostAsync<string>(this.analyticsUrl,
                        string.Format(this.settingsService.GetSetting("ScreenViewTracking"),
                                        this.settingsService.GetSetting("AnalyticsId"), cid, this.settingsService.GetSetting("ApplicationName"), pageTitle, eventId),
                                        null, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends a category and action pair for client cid through the EventTracking template,
        /// filled with the analytics id, cid, category and action. Offline and failed sends are
        /// dropped silently.
        /// </summary>
        public async Task TrackEvent(string cid, string category, string action)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    await this.httpClientService.PostAsync<string>(this.analyticsUrl,
                        string.Format(this.settingsService.GetSetting("EventTracking"),
                                        this.settingsService.GetSetting("AnalyticsId"), cid, category, action),
                                        null, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends an exception report through the ExceptionTracking template. isFatal is formatted
        /// as bool text, so false appears as "False". ReportConnectedUser calls this without
        /// awaiting, which is why errors must keep being caught here.
        /// </summary>
        public async Task TrackException(string cid, string description, bool isFatal)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    await this.httpClientService.PostAsync<string>(this.analyticsUrl,
                    string.Format(this.settingsService.GetSetting("ExceptionTracking"),
                                    this.settingsService.GetSetting("AnalyticsId"), cid, description, isFatal),
                                    null, true);
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
