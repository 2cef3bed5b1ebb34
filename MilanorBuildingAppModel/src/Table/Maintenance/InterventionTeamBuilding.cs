/*
 * Row in MaintenanceInterventionTeamBuilding that pairs a required team Guid with a building Guid,
 * which may be null.
 */
using Milanor.Building.Common.Model.Maintenance;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table.Maintenance
{
    [Table("MaintenanceInterventionTeamBuilding")]
    public class InterventionTeamBuilding : AMaintenanceEntity, IInterventionTeamBuilding
    {
        public Guid InterventionTeamId { get; set; }
        public Guid? BuildingGuid { get; set; }
    }
}
