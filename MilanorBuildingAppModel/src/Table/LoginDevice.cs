/*
 * Describes one device registered to a login, with its token, names, platform, model and active
 * flag.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class LoginDevice : AServerEntity, ILoginDevice
    {
        public int LoginId { get; set; }
        public string DeviceToken { get; set; }
        public string DeviceName { get; set; }
        public string CustomDeviceName { get; set; }
        public bool Active { get; set; }
        public string Platform { get; set; }
        public string Model { get; set; }

        /// <summary>
        /// Returns the first non-null of custom name, device name, model and token; ?? skips only
        /// null, so an empty CustomDeviceName is returned as "".
        /// </summary>
        public string Format()
        {
            return CustomDeviceName ?? DeviceName ?? Model ?? DeviceToken;
        }
    }
}
