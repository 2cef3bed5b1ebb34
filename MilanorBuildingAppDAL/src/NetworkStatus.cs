/*
 * Network reachability states.
 */
namespace Milanor.Building.App.DAL
{
    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork,
        /// <summary>
        /// These aliases share the first three members' values, so NoNetwork equals NotReachable,
        /// which is 0.
        /// </summary>
        NoNetwork = NotReachable,
        Cellular = ReachableViaCarrierDataNetwork,
        WiFi = ReachableViaWiFiNetwork,
    }
}
