/*
 * Join row in MaintenanceIssueAction linking an issue to an action; the issue is held both as an
 * int foreign key and as a separate Guid, each nullable.
 */
using Milanor.Building.Common.Model.Maintenance;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table.Maintenance
{
    [Table("MaintenanceIssueAction")]
    public class IssueAction : AMaintenanceEntity, IIssueAction
    {
        [ForeignKey(typeof(Issue))]
        public int? IssueId { get; set; }

        [ForeignKey(typeof(Action))]
        public Guid? ActionId { get; set; }

        public Guid? IssueGuid { get; set; }
    }
}
