/*
 * A plain data record for an event notice that holds its texts, links, time and flags, plus the
 * string Id it inherits from ModelBase.
 */
using System;

namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Notice of the event; OpenInStart marks an announcement shown when the app starts.
    /// </summary>
    public class Notification : ModelBase
    {
        public string ApplicationId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime DateTime { get; set; }

        public string ImageUrl { get; set; }

        public string Url { get; set; }

        public string Tags { get; set; }

        public bool IsReminder { get; set; }

        public bool OpenInStart { get; set; }

        public string ResourceId { get; set; }

        public string ResourceTypeId { get; set; }

        /// <summary>
        /// The key of the notice's type, kept beside the full Type record in NotificationType.
        /// </summary>
        public string NotificationTypeId { get; set; }

        public Type NotificationType { get; set; }
    }
}
