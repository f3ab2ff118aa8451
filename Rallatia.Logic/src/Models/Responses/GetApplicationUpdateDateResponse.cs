/*
 * Adds a single DateTime update date to the ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System;

namespace Rallatia.Logic.Models.Responses
{
    public class GetApplicationUpdateDateResponse : ResponseBase
    {
        public DateTime UpdateDate { get; set; }
    }
}
