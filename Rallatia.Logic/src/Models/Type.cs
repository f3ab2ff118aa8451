namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Classification shared by people, sponsors, publications, notifications, items, locations and
    /// comments.
    /// </summary>
    public class Type : ModelBase
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public int? Order { get; set; }

        public string Color { get; set; }

        public string FontColor { get; set; }
    }
}
