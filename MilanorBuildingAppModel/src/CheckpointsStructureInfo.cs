/*
 * Describes a structure and checklist node by id, path and label, along with its count of empty
 * checkpoints.
 */
namespace Milanor.Building.App.Model
{
    public class CheckpointsStructureInfo
    {
        public int? StructureId { get; set; }
        public string StructurePath { get; set; }
        public int? ChecklistNodeId { get; set; }
        public string ChecklistNodeLabel { get; set; }
        public int NumberOfEmptyCheckpoints { get; set; }
    }
}
