/*
 * Flattens a parent-child Structure list depth-first, starting from the items whose parent id
 * matches the given id.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL.Utilities
{
    public static class DALUtilities
    {
        public static List<Structure> ToFlatList(this List<Structure> items, int toplevelid)
        {
            var list = new List<Structure>();
            foreach (var item in items.Where(item => item.ParentStructureId == toplevelid))
            {
                list.Add(item);
                // Appends each item's subtree right after it. For example, with A(1) and C(3)
                // under 0 and B(2) under 1, the result is A, B, C.
                list = list.Union(items.ToFlatList(item.Id.Value)).ToList();
            }
            return list;
        }
    }
}
