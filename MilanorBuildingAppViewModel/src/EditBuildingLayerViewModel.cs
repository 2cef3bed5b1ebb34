/*
 * Edits one building-layer structure and its direct children through the structure and template
 * services. One of the two Init methods must run first. InitCreateNewBuildingLayer adds a new
 * layer, plus a private-units container for a physical building. InitModifiyBuildingLayer loads an
 * existing layer and splits its children into common areas and the private units held under that
 * container. Both then set the title and load template lists for the layer type, which the add,
 * save, duplicate and delete methods build on.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class EditBuildingLayerViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;
        private readonly ITemplateStructureService _templateStructureService;
        private readonly IBuildingDatabase _buildingDatabase;

        public App.Model.Table.Structure BuildingLayerStructure { get; private set; }
        /// <summary>
        /// Both child lists start empty rather than null, so adding and saving work right after a
        /// create, where nothing fills them and the first added child gets position 1.
        /// </summary>
        public List<App.Model.Table.Structure> PrivateUnits { get; private set; } = new List<App.Model.Table.Structure>();
        public List<App.Model.Table.Structure> CommonAreas { get; private set; } = new List<App.Model.Table.Structure>();
        public List<ListItem<int>> CommonAreaTemplates { get; private set; }
        public List<ListItem<int>> PrivateUnitTemplates { get; private set; }
        /// <summary>
        /// Container that private units hang under, one level below the layer; a physical-building
        /// layer gets one created when it has none.
        /// </summary>
        public App.Model.Table.Structure PrivateUnitsStructure { get; private set; }

        public EditBuildingLayerViewModel(IStructureService structureService,
                                            ITemplateStructureService templateStructureService,
                                            IErrorService errorService,
                                            IReadOnlyUserStoreService userStoreService,
                                            IBuildingDatabase buildingDatabase)
           : base(errorService, userStoreService)
        {
            _structureService = structureService;
            _templateStructureService = templateStructureService;
            _buildingDatabase = buildingDatabase;
            Title = Localization.BuildingLayer;
        }

        /// <summary>
        /// Accepts only the types StructureBusinessRules lists as building-layer types and
        /// otherwise throws, naming the rejected type and the allowed ones. It runs before a
        /// create, after loading a layer to modify, and before duplicating.
        /// </summary>
        private void CheckStructureType(StructureType structureType)
        {
            var buildingLayerStructureTypes = StructureBusinessRules.GetBuildingLayerStructureTypes();
            if (!buildingLayerStructureTypes.Contains(structureType))
            {
                throw new MilanorBuildingException($"Cannot create/edit buildingLayer with structureType:'{structureType}', only the following structureTypes are allowed:'{string.Join(",", buildingLayerStructureTypes)}'");
            }
        }

        public async Task InitCreateNewBuildingLayer(int buildingStructureId, StructureType structureType = StructureType.PhysicalBuilding, string label = null)
        {
            try
            {
                // Checked before the transaction opens, so a disallowed type stops the call before
                // anything is added.
                CheckStructureType(structureType);
                using (var transaction = _buildingDatabase.CreateTransactionScope())
                {
                    // Only the parent's SiteStructureId is used; the building id passed in serves
                    // as both parent and building id of the new layer.
                    var parentStructure = _structureService.Get(buildingStructureId);

                    BuildingLayerStructure = new App.Model.Table.Structure()
                    {
                        Type = structureType,
                        Label = label ?? EnumTranslations.GetTranslation<StructureType>(structureType),
                        BuildingStructureId = buildingStructureId,
                        SiteStructureId = parentStructure.SiteStructureId,
                        ParentStructureId = buildingStructureId
                    };

                    // CreatePrivateUnitsStructure uses BuildingLayerStructure.Id as its parent id,
                    // so this Add must come first. Complete is reached only after both adds
                    // succeed.
                    await _structureService.Add(BuildingLayerStructure);

                    if (structureType == StructureType.PhysicalBuilding)
                    {
                        PrivateUnitsStructure = await CreatePrivateUnitsStructure(BuildingLayerStructure);
                    }
                    transaction.Complete();
                }

                Title = BuildingLayerStructure.Label;

                // Templates load after the transaction block, once the layer type is known.
                await LoadTemplates();

            }
            catch (Exception ex)
            {
                // HandleException returns the exception to throw, so every failure is rethrown
                // with this context message.
                throw HandleException(ex, $"Failed InitCreateNewBuildingLayer with buildingStructureId:'{buildingStructureId}'");
            }
        }

        public async Task InitModifiyBuildingLayer(int buildingLayerStructureId)
        {
            try
            {
                BuildingLayerStructure = await Task.Run(() => _structureService.Get(buildingLayerStructureId)).ConfigureAwait(false);
                CheckStructureType(BuildingLayerStructure.Type);

                var allChilds = await Task.Run(() => _structureService.ListByParent(buildingLayerStructureId)).ConfigureAwait(false);

                // Every child that is not the private-units container counts as a common area,
                // whatever the layer type.
                CommonAreas = allChilds.Where(s => s.Type != StructureType.PrivateUnits).ToList();
                // SingleOrDefault throws if a layer has two private-units containers, and gives
                // null if it has none.
                PrivateUnitsStructure = allChilds.SingleOrDefault(s => s.Type == StructureType.PrivateUnits);

                if (BuildingLayerStructure.Type == StructureType.PhysicalBuilding)
                {
                    // An existing physical-building layer without a container gets one here, so
                    // the private units always have a parent.
                    if (PrivateUnitsStructure == null)
                    {
                        PrivateUnitsStructure = await CreatePrivateUnitsStructure(BuildingLayerStructure).ConfigureAwait(false);
                    }
                    // Private units are children of the container, not of the layer, hence a
                    // second ListByParent call.
                    PrivateUnits = await Task.Run(() => _structureService.ListByParent(PrivateUnitsStructure.Id.Value));
                }

                Title = BuildingLayerStructure.Label;

                await LoadTemplates();
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed InitModifiyBuildingLayer with buildingLayerStructureId:'{buildingLayerStructureId}'");
            }
        }

        public async Task AddChildStructureAsync(int templateStructureId)
        {
            try
            {
                // The template's type decides both the parent and the list the new structure
                // joins.
                StructureTemplateDetail structureTemplate = await Task.Run(() => _templateStructureService.Get(templateStructureId));

                int parentStructureId = BuildingLayerStructure.Id.Value;

                if (StructureBusinessRules.IsPrivateUnit(structureTemplate.Type))
                {
                    parentStructureId = PrivateUnitsStructure.Id.Value;
                }

                // The position passed is one past the current count of the list the new structure
                // joins. For example, with 3 common areas a new common area gets 4.
                int position = (StructureBusinessRules.IsPrivateUnit(structureTemplate.Type) ? PrivateUnits.Count : CommonAreas.Count) + 1;
                App.Model.Table.Structure structure = await _structureService.CreateFromTemplate(structureTemplate, parentStructureId, BuildingLayerStructure.BuildingStructureId.Value, BuildingLayerStructure.SiteStructureId, position);

                // The new structure is appended in memory so the next position computed counts it.
                if (StructureBusinessRules.IsPrivateUnit(structureTemplate.Type))
                {
                    PrivateUnits.Add(structure);
                }
                else
                {
                    CommonAreas.Add(structure);
                }

            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Add child structure based on templateStructureId:'{templateStructureId}' to buildingLayer with StructureId:'{BuildingLayerStructure?.Id}'");
            }
        }

        /// <summary>
        /// Awaits one at a time, so each position reflects earlier adds. For example, with 2 common
        /// areas, three common-area templates get positions 3, 4 and 5. A failure stops the loop,
        /// and structures added before it stay.
        /// </summary>
        public async Task AddMultipleChildStructuresAsync(params int[] templateStructureIds)
        {
            foreach (int structureId in templateStructureIds)
            {
                await AddChildStructureAsync(structureId);
            }
        }

        /// <summary>
        /// Runs the child count query on a worker thread and passes its nullable result through
        /// unchanged.
        /// </summary>
        public async Task<int?> GetPrivateUnitsAndCommonAreasCount(int parentStructureId)
        {
            try
            {
                var result = await Task.Run(() => _structureService.GetChildStructuresNumber(parentStructureId));
                return result;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Error during getting child structures number.");
            }

        }

        public async Task<DeleteStructureSummary> GetDeleteStructureSummary(int structureId)
        {
            try
            {
                DeleteStructureSummary deleteStructureSummary = null;
                // The result is captured through the closure variable, which holds it once the
                // awaited task has finished.
                await Task.Run(() =>
                   deleteStructureSummary = _structureService.GetDeleteStructureSummary(structureId)
                );
                return deleteStructureSummary;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Deleting Apartment/Space with structureId:'{structureId}' on buildingStructureId:'{BuildingLayerStructure?.BuildingStructureId}'");
            }
        }

        public async Task DeleteStructure()
        {
            try
            {
                // Only a physical-building layer may be deleted; any other type throws here before
                // the service is called.
                if (!CanDelete()) throw new MilanorBuildingException($"not allowed to delete BuildingLayer with Id:'{BuildingLayerStructure?.Id}, => probably a UI error'");

                // Deletes by id only. BuildingLayerStructure and the child lists in this object
                // are left as they were.
                await Task.Run(() => _structureService.DeleteStructure(BuildingLayerStructure.Id.Value));
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Deleting BuildingLayer with structureId:'{BuildingLayerStructure.Id}'");
            }
        }

        public async Task DuplicateStructure(int numberOfCopies)
        {
            try
            {
                // Unlike delete, a type that may not be duplicated returns silently without an
                // error.
                if (CanDuplicate())
                {
                    CheckStructureType(BuildingLayerStructure.Type);
                    await _structureService.Duplicate(BuildingLayerStructure.Id.Value, numberOfCopies);
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed creation of Structure's Copy with buildingStructureId:'{BuildingLayerStructure.BuildingStructureId}'");
            }
        }

        /// <summary>
        /// Synchronous, unlike the other service calls here. The label is the only layer field
        /// compared before writing.
        /// </summary>
        public void Save()
        {
            try
            {
                // Rereads the stored layer and writes it only when the label differs, so an
                // unchanged layer causes no update.
                if (_structureService.Get(BuildingLayerStructure.Id.Value).Label != BuildingLayerStructure.Label)
                {
                    _structureService.Update(BuildingLayerStructure);
                }

                if (PrivateUnits != null)
                {
                    // The service receives the lists as ISortedStructure. Afterwards each list is
                    // re-sorted by Index so the in-memory order matches what was saved.
                    _structureService.UpdateOrderOfStructures(PrivateUnits.ToList<ISortedStructure>());
                    PrivateUnits = PrivateUnits.OrderBy(s => s.Index).ToList();
                }
                if (CommonAreas != null)
                {
                    _structureService.UpdateOrderOfStructures(CommonAreas.ToList<ISortedStructure>());
                    CommonAreas = CommonAreas.OrderBy(s => s.Index).ToList();
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving BuildingLayer with structureId:'{BuildingLayerStructure?.Id}'");
            }
        }

        /// <summary>
        /// Both callers pass BuildingLayerStructure, so the parameter and the property used for
        /// SiteStructureId are the same object. The container takes the building id from the layer
        /// and the layer's id as its parent.
        /// </summary>
        private async Task<App.Model.Table.Structure> CreatePrivateUnitsStructure(App.Model.Table.Structure buildingLayerStructure)
        {
            var privateUnitsStructure = new App.Model.Table.Structure()
            {
                Type = StructureType.PrivateUnits,
                Label = EnumTranslations.GetTranslation(StructureType.PrivateUnits),
                BuildingStructureId = buildingLayerStructure.BuildingStructureId,
                SiteStructureId = BuildingLayerStructure.SiteStructureId,
                ParentStructureId = buildingLayerStructure.Id
            };

            await _structureService.Add(privateUnitsStructure);
            return privateUnitsStructure;
        }

        private async Task LoadTemplates()
        {
            // Picks the template type for common areas from the layer type: Basement gives Cellar,
            // Parking gives ParkingSpace, Floor gives CommonRoom, and any other type,
            // PhysicalBuilding included, keeps Apartment.
            StructureType childStructureType = StructureType.Apartment;

            if (BuildingLayerStructure?.Type == StructureType.Basement)
            {
                childStructureType = StructureType.Cellar;
            }
            if (BuildingLayerStructure?.Type == StructureType.Parking)
            {
                childStructureType = StructureType.ParkingSpace;
            }
            if (BuildingLayerStructure?.Type == StructureType.Floor)
            {
                childStructureType = StructureType.CommonRoom;
            }

            var commonAreaStructureTasks = Task.Run(() => _templateStructureService.ListByType(childStructureType)).ConfigureAwait(false);

            // Each template becomes a list item with its label and id; Id.Value throws for a
            // template without an id.
            CommonAreaTemplates = (await commonAreaStructureTasks).Select(ts => new ListItem<int> { Label = ts.Label, Value = ts.Id.Value }).ToList();
            // Private-unit templates are only loaded for a layer that shows its private units, of
            // the types counted as private units. For other layer types PrivateUnitTemplates keeps
            // its previous value, which is null on first load.
            if (ShowPrivateUnitList())
            {
                // All private-unit structure types from the business rules are queried in one
                // call.
                var privateUnitStructures = await Task.Run(() => _templateStructureService.ListByType(StructureBusinessRules.GetPrivateUnitStructureTypes().ToArray()));

                PrivateUnitTemplates = privateUnitStructures.Select(ts => new ListItem<int> { Label = ts.Label, Value = ts.Id.Value }).ToList();
            }
        }

        public bool ShowPrivateUnitList()
        {
            // Null-safe, so it returns false before a layer is loaded.
            return BuildingLayerStructure?.Type == StructureType.PhysicalBuilding;
        }

        public bool CanDelete()
        {
            // Same rule as CanDuplicate; unlike ShowPrivateUnitList it throws if no layer is
            // loaded.
            return BuildingLayerStructure.Type == StructureType.PhysicalBuilding;
        }

        public bool CanDuplicate()
        {
            return BuildingLayerStructure.Type == StructureType.PhysicalBuilding;
        }
    }
}
