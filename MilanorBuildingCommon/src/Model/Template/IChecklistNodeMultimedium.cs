/*
 * Attaches multimedia and a file name to a template checklist node.
 */
namespace Milanor.Building.Common.Model.Template {
	public interface IChecklistNodeMultimedium : IServerEntity, IMultimediumLink {
		int TemplateChecklistNodeId { get; set; }
		string FileName { get; set; }
	}
}
