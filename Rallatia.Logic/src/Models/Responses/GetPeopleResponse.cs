/*
 * Extends ResponseBase with a list of Person items named People.
 */
using Infrastructure.Common.Models;
using System.Collections.Generic;

namespace Rallatia.Logic.Models.Responses
{
    public class GetPeopleResponse : ResponseBase
    {
        public List<Person> People { get; set; }
    }
}
