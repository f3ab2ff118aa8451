/*
 * Activity category; the schedule and map filter pickers list categories by Name.
 */
namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Activity category.
    /// </summary>
    public class Category : ModelBase
    {
        public string Name { get; set; }

        public string Color { get; set; }

        public string FontColor { get; set; }
    }
}
