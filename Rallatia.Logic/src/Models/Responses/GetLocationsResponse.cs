/*
 * Carries a list of Location items alongside the shared ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetLocationsResponse : ResponseBase
    {
        public List<Location> Locations { get; set; }
    }
}
