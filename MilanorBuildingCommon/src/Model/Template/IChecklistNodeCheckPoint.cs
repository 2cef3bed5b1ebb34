/*
 * Attaches a template check point to a checklist node, with a mandatory flag, a comment and an
 * Index that may be null.
 */
namespace Milanor.Building.Common.Model.Template {
	public interface IChecklistNodeCheckPoint : IServerEntity {
		int TemplateChecklistNodeId { get; set; }
		int TemplateCheckPointId { get; set; }
		bool Mandatory { get; set; }
		int? Index { get; set; }
		string Comment { get; set; }
	}
}
