/*
 * Marks whether a structure has been checked within an inspection. It derives from no entity base
 * and has its own auto-increment key.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class InspectionStructure : IInspectionStructure
    {        
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        [ForeignKey(typeof(Inspection))]
        public int InspectionId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int StructureId { get; set; }

        public bool IsMarkedAsChecked { get; set; }
    }
}
