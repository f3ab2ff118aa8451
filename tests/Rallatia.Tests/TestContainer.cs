using System;
using System.Collections.Generic;
using Infrastructure.Common.Contracts;
using Infrastructure.Common.Services;
using Rallatia.Cross.Services;
using Rallatia.Logic.Contracts;
using Rallatia.Logic.Services;

namespace Rallatia.Tests
{
    /// <summary>
    /// Autofac-free container holding the app's own services, a new instance per Resolve as the
    /// app's container gives them; one in-memory store stands in for Application.Properties, and
    /// what the tests never reach resolves to null.
    /// </summary>
    internal class TestContainer : IDependencyContainerService
    {
        private readonly Dictionary<Type, Func<object>> factories;

        public TestContainer()
        {
            var storageSettings = new MemoryStorageSettings();
            this.factories = new Dictionary<Type, Func<object>>
            {
                [typeof(ILocalizedSettingsService)] = () => new LocalizedSettingsService(),
                [typeof(IPlatformService)] = () => new PlatformService(),
                [typeof(IStorageSettingsService)] = () => storageSettings,
                [typeof(IJsonService)] = () => new JsonService(),
                [typeof(IHttpClientService)] = () => new HttpClientService(),
                [typeof(IFileService)] = () => new FileService(),
                [typeof(IDownloadService)] = () => new DownloadService(),
                [typeof(IDbConnectionService)] = () => new SqliteConnectionService(),
                [typeof(ILocalDataService)] = () => new LocalDataService(),
            };
        }

        public T Resolve<T>() where T : class
        {
            return this.factories.TryGetValue(typeof(T), out var create) ? (T)create() : null;
        }

        public void ResetViewModel<T>() where T : class
        {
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
