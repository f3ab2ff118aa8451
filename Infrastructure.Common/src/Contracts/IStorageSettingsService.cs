/*
 * Declares a key-value settings store holding untyped object values, with add-or-update, get and
 * contains.
 */
namespace Infrastructure.Common.Contracts
{
    public interface IStorageSettingsService
    {
        void AddOrUpdateValue(string key, object value);

        object GetValue(string key);

        bool Contains(string key);
    }
}
