/*
 * Carries a list of Category items alongside the shared ResponseBase fields.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetCategoriesResponse : ResponseBase
    {
        public List<Category> Categories { get; set; }
    }
}
