/*
 * Holds the signed-in user's account data and answers product and permission checks against lists
 * assigned after loading. Culture resolution prefers an explicit culture string, falls back to
 * language, and combines either with the country.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Common.Culture;
using Milanor.Common.Enums;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Milanor.Building.App.Model.Table
{
    /*
        Server returns login data for multiple tables
        Client implements IAppLogin with all needed properties for the app. 
        App has no knowledge of ILogin interface, only implementations. This allows us extra data not outside the app.

        Server does not know login has interface IAppLogin
     */
    public class Login : AServerEntity, IAppLogin
    {
        //ILogin

        public string BusinessName { get; set; }
        public string Culture { get; set; }

        //IAppLogin

        public LanguageType Language { get; set; }
        public CountryType Country { get; set; }
        public StateType? State { get; set; }
        public string Username { get; set; }
        public bool Confirmed { get; set; }
        public bool Active { get; set; }
        public bool LicenseAgreed { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? LastLoginLocalTime { get; set; }
        public string PasswordHash { get; set; }

        /// <summary>
        /// Set-only from outside and not stored; it must be assigned before CheckBusinessProduct,
        /// because Any throws ArgumentNullException on a null list.
        /// </summary>
        [Ignore]
        public List<BusinessProduct> BusinessProducts { private get; set; } 
        /// <summary>
        /// Same rule as BusinessProducts: assign this before calling either CheckPermission
        /// overload.
        /// </summary>
        [Ignore]
        public List<UserPermission> Permissions { private get; set; }        

        public bool CheckBusinessProduct(BuildingProductType product)
        {
            return BusinessProducts.Any(p => p.ProductType == product);
        }

        /// <summary>
        /// Matches when an entry has the permission and one of three holds: no root was asked for,
        /// the entry's root is null (global), or the roots are equal. For example, root 5 matches
        /// entries with root null or 5, but not 7.
        /// </summary>
        public bool CheckPermission(Permission permission, int? rootStructureId = null)
        {
            return Permissions.Any(e => e.Permission == permission && (rootStructureId == null || e.RootStructureId == null || e.RootStructureId == rootStructureId));
        }

        /// <summary>
        /// True if any entry's permission is in the list, with the same root rule applied to
        /// buildingStructureId; an empty list always yields false.
        /// </summary>
        public bool CheckPermission(List<Permission> permissions, int? buildingStructureId = null)
        {
            return Permissions.Any(e => permissions.Contains(e.Permission) && (buildingStructureId == null || e.RootStructureId == null || e.RootStructureId == buildingStructureId));
        }

        /// <summary>
        /// Culture is used only when it is non-empty; otherwise Language picks the culture, and
        /// Country is passed in both cases.
        /// </summary>
        public CultureInfo GetCultureInfo()
        {
            if (!string.IsNullOrEmpty(Culture))
            {
                return CultureParser.GetCulture(Culture, Country);
            }
            else
            {
                return CultureParser.GetCulture(Language, Country);
            }
        }
    }
}
