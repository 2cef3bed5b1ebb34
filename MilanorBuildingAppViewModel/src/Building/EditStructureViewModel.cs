/*
 * Backs the edit screen for one structure. Load reads the structure and fills the checkpoint
 * summary, the element summary, the sub-unit list and the sub-unit template choices. Every later
 * call (Save, add child, delete, duplicate) works on the Structure property, so Load must succeed
 * first. Save writes only when one of four tracked fields differs from the stored copy. Each
 * public operation passes failures through HandleException with a context message and throws what
 * it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;
using Milanor.Building.Common.Rules;
using Milanor.Building.App.DAL.Template;

namespace Milanor.Building.App.ViewModel.Building
{
    public class EditStructureViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;
        private readonly IStructureTemplateCheckPointService _structureTemplateCheckPointService;
        private readonly ITemplateStructureService _templateStructureService;
        private readonly IMeterService _meterService;
        private readonly IBuildingDatabase _buildingDatabase;
        /// <summary>
        /// Cache for the ValidationRules property, built on first access and reused after that.
        /// </summary>
        private ValidationRules _validatonRules;

        public Structure Structure { get; private set; }

        public string CheckPointsDescription { get; private set; }
        public string ElementsDescription { get; private set; }
        public bool ShowElementsList { get; private set; }

        public List<Structure> SubUnits { get; private set; }
        public List<ListItem<int>> SubUnitTemplates { get; private set; }
        public bool ShowSubUnitsList { get; private set; }

        public EditStructureViewModel(IStructureService structureService,
                                      IMeterService meterService,
                                      IErrorService errorService,
                                      IReadOnlyUserStoreService userStoreService,
                                      IReservedIdService reservedIdService,
                                      IStructureTemplateCheckPointService structureTemplateCheckPointService,
                                      IBuildingDatabase buildingDatabase, ITemplateStructureService templateStructureService)
                                      : base(errorService, userStoreService)
        {
            _meterService = meterService ?? throw new ArgumentNullException("meterService");
            _structureService = structureService ?? throw new ArgumentNullException("structureService");
            _structureTemplateCheckPointService = structureTemplateCheckPointService ?? throw new ArgumentNullException("structureTemplateCheckPointService");
            _buildingDatabase = buildingDatabase ?? throw new ArgumentNullException("buildingDatabase");
            _templateStructureService = templateStructureService ?? throw new ArgumentNullException("templateStructureService");
        }

        public ValidationRules ValidationRules
        {
            get
            {
                if (_validatonRules != null)
                {
                    return _validatonRules;
                }

                // The lambdas read Structure each time validation runs, not when the rules are
                // built. Rules created before Load, or kept across a later Load, still check the
                // current Structure.
                _validatonRules = new ValidationRules();

                _validatonRules.Add(new NullableDecimalValidationRule(ValidationRuleType.SurfaceArea.ToString(), () => Structure.SurfaceAreaStringValue, false));
                _validatonRules.Add(new NullableIntValidationRule(ValidationRuleType.NumberOfRooms.ToString(), () => Structure.NumberOfRoomsStringValue, false));

                return _validatonRules;
            }
        }

        public ValidationResult Validate()
        {
            return ValidationRules.Validate(true);
        }

        public async Task Load(int structureId)
        {
            try
            {
                // Everything after this line depends on Structure being set.
                Structure = _structureService.Get(structureId);
                // A blank or whitespace-only label shows the localized common-area text as the
                // title.
                Title = String.IsNullOrWhiteSpace(Structure.Label) ? Localization.CommonArea : Structure.Label;
        
                var checkpoints = await Task.Run(() => _structureTemplateCheckPointService.StructureCheckPointList(structureId, InspectionType.None)).ConfigureAwait(false);
                // Visible and mandatory are counted separately, so one checkpoint can count in
                // both. Example: five checkpoints, three visible and two mandatory, give "3
                // Visible, 2 Mandatory".
                CheckPointsDescription = $"{checkpoints.Count(c => c.Visible)} {Localization.Visible}, {checkpoints.Count(c => c.Mandatory)} {Localization.Mandatory}";
                
                // Direct children are fetched once. The element summary and the sub-unit list both
                // reuse them.
                var allSubStructures = await Task.Run(() => _structureService.ListByParent(structureId)).ConfigureAwait(false);

                // Elements are grandchildren: the children whose type is an element type, then
                // each of their children. The inner ListByParent calls run synchronously, one per
                // group. Example: two groups holding two and one children give "3 Elements : A, B,
                // C".
                var structureDescendants = allSubStructures
                                                         .FindAll(s => StructureBusinessRules.GetStructureElementTypes().Contains(s.Type))
                                                         .SelectMany(eg => _structureService.ListByParent(eg.Id.Value))
                                                         .ToList();

                ElementsDescription = $"{structureDescendants.Count} {Localization.Elements}";
                if (structureDescendants.Any())
                {
                    ElementsDescription += " : " + string.Join(", ", structureDescendants.Select(e => e.Label));
                }
                // Set to true whether or not any elements were found.
                ShowElementsList = true;

                SubUnitTemplates = await LoadSubUnitTemplates().ConfigureAwait(false);

                var subUnits = allSubStructures.Where(x => x.Type == StructureType.SubUnit).ToList();
                if (subUnits != null)
                {
                    SubUnits = subUnits;
                    // The list shows only when this structure is not itself a sub-unit and at
                    // least one sub-unit template exists.
                    ShowSubUnitsList = Structure?.Type!=StructureType.SubUnit && SubUnitTemplates?.Any() == true;
                }

            }
            catch (Exception ex)
            {
                // Wraps the failure with the requested id and throws the result.
                throw HandleException(ex, $"Failed to Load EditStructureViewModel with StructureId:'{structureId}'");
            }
        }
        
        /// <summary>
        /// Templates are added one at a time, in the order given. A failure stops the loop, and
        /// children created before it remain.
        /// </summary>
        public async Task AddMultipleChildStructuresAsync(params int[] templateStructureIds)
        {
            foreach(var templateStructureId in templateStructureIds)
            {
                await AddChildStructureAsync(templateStructureId);
            }
        }

        public async Task AddChildStructureAsync(int templateStructureId)
        {
            // A local copy, so the error message names the same structure the work used.
            var structure = Structure;
            try
            {
                var structureTemplateDetail = await Task.Run(() => _templateStructureService.Get(templateStructureId)).ConfigureAwait(false);
                var buildingId = structure.Id.Value;
                // The current structure's own Id goes first, followed by its BuildingStructureId
                // and SiteStructureId. The final argument is null.
                var newStructure = await _structureService.CreateFromTemplate(structureTemplateDetail, buildingId, structure.BuildingStructureId.Value, structure.SiteStructureId, null).ConfigureAwait(false);
                
                // Appends to the in-memory list so the screen updates without reloading. This
                // needs SubUnits to have been set by Load.
                SubUnits.Add(newStructure);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Add child structure based on templateStructureId:'{templateStructureId}' to buildingLayer with StructureId:'{structure?.Id}'");
            }
        }

        /// <summary>
        /// Contains no await, so it runs synchronously and returns a completed task. Each template
        /// becomes a label/value pair whose value is the template Id.
        /// </summary>
        async Task<List<ListItem<int>>> LoadSubUnitTemplates()
        {
            return _templateStructureService.ListByType(StructureType.SubUnit).Select(ts => new ListItem<int>
            {
                Label = ts.Label,
                Value = ts.Id.Value
            }).ToList();
        }

        public bool ShowMeterList()
        {
            // True only for equipment or apartments. False when Structure is null.
            return Structure?.Type == StructureType.Equipment || Structure?.Type == StructureType.Apartment;
        }

        public bool ShowStructureContactList()
        {
            // Same rule as ShowMeterList.
            return Structure?.Type == StructureType.Equipment || Structure?.Type == StructureType.Apartment;
        }

        public void Save()
        {
            try
            {
                // When nothing tracked has changed, Save does nothing.
                if (IsStructureChanged())
                {
                   _structureService.Update(Structure);
                 }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving Structure with structureId:'{ Structure?.Id}'");
            }
        }

        bool IsStructureChanged()
        {
            // Trims the label in place before comparing, which changes Structure as a side effect.
            // Example: stored "Flat 2", edited " Flat 2 ", trims to equal, so no update is made.
            Structure.Label = Structure.Label?.Trim();
            // A fresh read from the service. Only label, room count, surface and surface area are
            // compared, so edits to other fields alone do not trigger an update.
            var editedStructure = _structureService.Get(Structure.Id.Value);
            if (editedStructure.Label == Structure.Label 
                && editedStructure.NumberOfRooms == Structure.NumberOfRooms 
                && editedStructure.Surface == Structure.Surface 
                && editedStructure.SurfaceArea == Structure.SurfaceArea)
            {
                return false;
            }

            return true;
        }

        public async Task<DeleteStructureSummary> GetDeleteStructureSummary()
        {
            try
            {
                DeleteStructureSummary deleteStructureSummary = null;
                // Runs the service call on the thread pool and hands the result out through the
                // captured variable.
                await Task.Run(() => deleteStructureSummary = _structureService.GetDeleteStructureSummary(Structure.Id.Value));
                return deleteStructureSummary;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Deleting Apartment/Space with structureId:'{Structure.Id}' on buildingStructureId:'{Structure?.BuildingStructureId}'");
            }
        }

        public async Task DeleteStructure()
        {
            try
            {
                await Task.Run(() => _structureService.DeleteStructure(Structure.Id.Value));
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Deleting Apartment/Space with structureId:'{Structure.Id}' on buildingStructureId:'{Structure?.BuildingStructureId}'");
            }
        }

        public async Task DuplicateStructure (int numberOfCopies)
        {
            try
            {
                // Writes pending edits before copies are requested.
                Save();
                await _structureService.Duplicate(Structure.Id.Value, numberOfCopies);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed creation of Structure's Copy with buildingStructureId:'{Structure.BuildingStructureId}'");
            }
        }

        /// <summary>
        /// The permission is scoped to the site id when there is one, otherwise to the building id.
        /// With no Structure the scope is null.
        /// </summary>
        public bool CanViewContacts => CurrentLogin.CheckPermission(Permission.ViewValidatedItemContacts, Structure?.SiteStructureId ?? Structure?.BuildingStructureId);

        public bool CanEditContacts => CurrentLogin.CheckPermission(Permission.EditValidatedItemContacts, Structure?.SiteStructureId ?? Structure?.BuildingStructureId);

        /// <summary>
        /// Picks square foot for countries with imperial units and square meter otherwise, then
        /// returns the translated name.
        /// </summary>
        public string SurfaceAreaUnitType 
            => EnumTranslations.GetTranslation(CountryRules.IsCountryWithImperialUnitSystem(CurrentLogin.Country)
                                                ? UnitType.SquareFoot
                                                : UnitType.SquareMeter);
    }
}
