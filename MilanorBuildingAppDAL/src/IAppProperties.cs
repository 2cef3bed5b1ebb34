/*
 * Declares the app's stored settings and device data: database and media paths, database version,
 * device token, server type, device name, sync timestamps and versions, and credentials kept for
 * older logins.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using System;
using Milanor.Building.App.Model.Config;

namespace Milanor.Building.App.DAL
{
    public interface IAppProperties
    {
        string GetDatabaseFilePath();
        string GetCorruptedDatabaseFilePath();
        string GetMultimediaFolder();
        int? DatabaseVersion { get; set; }
        string DeviceToken { get; }
        bool AskedCameraPermission { get; set; }
        string BaseApiLink { get; }
        string IOsAppUpdateURL { get; }
        bool LoggedInOnce { get; set; }
        AppInfo GetAppInfo();
        ServerType ServerType { get; set; }
        string CustomDeviceName { get; set; }
        /// <summary>
        /// One-way and two-way syncs keep separate timestamps; either may be null.
        /// </summary>
        DateTime? LastSuccessfullOneWaySync { get; set; }
        DateTime? LastSuccessfullTwoWaySync { get; set; }
        /// <summary>
        /// The app version and build number are kept next to the sync timestamps, and the build
        /// number may be null.
        /// </summary>
        string LastSuccessfulSyncAppVersion { get; set; }
        int? LastSuccessfulSyncBuildNumber { get; set; }

        // Backwards compatible login credentials
        int? GetBackwardsCompatibleLoginId();
        string GetBackwardsCompatibleLoginPasswordHash();
        void DeleteBackwardsCompatibleCredentials();
        void Clear();

        /// <summary>
        /// Connection settings are read as one Connections object.
        /// </summary>
        Connections GetConnections();
    }
}
