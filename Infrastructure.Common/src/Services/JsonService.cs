/*
 * Implements IJsonService with Newtonsoft.Json: GetSerializedResponse reads the whole response
 * body as a string and deserializes it, and Deserialize does the same for a string it is given.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Infrastructure.Common.Contracts;
using Newtonsoft.Json;

namespace Infrastructure.Common.Services
{
    public class JsonService : IJsonService
    {
        /// <summary>
        /// The status code is not checked; whatever body the response has is deserialized into
        /// TResponse.
        /// </summary>
        public async Task<TResponse> GetSerializedResponse<TResponse>(HttpResponseMessage result)
        {
            var jsonResult = await result.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<TResponse>(jsonResult);
        }

        public T Deserialize<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
