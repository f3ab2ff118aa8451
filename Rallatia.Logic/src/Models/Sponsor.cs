/*
 * One sponsor as the API returns it, listed by the sponsors pages and the home section; Type is
 * this namespace's Type model.
 */
namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Sponsor of the event.
    /// </summary>
    public class Sponsor : ModelBase
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public string Logo { get; set; }

        public int? Order { get; set; }

        public string Color { get; set; }

        public string FontColor { get; set; }

        public Type Type { get; set; }
    }
}
