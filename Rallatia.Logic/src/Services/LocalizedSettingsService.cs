/*
 * Returns the app resource string stored under the key for the current UI culture, or null when
 * none exists.
 */
using System.Text;
using Rallatia.Logic.Resources;
using Infrastructure.Common.Contracts;

namespace Rallatia.Logic.Services
{
    public class LocalizedSettingsService : ILocalizedSettingsService
    {
        public string GetSetting(string key)
        {
            return AppResources.ResourceManager.GetString(key);
        }
    }
}
