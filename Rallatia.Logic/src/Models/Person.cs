namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Person of the event (speaker, guest, staff); Type and Group classify them.
    /// </summary>
    public class Person : ModelBase
    {
        public string Name { get; set; }

        public string Biography { get; set; }

        public string ShortComment { get; set; }

        public string Group { get; set; }

        public int Order { get; set; }

        public Type Type { get; set; }

        public string Color { get; set; }

        public string FontColor { get; set; }

        public string RemoteImageUrl { get; set; }

        public string ThumbnailImageUrl { get; set; }

        public string ReferenceUrl { get; set; }
    }
}
