/*
 * Links an intervention team Guid to a building Guid, and the building Guid may be null.
 */
using System;

namespace Milanor.Building.Common.Model.Maintenance {
	public interface IInterventionTeamBuilding : IMaintenanceEntity {
		Guid InterventionTeamId { get; set; }
		Guid? BuildingGuid { get; set; }
	}
}
