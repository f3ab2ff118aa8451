namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Message sent from the contact and support forms.
    /// </summary>
    public class Message : ModelBase
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string Subject { get; set; }

        public string Notes { get; set; }

        public string ApplicationId { get; set; }
    }
}
