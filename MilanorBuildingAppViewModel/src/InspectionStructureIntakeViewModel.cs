/*
 * Loads one inspection and one of its structures, then sorts that structure's children into titled
 * groups chosen by the structure's type. It lets the user add buildings, building layers or
 * template-based children, and writes edits back through the services. Load must finish before
 * other members are used, because almost all of them dereference Structure or Inspection.
 * LoadChildStructures fills _childStructures and StructureGroups, which the proposal, template-add
 * and ordering code read. Service calls are wrapped in Task.Run so they run on the thread pool.
 * Failures are rethrown as whatever HandleException returns, with a message naming the ids
 * involved.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    /// <summary>
    /// Intake view for a single structure, built on InspectionDetailViewModel; the base's id and
    /// type properties are answered from the loaded Inspection and Structure.
    /// </summary>
    public class InspectionStructureIntakeViewModel : InspectionDetailViewModel
    {
        private readonly IInspectionService _inspectionService;
        private readonly IBuildingService _buildingService;
        private readonly ITemplateStructureService _templateStructureService;
        private readonly IAddressService _addressService;
        private readonly IStructureInspectionCommentService _structureInspectionCommentService;

        /// <summary>
        /// The structure's direct children plus the children of its CommonArea child, if it has
        /// one; stays null until LoadChildStructures has run.
        /// </summary>
        private List<Structure> _childStructures;
        private readonly IStructureContactService _structureContactService;

        #region Properties

        public Structure Structure { get; private set; }
        public Address StructureAddress { get; private set; }
        public Multimedium StructureMultimedium { get; private set; }
        public Inspection Inspection { get; private set; }
        public string StructureInspectionComment { get; set; }
        public List<StructureGroup> StructureGroups { get; private set; }

        /// <summary>
        /// True only when the shown structure is the inspection's root; false while Structure is
        /// not loaded.
        /// </summary>
        public bool ShowDetailsAndConditionsBlock =>
            Structure != null &&
            Structure.Id == Inspection?.RootStructureId;

        /// <summary>
        /// Same root check as above, and additionally requires the root to have a parent structure.
        /// </summary>
        public bool ShowParentStructureCharacteristics =>
            Structure != null &&
            Structure.Id == Inspection?.RootStructureId &&
            Structure.ParentStructureId != null;

        /// <summary>
        /// Unlike the two properties above, this has no null check and throws if read before Load.
        /// </summary>
        public bool AllowEditAddress =>
            Structure.Type == StructureType.Building ||
            Structure.Type == StructureType.SimpleStructure;

        /// <summary>
        /// The root structure can never be duplicated; other structures only if their type is in
        /// the business-rule list.
        /// </summary>
        public bool AllowDuplicate =>
            Structure.Id != Inspection.RootStructureId &&
            StructureBusinessRules.GetStructureTypesThatAllowDuplicates().Contains(Structure.Type);

        public bool AllowDelete => Structure.Id != Inspection.RootStructureId;

        /// <summary>
        /// Each of these reads .Value or a member on the loaded objects, so they throw if Load has
        /// not run or the id is null.
        /// </summary>
        public override int InspectionId => Inspection.Id.Value;
        public override int StructureId => Structure.Id.Value;
        public override InspectionType InspectionType { get { return Inspection.Type; } }
        public override StructureType StructureType { get { return Structure.Type; } }

        #endregion

        public InspectionStructureIntakeViewModel(IErrorService errorService,
            IInspectionStructureService inspectionStructureService,
            IReadOnlyUserStoreService userStoreService,
            IInspectionService inspectionService,
            IStructureService structureService,
            IBuildingService buildingService,
            ITemplateStructureService templateStructureService,
            IStructureInspectionCommentService structureInspectionCommentService,
            IStructureContactService structureContactService,
            IAddressService addressService) :
            base(errorService, userStoreService, inspectionStructureService, structureService)
        {
            _structureContactService = structureContactService;
            _inspectionService = inspectionService;
            _buildingService = buildingService;
            _templateStructureService = templateStructureService;
            _addressService = addressService;
            _structureInspectionCommentService = structureInspectionCommentService;
        }

        #region Database
        
        /// <summary>
        /// Fetches the inspection, structure, optional address and comment on the thread pool, then
        /// sets the title and loads the child groups. StructureAddress is only assigned when the
        /// structure has an AddressId, so a structure without one leaves it at its previous value,
        /// which is null on first use.
        /// </summary>
        public async Task Load(int inspectionId, int structureId)
        {
            try
            {
                await Task.Run(() =>
                {
                    Inspection = _inspectionService.Get(inspectionId, false);
                    Structure = _structureService.Get(structureId);
                    if (Structure.AddressId.HasValue)
                    {
                        StructureAddress = _addressService.Get(Structure.AddressId.Value);
                    }
                    StructureInspectionComment = _structureInspectionCommentService.GetComment(inspectionId, structureId);
                });
                // The title always uses the Intake translation, whatever type the loaded
                // inspection has.
                Title = EnumTranslations.GetTranslation(InspectionType.Intake) + " - " + Structure.Label;
                // Must come after Structure is set, because it reads StructureId and switches on
                // Structure.Type.
                await LoadChildStructures();
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed initalising {nameof(InspectionStructureIntakeViewModel)} with inspectionId:'{inspectionId}' and structureId '{structureId}'");
            }
        }

        /// <summary>
        /// Rebuilds _childStructures and StructureGroups from the service. It can be called again
        /// after an add or delete to refresh the groups.
        /// </summary>
        public async Task LoadChildStructures()
        {
            try
            {
                await Task.Run(() =>
                {
                    _childStructures = _structureService.ListByParent(StructureId);
                    // SingleOrDefault throws if the structure has more than one CommonArea child.
                    // With exactly one, its children are appended, so the list mixes both levels.
                    var commonAreaStructure = _childStructures.SingleOrDefault(s => s.Type == StructureType.CommonArea);
                    if (commonAreaStructure != null)
                    {
                        _childStructures.AddRange(_structureService.ListByParent(commonAreaStructure.Id.Value));
                    }

                    // Example: a Building whose children are layer A and common area C, with C
                    // holding private unit P, gets two groups. BuildingLayers holds [A] and Other
                    // holds [C, P].
                    switch (Structure.Type)
                    {
                        // Groups that set AddChildOfType are added to by label through
                        // AddChildStructure(string, StructureType?).
                        case StructureType.SimpleStructure:
                            StructureGroups = new List<StructureGroup>
                            {
                                new StructureGroup
                                {
                                    Title = Localization.Buildings,
                                    AllowAdd = true,
                                    Structures = _childStructures.Where(s => s.Type == StructureType.Building).ToList(),
                                    AddChildOfType = StructureType.Building
                                }
                            };
                            break;
                        case StructureType.Building:
                            StructureGroups = new List<StructureGroup>
                            {
                                new StructureGroup
                                {
                                    Title = Localization.BuildingLayers,
                                    AllowAdd = true,
                                    Structures = _childStructures.Where(s => s.Type == StructureType.BuildingLayer).ToList(),
                                    AddChildOfType = StructureType.BuildingLayer
                                },
                                new StructureGroup
                                {
                                    Title = Localization.Other,
                                    AllowAdd = false,
                                    Structures = _childStructures.Where(s => s.Type != StructureType.BuildingLayer).ToList()
                                }
                            };
                            break;
                        // These groups carry templates instead of AddChildOfType, so adding goes
                        // through AddChildStructure(int).
                        case StructureType.BuildingLayer:
                            StructureGroups = new List<StructureGroup>
                            {
                                new StructureGroup
                                {
                                    Title = Localization.PrivateUnits,
                                    AllowAdd = true,
                                    Structures = _childStructures
                                        .Where(s => s.Type == StructureType.PrivateUnit || s.Type == StructureType.NestedStructure).ToList(),
                                    StructureTemplates = GetTemplatesForType(StructureType.PrivateUnit, StructureType.NestedStructure)
                                },
                                new StructureGroup
                                {
                                    Title = Localization.CommonAreas,
                                    AllowAdd = true,
                                    Structures = _childStructures.Where(s => s.Type == StructureType.SharedCommonArea).ToList(),
                                    StructureTemplates = GetTemplatesForType(StructureType.SharedCommonArea)
                                }
                            };
                            break;
                        // Templates of both PrivateUnit and Structure type are offered, but only
                        // children of type Structure are listed.
                        case StructureType.DefaultStructure:
                            StructureGroups = new List<StructureGroup>
                            {
                                new StructureGroup
                                {
                                    Title = Localization.Structures,
                                    AllowAdd = true,
                                    Structures = _childStructures.Where(s => s.Type == StructureType.Structure).ToList(),
                                    StructureTemplates = GetTemplatesForType(StructureType.PrivateUnit, StructureType.Structure)
                                }
                            };
                            break;
                        case StructureType.CommonAreaWithStructures:
                            StructureGroups = new List<StructureGroup>
                            {
                                new StructureGroup
                                {
                                    Title = Localization.Structures,
                                    AllowAdd = true,
                                    Structures = _childStructures.Where(s => s.Type == StructureType.CommonAreaStructure).ToList(),
                                    StructureTemplates = GetTemplatesForType(StructureType.PrivateUnit, StructureType.CommonAreaStructure)
                                }
                            };
                            break;
                        case StructureType.PrivateUnitWithStructures:
                            StructureGroups = new List<StructureGroup>
                            {
                                new StructureGroup
                                {
                                    Title = Localization.Structures,
                                    AllowAdd = true,
                                    Structures = _childStructures.Where(s => s.Type == StructureType.PrivateUnitStructure).ToList(),
                                    StructureTemplates = GetTemplatesForType(StructureType.PrivateUnit, StructureType.PrivateUnitStructure)
                                }
                            };
                            break;
                        // Any other structure type gets no groups.
                        default:
                            StructureGroups = new List<StructureGroup>
                            {
                            };
                            break;
                    }

                    // Drops only groups that cannot be added to and are empty. A Building with no
                    // non-layer children loses Other, while an empty add-able group stays visible.
                    StructureGroups.RemoveAll(sg => !sg.AllowAdd && !sg.Structures.Any());
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading child structures for structureId '{Structure?.Id}'");
            }
        }

        /// <summary>
        /// Maps the templates of the given types to list items whose Value is the template id, the
        /// value AddChildStructure(int) expects; throws if a template has no id.
        /// </summary>
        private List<ListItem<int>> GetTemplatesForType(params StructureType[] structureType)
        {
            return _templateStructureService.ListByType(structureType)
                .Select(ts => new ListItem<int>
                {
                    Label = ts.Label,
                    Value = ts.Id.Value
                }).ToList();
        }

        /// <summary>
        /// Collects the upper-cased labels of existing BuildingLayer children and lets the
        /// structure service propose names based on them. Needs LoadChildStructures to have run,
        /// otherwise _childStructures is null and the failure is rethrown via HandleException.
        /// </summary>
        public List<string> GetBuildingLayerNameProposals()
        {
            try
            {
                var existingNames = _childStructures.Where(s => s.Type == StructureType.BuildingLayer).Select(s => s.Label.ToUpper())
                    .ToList();
                return _structureService.GetBuildingLayerNameProposals(existingNames);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to get building layer name proposals for structure '{Structure?.Id}'");
            }
        }

        /// <summary>
        /// Returns a copy built from the current structure's address for prefilling a new building;
        /// StructureAddress itself is not changed.
        /// </summary>
        public Address CreateBuildingAddress()
        {
            return new Address(StructureAddress)
            {
                // then we should clear the label
                Label = null
            };
        }

        /// <summary>
        /// Creates a building under this structure; only a SimpleStructure may hold buildings. The
        /// type check throws inside the try, so that error is also rethrown through
        /// HandleException.
        /// </summary>
        public async Task AddBuilding(Address address, string reference)
        {
            try
            {
                if (Structure.Type != StructureType.SimpleStructure)
                {
                    throw new MilanorBuildingException($"Cannot add building to structure of type {Structure.Type} and Id {Structure.Id}");
                }

                await _buildingService.Create(Structure.Id, address, reference);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to add Building structure to structure with Id:'{Structure?.Id}'");
            }
        }

        /// <summary>
        /// Adds a layer under a Building, then a CommonArea under that new layer. A null label
        /// falls back to the translated type name.
        /// </summary>
        public async Task AddBuildingLayer(string label)
        {
            try
            {
                if (Structure.Type != StructureType.Building)
                {
                    throw new MilanorBuildingException("Floors can only be added to a Building structure");
                }

                var buildingLayerStructure = new Structure
                {
                    Type = StructureType.BuildingLayer,
                    Label = label ?? EnumTranslations.GetTranslation(StructureType.BuildingLayer),
                    BuildingStructureId = Structure.Id.Value,
                    SiteStructureId = Structure.SiteStructureId,
                    ParentStructureId = Structure.Id.Value
                };

                await _structureService.Add(buildingLayerStructure);

                // The common area's parent id is read from the layer after its Add has been
                // awaited, so these two Add calls must stay in this order.
                var commonAreaStructure = new Structure
                {
                    Type = StructureType.CommonArea,
                    Label = EnumTranslations.GetTranslation(StructureType.CommonArea),
                    BuildingStructureId = buildingLayerStructure.BuildingStructureId,
                    SiteStructureId = buildingLayerStructure.SiteStructureId,
                    ParentStructureId = buildingLayerStructure.Id
                };

                await _structureService.Add(commonAreaStructure);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to add building layer to structure with Id:'{Structure?.Id}'");
            }
        }

        /// <summary>
        /// Handles label-based adds from groups with AddChildOfType. Only Building and
        /// BuildingLayer are acted on, and any other or null type does nothing. There is no
        /// try/catch here, since the called methods already wrap their failures.
        /// </summary>
        public async Task AddChildStructure(string label, StructureType? addChildOfType)
        {
            if (addChildOfType == StructureType.Building)
            {
                // The new building gets a copy of this structure's address with the entered label,
                // and an empty reference.
                var building = new Address(StructureAddress)
                {
                    Label = label
                };
                await AddBuilding(building, "");
            }
            else if (addChildOfType == StructureType.BuildingLayer)
            {
                await AddBuildingLayer(label);
            }
        }

        /// <summary>
        /// Creates a child from a template. Private-unit templates are attached to the CommonArea
        /// child instead of this structure.
        /// </summary>
        public async Task AddChildStructure(int templateStructureId)
        {
            try
            {
                StructureTemplateDetail structureTemplateDetail = await Task.Run(() =>
                {
                    return _templateStructureService.Get(templateStructureId);
                });
                var parentStructureId = Structure.Id.Value;
                if (StructureBusinessRules.IsPrivateUnit(structureTemplateDetail.Type))
                {
                    // Single throws when there is no CommonArea child or more than one, and the
                    // failure is rethrown via HandleException.
                    parentStructureId = _childStructures.Single(s => s.Type == StructureType.CommonArea).Id.Value;
                }
                // The index passed is one past the current child count. With four entries in
                // _childStructures it is 5, and that count includes the common area's own
                // children.
                await _structureService.CreateFromTemplate(structureTemplateDetail, parentStructureId, Structure.BuildingStructureId, Structure.SiteStructureId, _childStructures.Count + 1);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to add child structure based on templateStructureId:'{templateStructureId}' to structure with Id:'{Structure?.Id}'");
            }
        }

        /// <summary>
        /// Saves in a fixed order: inspection, structure, child order, address and comment. The
        /// first failure stops the rest, so later parts stay unsaved.
        /// </summary>
        public async Task Save()
        {
            try
            {
                await SaveInspection();
                await SaveStructure();
                await SaveOrderOfStructures();
                // The address is only written when one was loaded. SaveStructure has already taken
                // its label from it.
                if (StructureAddress != null)
                {
                    await SaveStructureAddress();
                }

                await _structureInspectionCommentService.Update(InspectionId, StructureId, StructureInspectionComment);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving Intake inspection with id:'{Inspection?.Id}'");
            }
        }

        /// <summary>
        /// Re-reads the inspection and returns without saving or raising an error when it is
        /// deleted, Completed or Approved. In that case Save still goes on with the remaining
        /// steps.
        /// </summary>
        private async Task SaveInspection()
        {
            try
            {
                await Task.Run(() =>
                {
                    var latestInspection = _inspectionService.Get(Inspection.Id.Value, true);
                    if (latestInspection.IsDeleted ||
                        latestInspection.FlowStatus == InspectionFlowStatus.Completed ||
                        latestInspection.FlowStatus == InspectionFlowStatus.Approved)
                    {
                        return;
                    }
                    _inspectionService.Update(Inspection);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving Inspection with id:'{Inspection?.Id}'");
            }
        }

        private async Task SaveStructureAddress()
        {
            try
            {
                await Task.Run(() =>
                {
                    _addressService.Update(StructureAddress);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving Address with id:'{StructureAddress?.Id}'");
            }
        }

        /// <summary>
        /// When an address is loaded, the structure's label is overwritten with the text
        /// ResidenceOrAddress builds from it, so any label typed directly on the structure is
        /// replaced.
        /// </summary>
        private async Task SaveStructure()
        {
            try
            {
                await Task.Run(() =>
                {
                    if (StructureAddress != null)
                    {
                        Structure.Label = StructureAddress.ResidenceOrAddress();
                    }
                    _structureService.Update(Structure);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving Structure with id:'{Structure?.Id}'");
            }
        }

        /// <summary>
        /// Skipped entirely if the groups were never loaded. Each group's list is sent to the
        /// service as sortable structures and then re-sorted by Index, so the in-memory list
        /// follows the saved order.
        /// </summary>
        private async Task SaveOrderOfStructures()
        {
            try
            {
                if (StructureGroups != null)
                {
                    await Task.Run(() =>
                    {
                        foreach (var structureGroup in StructureGroups)
                        {
                            _structureService.UpdateOrderOfStructures(structureGroup.Structures.ToList<ISortedStructure>());
                            structureGroup.Structures =
                                structureGroup.Structures.OrderBy(s => s.Index).ToList();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed updating order of child structures for Structure with id:'{Structure?.Id}'");
            }
        }

        /// <summary>
        /// Passes the count straight to the service; no range check is done here.
        /// </summary>
        public async Task DuplicateStructure(int count)
        {
            try
            {
                await _structureService.Duplicate(Structure.Id.Value, count);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed duplicating Structure with id:'{Structure?.Id}', count:'{count}'");
            }
        }

        /// <summary>
        /// The IsDeleted flag is only set after the service call returns without throwing, so the
        /// local object then matches the stored state.
        /// </summary>
        public async Task DeleteStructure()
        {
            try
            {
                await Task.Run(() =>
                {
                    _structureService.DeleteStructure(Structure.Id.Value);
                    Structure.IsDeleted = true;
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed deleting Structure with id:'{Structure?.Id}'");
            }
        }
        #endregion

        /// <summary>
        /// Only building layers get proposals, each with the same text as label and value; every
        /// other type gets an empty list.
        /// </summary>
        public List<ListItem<string>> GetLabelProposals(StructureType structureTypeToAdd, List<Structure> structureGroupStructures)
        {
            if (structureTypeToAdd == StructureType.BuildingLayer)
            {
                return GetBuildingLayerNameProposals().Select(p => new ListItem<string>
                {
                    Label = p,
                    Value = p
                }).ToList();
            }
            else
            {
                return new List<ListItem<string>>();
            }
        }

        /// <summary>
        /// Asks the service what a delete of this structure would affect and turns that into a
        /// message. There is no try/catch, so errors reach the caller unwrapped.
        /// </summary>
        public string GetDeleteStructureSummary()
        {
            return _structureService.GetDeleteStructureSummary(StructureId).GetDeleteMessage();
        }

        /// <summary>
        /// Returns the contacts linked to the current structure, read from the contact service on
        /// the calling thread.
        /// </summary>
        public List<FullStructureContact> GetStructureContacts()
        {
            return _structureContactService.ListByStructure(StructureId);
        }

        /// <summary>
        /// One titled section of children. AllowAdd together with AddChildOfType leads to the
        /// label-based add, and StructureTemplates lists templates for the template-based add.
        /// </summary>
        public class StructureGroup
        {
            public string Title { get; set; }
            public List<Structure> Structures { get; set; }
            public bool AllowAdd { get; set; }
            public List<ListItem<int>> StructureTemplates { get; set; }
            public StructureType? AddChildOfType { get; set; }
        }
    }
}
