/*
 * Carries a list of MenuItemType items alongside the shared ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetMenuItemTypesResponse : ResponseBase
    {
        public List<MenuItemType> MenuItemTypes { get; set; }
    }
}
