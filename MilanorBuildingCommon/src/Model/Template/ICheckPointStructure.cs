/*
 * Places a template check point under a template structure at a given Index.
 */
namespace Milanor.Building.Common.Model.Template {
	public interface ICheckPointStructure : IServerEntity {
		int TemplateStructureId { get; set; }
		int TemplateCheckPointId { get; set; }
		int Index { get; set; }
	}
}
