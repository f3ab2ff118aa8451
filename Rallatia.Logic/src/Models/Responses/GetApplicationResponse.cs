/*
 * Pairs Application details with ApplicationApi details on top of the ResponseBase fields.
 */
using Infrastructure.Common.Models;

namespace Rallatia.Logic.Models.Responses
{
    public class GetApplicationResponse : ResponseBase
    {
        public Application ApplicationInfo { get; set; }

        public ApplicationApi ApplicationApiInfo { get; set; }
    }
}
