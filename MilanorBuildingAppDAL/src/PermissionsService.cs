/*
 * Works out which permissions a login holds by joining role permissions, roles and login-role
 * links, then keeps only the permissions that the business's active products make available. Every
 * public method runs the same parameterized query with the login id and checks the rows against
 * the product-derived permission list, so a permission counts only when a role grants it and a
 * current product enables it. Each row carries a root structure id. The check methods accept a row
 * when it matches the requested structure or when its structure is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Lib;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;

namespace Milanor.Building.App.DAL
{
    internal class PermissionsService : BaseService, IPermissionsService
    {
        /// <summary>
        /// Table names come from the mapped entity types. ?1 is bound to the login id, and rows
        /// from deleted roles or deleted login-role links are left out.
        /// </summary>
        private readonly string _query = $@"
                SELECT rolePermission.Permission , loginRole.RootStructureId AS 'RootStructureId'
                FROM {typeof(RolePermission).GetSqlTableName()} rolePermission
                JOIN {typeof(Role).GetSqlTableName()} role  ON rolePermission.RoleId = role.Id
                JOIN {typeof(LoginRole).GetSqlTableName()} loginRole  ON loginRole.RoleId = role.Id
                WHERE loginRole.LoginId = ?1
                AND role.IsDeleted = 0
                AND loginRole.IsDeleted = 0
            ";

        public PermissionsService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
        }

        public IEnumerable<UserPermission> GetPermissionsForLogin(int loginId)
        {
            IEnumerable<UserPermission> permissions;
            try
            {
                var permissionQueryResults = Database.Query<PermissionQueryResult>(_query, loginId)
                    .Select(permissionQueryResult => new UserPermission
                    { Permission = permissionQueryResult.Permission, RootStructureId = permissionQueryResult.RootStructureId }).ToList();
                // Drops granted permissions that no active, unexpired product enables.
                permissions = permissionQueryResults.Where(p => GetAvailablePermissionsForBusiness().Contains(p.Permission)).ToList();
            }
            catch (Exception exception)
            {
                // Failures are reported through HandleException, and the caller gets an empty list
                // instead of an exception.
                HandleException(exception, "Failed to get login permission");
                permissions = Enumerable.Empty<UserPermission>();
            }
            return permissions;
        }

        public bool CheckPermission(Permission permission, int loginId, int? rootStructureId)
        {
            // A row with a null RootStructureId applies to any structure. For rows (A, 5) and (B,
            // null), a request for structure 5 keeps both rows, structure 7 keeps only B, and a
            // null request keeps only B.
            var permissionQueryResults = Database.Query<PermissionQueryResult>(_query, loginId)
                 .Where(e => e.RootStructureId == rootStructureId || e.RootStructureId == null).ToList();
            return GetAvailablePermissionsForBusiness().Contains(permission) && permissionQueryResults.Any(p => p.Permission == permission);
        }

        public bool CheckPermission(List<Permission> permissions, int loginId, int? rootStructureIds)
        {
            var permissionQueryResults = Database.Query<PermissionQueryResult>(_query, loginId)
                 .Where(e => e.RootStructureId == rootStructureIds || e.RootStructureId == null).ToList();
            // Returns true when at least one requested permission is product-enabled and at least
            // one requested permission is granted for the structure. The two tests look at the
            // list separately.
            return GetAvailablePermissionsForBusiness().Any(p => permissions.Contains(p)) && permissionQueryResults.Any(p => permissions.Contains(p.Permission));
        }

        private List<Permission> GetAvailablePermissionsForBusiness()
        {
            // A product is active when it is not deleted and has either no expiration date or one
            // later than the current UTC time.
            var productTypes = Database.Table<BusinessProduct>().Where(bp => bp.IsDeleted == false && (bp.ExpirationDate == null || bp.ExpirationDate > DateTime.UtcNow)).Select(bp => bp.ProductType).ToList();
            return PermissionBusinessRules.AvailablePermissionsByProducts(productTypes);
        }


        private class PermissionQueryResult
        {
            public int? RootStructureId { get; set; }

            public Permission Permission { get; set; }
        }
    }
}
