/*
 * Fills an Autofac ContainerBuilder with the app's dependencies. Platform-specific subclasses
 * supply properties, connectivity, locale, location and network client through the abstract
 * factory methods, and Load passes them to the data-access registration. Load then uses reflection
 * to register every public, concrete, non-interface type whose namespace contains the
 * BaseViewModel namespace, followed by the tile creation service. Builder must be assigned before
 * Load runs, because every registration helper writes to it.
 */
using Autofac;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Milanor.Building.App.DAL;
using Milanor.Building.App.ViewModel.BuildingTiles;
using Milanor.Building.Common.Service;

namespace Milanor.Building.App.ViewModel
{
    public abstract class CommonIocModule
    {
        #region Abstract create methods to be implemented by the app running on remaining platforms

        /// <summary>
        /// Each factory is called once per Load, and its result goes straight into the data-access
        /// registration.
        /// </summary>
        protected abstract AppProperties CreateAppProperties();
        protected abstract AppConnectivity CreateAppConnectivity();
        protected abstract ILocaleService CreateLocaleService();
        protected abstract ILocationService CreateLocationService();
        protected abstract INetworkClientService CreateNetworkClientService();

        #endregion

        public ContainerBuilder Builder { get; set; }

        public void Load()
        {
            DependencyInjector.AddAppDAL(Builder,
                                         CreateAppProperties(),
                                         CreateAppConnectivity(),
                                         CreateNetworkClientService(),
                                         CreateLocaleService(),
                                         CreateLocationService());

            // Get all classes from specified namespace
            List<Type> types = typeof(BaseViewModel).GetTypeInfo().Assembly.GetTypes().ToList()
                                                    .Where(t => t.Namespace?.Contains(typeof(BaseViewModel).Namespace) == true).ToList();
            // The namespace test uses Contains rather than equality, so nested namespaces such as
            // the BuildingTiles one are picked up too. This step drops abstract, non-public and
            // interface types, leaving only classes that can be instantiated.
            types = types.Where(t => !t.GetTypeInfo().IsAbstract && t.GetTypeInfo().IsPublic && !t.GetTypeInfo().IsInterface).ToList();
            RegisterTypes(types);
            RegisterAdditionalServices();
        }

        protected void RegisterTypes(List<Type> types)
        {
            // The first registration lets a view model be resolved by its own class. The second
            // exposes the same types through their interfaces, so each type is registered twice.
            Builder.RegisterTypes(types.ToArray());
            Builder.RegisterTypes(types.ToArray()).AsImplementedInterfaces();
        }

        protected void Register<TInterface, T>() where T : TInterface
        {
            Builder.RegisterType<T>().As<TInterface>();
        }

        protected void Register<T>()
        {
            Register<T, T>();
        }

        /// <summary>
        /// Unlike Register, the type is shared as a single instance and can be reached only through
        /// its interfaces, not through its own class.
        /// </summary>
        protected void RegisterInstance<T>()
        {
            Builder.RegisterType<T>().SingleInstance().AsImplementedInterfaces();
        }

        protected void RegisterInstance<T>(T instance) where T : class
        {
            Builder.RegisterInstance(instance).AsImplementedInterfaces();
        }

        private void RegisterAdditionalServices()
        {
            Builder.RegisterType<BuildingTileCreationService>().AsImplementedInterfaces();
        }
    }
}
