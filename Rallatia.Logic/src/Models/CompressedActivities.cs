namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Envelope of the compressed activities endpoint: Data holds the gzipped, base64-encoded JSON
    /// activity list.
    /// </summary>
    public class CompressedActivities
    {
        public string Data { get; set; }
    }
}
