/*
 * For one business and root structure, states whether a template checklist root node is visible.
 * Created is required, while CreatedBy, Modified and ModifiedBy may be null.
 */
using System;

namespace Milanor.Building.Common.Model.Template {
	public interface IChecklistVisibility : IServerEntity {
		int BusinessId { get; set; }
		int RootStructureId { get; set; }
		int TemplateChecklistRootNodeId { get; set; }
		bool IsVisible { get; set; }
		DateTime Created { get; set; }
		int? CreatedBy { get; set; }
		DateTime? Modified { get; set; }
		int? ModifiedBy { get; set; }
	}
}
