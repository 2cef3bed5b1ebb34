/*
 * Row in MaintenanceInterventionTeam holding a team's label and email, plus a flag that marks the
 * team as linked to all buildings.
 */
using Milanor.Building.Common.Model.Maintenance;
using SQLite;

namespace Milanor.Building.App.Model.Table.Maintenance
{
    [Table("MaintenanceInterventionTeam")]
    public class InterventionTeam : AMaintenanceEntity, IInterventionTeam
    {
        public string Label { get; set; }

        public bool IsLinkedToAllBuildings { get; set; }

        public string Email { get; set; }
    }
}
