/*
 * Holds one comment text for a given structure within a given inspection.
 */
namespace Milanor.Building.Common.Model {
	public interface IStructureInspectionComment : IClientServerEntity {
		int StructureId { get; set; }
		int InspectionId { get; set; }
		string Comment { get; set; }
	}
}
