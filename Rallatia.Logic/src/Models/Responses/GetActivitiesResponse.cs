/*
 * Carries a list of Activity items alongside the shared ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetActivitiesResponse : ResponseBase
    {
        public List<Activity> Activities { get; set; }
    }
}
