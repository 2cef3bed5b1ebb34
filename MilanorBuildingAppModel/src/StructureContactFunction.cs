/*
 * Pairs a structure contact with the path of its structure.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Model
{
    public class StructureContactFunction
    {
        public StructureContact StructureContact { get; set; }
        public string StructurePath { get; set; }
    }
}
