using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ObvaVex
{
    /// <summary>
    /// The application's service container. Services are registered explicitly, or found by scanning the
    /// program's assemblies: an interface or abstract class resolves to the single concrete class that
    /// implements it (one instance for the whole program), or to null when none does; a concrete class is
    /// built through its constructor, its parameters resolved in turn.
    /// </summary>
    public sealed class IoC
    {
        #region Attributes

        private readonly object syncRoot = new object();
        private readonly Dictionary<Type, (Type implementation, bool singleton)> registrations = new Dictionary<Type, (Type, bool)>();
        private readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();
        private readonly List<Assembly> assemblies = new List<Assembly> { typeof(IoC).Assembly };

        #endregion
        #region Properties

        /// <summary>
        /// Gets the container of the program.
        /// </summary>
        public static IoC Instance { get; } = new IoC();

        #endregion
        #region Methods

        /// <summary>
        /// Adds an assembly whose classes implement the program's services; the assemblies added last are
        /// searched first.
        /// </summary>
        public void AddCustomAssembly(Assembly assembly)
        {
            lock (syncRoot)
            {
                if (!assemblies.Contains(assembly))
                    assemblies.Insert(0, assembly);
            }
        }

        /// <summary>
        /// Registers the implementation of a service.
        /// </summary>
        /// <param name="singleton">True to share one instance, false to build a new one at each resolution.</param>
        public void Register<TInterface, TImplementation>(bool singleton = true) where TImplementation : TInterface
        {
            lock (syncRoot)
            {
                registrations[typeof(TInterface)] = (typeof(TImplementation), singleton);
                singletons.Remove(typeof(TInterface));
            }
        }

        /// <summary>
        /// Resolves a service.
        /// </summary>
        public T Resolve<T>() => (T)Resolve(typeof(T));

        /// <summary>
        /// Resolves a service of a type known at run time, as one of its base types.
        /// </summary>
        public T Resolve<T>(Type type) => (T)Resolve(type);

        /// <summary>
        /// Resolves a service.
        /// </summary>
        public object Resolve(Type type)
        {
            lock (syncRoot)
            {
                if (singletons.TryGetValue(type, out var instance))
                    return instance;

                if (registrations.TryGetValue(type, out var registration))
                {
                    instance = registration.singleton ? Shared(registration.implementation) : Create(registration.implementation);
                    if (registration.singleton)
                        singletons[type] = instance;
                    return instance;
                }

                if (type.IsInterface || type.IsAbstract)
                {
                    var implementation = FindImplementation(type);
                    return implementation == null ? null : singletons[type] = Shared(implementation);
                }

                return Create(type);
            }
        }

        /// <summary>
        /// Resolves every implementation of a service found in the scanned assemblies, each the one instance shared
        /// by every service it is found for.
        /// </summary>
        public IEnumerable<T> ResolveAll<T>()
        {
            lock (syncRoot)
            {
                return assemblies.SelectMany(a => Implementations(typeof(T), a)).Distinct().Select(t => (T)Shared(t)).ToList();
            }
        }

        /// <summary>
        /// Gets the one instance of an implementation, shared by every service it is found for.
        /// </summary>
        private object Shared(Type implementation)
        {
            if (!singletons.TryGetValue(implementation, out var instance))
                singletons[implementation] = instance = Create(implementation);
            return instance;
        }

        private static IEnumerable<Type> Implementations(Type service, Assembly assembly)
        {
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && service.IsAssignableFrom(t));
        }

        private Type FindImplementation(Type service)
        {
            foreach (var assembly in assemblies)
            {
                var candidates = Implementations(service, assembly).ToList();
                if (candidates.Count == 1)
                    return candidates[0];
                if (candidates.Count > 1)
                    throw new InvalidOperationException($"{service.FullName} has several implementations: {string.Join(", ", candidates.Select(t => t.FullName))}");
            }
            return null;
        }

        private object Create(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new InvalidOperationException($"{type.FullName} has no public constructor.");
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }

        #endregion
    }
}
