/*
 * Plain data holder describing an app installation: device token, platform and hardware identity,
 * OS version, build details, and the app version and build number of the last successful sync,
 * which may be null.
 */
namespace Milanor.Building.Common.Model
{
    public class AppInfo
    {
        public string DeviceToken { get;set; }
        public Enums.AppType AppType { get; set; }
        public Milanor.Common.Enums.Platform Platform { get; set; }
        public string DeviceType { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }
        public string OSVersion { get; set; }
        public string DeviceName { get; set; }
        public string CustomDeviceName { get; set; }
        public int BuildNumber { get; set; }
        public string BuildType { get; set; }
        public string LastSuccessfulSyncAppVersion { get; set; }
        public int? LastSuccessfulSyncBuildNumber { get; set; }
        public string AppVersion { get; set; }
    }
}
