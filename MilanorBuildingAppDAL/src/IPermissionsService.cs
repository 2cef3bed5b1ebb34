/*
 * Declares reading a login's permissions and checking one permission or a list of them for a
 * login, optionally within one building.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL
{
    public interface IPermissionsService
    {
        IEnumerable<UserPermission> GetPermissionsForLogin(int loginId);

        bool CheckPermission(Permission permission, int loginId, int? buildingId = null);

        bool CheckPermission(List<Permission> permissions, int loginId, int? buildingId = null);
    }
}
