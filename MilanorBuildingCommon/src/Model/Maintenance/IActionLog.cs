/*
 * Records an action status entry, in which both the action Guid and the status may be null.
 */
using Milanor.Common.Enums;
using System;

namespace Milanor.Building.Common.Model.Maintenance {
	public interface IActionLog : IMaintenanceEntity {
		Guid? ActionId { get; set; }
		ActionStatusType? Status { get; set; }
	}
}
