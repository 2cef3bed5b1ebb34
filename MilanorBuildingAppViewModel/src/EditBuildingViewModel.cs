/*
 * Backs the building edit screen. InitModifiyBuilding loads the building structure and its
 * address, then the first picture and the layer tree, and the other members read and write that
 * loaded state. The building's children are split into per-layer summaries (apartments under the
 * private-unit node, plus spaces) and a list of other default children. Both lists go back to the
 * structure service to persist their order, on Save and again before each reload. Validation
 * requires a label or a street on the address. Delete, picture and name-proposal calls all use the
 * loaded building's Id, so initialisation must have completed first.
 */
using Autofac;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class EditBuildingViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by InitModifiyBuilding; most other members dereference its Id.Value, so they need it
        /// loaded first.
        /// </summary>
        public Structure BuildingStructure { get; internal set; }

        protected readonly IStructureService _structureService;
        protected readonly IBuildingService _buildingService;
        protected readonly IAddressService _addressService;
        protected readonly IMultimediumService _multimediumService;
        public Address Address { get; internal set; }
        private ValidationRules _validatonRules;
        public Multimedium Multimedium { get; internal set; }
        public List<BuildingLayerSummary> BuildingLayers { get; internal set; }
        /// <summary>
        /// Non-layer children of the building, kept so their order is saved together with the
        /// layers; empty until LoadStructures finds a tree.
        /// </summary>
        public List<StructureTreeNode> OtherStructures { get; set; }

        public EditBuildingViewModel(IStructureService structureService, IBuildingService buildingService, IAddressService addressService, IMultimediumService multimediumService, IErrorService errorService, IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
        {
            _structureService = structureService;
            _addressService = addressService;
            _multimediumService = multimediumService;
            _buildingService = buildingService;
            OtherStructures = new List<StructureTreeNode>();
        }

        /// <summary>
        /// The steps run in order: the address lookup needs AddressId from the structure, and
        /// LoadMultimedium and LoadStructures both need BuildingStructure.Id. A null AddressId
        /// throws inside the task and is wrapped by HandleException. Failures in the later two
        /// loads are wrapped by those methods themselves.
        /// </summary>
        public async Task InitModifiyBuilding(int buildingStructureId)
        {
            try
            {
                await Task.Run(() =>
                {
                    BuildingStructure = _structureService.Get(buildingStructureId);
                    Address = _addressService.Get(BuildingStructure.AddressId.Value);
                    // The title falls back to the formatted address when the structure's label is
                    // empty or whitespace.
                    Title = Title = string.IsNullOrWhiteSpace(BuildingStructure.Label) ? Address.Format() : BuildingStructure.Label;
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading edit building with buildingStructureId:'{buildingStructureId}'");
            }

            await LoadMultimedium();
            await LoadStructures();
        }

        /// <summary>
        /// Built once and cached. The rule's getter reads Address at validation time, so if Address
        /// is replaced after the first access, the new one is still the one checked.
        /// </summary>
        public ValidationRules ValidationRules
        {
            get
            {
                if (_validatonRules != null)
                    return _validatonRules;
                var validationRules = new ValidationRules();
                // Either the label or the street of the address has to be filled in
                validationRules.Add(new CustomValidationRule<Tuple<string, string>>(ValidationRuleType.Address.ToString(),
                    () =>
                    {
                        return new Tuple<string, string>(Address.Label, Address.Street);
                    },
                    CheckIfAtLeastOneValueIsProvided)
                );
                _validatonRules = validationRules;
                return _validatonRules;
            }

        }

        public ValidationResult Validate()
        {
            // Always passes true to ValidationRules.Validate.
            return ValidationRules.Validate(true);
        }

        public void Save()
        {
            try
            {
                // Address and structure are written only when both are loaded. The structure's
                // Label is overwritten with Address.ResidenceOrAddress() before the structure
                // update, so any label on the structure is replaced on every save.
                if (Address != null && BuildingStructure != null)
                {
                    _addressService.Update(Address);
                    BuildingStructure.Label = Address.ResidenceOrAddress();
                    _structureService.Update(BuildingStructure);
                }
                // Layer order is saved even when the address branch is skipped.
                UpdateOrderOfBuildingLayers();
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving Building with buildingStructureId:'{BuildingStructure?.Id}'");
            }
        }

        public bool CanViewContacts
        {
            get
            {
                return CurrentLogin.CheckPermission(Permission.StructureContactList, BuildingStructure?.Id);
            }
        }

        public bool CanEditContacts
        {
            get
            {
                // Contact editing is checked against the site when the building has a
                // SiteStructureId, and otherwise against the building itself; the id passed is
                // null if nothing is loaded.
                return CurrentLogin.CheckPermission(Permission.StructureContactCreateEditDelete, BuildingStructure?.SiteStructureId ?? BuildingStructure?.Id);
            }
        }

        /// <summary>
        /// Persists the current order of the layers plus OtherStructures in one service call. It
        /// then re-sorts the local list by each node's Index as it stands after that call, with
        /// null Index values sorting first. Does nothing while BuildingLayers is null, which is the
        /// case before the first LoadStructures.
        /// </summary>
        private void UpdateOrderOfBuildingLayers()
        {
            if (BuildingLayers != null)
            {
                // Each layer node is cast to StructureTreeNode; a node of another type becomes
                // null in this list.
                var structures = BuildingLayers.Select(s => s.BuildingLayerStructure as StructureTreeNode).ToList();
                structures.AddRange(OtherStructures);
                _structureService.UpdateOrderOfStructures(structures.ToList<ISortedStructure>());
                BuildingLayers = BuildingLayers.OrderBy(bl => (bl?.BuildingLayerStructure as StructureTreeNode)?.Index).ToList();
            }
        }

        public async Task LoadMultimedium()
        {
            try
            {
                await Task.Run(() =>
                {
                    // Only the first multimedium of the structure is kept; if there is none, the
                    // property becomes null.
                    Multimedium = _multimediumService.ListByStructure(BuildingStructure.Id.Value).FirstOrDefault();
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading multimedium for buildingStructureId:'{BuildingStructure?.Id}'");
            }
        }

        public async Task LoadStructures()
        {
            try
            {
                await Task.Run(() =>
                {
                    // Saves any reordering made in the current lists before they are rebuilt from
                    // the service. On the first load BuildingLayers is still null, so this call
                    // does nothing.
                    UpdateOrderOfBuildingLayers();
                    // Reset before the tree lookup, so a missing tree leaves an empty layer list
                    // while OtherStructures keeps its previous contents.
                    BuildingLayers = new List<BuildingLayerSummary>();
                    var t = _structureService.GetBuildingTree(BuildingStructure.Id.Value)?.FirstOrDefault();
                    if (t != null)
                    {
                        //Building summary.
                        foreach (var buildingLayer in t.Children.Where(s => (s as StructureTreeNode).Type == StructureType.BuildingLayer))
                        {
                            var layer = new BuildingLayerSummary { BuildingLayerStructure = buildingLayer };
                            BuildingLayers.Add(layer);
                            // SingleOrDefault allows at most one private-unit child per layer and
                            // throws if there are more. With none, Apartments becomes an empty
                            // list, so UnitsSummary can still count it.
                            var privateUnits = buildingLayer.Children.SingleOrDefault(s => (s as StructureTreeNode).Type == StructureType.PrivateUnit);
                            layer.Apartments = privateUnits?.Children ?? new List<TreeNode>();
                            layer.Spaces = buildingLayer.Children.Where(s => (s as StructureTreeNode).Type == StructureType.Space).ToList();
                        }
                        // Example: layers with Index 2, 0, 1 end up in the order 0, 1, 2.
                        BuildingLayers = BuildingLayers.OrderBy(bl => (bl.BuildingLayerStructure as StructureTreeNode).Index).ToList();

                        // The default children other than floor zero that BuildingService.Create puts
                        // under every building; First throws when one is missing, and the whole load then fails.
                        var saving = t.Children.First(s => (s as StructureTreeNode).Type == StructureType.Entrance) as StructureTreeNode;
                        var safehouse = t.Children.First(s => (s as StructureTreeNode).Type == StructureType.ParkingSurface) as StructureTreeNode;
                        var ammeublementThérico = t.Children.First(s => (s as StructureTreeNode).Type == StructureType.Terrain) as StructureTreeNode;
                        var therico = t.Children.First(s => (s as StructureTreeNode).Type == StructureType.Meter) as StructureTreeNode;
                        // The order of this list is the order in which these nodes follow the
                        // layers in UpdateOrderOfStructures.
                        OtherStructures = new List<StructureTreeNode> { safehouse, ammeublementThérico, therico, saving };
                    }
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading structures for buildingStructureId:'{BuildingStructure?.Id}'");
            }
        }

        public List<ListItem<string>> GetBuildingLayerNameProposals()
        {
            try
            {
                // Existing labels are uppercased before they are passed to the service.
                // BuildingLayers must already be loaded, or this line throws and the exception is
                // wrapped below.
                var existing = BuildingLayers.Select(bl => bl.BuildingLayerStructure.Label.ToUpper()).ToList();
                List<string> proposals = _structureService.GetBuildingLayerNameProposals(existing);
                List<ListItem<string>> proposalsListItems = new List<ListItem<string>>();

                // Each proposal becomes an item whose label and value are the same string.
                foreach (string proposal in proposals)
                {
                    proposalsListItems.Add(new ListItem<string>
                    {
                        Label = proposal,
                        Value = proposal
                    });
                }

                return proposalsListItems;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to get building layer name proposals for building '{BuildingStructure?.Id}'");
            }
        }

        /// <summary>
        /// Replaces the picture: any existing one is deleted through the service first, then a new
        /// picture multimedium stamped with local time is inserted for the building. With null
        /// picture data, only the local Multimedium is cleared and no service is called.
        /// </summary>
        public async Task UpdateImage(PictureData pictureData)
        {
            if (pictureData?.Data != null)
            {
                if (Multimedium != null)
                {
                    // ConfigureAwait(false) means the remaining steps may continue off the
                    // caller's synchronization context.
                    await Task.Run(() => { _multimediumService.Delete(Multimedium.Id.Value); }).ConfigureAwait(false);
                    Multimedium = null;
                }

                Multimedium = new Multimedium { DateTaken = DateTime.Now, Type = Milanor.Common.Enums.MultimediumType.Picture };
                await _multimediumService.InsertFor<Structure>(Multimedium, pictureData, BuildingStructure.Id.Value);
            }
            else
                Multimedium = null;
        }

        public async Task DeleteBuilding()
        {
            try
            {
                await Task.Run(() =>
                {
                    _structureService.DeleteStructure(BuildingStructure.Id.Value);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Deleting Building with buildingStructureId:'{BuildingStructure.Id}'");
            }
        }

        public async Task<DeleteStructureSummary> GetDeleteBuildingSummary()
        {
            try
            {
                DeleteStructureSummary deleteStructureSummary = null;
                // The summary is assigned inside the background task and returned after the await,
                // so the caller gets the service's result.
                await Task.Run(() =>
                {
                    deleteStructureSummary = _structureService.GetDeleteStructureSummary(BuildingStructure.Id.Value);
                });
                return deleteStructureSummary;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed retrieving Delete message for Building with buildingStructureId:'{BuildingStructure.Id}'");
            }
        }

        /// <summary>
        /// Per-layer view of the building tree: the layer node, its space children and the children
        /// of its private-unit node.
        /// </summary>
        public class BuildingLayerSummary
        {
            public TreeNode BuildingLayerStructure { get; set; }

            public List<TreeNode> Spaces { get; set; }

            public List<TreeNode> Apartments { get; set; }

            public string Label
            {
                get { return BuildingLayerStructure.Label; }
            }

            /// <summary>
            /// Example: 2 apartments plus spaces Hall and Cellar give "2 " and the plural
            /// private-unit text, then ", Hall, Cellar". One apartment uses the singular text, no
            /// apartments gives just the space labels, and neither gives an empty string.
            /// Apartments and Spaces must not be null, which LoadStructures ensures.
            /// </summary>
            public string UnitsSummary
            {
                get
                {
                    string value = "";
                    if (Apartments.Any())
                    {
                        value += string.Format("{0} {1}", Apartments.Count, Apartments.Count == 1 ? Localization.PrivateUnit : Localization.PrivateUnits);
                    }
                    if (Spaces.Any())
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            value += ", ";
                        }
                        value += string.Join(", ", Spaces.Select(s => s.Label));
                    }
                    return value;
                }
            }
        }

        /// <summary>
        /// Fails only when both strings are null, empty or whitespace. For example, label "" with
        /// street "Main" passes, while label " " with a null street fails.
        /// </summary>
        private static ValidationResult CheckIfAtLeastOneValueIsProvided(Tuple<string, string> tuple)
        {
            if (string.IsNullOrWhiteSpace(tuple.Item1) && string.IsNullOrWhiteSpace(tuple.Item2))
            {
                return new ValidationResult("at least one field is required", null, null);
            }

            return new ValidationResult(null, null, "Valid");
        }
    }
}
