/*
 * Device registered for a login, with its token, names, platform, model and an active flag.
 */
namespace Milanor.Building.Common.Model
{
  public interface ILoginDevice : IServerEntity
  {
    int LoginId { get; set; }
    string DeviceToken { get; set; }
    string DeviceName { get; set; }
    string CustomDeviceName { get; set; }
    bool Active { get; set; }
    string Platform { get; set; }
    string Model { get; set; }
  }
}
