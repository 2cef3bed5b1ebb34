/*
 * Loads the unit structures below a building layer so their labels can be edited, and writes each
 * one back on Save. Residences are read one level deeper, through the ResidenceContainer child;
 * other unit types are the layer's direct children minus that container. Save reads Structures, so
 * RefreshData must run first.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
	public class EditUnitsLabelsViewModel : BaseViewModel
	{
		private readonly IStructureService _structureService;

		public EditUnitsLabelsViewModel(IErrorService errorService, IReadOnlyUserStoreService userStoreService, IStructureService structureService)
			: base(errorService, userStoreService)
		{
			_structureService = structureService;
		}

		public IList<Structure> Structures { get; set; }

		public void RefreshData(int buildingLayerStructureId, UnitsType unitsType)
		{
			var children = _structureService.ListByParent(buildingLayerStructureId);
			if (unitsType == UnitsType.Residence)
			{
				// SingleOrDefault throws when there are two containers and yields null when there
				// is none; container.Id then throws.
				var container = children.SingleOrDefault(s => s.Type == StructureType.ResidenceContainer);
				Structures = _structureService.ListByParent(container.Id.Value);
			}
			else
			{
				Structures = children.Where(s => s.Type != StructureType.ResidenceContainer).ToList();
			}
		}

		/// <summary>
		/// Makes one Update call per structure whether or not it changed; exceptions propagate
		/// unwrapped.
		/// </summary>
		public void Save()
		{
			foreach (var structure in Structures)
			{
				this._structureService.Update(structure);
			}
		}
	}
}
