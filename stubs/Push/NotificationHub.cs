// Stand-in for ByteSmith.WindowsAzure.Messaging (an Azure notification hub client): the hub keeps
// this device's native registration and its tags, by hub name.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ByteSmith.WindowsAzure.Messaging
{
    public class Registration
    {
        internal Registration(string pnsHandle, IEnumerable<string> tags)
        {
            this.PNSHandle = pnsHandle;
            this.Tags = tags.ToList();
        }

        public string PNSHandle { get; }

        public IReadOnlyList<string> Tags { get; }
    }

    public class NotificationHub
    {
        private static readonly Dictionary<string, Registration> registrations = new Dictionary<string, Registration>();
        private readonly string notificationHubPath;

        /// <summary>
        /// connectionString is ignored and no service is contacted; registrations live in a static
        /// map keyed by hub name, whereas the real client registers the device with the hub
        /// service.
        /// </summary>
        public NotificationHub(string notificationHubPath, string connectionString)
        {
            this.notificationHubPath = notificationHubPath;
        }

        /// <summary>
        /// This device's registration in the hub, or null.
        /// </summary>
        public Registration Registration
        {
            get
            {
                lock (registrations)
                {
                    return registrations.TryGetValue(this.notificationHubPath, out Registration registration) ? registration : null;
                }
            }
        }

        public Task<Registration> RegisterNativeAsync(string pnsHandle, IEnumerable<string> tags)
        {
            lock (registrations)
            {
                return Task.FromResult(registrations[this.notificationHubPath] = new Registration(pnsHandle, tags));
            }
        }

        public Task UnregisterNativeAsync()
        {
            lock (registrations)
            {
                registrations.Remove(this.notificationHubPath);
            }
            return Task.CompletedTask;
        }
    }
}
