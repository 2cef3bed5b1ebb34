/*
 * Extends credentials with write-only permission and business product lists, product and
 * permission checks (single or multiple permissions, each form optionally scoped to a structure
 * id) and a culture lookup.
 */
using System.Collections.Generic;
using System.Globalization;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Model.Table
{
    public interface IAppLogin : ICredentials, ILogin
    {
        List<UserPermission> Permissions { set; }

        List<BusinessProduct> BusinessProducts { set; }

        bool CheckBusinessProduct(BuildingProductType product);

        bool CheckPermission(Permission permission, int? rootStructureId = null);

        bool CheckPermission(List<Permission> permissions, int? buildingStructureId = null);

        CultureInfo GetCultureInfo();
    }
}
