/*
 * Holds one free-text comment for a given structure within a given inspection; both ids are
 * required ints.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class StructureInspectionComment : AClientServerEntity, IStructureInspectionComment
    {
        public StructureInspectionComment() : base() { }

        [ForeignKey(typeof(Structure))]
        public int StructureId { get; set; }

        [ForeignKey(typeof(Inspection))]
        public int InspectionId { get; set; }

        public string Comment { get; set; }
    }
}
