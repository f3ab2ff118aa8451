namespace Rallatia.Logic.Resources
{
    /// <summary>
    /// Gives pages and the locator the texts of AppResources by key.
    /// </summary>
    public class LocalizedStrings
    {
        /// <summary>
        /// The text for the key, or null when the key has no resource.
        /// </summary>
        public string this[string key]
        {
            get { return AppResources.ResourceManager.GetString(key, AppResources.Culture); }
        }
    }
}
