/*
 * Turns the HTTP status code carried by a ResponseBase into a fixed user-facing message and shows
 * it through the dialog service. ShowResultMessage reads the status from the response's
 * HttpResponse and passes it to the private GetMessage lookup. It then hands the resulting text to
 * IDialogService.ShowMessage, together with two values read from the localized settings service.
 * Most messages are English, but bad request, request timeout and every code without its own case
 * get Spanish text.
 */
using System.Net;
using System.Threading.Tasks;
using Infrastructure.Common.Contracts;
using Infrastructure.Common.Models;

namespace Rallatia.Logic.Helpers
{
    public class MessageHelper
    {
        /// <summary>
        /// Maps a status code to display text with a switch. The result is never null, because the
        /// default branch catches every code that has no case of its own.
        /// </summary>
        private static string GetMessage(HttpStatusCode statusCode)
        {
            switch (statusCode)
            {
                case HttpStatusCode.Accepted:
                    return "Request accepted";
                // Ambiguous, Moved, Found, RedirectMethod and RedirectKeepVerb share numeric
                // values with MultipleChoices, MovedPermanently, Redirect, SeeOther and
                // TemporaryRedirect. Those codes therefore land in these cases too: for example, a
                // 303 SeeOther yields the RedirectMethod text.
                case HttpStatusCode.Ambiguous:
                    return "Request ambiguous";
                case HttpStatusCode.BadGateway:
                    return "Bad gateway";
                // Bad request (400) returns the same text as the default branch rather than a
                // message of its own.
                case HttpStatusCode.BadRequest:
                    return "Servicio no disponible.";
                case HttpStatusCode.Conflict:
                    return "Conflict";
                case HttpStatusCode.Continue:
                    return "Continue";
                case HttpStatusCode.Created:
                    return "Created";
                case HttpStatusCode.ExpectationFailed:
                    return "Expectation failed";
                case HttpStatusCode.Forbidden:
                    return "Forbidden";
                case HttpStatusCode.Found:
                    return "Found";
                case HttpStatusCode.GatewayTimeout:
                    return "Gateway timeout";
                case HttpStatusCode.Gone:
                    return "Gone";
                case HttpStatusCode.HttpVersionNotSupported:
                    return "Http version not supported";
                case HttpStatusCode.InternalServerError:
                    return "Internal server error";
                case HttpStatusCode.LengthRequired:
                    return "Length required";
                case HttpStatusCode.MethodNotAllowed:
                    return "Method not allowed";
                case HttpStatusCode.Moved:
                    return "Resource moved";
                case HttpStatusCode.NoContent:
                    return "No content";
                case HttpStatusCode.NonAuthoritativeInformation:
                    return "Non authoritative information";
                case HttpStatusCode.NotAcceptable:
                    return "Not acceptable";
                case HttpStatusCode.NotFound:
                    return "Not found";
                case HttpStatusCode.NotImplemented:
                    return "Not implemented";
                case HttpStatusCode.NotModified:
                    return "Not modified";
                case HttpStatusCode.OK:
                    return "OK";
                case HttpStatusCode.PartialContent:
                    return "Partial content";
                case HttpStatusCode.PaymentRequired:
                    return "Payment required";
                case HttpStatusCode.PreconditionFailed:
                    return "Precondition failed";
                case HttpStatusCode.ProxyAuthenticationRequired:
                    return "Proxy authentication required";
                case HttpStatusCode.RedirectKeepVerb:
                    return "Redirect verb";
                case HttpStatusCode.RedirectMethod:
                    return "Redirec method";
                case HttpStatusCode.RequestEntityTooLarge:
                    return "Too large request";
                case HttpStatusCode.RequestTimeout:
                    return "Por favor, verifica tu conexión a internet.";
                // URI too long, range not satisfiable and reset content all return the same text
                // as ServiceUnavailable.
                case HttpStatusCode.RequestUriTooLong:
                    return "Service unavailable";
                case HttpStatusCode.RequestedRangeNotSatisfiable:
                    return "Service unavailable";
                case HttpStatusCode.ResetContent:
                    return "Service unavailable";
                case HttpStatusCode.ServiceUnavailable:
                    return "Service unavailable";
                case HttpStatusCode.SwitchingProtocols:
                    return "Incorrect protocol";
                case HttpStatusCode.Unauthorized:
                    return "Non authorized request";
                case HttpStatusCode.UnsupportedMediaType:
                    return "Unsupported Media Type";
                case HttpStatusCode.Unused:
                    return "Unused";
                case HttpStatusCode.UseProxy:
                    return "Use proxy";
                // Any code without a case, such as 422 or 429, falls through to this branch.
                default:
                    return "Servicio no disponible.";
            }
        }

        /// <summary>
        /// Callers must pass a response whose HttpResponse is set, since its StatusCode is read
        /// with no null check.
        /// </summary>
        internal static async Task ShowResultMessage(IDialogService dialogService, ILocalizedSettingsService settingsService, ResponseBase response)
        {
            // The mapped message goes first, followed by the settings values stored under
            // ApplicationName and OkDialogButton. This method completes only when the task from
            // ShowMessage does.
            await dialogService.ShowMessage(GetMessage(response.HttpResponse.StatusCode),
                settingsService.GetSetting("ApplicationName"),
                settingsService.GetSetting("OkDialogButton"));
        }
    }
}
