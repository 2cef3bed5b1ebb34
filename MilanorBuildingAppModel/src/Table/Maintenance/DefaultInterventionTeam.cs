/*
 * Row in MaintenanceDefaultInterventionTeam that pairs an action type with a required team id;
 * BuildingGuid, which may be null, optionally ties the pairing to a building.
 */
using System;
using Milanor.Building.Common.Model.Maintenance;
using Milanor.Common.Enums;
using SQLite;

namespace Milanor.Building.App.Model.Table.Maintenance
{
    [Table("MaintenanceDefaultInterventionTeam")]
    public class DefaultInterventionTeam : AMaintenanceEntity, IDefaultInterventionTeam
    {
        public ActionType ActionType { get; set; }

        public Guid InterventionTeamId { get; set; }

        public Guid? BuildingGuid { get; set; } 
    }
}
