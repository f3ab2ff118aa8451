/*
 * Carries a list of Sponsor items alongside the shared ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetSponsorsResponse : ResponseBase
    {
        public List<Sponsor> Sponsors { get; set; }
    }
}
