// Stand-in for Prism.Unity's container extension: Prism's registration and resolution calls on a
// Unity container.
using System;
using Prism.Ioc;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace Prism.Unity
{
    public class UnityContainerExtension : IContainerExtension
    {
        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container;
        }

        public IUnityContainer Instance { get; }

        public void RegisterInstance(Type type, object instance) => Instance.RegisterInstance(type, instance);

        public void RegisterSingleton(Type from, Type to) => Instance.RegisterType(from, to, new ContainerControlledLifetimeManager());

        public void Register(Type from, Type to) => Instance.RegisterType(from, to);

        /// <summary>
        /// A type registered under a name (a page registered for navigation) is built by its
        /// parameterless constructor where it has one: Unity would otherwise take the longest,
        /// NavigationPage's that wants a root page, which navigation pushes itself.
        /// </summary>
        public void Register(Type from, Type to, string name)
        {
            if (to.GetConstructor(Type.EmptyTypes) != null)
            {
                Instance.RegisterType(from, to, name, new InjectionConstructor());
            }
            else
            {
                Instance.RegisterType(from, to, name);
            }
        }

        public object Resolve(Type type) => Instance.Resolve(type);

        public object Resolve(Type type, string name) => Instance.Resolve(type, name);
    }

    public static class PrismIocExtensions
    {
        /// <summary>
        /// The Unity container under the application's container (for example, to hand it to a
        /// UnityServiceLocator).
        /// </summary>
        public static IUnityContainer GetContainer(this IContainerProvider containerProvider)
            => ((UnityContainerExtension)containerProvider).Instance;

        public static IUnityContainer GetContainer(this IContainerRegistry containerRegistry)
            => ((UnityContainerExtension)containerRegistry).Instance;
    }
}
