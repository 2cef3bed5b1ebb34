/*
 * Links an issue, by int id or by Guid, to an action; all three references are nullable.
 */
using System;

namespace Milanor.Building.Common.Model.Maintenance {
	public interface IIssueAction : IMaintenanceEntity {
		int? IssueId { get; set; }
		Guid? ActionId { get; set; }
		Guid? IssueGuid { get; set; }
	}
}
