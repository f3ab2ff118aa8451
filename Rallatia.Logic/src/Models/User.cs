using System;

namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Account model for the signed-in user; it derives from ModelBase and adds only string
    /// properties, so none of them has a default beyond null.
    /// </summary>
    public class User : ModelBase
    {
        /// <summary>
        /// Gets or sets the display name of the user.
        /// </summary>
        /// <value>
        /// The display name of the user.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the security token.
        /// </summary>
        /// <value>
        /// The security token.
        /// </value>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        public string Tags { get; set; }

        /// <summary>
        /// Coordinates are kept as strings, so the model itself does no numeric parsing or range
        /// check.
        /// </summary>
        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string ApplicationId { get; set; }
    }
}
