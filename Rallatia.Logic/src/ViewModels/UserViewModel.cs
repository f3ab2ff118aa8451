using Infrastructure.Common;

namespace Rallatia.Logic.ViewModels
{
    /// <summary>
    /// User profile data. Every property raises change notification, so edits show in bound views.
    /// </summary>
    public class UserViewModel : BindableBase
    {
        private string name;
        private string email;
        private string device;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string Email
        {
            get { return email; }
            set { Set(ref email, value); }
        }
        
        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public string Device
        {
            get { return device; }
            set { Set(ref device, value); }
        }
    }
}
