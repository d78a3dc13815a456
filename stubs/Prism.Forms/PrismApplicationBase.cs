// Stand-in for Prism.Forms (Prism): the application base that fills the container and starts the first navigation.
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Prism
{
    /// <summary>
    /// Registers the platform's types on the application's container, before the application registers its own.
    /// </summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    /// <summary>
    /// On construction: creates the container, registers the navigation and dialog services, then the
    /// platform's and the application's types, and calls OnInitialized, which shows the first page. A
    /// modal page the back key closes gets the calls of going back.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        private readonly IContainerExtension _containerExtension;

        protected PrismApplicationBase(IPlatformInitializer platformInitializer, bool setFormsDependencyResolver)
        {
            _containerExtension = CreateContainerExtension();
            ViewModelLocator.Container = _containerExtension;
            _containerExtension.RegisterInstance(typeof(IContainerProvider), _containerExtension);
            _containerExtension.RegisterInstance(typeof(IContainerRegistry), _containerExtension);
            _containerExtension.Register(typeof(INavigationService), typeof(PageNavigationService));
            _containerExtension.RegisterSingleton(typeof(IDialogService), typeof(DialogService));
            platformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            if (setFormsDependencyResolver)
                DependencyResolver.ResolveUsing(type => _containerExtension.IsRegistered(type) ? _containerExtension.Resolve(type) : null);

            NavigationService = _containerExtension.Resolve<INavigationService>();
            ModalPopped += (s, e) =>
            {
                if (!(e.Modal is DialogService.DialogPage))
                    PageNavigationService.SystemGoBack(e.Modal);
            };
            OnInitialized();
        }

        public IContainerProvider Container => _containerExtension;

        /// <summary>
        /// Navigates from the page shown; used for the first page.
        /// </summary>
        protected INavigationService NavigationService { get; set; }

        protected abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

// Namespaces the application imports although it uses no type from them.
namespace Prism.AppModel { internal static class NamespaceMarker { } }
namespace Prism.Events { internal static class NamespaceMarker { } }
namespace Prism.Services { internal static class NamespaceMarker { } }
