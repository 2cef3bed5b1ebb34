/*
 * A template structure definition with a type, label, reference and Active flag, separate from
 * Model.IStructure.
 */
namespace Milanor.Building.Common.Model.Template {
	public interface IStructure : IServerEntity {
		Enums.StructureType Type { get; set; }
		string Label { get; set; }
		string Reference { get; set; }
		bool Active { get; set; }
	}
}
