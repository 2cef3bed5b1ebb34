/*
 * A node of a template checklist. ParentId is nullable, and so are the root and location structure
 * ids and the node type; Label, Index and Comment complete it.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model.Template {
	public interface IChecklistNode : IServerEntity {
		string Label { get; set; }
		int? RootStructureId { get; set; }
		int Index { get; set; }
		int? LocationStructureId { get; set; }
		int? ParentId { get; set; }
		TemplateChecklistNodeType? Type { get; set; }
		string Comment { get; set; }
	}
}
