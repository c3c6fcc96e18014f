// Stand-in for XLabs.Ioc: the static service resolver and a simple instance container behind it.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    public static class Resolver
    {
        private static IResolver current;

        public static void SetResolver(IResolver resolver)
        {
            current = resolver;
        }

        /// <summary>
        /// Returns null when no resolver is set or nothing is registered for T.
        /// </summary>
        public static T Resolve<T>() where T : class
        {
            return current?.Resolve<T>();
        }
    }

    public class SimpleContainer
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public SimpleContainer Register<T>(T instance) where T : class
        {
            instances[typeof(T)] = instance;
            return this;
        }

        public IResolver GetResolver()
        {
            return new ContainerResolver(instances);
        }

        private class ContainerResolver : IResolver
        {
            private readonly Dictionary<Type, object> instances;

            public ContainerResolver(Dictionary<Type, object> instances)
            {
                this.instances = instances;
            }

            public T Resolve<T>() where T : class
            {
                return instances.TryGetValue(typeof(T), out var instance) ? (T)instance : null;
            }
        }
    }
}
