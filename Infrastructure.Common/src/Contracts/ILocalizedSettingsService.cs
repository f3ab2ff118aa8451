/*
 * Declares lookup of a localized setting string by its key.
 */
namespace Infrastructure.Common.Contracts
{
    public interface ILocalizedSettingsService
    {
        string GetSetting(string key);
    }
}
