/*
 * Extension on an Autofac ContainerBuilder that registers the host-supplied platform services as
 * instances. It then registers every concrete BaseService subclass in this assembly under all the
 * interfaces it implements.
 */
using System.Linq;
using System.Reflection;
using Autofac;
using Milanor.Building.App.DAL.Mocks;
using Milanor.Building.Common.Service;

namespace Milanor.Building.App.DAL
{
    public static class DependencyInjector
    {
        public static void AddAppDAL(this ContainerBuilder builder, IAppProperties appProperties, IAppConnectivity connectivity,
            INetworkClientService networkClientService, ILocaleService localeService, ILocationService locationService)
        {
            builder.RegisterInstance(appProperties);
            builder.RegisterInstance(connectivity);
            builder.RegisterInstance(localeService);
            builder.RegisterInstance(locationService);
            builder.RegisterInstance(networkClientService);
            
            
            // The database, user store and reserved-id services are singletons, so every service
            // resolved from the container works on the same instances.
            builder.RegisterType<BuildingDatabase>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<UserStoreService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ReservedIdService>().AsImplementedInterfaces().SingleInstance();
            // ErrorService has no lifetime set, so Autofac creates a new one for each dependency.
            builder.RegisterType<ErrorService>().AsImplementedInterfaces();

            //register BaseServices by type to be able to inject services in each other
            var baseServices = typeof(BaseService).GetTypeInfo().Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(BaseService)) && t != typeof(LocalMockLoginService) && !t.GetTypeInfo().IsAbstract &&
                            (t.GetTypeInfo().IsPublic || t.GetTypeInfo().IsNotPublic && !t.GetTypeInfo().IsNested) && !t.GetTypeInfo().IsInterface)
                .ToArray();
            // Each of these types gets Autofac's default lifetime of one instance per dependency.
            builder.RegisterTypes(baseServices).AsImplementedInterfaces();
        }
    }
}
