/*
 * Defines an intervention team with a label, an email and a flag marking it as linked to all
 * buildings.
 */
namespace Milanor.Building.Common.Model.Maintenance {
	public interface IInterventionTeam : IMaintenanceEntity {
		string Label { get; set; }
		bool IsLinkedToAllBuildings { get; set; }
		string Email { get; set; }
	}
}
