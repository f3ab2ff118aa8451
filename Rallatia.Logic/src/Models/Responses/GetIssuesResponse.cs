/*
 * Extends ResponseBase with a list of Issue items named Issues.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetIssuesResponse : ResponseBase
    {
        public List<Issue> Issues { get; set; }
    }
}
