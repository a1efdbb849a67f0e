// Stand-in for Xamvvm's IoC container (XamvvmIoC): singletons and multi-instance registrations,
// constructor injection with the greediest resolvable constructor, Lazy<T> parameters, and
// unregistered concrete classes built by their constructor. An unregistered interface resolves to null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamvvm
{
    public static class XamvvmIoC
    {
        static readonly Dictionary<Type, Func<object>> registrations = new Dictionary<Type, Func<object>>();

        public static void RegisterSingleton<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            var instance = new Lazy<object>(() => Build(typeof(TImplementation)));
            lock (registrations) registrations[typeof(TInterface)] = () => instance.Value;
        }

        public static void RegisterMultiInstance<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            lock (registrations) registrations[typeof(TInterface)] = () => Build(typeof(TImplementation));
        }

        public static T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        internal static object Resolve(Type type)
        {
            Func<object> create;
            lock (registrations) registrations.TryGetValue(type, out create);
            if (create != null) return create();
            if (IsLazy(type)) return typeof(XamvvmIoC).GetMethod(nameof(CreateLazy), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .MakeGenericMethod(type.GetGenericArguments()).Invoke(null, null);
            return IsConcrete(type) ? Build(type) : null;
        }

        static Lazy<T> CreateLazy<T>() where T : class => new Lazy<T>(Resolve<T>);

        static object Build(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)))
                ?? throw new InvalidOperationException($"No constructor of {type} can be resolved");
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }

        static bool CanResolve(Type type)
        {
            lock (registrations) if (registrations.ContainsKey(type)) return true;
            return IsLazy(type) || IsConcrete(type);
        }

        static bool IsLazy(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>);

        static bool IsConcrete(Type type) => type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type);
    }
}
