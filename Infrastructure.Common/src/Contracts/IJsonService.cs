/*
 * Declares turning an HTTP response body or a plain string into a typed object; JsonService
 * implements it with Newtonsoft.Json.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Infrastructure.Common.Contracts
{
    public interface IJsonService
    {
        Task<TResponse> GetSerializedResponse<TResponse>(HttpResponseMessage result);

        TResponse Deserialize<TResponse>(string text);
    }
}
