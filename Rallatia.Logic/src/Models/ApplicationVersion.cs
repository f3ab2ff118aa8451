namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Published version of an event.
    /// </summary>
    public class ApplicationVersion : ModelBase
    {
        public int VersionNumber { get; set; }
    }
}
