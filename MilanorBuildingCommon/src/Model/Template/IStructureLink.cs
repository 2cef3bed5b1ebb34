/*
 * Links a parent template structure to a child template structure at a given Index.
 */
namespace Milanor.Building.Common.Model.Template {
	public interface IStructureLink : IServerEntity {
		int TemplateParentStructureId { get; set; }
		int TemplateChildStructureId { get; set; }
		int Index { get; set; }
	}
}
