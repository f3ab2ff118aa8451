/*
 * XmlSerializer shape of an rss root: its channel element becomes a FeedRss and its version
 * attribute a decimal, with no ResponseBase base.
 */
using System.Xml.Serialization;
using Infrastructure.Common.Models;

namespace Rallatia.Logic.Models.Responses
{
    [XmlType(AnonymousType = true)]
    [XmlRoot("rss")]
    public class GetRssResponse
    {
        [XmlElement("channel")]
        public FeedRss Channel { get; set; }

        [XmlAttribute("version")]
        public decimal Version { get; set; }
    }
}
