/*
 * Extends the multimedium record with the id of the structure it belongs to.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL.DbResult
{
    public class StructureMultimedium : Multimedium
    {
        public int StructureId { get; set; }
    }
}
