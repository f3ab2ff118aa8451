using Rallatia.Cross;
using Rallatia.Logic.Resources;
using Rallatia.Logic.ViewModels;
using Infrastructure.Common;
using Infrastructure.Common.Contracts;


namespace Infrastructure.Shared
{
    /// <summary>
    /// View model locator allows find and instantiate view model classes from xaml pages
    /// </summary>
    public class ViewModelLocator
    {
        #region Private Fields

        private static IDependencyContainerService _dependencyContainerService;

        private LocalizedStrings resources;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelLocator"/> class.
        /// </summary>
        public ViewModelLocator()
        {
            // The container field is static, so each new locator replaces the container every
            // other instance resolves from; BindableBase gets the same container so view models
            // built later can resolve services.
            _dependencyContainerService = App.DependencyContainerService;
            BindableBase.Container = _dependencyContainerService;
            // Resources is set last, after the container is in place, so nothing here depends on
            // it.
            Resources = new LocalizedStrings();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the main.
        /// </summary>
        /// <value>
        /// The main.
        /// </value>
        public MainViewModel Main {
            // Each read goes back to the container, so whether Main is one shared instance depends
            // on how MainViewModel is registered there.
            get { return _dependencyContainerService.Resolve<MainViewModel>(); }
        }

        /// <summary>
        /// Gets the cross service.
        /// </summary>
        /// <value>
        /// The cross service.
        /// </value>
        public ICrossService CrossService {
            // Resolved on every read, like Main; nothing is cached in the locator.
            get { return _dependencyContainerService.Resolve<ICrossService>(); }
        }


        /// <summary>
        /// Gets the platform service.
        /// </summary>
        /// <value>
        /// The platform service.
        /// </value>
        public IPlatformService PlatformService {
            // Resolved on every read; the locator keeps no reference of its own.
            get { return _dependencyContainerService.Resolve<IPlatformService>(); }
        }


        /// <summary>
        /// Gets or sets the resources.
        /// </summary>
        /// <value>
        /// The resources.
        /// </value>
        public LocalizedStrings Resources {
            get { return resources; }
            set { resources = value; }
        }
        #endregion
    }
}
