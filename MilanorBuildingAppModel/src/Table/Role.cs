/*
 * A role with only a label; RolePermission and LoginRole rows refer to it by id.
 */
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Model.Table
{
    public class Role : AServerEntity, IRole
    {
        public string Label { get; set; }
    }
}
