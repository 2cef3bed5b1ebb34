/*
 * Describes a Guid-keyed maintenance action: its type, status, optional urgency, instructions,
 * feedback, due date, schedule and an optional intervention team.
 */
using Milanor.Common.Enums;
using System;

namespace Milanor.Building.Common.Model.Maintenance {
	public interface IAction : IMaintenanceEntity {
		Guid? InterventionTeamId { get; set; }
		ActionType Type { get; set; }
		ActionStatusType Status { get; set; }
		UrgencyType? Urgency { get; set; }
		string Instructions { get; set; }
		string Feedback { get; set; }
		DateTimeOffset? DueDate { get; set; }
		/// <summary>
		/// Priority is a required int, while InterventionTeamPriority, the team id, the urgency and
		/// both dates may be null.
		/// </summary>
		int Priority { get; set; }
		int? InterventionTeamPriority { get; set; }
		DateTimeOffset? ScheduledOn { get; set; }
	}
}
