/*
 * Tracking payload used by the tracked IHttpClientService calls; the JsonProperty attributes
 * serialize its properties under the lowercase names type, platform, device and eventId.
 */
using Newtonsoft.Json;

namespace Infrastructure.Common.Model
{
    public class Track
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("eventId")]
        public string EventId { get; set; }
    }
}
