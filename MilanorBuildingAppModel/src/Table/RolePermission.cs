/*
 * Grants one Permission to a role, so a role with several permissions has one row for each.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class RolePermission : AServerEntity, IRolePermission
    {
        [ForeignKey(typeof(Role))]
        public int RoleId { get; set; }

        public Permission Permission { get; set; }
    }
}
