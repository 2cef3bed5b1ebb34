/*
 * Server-side user account with username, confirmation, activity and license flags, personal and
 * business names, language, country, optional state and a culture string.
 */
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface ILogin : IServerEntity
  {
    string Username { get; set; }
    bool Confirmed { get; set; }
    bool Active { get; set; }
    bool LicenseAgreed { get; set; }

    string FirstName { get; set; }
    string LastName { get; set; }
    string BusinessName { get; set; }

    LanguageType Language { get; set; }
    CountryType Country { get; set; }
    StateType? State { get; set; }
    string Culture { get; set; }
  }
}
