/*
 * Base for platform-specific persistent settings. Subclasses supply string and int storage keyed
 * by PropertyType, plus device details and the library path. The base adds DateTime and bool
 * storage encoded as strings, file paths under the library folder, server selection, and an
 * AppInfo snapshot taken at construction. ServerType drives both the Connections object and the
 * API link, so switching server changes them on the next read.
 */
using Milanor.Building.App.Model.Config;
using Milanor.Building.Common.Enums;
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Milanor.Building.App.DAL
{
    public abstract class AppProperties : IAppProperties
    {
        #region Properties

        /// <summary>
        /// Caches the multimedia path after the first call to GetMultimediaFolder.
        /// </summary>
        private string _multimediaFolder;

        #endregion

        #region Abstract methods

        protected abstract string GetLibraryPath();

        public abstract string DeviceToken { get; }

        protected abstract void SetInt(PropertyType type, int? value);

        protected abstract int? GetInt(PropertyType type);

        protected abstract void SetString(PropertyType type, string value);

        protected abstract string GetString(PropertyType type);

        protected abstract void DeleteProperty(PropertyType type);

        protected abstract Platform Platform { get; }

        protected abstract string DeviceName { get; }

        protected abstract string DeviceType { get; }

        protected abstract string OSVersion { get; }

        protected abstract string DeviceManufacturer { get; }

        protected abstract string DeviceModel { get; }

        #endregion

        /// <summary>
        /// The base constructor calls abstract members, so the subclass overrides run before the
        /// subclass's own constructor body. They must work without state set up there.
        /// </summary>
        public AppProperties()
        {
            // The base AppInfo is a get-only snapshot taken here. Later changes to
            // CustomDeviceName, ServerType or the sync version do not show in it, while
            // BaseApiLink reads ServerType anew each time.
            AppInfo = new Common.Model.AppInfo
            {
                Platform = Platform,
                DeviceToken = DeviceToken,
                DeviceName = DeviceName,
                DeviceType = DeviceType,
                Model = DeviceModel,
                CustomDeviceName = CustomDeviceName,
                Manufacturer = DeviceManufacturer,
                OSVersion = OSVersion,
                BuildType = GetConnections().ServerName,
                LastSuccessfulSyncAppVersion = LastSuccessfulSyncAppVersion,
                LastSuccessfulSyncBuildNumber = LastSuccessfulSyncBuildNumber,
                AppType = AppType.Inspection_App
            };
        }

        public string GetDatabaseFilePath()
        {
            return Path.Combine(GetLibraryPath(), "buildingDb.db3");
        }

        public string GetCorruptedDatabaseFilePath()
        {
            return Path.Combine(GetLibraryPath(), "buildingDb_corrupt.db3");
        }

        /// <summary>
        /// The folder is created on the first call and the path is cached. If the directory is
        /// removed later, it is not recreated.
        /// </summary>
        public string GetMultimediaFolder()
        {
            if (_multimediaFolder == null)
            {
                _multimediaFolder = Path.Combine(GetLibraryPath(), "Multimedia");
                if (!Directory.Exists(_multimediaFolder))
                {
                    Directory.CreateDirectory(_multimediaFolder);
                }
            }

            return _multimediaFolder;
        }

        #region IAppProperties

        public int? DatabaseVersion
        {
            get { return GetInt(PropertyType.DatabaseVersion); }
            set { SetInt(PropertyType.DatabaseVersion, value); }
        }

        public DateTime? LastSuccessfullTwoWaySync
        {
            get { return GetDateTime(PropertyType.LastSuccessfullTwoWaySync); }
            set { SetDateTime(PropertyType.LastSuccessfullTwoWaySync, value); }
        }

        public DateTime? LastSuccessfullOneWaySync
        {
            get { return GetDateTime(PropertyType.LastSuccessfullOneWaySync); }
            set { SetDateTime(PropertyType.LastSuccessfullOneWaySync, value); }
        }

        /// <summary>
        /// Deletes every stored property except six: custom device name, camera permission, device
        /// token, database version, logged-in flag and server type. The remaining six, including
        /// the sync timestamps and the legacy login keys, are removed. Any member added to
        /// PropertyType later is cleared by default.
        /// </summary>
        public void Clear()
        {
            var types = new List<PropertyType>((PropertyType[])Enum.GetValues(typeof(PropertyType)));

            // do not clear these properties
            types.Remove(PropertyType.CustomDeviceName);
            types.Remove(PropertyType.AskedCameraPermission);
            types.Remove(PropertyType.DeviceToken);
            types.Remove(PropertyType.DatabaseVersion);

			types.Remove(PropertyType.LoggedInOnce);
			types.Remove(PropertyType.ServerType);

			foreach (var type in types)
            {
                DeleteProperty(type);
            }
        }

        public bool AskedCameraPermission
        {
            // A missing or unparsable value reads as false.
            get { return GetBool(PropertyType.AskedCameraPermission) == true; }
            set { SetBool(value, PropertyType.AskedCameraPermission); }
        }

        public string BaseApiLink
        {
            get { return GetConnections().ApiUrl; }
        }

		public ServerType ServerType
		{
			get
			{
				// The value is stored as the enum name. Empty or unrecognised text reads as
				// Production.
				var result = GetString(PropertyType.ServerType);
				if (!string.IsNullOrEmpty(result) &&
					Enum.TryParse(result, out ServerType serverType))
					return serverType;
				else
					return ServerType.Production; // default value when nothing has been set
			}
			set
			{
				SetString(PropertyType.ServerType, value.ToString());
			}
		}

		public bool LoggedInOnce
		{
			get { return GetBool(PropertyType.LoggedInOnce) == true; }
			set { SetBool(value, PropertyType.LoggedInOnce); }
		}

		public string LastSuccessfulSyncAppVersion
        {
            get { return GetString(PropertyType.LastSuccessfulSyncAppVersion); }
            set { SetString(PropertyType.LastSuccessfulSyncAppVersion, value); }
        }

        public int? LastSuccessfulSyncBuildNumber
        {
            get { return GetInt(PropertyType.LastSuccessfulSyncBuildNumber); }
            set { SetInt(PropertyType.LastSuccessfulSyncBuildNumber, value); }
        }

        public string CustomDeviceName
        {
            get { return GetString(PropertyType.CustomDeviceName); }
            set { SetString(PropertyType.CustomDeviceName, value); }
        }
        /// <summary>
        /// These read credentials kept under the obsolete keys.
        /// DeleteBackwardsCompatibleCredentials removes both keys together.
        /// </summary>
        public int? GetBackwardsCompatibleLoginId()
        {
            return GetInt(PropertyType.CurrentLoginId);
        }

        public string GetBackwardsCompatibleLoginPasswordHash()
        {
            return GetString(PropertyType.CurrentLoginPasswordHash);
        }

        public void DeleteBackwardsCompatibleCredentials()
        {
            DeleteProperty(PropertyType.CurrentLoginId);
            DeleteProperty(PropertyType.CurrentLoginPasswordHash);
        }

        public virtual Common.Model.AppInfo AppInfo { get; }

        [Obsolete("30/11/22: Use AppInfo property.")]
        public Common.Model.AppInfo GetAppInfo() => AppInfo;

        #endregion

        /// <summary>
        /// The obsolete members stay in the enum, so Clear, which enumerates every value, still
        /// removes them.
        /// </summary>
        protected enum PropertyType
        {
            DatabaseVersion,
            LastSuccessfullTwoWaySync,
            LastSuccessfullOneWaySync,
            LastSuccessfulSyncAppVersion,
            LastSuccessfulSyncBuildNumber,

			[Obsolete("Used for backwardscompatibility after version 1.0.15")]
			CurrentLoginId,

			[Obsolete("Used for backwardscompatibility after version 1.0.15")]
			CurrentLoginPasswordHash,

			CustomDeviceName,
			DeviceToken,
			AskedCameraPermission,
			LoggedInOnce,
			ServerType,
        }

        /// <summary>
        /// Null deletes the key rather than storing an empty value. The invariant format keeps
        /// seven fractional digits but no offset, so the DateTimeKind is lost and GetDateTime
        /// returns Unspecified.
        /// </summary>
        private void SetDateTime(PropertyType type, DateTime? value)
        {
            if (!value.HasValue)
            {
                DeleteProperty(type);
            }
            else
            {
                var valueString = value.Value.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
                SetString(type, valueString);
            }
        }

        private DateTime? GetDateTime(PropertyType type)
        {
            var valueString = GetString(type);
            // DateTime.Parse throws on text that is not a valid date; only null or empty gives
            // null.
            if (!string.IsNullOrEmpty(valueString)) return DateTime.Parse(valueString, CultureInfo.InvariantCulture);
            return null;
        }

        private void SetBool(bool? value, PropertyType type)
        {
            if (!value.HasValue)
            {
                DeleteProperty(type);
            }
            else
            {
                // Stored as "True" or "False". bool.TryParse ignores case, so the value reads back
                // the same.
                var stringValue = value.Value.ToString();
                SetString(type, stringValue);
            }
        }

        private bool? GetBool(PropertyType type)
        {
            var stringValue = GetString(type);
            bool booleanValue;
            if (stringValue != null && bool.TryParse(stringValue, out booleanValue))
            {
                return booleanValue;
            }
            return null;
        }

        /// <summary>
        /// A new Connections object is built on each call from the current ServerType.
        /// </summary>
        public Connections GetConnections() => new Connections(ServerType);

        public string IOsAppUpdateURL => GetConnections().IOsAppUpdateURL;
    }
}
