/*
 * Loads the children of a parent structure for their labels to be edited in place on the
 * Structures list, leaving out types whose labels StructureBusinessRules marks as fixed. Save
 * re-reads the same filtered children from the service and calls Update only for those whose
 * stored label differs. Load must therefore run before Save.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Rules.Business;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel.Building
{
    public class EditStructureLabelsViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;
        /// <summary>
        /// Kept by Load so that Save can list the same children again.
        /// </summary>
        private int _parentStructureId;

        public List<Structure> Structures { get; private set; }

        public EditStructureLabelsViewModel(IStructureService structureService,
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService,
            IReservedIdService reservedIdService) : base(errorService, userStoreService)
        {
            _structureService = structureService;
        }

        public async Task Load(int parentStructureId)
        {
            try
            {
                await Task.Run(() =>
                {
                    this._parentStructureId = parentStructureId;

                    // The same filter is used in Save, so both lists hold the same set of
                    // children.
                    Structures = this._structureService.ListByParent(parentStructureId).Where(s => !StructureBusinessRules.GetStructureTypesWithFixedLabels().Contains(s.Type)).ToList();
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to load Structure list for BuildingLayer with structureId:'{parentStructureId}'");
            }
        }

        public async Task Save()
        {
            try
            {
                await Task.Run(() =>
                {
                    // A fresh list is needed because Structures holds the edited objects. For
                    // example, with loaded labels "A" and "B" and "B" edited to "C", only the
                    // second child is updated.
                    var currentStructures = _structureService.ListByParent(_parentStructureId).Where(s => !StructureBusinessRules.GetStructureTypesWithFixedLabels().Contains(s.Type)).ToList();

                    foreach (var structure in Structures)
                    {
                        // First throws if a child has been removed since Load. A null stored label
                        // is compared like any other value. The comparison is ordinal and
                        // case-sensitive, so a change of case counts as a change.
                        if (!string.Equals(currentStructures.First(s => s.Id == structure.Id).Label, structure.Label))
                        {
                            _structureService.Update(structure);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving labels for child structures of parent with StructureId '{_parentStructureId}'");
            }
        }
    }
}
