using System.Xml.Serialization;

namespace Rallatia.Logic.Models
{
    /// <summary>
    /// One item element of an RSS 2.0 channel; PubDate is kept as the feed writes it.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class FeedRssItem
    {
        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("link")]
        public string Link { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        [XmlElement("author")]
        public string Author { get; set; }

        [XmlElement("pubDate")]
        public string PubDate { get; set; }
    }
}
