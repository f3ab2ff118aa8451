using Infrastructure.Common.Models;

namespace Rallatia.Logic.Models.Responses
{
    /// <summary>
    /// Backend response carrying a list of Comment; the list stays null if the payload omits it.
    /// </summary>
    public class GetCommentsResponse : ResponseBase
    {
        public System.Collections.Generic.List<Comment> Comments { get; set; }
    }
}
