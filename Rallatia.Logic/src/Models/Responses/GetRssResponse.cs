using System.Xml.Serialization;
using Infrastructure.Common.Models;

namespace Rallatia.Logic.Models.Responses
{
    /// <summary>
    /// XML model for an RSS document; unlike the others it has no ResponseBase.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute("rss")]
    public class GetRssResponse
    {
        [System.Xml.Serialization.XmlElementAttribute("channel")]
        public FeedRss Channel { get; set; }

        /// <summary>
        /// Parsed as decimal, so a version attribute like "2.0" must be numeric.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("version")]
        public decimal Version { get; set; }
    }
}
