namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Where and how the event API of an application is reached.
    /// </summary>
    public class ApplicationApi : ModelBase
    {
        public string Url { get; set; }

        public string ApiKey { get; set; }
    }
}
