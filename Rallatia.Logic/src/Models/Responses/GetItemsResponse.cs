/*
 * Extends ResponseBase with a list of Item objects named Items.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetItemsResponse : ResponseBase
    {
        public List<Item> Items { get; set; }
    }
}
