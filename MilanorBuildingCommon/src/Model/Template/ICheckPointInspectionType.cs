/*
 * Marks a template check point as mandatory or not for one inspection type. Unlike most template
 * types here, it has no IServerEntity base.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model.Template {
	public interface ICheckPointInspectionType {
		InspectionType InspectionType { get; set; }
		bool Mandatory { get; set; }
		int TemplateCheckPointId { get; set; }
	}
}
