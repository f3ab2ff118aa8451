using System.Collections.Generic;
using Infrastructure.Common.Contracts;
using Rallatia.Cross.Services;
using Rallatia.Logic.Services;

namespace Rallatia.Tests
{
    /// <summary>
    /// Container for the part 003 rule tests: the program's own settings and platform services,
    /// an in-memory store in place of Application.Properties, and null for the services that the
    /// view model constructors resolve but these tests never reach.
    /// </summary>
    internal class LogicTestContainer : IDependencyContainerService
    {
        private readonly Dictionary<System.Type, object> services = new Dictionary<System.Type, object>
        {
            [typeof(ILocalizedSettingsService)] = new LocalizedSettingsService(),
            [typeof(IPlatformService)] = new PlatformService(),
            [typeof(IStorageSettingsService)] = new MemoryStorageSettings(),
        };

        public T Resolve<T>() where T : class
        {
            return this.services.TryGetValue(typeof(T), out var service) ? (T)service : null;
        }

        public void ResetViewModel<T>() where T : class
        {
            this.services.Remove(typeof(T));
        }
    }

    /// <summary>
    /// Test-only stand-in for the app's stored settings (Application.Properties), kept in memory.
    /// </summary>
    internal class MemoryStorageSettings : IStorageSettingsService
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddOrUpdateValue(string key, object value) => this.values[key] = value;

        public object GetValue(string key) => this.values[key];

        public bool Contains(string key) => this.values.ContainsKey(key);
    }
}
