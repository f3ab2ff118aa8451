/*
 * Carries a list of Notification items alongside the shared ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetNotificationsResponse : ResponseBase
    {
        public List<Notification> Notifications { get; set; }
    }
}
