/*
 * Describes one tile of a building's action menu: its title, texts, tile type and which structure
 * types show it, plus the open inspections it tracks. A tile is enabled only when both the
 * structure flag and the subscription flag are true, and the ITile members expose these values,
 * including the protected indicator.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel.BuildingTiles
{
    public class BuildingTile : ITile
    {
        public BuildingTileSupportedStructureType SupportedStructureType { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }
        public string DisabledDescription { get; set; }

        public TileType Type { get; set; }

        /// <summary>
        /// Both flags default to true, so a tile that sets neither of them is enabled.
        /// </summary>
        public bool Enabled => EnabledForStructure && EnabledForSubscription;
        public bool EnabledForStructure { get; set; } = true;
        public bool EnabledForSubscription { get; set; } = true;

        public InspectionType? InspectionType { get; set; }

        public List<ActionSummary> OpenMaintenanceTasks { get; set; }

        public List<Inspection> OpenInspections { get; set; }

        /// <summary>
        /// False when OpenInspections is null or empty.
        /// </summary>
        protected bool HasIndicator => OpenInspections?.Any() == true;

        public Inspection InspectionInProgress()
        {
            return OpenInspections?
                .FirstOrDefault(i => i.FlowStatus == InspectionFlowStatus.InProgress);
        }

        public Inspection ScheduledInspection()
        {
            var now = System.DateTime.UtcNow;
            // Ordering by the span from now ranks the same as ordering by ScheduledOn, so the
            // earliest date wins, past dates included: one day ago (-1 day) comes before tomorrow
            // (+1 day). Returns null when the list is null or holds no dated scheduled inspection.
            return OpenInspections?
                .Where(i => i.FlowStatus == InspectionFlowStatus.Scheduled && i.ScheduledOn.HasValue)
                .OrderBy(i => i.ScheduledOn.Value.Subtract(now)).FirstOrDefault();
        }

        string ITile.Title => Title;

        bool ITile.Enabled => Enabled;
        bool ITile.HasIndicator => HasIndicator;
        TileType ITile.Type => Type;
    }
}
