/*
 * Maps a maintenance action to the MaintenanceAction table, with its type, status, urgency,
 * scheduling fields and an optional intervention team; urgency checks are passed to the shared
 * business rules.
 */
using System;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Model.Maintenance;
using Milanor.Common.Enums;
using SQLite;

namespace Milanor.Building.App.Model.Table.Maintenance
{
    [Table("MaintenanceAction")]
    public class Action : AMaintenanceEntity, IAction
    {
        /// <summary>
        /// New actions start Open with Priority 2; sqlite-net replaces these defaults with stored
        /// column values when it loads a row.
        /// </summary>
        public Action()
        {
            Status = ActionStatusType.Open;
            Priority = 2;
        }

        [ForeignKey(typeof(InterventionTeam))]
        public Guid? InterventionTeamId { get; set; }

        // **TYPE**
        public ActionType Type { get; set; }

        // **STATUS**
        public ActionStatusType Status { get; set; }

        public UrgencyType? Urgency { get; set; }

        public string Instructions { get; set; }

        public string Feedback { get; set; }

        public DateTimeOffset? DueDate { get; set; }

        public int Priority { get; set; }

        public int? InterventionTeamPriority { get; set; }

        public DateTimeOffset? ScheduledOn { get; set; }
        
        /// <summary>
        /// A method, not a column; it passes the nullable Urgency to the shared rule, which decides
        /// the result, including for null.
        /// </summary>
        public bool IsUrgent()
        {
            return ActionBusinessRules.IsUrgent(Urgency);
        }
    }
}
