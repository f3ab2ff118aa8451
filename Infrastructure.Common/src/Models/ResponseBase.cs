/*
 * Base response type that carries the raw HttpResponseMessage, which JsonIgnore keeps out of JSON
 * serialization.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace Infrastructure.Common.Models
{
    public class ResponseBase
    {
        [JsonIgnore]
        public HttpResponseMessage HttpResponse { get; set; }
    }
}
