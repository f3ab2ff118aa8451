/*
 * Wraps HTTP GET, POST, PUT and DELETE calls, plus raw byte and XML feed downloads, behind
 * IHttpClientService. Most methods take the same path: serialize the request object to JSON with
 * Newtonsoft.Json, add headers to the fresh client's default headers, send, and hand the
 * HttpResponseMessage back without checking its status. Overloads differ mainly in where headers
 * come from: a single security key, a caller-supplied dictionary, or a serialized Track. The class
 * keeps no fields, so calls share no state and can run in any order or at the same time.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Infrastructure.Common.Contracts;
using Infrastructure.Common.Model;
using Newtonsoft.Json;

namespace Infrastructure.Common.Services
{
    /// <summary>
    /// Each call builds and disposes its own HttpClient, so headers set on one request never leak
    /// into another.
    /// </summary>
    public class HttpClientService : IHttpClientService
    {
        #region Methods

        /// <summary>
        /// Serializes the request with JsonConvert's default settings, so a null request is sent as
        /// the JSON text "null" rather than an empty body.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsync<TRequest>(string securityKey, string serviceUrl, TRequest request)
        {
            using (var client = new HttpClient())
            {
                var requestString = JsonConvert.SerializeObject(request);
                // The security key goes out in the X-ZUMO-APPLICATION header; bodies are always
                // sent as UTF-8 "application/json".
                client.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", securityKey);
                // The await sits inside the using block so the client is disposed only after the
                // response arrives. The response comes back even for 4xx or 5xx codes, so callers
                // must check IsSuccessStatusCode themselves.
                return await client.PostAsync(
                    serviceUrl,
                    new StringContent(requestString, Encoding.UTF8, "application/json"));
            }
        }

        /// <summary>
        /// With headers left null, this sends the same body as the keyed overload but with no
        /// X-ZUMO-APPLICATION header.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string, string> headers = null, bool isStringContent = false)
        {
            using (var client = new HttpClient())
            {
                string requestString;
                // With isStringContent the request's ToString() is sent as-is, yet it is still
                // labelled "application/json", so the caller must supply a JSON text.
                if (isStringContent)
                {
                    // A null request throws NullReferenceException here, whereas the serialized
                    // branch would send the text "null".
                    requestString = request.ToString();
                }
                else
                {
                    requestString = JsonConvert.SerializeObject(request);
                }

                // A null dictionary adds no headers. An empty one loops zero times and has the
                // same effect.
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        // DefaultRequestHeaders.Add throws for header names that belong on the
                        // content, such as Content-Type.
                        client.DefaultRequestHeaders.Add(header.Key, header.Value);
                    }
                }

                return await client.PostAsync(
                    serviceUrl,
                    new StringContent(requestString, Encoding.UTF8, "application/json"));
            }
        }

        /// <summary>
        /// Same shape as the keyed PostAsync; only the HTTP verb differs.
        /// </summary>
        public async Task<HttpResponseMessage> PutAsync<TRequest>(string securityKey, string serviceUrl, TRequest request)
        {
            using (var client = new HttpClient())
            {
                var requestString = JsonConvert.SerializeObject(request);
                client.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", securityKey);
                return await client.PutAsync(
                    serviceUrl,
                    new StringContent(requestString, Encoding.UTF8, "application/json"));
            }
        }

        /// <summary>
        /// Unlike the dictionary PostAsync, there is no isStringContent switch, so the request is
        /// always serialized; a string request goes out as a quoted JSON string.
        /// </summary>
        public async Task<HttpResponseMessage> PutAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string, string> headers = null)
        {
            using (var client = new HttpClient())
            {
                var requestString = JsonConvert.SerializeObject(request);
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        client.DefaultRequestHeaders.Add(header.Key, header.Value);
                    }
                }

                return await client.PutAsync(
                    serviceUrl,
                    new StringContent(requestString, Encoding.UTF8, "application/json"));
            }
        }

        public async Task<HttpResponseMessage> GetAsync(string serviceUrl)
        {
            using (var client = new HttpClient())
            {
                // new Uri throws for relative or malformed URLs before any request is sent.
                return await client.GetAsync(new Uri(serviceUrl));
            }
        }

        /// <summary>
        /// The key header is added before the URL is parsed, but new Uri still throws before
        /// anything is sent.
        /// </summary>
        public async Task<HttpResponseMessage> GetAsync(string securityKey, string serviceUrl)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", securityKey);
                return await client.GetAsync(new Uri(serviceUrl));
            }
        }

        public async Task<HttpResponseMessage> GetAsync(string serviceUrl, Dictionary<string, string> headers = null)
        {
            using (var client = new HttpClient())
            {
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        client.DefaultRequestHeaders.Add(header.Key, header.Value);
                    }
                }

                return await client.GetAsync(new Uri(serviceUrl));
            }
        }

        /// <summary>
        /// The body is attached to the hand-built message, while the key goes on the client's
        /// default headers.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteAsync<TRequest>(string securityKey, string serviceUrl, TRequest request)
        {
            using (var client = new HttpClient())
            {
                var requestString = JsonConvert.SerializeObject(request);
                // HttpClient.DeleteAsync cannot carry a body, so a DELETE message is built by hand
                // to attach the JSON content.
                var deleteRequest = new HttpRequestMessage(HttpMethod.Delete, serviceUrl);
                deleteRequest.Content = new StringContent(requestString, Encoding.UTF8, "application/json");
                // Default headers are also applied to messages sent through SendAsync, so the key
                // reaches the hand-built DELETE request.
                client.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", securityKey);
                return await client.SendAsync(deleteRequest);
            }
        }

        public async Task<HttpResponseMessage> DeleteAsync<TRequest>(string serviceUrl, TRequest request, Dictionary<string, string> headers = null)
        {
            using (var client = new HttpClient())
            {
                var requestString = JsonConvert.SerializeObject(request);
                var deleteRequest = new HttpRequestMessage(HttpMethod.Delete, serviceUrl);
                deleteRequest.Content = new StringContent(requestString, Encoding.UTF8, "application/json");
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        client.DefaultRequestHeaders.Add(header.Key, header.Value);
                    }
                }

                return await client.SendAsync(deleteRequest);
            }
        }

        /// <summary>
        /// Headers come first in this overload so its signature differs from the bodied DeleteAsync
        /// overloads; a null dictionary is still tolerated.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteAsync(Dictionary<string, string> headers, string serviceUrl)
        {
            using (var client = new HttpClient())
            {
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        client.DefaultRequestHeaders.Add(header.Key, header.Value);
                    }
                }
                // No body is sent, and there is no new Uri step, so the URL string goes straight
                // to HttpClient.
                return await client.DeleteAsync(serviceUrl);
            }
        }

        /// <summary>
        /// The whole response body is buffered in memory before it is returned. DownloadService
        /// awaits this method and writes the bytes through IFileService.
        /// </summary>
        public async Task<byte[]> GetByteArrayAsync(string serviceUrl)
        {
            using (var client = new HttpClient())
            {
                // Non-success status codes throw here instead of returning a response.
                return await client.GetByteArrayAsync(serviceUrl);
            }
        }

        /// <summary>
        /// Parses an XML feed into TResponse with the XmlSerializer. Any network or parse failure
        /// returns default(TResponse), which is null for reference types.
        /// </summary>
        public async Task<TResponse> GetRSSAsync<TResponse>(string serviceUrl)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // GetStringAsync throws on a non-success status, and the catch below turns
                    // that into the default result.
                    var xml = await client.GetStringAsync(serviceUrl);
                    // DTDs are ignored rather than processed, so feeds that declare a DOCTYPE
                    // still parse.
                    var readerSettings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Ignore };
                    using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), readerSettings))
                    {
                        // A new XmlSerializer is built for each call. If the feed's root element
                        // does not match what TResponse maps to, Deserialize throws
                        // InvalidOperationException, which also ends in the default return.
                        return (TResponse)new System.Xml.Serialization.XmlSerializer(typeof(TResponse)).Deserialize(reader);
                    }
                }
                catch (Exception)
                {
                    // Callers get the same null or zero back for network, status and parse
                    // failures, so they cannot tell the causes apart.
                    return default(TResponse);
                }
            }
        }

        /// <summary>
        /// The Track is sent as JSON inside a TRACK header, next to the security key.
        /// </summary>
        public async Task<HttpResponseMessage> GetTrackedAsync(string securityKey, string serviceUrl, Track track)
        {
            using (var client = new HttpClient())
            {
                // Newtonsoft writes unindented JSON by default, so the Track fits on a single
                // header line.
                var trackJson = JsonConvert.SerializeObject(track);
                client.DefaultRequestHeaders.Add("TRACK", trackJson);
                client.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", securityKey);
                return await client.GetAsync(new Uri(serviceUrl));
            }
        }

        /// <summary>
        /// Both the body and the tracking header are of type Track; the body goes out as JSON
        /// content and the track goes out as a header.
        /// </summary>
        public async Task<HttpResponseMessage> PostTrackedAsync(string securityKey, string serviceUrl, Track request, Track track)
        {
            using (var client = new HttpClient())
            {
                // The body and the TRACK header are serialized separately, so they may hold
                // different Track values.
                var requestString = JsonConvert.SerializeObject(request);
                var trackJson = JsonConvert.SerializeObject(track);
                client.DefaultRequestHeaders.Add("TRACK", trackJson);
                client.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", securityKey);
                return await client.PostAsync(
                    serviceUrl,
                    new StringContent(requestString, Encoding.UTF8, "application/json"));
            }
        }

        #endregion Methods
    }
}
