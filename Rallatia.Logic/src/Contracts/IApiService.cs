/*
 * Declares the asynchronous operations the logic layer uses against a remote event API. They cover
 * reads of menus, schedules, people, sponsors, issues, items, comments, notifications and
 * locations, sends of messages and comments, and usage tracking. Most reads are keyed by an event
 * id or an event version id, and a few by an application id, an activity id or a URL. Every member
 * except InitializeApi returns a Task, so callers await each result.
 */
using System.Threading.Tasks;
using Rallatia.Logic.Models;
using Rallatia.Logic.Models.Responses;
using Infrastructure.Common.Model;
using Infrastructure.Common.Models;

namespace Rallatia.Logic.Contracts
{
    public interface IApiService
    {
        /// <summary>
        /// Menu items are keyed by event version id, while the version and update-date lookups
        /// below take the event id.
        /// </summary>
        Task<GetMenuItemsResponse> GetMenuItems(string eventVersionId);
        Task<GetMenuItemTypesResponse> GetMenuItemTypes();
        Task<GetApplicationVersionResponse> GetCurrentVersion(string eventId);
        Task<GetApplicationUpdateDateResponse> GetEventUpdateDate(string eventId);
        /// <summary>
        /// hasCriticalSchedule has no default, so every caller must choose it.
        /// </summary>
        Task<GetActivitiesResponse> GetActivities(string eventVersionId, bool hasCriticalSchedule);
        Task<GetCategoriesResponse> GetCategories(string eventId);
        Task<GetApplicationResponse> GetApplication(string eventId);
        /// <summary>
        /// Returns the same response type as GetApplication but is keyed by an application id
        /// instead of an event id.
        /// </summary>
        Task<GetApplicationResponse> GetApplicationAdmin(string applicationId);
        Task<GetSponsorsResponse> GetSponsors(string eventVersionId);
        /// <summary>
        /// typeId defaults to null, so callers may omit it; the same optional filter appears on
        /// GetIssues, GetItems and several Top lookups.
        /// </summary>
        Task<GetPeopleResponse> GetPeople(string eventVersionId, string typeId = null);
        Task<GetIssuesResponse> GetIssues(string eventVersionId, string typeId = null);
        /// <summary>
        /// count is a plain int here, while GetTopNotifications takes int? and accepts null.
        /// </summary>
        Task<GetNotificationsResponse> GetNotifications(string eventId, int count);
        /// <summary>
        /// Uses the notifications response type although it is keyed by an application id.
        /// </summary>
        Task<GetNotificationsResponse> GetAnnouncement(string applicationId);
        /// <summary>
        /// The newest count activities of the event version, read from the API with no cache.
        /// </summary>
        Task<GetActivitiesResponse> GetLastestActivities(string eventVersionId,int count);
        Task<GetPeopleResponse> GetPeopleByActivity(string activityId);
        Task<GetSponsorsResponse> GetSponsorsActivity(string activityId);
        Task<GetIssuesResponse> GetLastestIssues(string eventVersionId,int count);
        Task<GetItemsResponse> GetItems(string eventVersionId, string typeId = null);
        Task<GetItemTypesResponse> GetItemTypes(string eventId);
        /// <summary>
        /// Takes a feed URL, not an event or version id.
        /// </summary>
        Task<GetRssResponse> GetFeedRSS(string serviceUrl);       
        Task<ResponseBase> SendMessage(Message message);
        /// <summary>
        /// Both limit checks return only a bool, so callers learn whether a limit was passed but
        /// not the limit itself.
        /// </summary>
        Task<bool> GetCallsLimitExceeded(string eventId);
        Task<bool> GetUsersLimitExceeded(string eventId);
        /// <summary>
        /// Returns a bare Task, like the three Track methods below, so callers can await completion
        /// but get no data back.
        /// </summary>
        Task ReportConnectedUser(Track userTrack);
        Task<ResponseBase> SendComment(Comment comment);
        /// <summary>
        /// Called with only eventId, it sends commentId as null and count as 0.
        /// </summary>
        Task<GetCommentsResponse> GetComments(string eventId, string commentId = null, int count = 0);
        Task TrackPage(string cid, string pageTitle, string eventId);
        Task TrackEvent(string cid,string category,string action);
        Task TrackException(string cid,string description,bool isFatal);
        Task<GetCommentTypesResponse> GetCommentTypes(string eventId);
        Task<GetCommentsResponse> GetCommentsByCriteria(string eventId, string criteria, int count = 0);
        Task<GetCommentsResponse> GetCommentsByType(string eventId, string type, int count = 0);
        /// <summary>
        /// The Top methods take int? count, so null is a legal argument, unlike the int count of
        /// GetLastestIssues.
        /// </summary>
        Task<GetIssuesResponse> GetTopIssues(string eventVersionId, int? count, string typeId = null);
        Task<GetSponsorsResponse> GetTopSponsors(string eventVersionId, int? count);
        Task<GetPeopleResponse> GetTopPeople(string eventVersionId, int? count, string typeId = null);
        Task<GetActivitiesResponse> GetTopActivities(string eventVersionId, int? count);
        Task<GetNotificationsResponse> GetTopNotifications(string eventId, int? count);
        Task<GetItemsResponse> GetTopItems(string eventVersionId, int? count, string typeId = null);
        Task<GetLocationsResponse> GetLocations(string eventVersionId);
        /// <summary>
        /// keyword is required and has no default.
        /// </summary>
        Task<GetItemsResponse> SearchItems(string eventVersionId, string keyword);
        /// <summary>
        /// Must run before any other call: sets the event API's base URL and key.
        /// </summary>
        void InitializeApi(string url, string apiKey);
    }
}
