/*
 * Holds comment types as a list of Type items plus the ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetCommentTypesResponse : ResponseBase
    {
        public List<Type> CommentTypes { get; set; }
    }
}
