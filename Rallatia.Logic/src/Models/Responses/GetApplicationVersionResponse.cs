/*
 * Extends ResponseBase with one ApplicationVersion value under the Version property.
 */
using Infrastructure.Common.Models;

namespace Rallatia.Logic.Models.Responses
{
    public class GetApplicationVersionResponse : ResponseBase
    {
        public ApplicationVersion Version { get; set; }
    }
}
