
/*
 * Keeps settings in the Xamarin.Forms Application.Current.Properties dictionary and asks for it to
 * be saved after each write.
 */
namespace Rallatia.Cross.Services
{
    using Infrastructure.Common.Contracts;
    using Xamarin.Forms;

    public class StorageSettingsService : IStorageSettingsService
    {
        public void AddOrUpdateValue(string key, object value)
        {
            Application.Current.Properties[key] = value;
            // The save is not awaited, so this returns before the data is persisted.
            Application.Current.SavePropertiesAsync();
        }

        public object GetValue(string key)
        {
            // An absent key throws KeyNotFoundException, so callers check Contains first.
            return Application.Current.Properties[key];
        }

        public bool Contains(string key)
        {
            return Application.Current.Properties.ContainsKey(key);
        }
    }
}
