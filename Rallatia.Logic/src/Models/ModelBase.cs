namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Base of the server records: every record carries its string key.
    /// </summary>
    public class ModelBase
    {
        public string Id { get; set; }
    }
}
