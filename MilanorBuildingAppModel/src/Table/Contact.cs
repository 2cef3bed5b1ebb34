/*
 * Stores one contact person or company, with phone, email, bank details and remarks, optionally
 * tied to a login and an address row.
 */
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class Contact : AClientServerEntity, IContact, IGuidEntity
    {
        [ForeignKey(typeof(Login))]
        public int? LoginId { get; set; }

        /// <summary>
        /// Nullable, so a contact can exist without an address; because the Address property below
        /// is not a column, only this id persists the link.
        /// </summary>
        [ForeignKey(typeof(Address))]
        public int? AddressId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Company { get; set; }

        public LanguageType Language { get; set; }
        
        /// <summary>
        /// Marked obsolete, so using it raises a compiler warning, but it is still mapped as a
        /// column.
        /// </summary>
        [Obsolete]
        public string Mobile { get; set; }

        public string Telephone { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string AccountNumber { get; set; }

        public string IBAN { get; set; }

        public string BIC { get; set; }

        public string Remarks { get; set; }

        public GenderType? Gender { get; set; }

        public bool Favorite { get; set; }

        /// <summary>
        /// Excluded from the table by Ignore, so SQLite neither reads nor writes it; it holds a
        /// value only when code assigns one.
        /// </summary>
        [Ignore]
        public Address Address { get; set; }

        public Guid? Guid { get; set; }
    }
}
