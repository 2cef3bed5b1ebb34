/*
 * Supplies the Android implementations that the shared IoC module needs. Each factory override
 * creates a new instance of the Android class for app properties, connectivity, locale, location
 * or the network client.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Droid.Services;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Service;

namespace Milanor.Building.App.Droid
{
    public class DroidIocModule : CommonIocModule
    {
        protected override AppProperties CreateAppProperties()
        {
            // The constructor queries the package manager right away.
            return new DroidAppProperties();
        }

        protected override AppConnectivity CreateAppConnectivity()
        {
            return new DroidAppConnectivity();
        }

        protected override ILocaleService CreateLocaleService()
        {
            return new LocaleService();
        }

        protected override ILocationService CreateLocationService()
        {
            return new LocationService();
        }

        protected override INetworkClientService CreateNetworkClientService()
        {
            return new NetworkClientService();
        }
    }
}
