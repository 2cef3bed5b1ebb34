/*
 * Postal address fields synchronized between client and server: label, street, house number with
 * extension, mailbox, zip code, city, a required country and an optional state.
 */
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IShortAddress : IClientServerEntity
  {
    string Label { get; set; }
    string Street { get; set; }
    int? HouseNumber { get; set; }
    string HouseNumberExtension { get; set; }
    string MailBox { get; set; }
    string ZipCode { get; set; }
    string City { get; set; }
    CountryType Country { get; set; }
    StateType? State { get; set; }
  }
}
