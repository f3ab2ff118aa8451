/*
 * Declares an HTTP client abstraction whose methods return HttpResponseMessage tasks, except the
 * byte-array and RSS fetches. Post, Put, Get and Delete each have an overload taking a securityKey
 * string and one taking an optional header dictionary, and the tracked variants also take a Track
 * payload.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Infrastructure.Common.Model;

namespace Infrastructure.Common.Contracts
{
    public interface IHttpClientService
    {
        Task<HttpResponseMessage> PostAsync<TRequest>(string securityKey, string serviceUrl, TRequest request);

        Task<HttpResponseMessage> PostAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string, string> headers = null, bool isStringContent = false);

        Task<HttpResponseMessage> PutAsync<TRequest>(string securityKey, string serviceUrl, TRequest request);

        Task<HttpResponseMessage> PutAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string, string> headers = null);

        /// <summary>
        /// A call with only a URL binds here rather than to the headers overload below, because C#
        /// prefers a candidate that needs no omitted optional arguments.
        /// </summary>
        Task<HttpResponseMessage> GetAsync(string serviceUrl);

        /// <summary>
        /// Two string arguments bind to this overload, since a string cannot convert to the header
        /// dictionary of the overload below.
        /// </summary>
        Task<HttpResponseMessage> GetAsync(string securityKey, string serviceUrl);

        Task<HttpResponseMessage> GetAsync(string serviceUrl, Dictionary<string, string> headers = null);

        Task<HttpResponseMessage> DeleteAsync<TRequest>(string securityKey, string serviceUrl, TRequest request);

        Task<HttpResponseMessage> DeleteAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string, string> headers = null);

        /// <summary>
        /// Unlike the other DeleteAsync overloads, this one takes the headers first and the URL
        /// second and sends no request body.
        /// </summary>
        Task<HttpResponseMessage> DeleteAsync(Dictionary<string, string> headers, string serviceUrl);

        /// <summary>
        /// DownloadService fetches every file's bytes through this method before handing them to
        /// IFileService.
        /// </summary>
        Task<byte[]> GetByteArrayAsync(string serviceUrl);

        Task<TResponse> GetRSSAsync<TResponse>(string serviceUrl);

        Task<HttpResponseMessage> GetTrackedAsync(string securityKey, string serviceUrl, Track track);

        Task<HttpResponseMessage> PostTrackedAsync(string securityKey, string serviceUrl, Track request, Track track);
    }
}
