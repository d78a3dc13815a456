// Stand-in for Prism.Core and Prism.Forms (Prism.Ioc): the container interfaces and the registrations of pages and dialogs.
using System;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism.Ioc
{
    /// <summary>
    /// Builds what was registered, and concrete classes that were not, by constructor injection.
    /// </summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);

        /// <summary>
        /// The given instances are passed to the constructor for parameters of their types.
        /// </summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry Register(Type from, Type to, string name);

        bool IsRegistered(Type type);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }

    /// <summary>
    /// Thrown for a type the container cannot build: not registered and not constructible, or part of
    /// a dependency cycle.
    /// </summary>
    public class ContainerResolutionException : Exception
    {
        public ContainerResolutionException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

        public static T Resolve<T>(this IContainerProvider provider, string name) => (T)provider.Resolve(typeof(T), name);
    }

    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance) => registry.RegisterInstance(typeof(T), instance);

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry) => registry.RegisterSingleton(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.Register(typeof(TFrom), typeof(TTo));

        /// <summary>
        /// Makes the page reachable by navigation under the name (by default its class name).
        /// </summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null) where TView : Page
            => registry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);

        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry, string name = null) where TView : Page where TViewModel : class
        {
            ViewModelLocator.ViewModelTypes[typeof(TView)] = typeof(TViewModel);
            return registry.RegisterForNavigation<TView>(name);
        }

        /// <summary>
        /// Makes the view a dialog under the name (by default its class name).
        /// </summary>
        public static IContainerRegistry RegisterDialog<TView>(this IContainerRegistry registry, string name = null) where TView : View
            => registry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);

        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry registry, string name = null) where TView : View where TViewModel : IDialogAware
        {
            ViewModelLocator.ViewModelTypes[typeof(TView)] = typeof(TViewModel);
            return registry.RegisterDialog<TView>(name);
        }
    }
}
