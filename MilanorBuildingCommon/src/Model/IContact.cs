/*
 * Contact record synchronized between client and server and also carrying a Guid. It holds names,
 * company, language, phone and email details, bank fields, remarks, gender and a favorite flag.
 */
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IContact : IClientServerEntity, IGuidEntity
  {
    /// <summary>
    /// Both links are nullable, so a contact can exist without a login or an address.
    /// </summary>
    int? LoginId { get; set; }
    int? AddressId { get; set; }

    string FirstName { get; set; }
    string LastName { get; set; }
    string Company { get; set; }

    LanguageType Language { get; set; }

    [System.Obsolete]
    string Mobile { get; set; }
    string Telephone { get; set; }
    string Fax { get; set; }

    string Email { get; set; }

    string AccountNumber { get; set; }
    string IBAN { get; set; }
    string BIC { get; set; }

    string Remarks { get; set; }

    GenderType? Gender { get; set; }
    bool Favorite { get; set; }
  }
}
