/*
 * Pairs a permission with an optional root structure id.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
    public class UserPermission
    {
        public Permission Permission { get; set; }
        public int? RootStructureId { get; set; }
    }
}
