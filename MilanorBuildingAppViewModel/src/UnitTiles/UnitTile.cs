/*
 * Describes one tile in a unit's menu: its text, kind, optional inspection type and unit. A tile
 * counts as enabled only when both the structure flag and the subscription flag are true, and both
 * default to true.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel.BuildingTiles;
using Milanor.Building.App.ViewModel.Models.API;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel.UnitTiles
{
	public class UnitTile : ITile
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public string DisabledDescription { get; set; }
		public TileType Type { get; set; }

		public bool EnabledForStructure { get; set; } = true;
		public bool EnabledForSubscription { get; set; } = true;
		public bool Enabled => EnabledForStructure && EnabledForSubscription;

		public InspectionType? InspectionType { get; set; }

		public List<ActionSummary> OpenMaintenanceTasks { get; set; }

		public IUnit Unit { get; set; }

		/// <summary>
		/// True when the unit has an open inspection of this tile's type. Also true when Unit or
		/// its Inspections is null.
		/// </summary>
		protected bool HasIndicator =>
			Unit?.Inspections?.Any(x => x.FlowStatus == InspectionFlowStatus.Open && x.Type == InspectionType) ?? true;

		#region Explicit Implementation

		string ITile.Title => Title;
		bool ITile.Enabled => Enabled;
		bool ITile.HasIndicator => HasIndicator;
		TileType ITile.Type => Type;

		#endregion
	}
}
