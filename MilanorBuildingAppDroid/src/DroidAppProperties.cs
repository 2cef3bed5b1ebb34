/*
 * Implements the app property store on Android using one private shared-preferences file, where
 * each value is keyed by its PropertyType enum name. It also reports the package version and the
 * device details from Android's build information. Every write is committed right away, and a
 * missing key is read back as null.
 */
using System;
using Android.App;
using Android.Content;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Droid
{
    public class DroidAppProperties : DAL.AppProperties
    {
        #region Preferences
        /// <summary>
        /// This is the name of the preferences file. Changing it would leave values already stored
        /// on devices unreachable.
        /// </summary>
        private static string MilanorRoomsPreferences = "MilanorRoomsPreferences";

        /// <summary>
        /// The preferences object is looked up again on every access instead of being cached in a
        /// field.
        /// </summary>
        private ISharedPreferences Preferences =>
            (Application.Context.GetSharedPreferences(MilanorRoomsPreferences, FileCreationMode.Private));

        #endregion

        /// <summary>
        /// Both values come from the running package's info: VersionName becomes AppVersion, and
        /// LongVersionCode is cast to int to become BuildNumber.
        /// </summary>
        public DroidAppProperties()
        {
            AppInfo.AppVersion = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0)
                .VersionName;
            AppInfo.BuildNumber = (int)Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0)
                .LongVersionCode;
        }

        protected override string GetLibraryPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// The first read with no stored token creates a random GUID and saves it. Later reads
        /// return that same string until the key is deleted.
        /// </summary>
        public override string DeviceToken
        {
            get
            {
                var currentValue = GetString(PropertyType.DeviceToken);
                if (string.IsNullOrEmpty(currentValue))
                {
                    currentValue = Guid.NewGuid()
                        .ToString();
                    SetString(PropertyType.DeviceToken, currentValue);
                }

                return currentValue;
            }
        }

        /// <summary>
        /// A null value removes the key rather than storing a placeholder, so GetInt afterwards
        /// returns null.
        /// </summary>
        protected override void SetInt(DAL.AppProperties.PropertyType type, int? value)
        {
            if (value.HasValue)
            {
                var prefEditor = Preferences.Edit();
                prefEditor.PutInt(type.ToString(), value.Value);
                prefEditor.Commit();
            }
            else
            {
                DeleteProperty(type);
            }
        }

        protected override int? GetInt(DAL.AppProperties.PropertyType type)
        {
            // This check lets a stored 0 be told apart from an absent key, so the default of 0
            // below is only used when the key is present.
            if (Preferences.Contains(type.ToString()))
            {
                return Preferences.GetInt(type.ToString(), 0);
            }

            return null;
        }

        protected override void SetString(DAL.AppProperties.PropertyType type, string value)
        {
            var prefEditor = Preferences.Edit();
            prefEditor.PutString(type.ToString(), value);
            prefEditor.Commit();
        }

        protected override string GetString(DAL.AppProperties.PropertyType type)
        {
            // Returns null when the key has never been set or has been deleted.
            return Preferences.GetString(type.ToString(), null);
        }

        protected override void DeleteProperty(DAL.AppProperties.PropertyType type)
        {
            var prefEditor = Preferences.Edit();
            prefEditor.Remove(type.ToString());
            prefEditor.Commit();
        }

        protected override Platform Platform => Platform.Android;
        protected override string DeviceName => Xamarin.Essentials.DeviceInfo.Name;
        protected override string DeviceType => global::Android.OS.Build.Device;
        protected override string OSVersion => global::Android.OS.Build.VERSION.Release;
        protected override string DeviceManufacturer => global::Android.OS.Build.Manufacturer;
        protected override string DeviceModel => global::Android.OS.Build.Model;

    }
}
