/*
 * Assigns a role to a login, optionally scoped to a root structure through RootStructureId.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class LoginRole : AServerEntity, ILoginRole
    {
        [ForeignKey(typeof(Login))]
        public int LoginId { get; set; }

        [ForeignKey(typeof(Role))]
        public int RoleId { get; set; }

        public int? RootStructureId { get; set; }
    }
}
