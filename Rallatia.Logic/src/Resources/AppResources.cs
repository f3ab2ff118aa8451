using System.Globalization;
using System.Resources;

namespace Rallatia.Logic.Resources
{
    /// <summary>
    /// Texts and settings of the application, read from AppResources.resx.
    /// </summary>
    public class AppResources
    {
        private static ResourceManager resourceManager;

        /// <summary>
        /// The resource manager over AppResources.resx, created on first use.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("Rallatia.Logic.Resources.AppResources", typeof(AppResources).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// The culture used to look up the resources; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }
    }
}
