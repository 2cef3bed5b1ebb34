/*
 * A stored address row with label, street, number, mailbox, postal, country, state and coordinate
 * fields, usable wherever the address interface is expected.
 */
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;
using SQLite;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Model.Table
{
    public class Address : AClientServerEntity,
        IAddress
    {
        #region Public properties

        public string Label { get; set; }

        public string Street { get; set; }

        public int? HouseNumber { get; set; }

        public string HouseNumberExtension { get; set; }
        
        public string BuildingEnterpriseNumber { get; set; }
        
        public string MailBox { get; set; }

        public string ZipCode { get; set; }

        public string City { get; set; }

        public CountryType Country { get; set; }

        public StateType? State { get; set; }

        public decimal? Latitude { get; set; }

        public decimal? Longitude { get; set; }

        #endregion

        #region Constructor

        public Address() { }

        /// <summary>
        /// Copies only the address fields. Id, version, audit fields and sync flags keep their
        /// defaults, so the copy does not share the source's row identity. A null argument throws.
        /// </summary>
        public Address(Address address)
        {
            Label = address.Label;
            Street = address.Street;
            HouseNumber = address.HouseNumber;
            HouseNumberExtension = address.HouseNumberExtension;
            BuildingEnterpriseNumber = address.BuildingEnterpriseNumber;
            MailBox = address.MailBox;
            ZipCode = address.ZipCode;
            City = address.City;
            Country = address.Country;
            State = address.State;
            Latitude = address.Latitude;
            Longitude = address.Longitude;
        }
        
        #endregion
    }
}
