/*
 * Load must run before Add, Delete or Edit. It sets ParentStructure and fills ElementGroups: it
 * keeps only the parent's children whose type IsElementGroup accepts, then lists each group's own
 * children. Add and Edit send the change to IStructureService before they touch the list, so a
 * failed Add leaves ElementGroups unchanged.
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
    /// <summary>
    /// Edits element groups, the children of a parent structure of a group type, and the elements under
    /// each group. ElementGroups is the in-memory copy that Add, Delete and Edit keep in step with
    /// the service.
    /// </summary>
    public class EditStructureElementsViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;
        Structure ParentStructure { get; set; }
        /// <summary>
        /// Keyed by the group Structure objects themselves; the methods below find groups by Id,
        /// not by key lookup.
        /// </summary>
        public Dictionary<Structure, List<Structure>> ElementGroups { get; private set; }

        public EditStructureElementsViewModel(IStructureService structureService,
            IErrorService errorService,
           IReadOnlyUserStoreService userStoreService,
           IReservedIdService reservedIdService) : base(errorService, userStoreService)
        {
            _structureService = structureService;
        }


        public async Task Load(int structureId)
        {
            try
            {
                await Task.Run(() =>
                {
                    ParentStructure = this._structureService.Get(structureId);
                    Title = ParentStructure.Label;

                    var elementGroups = _structureService.ListByParent(structureId).Where(g => StructureBusinessRules.IsElementGroup(g.Type));

                    // Calls ListByParent once more for each group; a group whose Id is null makes
                    // Value throw.
                    ElementGroups = elementGroups.ToDictionary(g => g, g => _structureService.ListByParent(g.Id.Value));
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to Load StructureCheckPoints with stuctureId:'{structureId}'");
            }
        }

        public async Task Add(int elementGroupStructureId, string label = null)
        {
            try
            {
                // First throws when no loaded group has this id, and HandleException then receives
                // that error.
                var elementGroup = this.ElementGroups.First(g => g.Key.Id == elementGroupStructureId);

                // The new element takes the parent's building and site ids and gets the element
                // type that StructureBusinessRules pairs with the group's type.
                var structure = new Structure()
                {
                    BuildingStructureId = ParentStructure.BuildingStructureId,
                    SiteStructureId = ParentStructure.SiteStructureId,
                    ParentStructureId = elementGroupStructureId,
                    Label = label,
                    Type = StructureBusinessRules.GetStructureElementTypeByGroupType(elementGroup.Key.Type)
                };

                await this._structureService.Add(structure);

                // Added locally only after the service Add completes.
                elementGroup.Value.Add(structure);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to add Element for ElementGroup with Id:'{elementGroupStructureId}'");
            }
        }

        public async Task Delete(int elementStructureId)
        {
            try
            {
                await Task.Run(() =>
                {
                    // The element is deleted in the service before the local lookup, so an id
                    // missing from ElementGroups is still deleted and then throws from First.
                    this._structureService.DeleteStructure(elementStructureId);

                    // Null entries in a group list are skipped; only the first group holding the
                    // id is changed, and every matching entry is removed from it.
                    this.ElementGroups.First(g => g.Value.Any(s => s != null && s.Id == elementStructureId)).Value.RemoveAll(s => s != null && s.Id == elementStructureId);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to delete element with Id:'{elementStructureId}'");
            }
        }

        public async Task Edit(int elementStructureId, string label)
        {
            try
            {
                await Task.Run(() =>
                {
                    // Takes the first match across all groups; First throws if no group has the
                    // id, before anything is saved.
                    var element = this.ElementGroups.Values.Select(l => l.FirstOrDefault(s => s != null && s.Id == elementStructureId)).First(s => s != null);
                    // The cached object is renamed in place, so ElementGroups shows the new label
                    // even if Update then throws.
                    element.Label = label;

                    this._structureService.Update(element);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to delete element with Id:'{elementStructureId}'");
            }
        }
    }
}
