/*
 * Assigns a template check point to a structure for one inspection type, with a flag saying
 * whether it is mandatory there.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model {
	public interface IStructureTemplateCheckPoint : IClientServerEntity {
		int StructureId { get; set; }
		int TemplateCheckPointId { get; set; }
		InspectionType InspectionType { get; set; }
		bool Mandatory { get; set; }
	}
}
