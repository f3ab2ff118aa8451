/*
 * Builds the application's Autofac container, mapping each service contract to its Android or
 * shared implementation, and exposes resolution through it. The container field is static, so
 * constructing another instance replaces the container that every instance resolves from. The
 * container also holds this object under IDependencyContainerService, so resolved services can
 * reach the same container.
 */
using Autofac;
using Rallatia.Logic.Contracts;
using Rallatia.Logic.Services;
using Rallatia.Logic.ViewModels;
using Infrastructure.Common.Contracts;
using Infrastructure.Common.Services;

namespace Rallatia.Cross.Services
{
    public class DependencyContainerService : IDependencyContainerService
    {
        static IContainer container;

        public DependencyContainerService()
        {
            var builder = new ContainerBuilder();

            // Registrations without SingleInstance give a new object on each resolve; only
            // ApiService and MainViewModel are shared for the container's lifetime.
            builder.RegisterType<PlatformService>().As<IPlatformService>();
            builder.RegisterType<DialogService>().As<IDialogService>();
            builder.RegisterType<SqliteConnectionService>().As<IDbConnectionService>();
            builder.RegisterType<LocalDataService>().As<ILocalDataService>();
            builder.RegisterType<SocialService>().As<ISocialService>();
            builder.RegisterType<FileService>().As<IFileService>();
            builder.RegisterType<CrossService>().As<ICrossService>();
            builder.RegisterType<StorageSettingsService>().As<IStorageSettingsService>();
            builder.RegisterType<ProgressDialogService>().As<IProgressDialogService>();
            builder.RegisterType<NavigationService>().As<INavigationService>();
            builder.RegisterType<HttpClientService>().As<IHttpClientService>();
            builder.RegisterType<DownloadService>().As<IDownloadService>();
            builder.RegisterType<JsonService>().As<IJsonService>();
            builder.RegisterType<LocalizedSettingsService>().As<ILocalizedSettingsService>();
            builder.RegisterType<ApiService>().As<IApiService>().SingleInstance();
            builder.RegisterType<CalendarService>().As<ICalendarService>();
            builder.RegisterType<MediaService>().As<IMediaService>();

            builder.RegisterInstance(this).As<IDependencyContainerService>();
            builder.RegisterType<NotificationService>().As<INotificationService>();

            builder.RegisterType<MainViewModel>().As<MainViewModel>().SingleInstance();

            container = builder.Build();
        }

        public T Resolve<T>() where T : class
        {
            // Autofac throws if T has no registration in the container.
            return container.Resolve<T>();
        }

        public void ResetViewModel<T>() where T : class
        {
            // The resolved object is discarded; for per-resolve types this only constructs a fresh
            // instance, and for a type registered with SingleInstance the existing object is
            // returned.
            container.Resolve<T>();
        }
    }
}
