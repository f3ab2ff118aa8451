/*
 * Holds item types as a list of Type items with ResponseBase.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetItemTypesResponse : ResponseBase
    {
        public List<Type> ItemTypes { get; set; }
    }
}
