// Stand-in for DryIoc and Prism.DryIoc: the dependency injection container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Prism.Ioc;

namespace DryIoc
{
    /// <summary>
    /// The container, as the application's static AppContainer holds it.
    /// </summary>
    public interface IContainer
    {
        object Resolve(Type type);
    }

    public static class ContainerExtensions
    {
        public static T Resolve<T>(this IContainer container) => (T)container.Resolve(typeof(T));
    }
}

namespace Prism.Ioc
{
    /// <summary>
    /// In this stub the registry object is itself the container, so the cast works only on an
    /// object that implements both interfaces. Prism's DryIoc extension instead returns the
    /// separate DryIoc container that the registry wraps.
    /// </summary>
    public static class ContainerRegistryExtensions
    {
        /// <summary>
        /// The container behind the registry, as the application keeps it.
        /// </summary>
        public static global::DryIoc.IContainer GetContainer(this IContainerRegistry registry) => (global::DryIoc.IContainer)registry;
    }
}

namespace Prism.DryIoc
{
    /// <summary>
    /// Registrations by type and name, each transient, singleton or a given instance. A type that is not
    /// registered is built if it is a concrete class. Construction takes the public constructor with the
    /// most parameters it can supply: given instances, registered types, concrete classes other than
    /// Xamarin.Forms elements, and optional parameters, which get their default unless their type is registered.
    /// </summary>
    internal sealed class DryIocContainerExtension : IContainerExtension, global::DryIoc.IContainer
    {
        private readonly Dictionary<(Type, string), Registration> _registrations = new Dictionary<(Type, string), Registration>();

        public IContainerRegistry RegisterInstance(Type type, object instance) => Add(type, null, new Registration { Instance = instance });

        public IContainerRegistry RegisterSingleton(Type from, Type to) => Add(from, null, new Registration { To = to, Singleton = true });

        public IContainerRegistry Register(Type from, Type to) => Add(from, null, new Registration { To = to });

        public IContainerRegistry Register(Type from, Type to, string name) => Add(from, name, new Registration { To = to });

        public bool IsRegistered(Type type)
        {
            lock (_registrations)
                return _registrations.ContainsKey((type, null));
        }

        public object Resolve(Type type) => Resolve(type, null, new (Type, object)[0], new List<Type>());

        public object Resolve(Type type, string name) => Resolve(type, name, new (Type, object)[0], new List<Type>());

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters) => Resolve(type, null, parameters, new List<Type>());

        private IContainerRegistry Add(Type type, string name, Registration registration)
        {
            lock (_registrations)
                _registrations[(type, name)] = registration;
            return this;
        }

        private object Resolve(Type type, string name, (Type Type, object Instance)[] parameters, List<Type> path)
        {
            Registration registration;
            lock (_registrations)
                _registrations.TryGetValue((type, name), out registration);

            if (registration == null)
            {
                if (name != null || !IsConstructible(type))
                    throw Failure(type, path, name == null ? "it is not registered and is not a concrete class" : $"nothing is registered under the name '{name}'");
                return Create(type, parameters, path);
            }
            if (registration.To == null || !registration.Singleton)
                return registration.To == null ? registration.Instance : Create(registration.To, parameters, path);
            lock (registration)
                return registration.Instance ?? (registration.Instance = Create(registration.To, parameters, path));
        }

        private object Create(Type type, (Type Type, object Instance)[] parameters, List<Type> path)
        {
            if (path.Contains(type))
                throw Failure(type, path, "of a dependency cycle");

            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.IsOptional || Given(p, parameters) != null || IsRegistered(p.ParameterType)
                    || IsConstructible(p.ParameterType) && !typeof(Xamarin.Forms.Element).IsAssignableFrom(p.ParameterType)));
            if (constructor == null)
                throw Failure(type, path, "no public constructor has parameters it can supply");

            path.Add(type);
            try
            {
                var arguments = constructor.GetParameters().Select(p =>
                    Given(p, parameters)?.Instance
                    ?? (p.IsOptional && !IsRegistered(p.ParameterType) ? Default(p) : Resolve(p.ParameterType, null, new (Type, object)[0], path)));
                return constructor.Invoke(arguments.ToArray());
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                path.RemoveAt(path.Count - 1);
            }
        }

        private static (Type Type, object Instance)? Given(ParameterInfo parameter, (Type Type, object Instance)[] parameters)
        {
            foreach (var given in parameters)
                if (parameter.ParameterType.IsAssignableFrom(given.Type))
                    return given;
            return null;
        }

        private static object Default(ParameterInfo parameter)
            => parameter.HasDefaultValue && parameter.DefaultValue != null ? parameter.DefaultValue
                : parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;

        private static bool IsConstructible(Type type)
            => type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructors().Length > 0;

        private static ContainerResolutionException Failure(Type type, List<Type> path, string reason)
            => new ContainerResolutionException($"Cannot resolve {type.FullName}: {reason}. Path: {string.Join(" -> ", path.Concat(new[] { type }).Select(t => t.Name))}");

        private class Registration
        {
            public Type To;
            public object Instance;
            public bool Singleton;
        }
    }
}
