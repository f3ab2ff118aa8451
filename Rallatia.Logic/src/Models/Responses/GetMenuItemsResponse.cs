/*
 * Carries a list of MenuItem items alongside the shared ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetMenuItemsResponse : ResponseBase
    {
        public List<MenuItem> MenuItems { get; set; }
    }
}
