/*
 * Row in MaintenanceActionLog that stores a status value against an action, referenced by its Guid
 * ActionId; Status may be null.
 */
using Milanor.Building.Common.Model.Maintenance;
using Milanor.Common.Enums;
using System;
using SQLite;

namespace Milanor.Building.App.Model.Table.Maintenance
{
    [Table("MaintenanceActionLog")]
    public class ActionLog : AMaintenanceEntity, IActionLog
    {
        [ForeignKey(typeof(Action))]
        public Guid? ActionId { get; set; }
        public ActionStatusType? Status { get; set; }
    }
}
