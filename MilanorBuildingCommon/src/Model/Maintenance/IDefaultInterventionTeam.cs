/*
 * Maps an action type to an intervention team Guid, with an optional building Guid.
 */
using Milanor.Common.Enums;
using System;

namespace Milanor.Building.Common.Model.Maintenance {
	public interface IDefaultInterventionTeam : IMaintenanceEntity {
		ActionType ActionType { get; set; }
		Guid InterventionTeamId { get; set; }
		Guid? BuildingGuid { get; set; }
	}
}
