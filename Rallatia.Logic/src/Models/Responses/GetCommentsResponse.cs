/*
 * Carries a list of Comment items alongside the shared ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetCommentsResponse : ResponseBase
    {
        public List<Comment> Comments { get; set; }
    }
}
