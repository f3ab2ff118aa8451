using System.Xml.Serialization;

namespace Rallatia.Logic.Models
{
    /// <summary>
    /// The channel element of an RSS 2.0 feed.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class FeedRss
    {
        [XmlElement("item")]
        public FeedRssItem[] Item { get; set; }
    }
}
