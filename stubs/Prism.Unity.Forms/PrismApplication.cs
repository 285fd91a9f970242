// Stand-in for Prism.Unity's PrismApplication: at construction it creates the Unity container,
// registers what the application is given, lets the platform and the app register theirs,
// joins view-model creation to the container, then calls OnInitialized.
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        private readonly UnityContainerExtension containerExtension;

        protected PrismApplication(IPlatformInitializer platformInitializer = null)
        {
            containerExtension = new UnityContainerExtension(new UnityContainer());
            RegisterRequiredTypes(containerExtension);
            platformInitializer?.RegisterTypes(containerExtension);
            RegisterTypes(containerExtension);
            ConfigureViewModelLocator();
            NavigationService = CreateNavigationService(null);
            OnInitialized();
        }

        public IContainerProvider Container => containerExtension;

        /// <summary>
        /// Works from the page on show.
        /// </summary>
        protected INavigationService NavigationService { get; set; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        /// <summary>
        /// View models are built by the container; the INavigationService each one gets works from
        /// the page it serves.
        /// </summary>
        protected virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) =>
            {
                var container = containerExtension.Instance;
                return view is Page page
                    ? container.Resolve(type, new DependencyOverride<INavigationService>(CreateNavigationService(page)))
                    : container.Resolve(type);
            });
        }

        private INavigationService CreateNavigationService(Page page)
        {
            var navigationService = Container.Resolve<INavigationService>();
            if (navigationService is IPageAware pageAware)
            {
                pageAware.Page = page;
            }
            return navigationService;
        }

        private static void RegisterRequiredTypes(UnityContainerExtension containerRegistry)
        {
            containerRegistry.RegisterInstance<IContainerExtension>(containerRegistry);
            containerRegistry.RegisterInstance<IContainerProvider>(containerRegistry);
            containerRegistry.RegisterInstance<IContainerRegistry>(containerRegistry);
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<IDependencyService, Prism.Services.DependencyService>();
            containerRegistry.RegisterSingleton<IPageDialogService, PageDialogService>();
            containerRegistry.Register<INavigationService, PageNavigationService>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
        }
    }
}
