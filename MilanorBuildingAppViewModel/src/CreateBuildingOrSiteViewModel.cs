/*
 * Collects the address, optional structure type, reference and picture for a new building or site,
 * and creates it through the building service. Save first checks that the address has a label or a
 * street. A Site type goes to CreateSite, and any other value, including null, goes to Create with
 * the reference. A picture that is set is then linked to the new structure id. Cancel deletes a
 * picture that already has a stored id, and CreateIntakeInspection takes the structure id returned
 * by Save to start an intake inspection.
 */
using System;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;

namespace Milanor.Building.App.ViewModel
{
    public class CreateBuildingOrSiteViewModel : BaseViewModel
    {
        private readonly IBuildingService _buildingService;
        private readonly IMultimediumService _multimediumService;
        private readonly IInspectionService _inspectionService;
        private readonly IAppProperties _appProperties;

        public Address Address { get; private set; }
        public StructureType? StructureType { get; set; }
        
        public Multimedium Multimedium { get; set; }
        public string BuildingReference { get; set; }
        public bool HasIntakeInspectionProduct { get; set; }
        
        public ValidationRules ValidationRules { get; private set; }

        public CreateBuildingOrSiteViewModel(IBuildingService buildingService, IMultimediumService multimediumService, IErrorService errorService, IAppProperties appProperties, IInspectionService inspectionService, IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
        {
            _inspectionService = inspectionService;
            _appProperties = appProperties;
            _buildingService = buildingService;
            _multimediumService = multimediumService;
            
            // Address starts with only the current login's country filled in.
            Address = new Address { Country = CurrentLogin.Country };
            ValidationRules = new ValidationRules();
            // The lambda reads Label and Street when validation runs rather than when the rule is
            // built, so later edits to Address are checked.
            ValidationRules.Add(new CustomValidationRule<Tuple<string, string>>(
                ValidationRuleType.AddressMinimumRequired.ToString(), 
                () => new Tuple<string, string>(Address.Label, Address.Street),
                CheckIfAtLeastOneValueIsProvided));
            
            // Both the IntakeInspection product and the CreateStructure permission are required,
            // and the result is computed once at construction rather than on each read.
            HasIntakeInspectionProduct = CurrentLogin.CheckBusinessProduct(BuildingProductType.IntakeInspection) && CurrentLogin.CheckPermission(Permission.CreateStructure);
        }

        private static ValidationResult CheckIfAtLeastOneValueIsProvided(Tuple<string,string> tuple)
        {
            // Example: a label of "  " with a null street counts as blank on both sides and fails,
            // while a label of "A" alone passes.
            if (string.IsNullOrWhiteSpace(tuple.Item1) && string.IsNullOrWhiteSpace(tuple.Item2))
            {
                return new ValidationResult("at least one field is required", null, null);
            }

            return new ValidationResult(null, null, "Valid");
        }

        public async Task<BuildingSummary> Save()
        {
            // An invalid address makes Save return null instead of throwing, so callers must check
            // for null.
            if (!ValidateAddress().IsValid)
            {
                return null;
            }

            BuildingSummary buildingSummaryForNewBuilding;
            // A null StructureType is not Site, so it takes the building branch.
            if (StructureType == Common.Enums.StructureType.Site)
            {
                buildingSummaryForNewBuilding = await _buildingService.CreateSite(Address);
            }
            else
            {
                // BuildingReference is passed only when a building is created; the site branch
                // ignores it.
                buildingSummaryForNewBuilding = await _buildingService.Create(null, Address, BuildingReference);
            }

            if (Multimedium != null)
            {
                // Linking needs the StructureId from the summary just returned, so it can only run
                // after the create call.
                await _multimediumService.LinkToStructure(buildingSummaryForNewBuilding.StructureId, Multimedium);
            }

            return buildingSummaryForNewBuilding;
        }

        public async Task Cancel()
        {
            // Only a picture that has an Id is deleted; a Multimedium without an Id is dropped
            // with the view model.
            if(Multimedium?.Id != null)
            {
                await Task.Run(() => _multimediumService.Delete(Multimedium.Id.Value));
            }
        }

        public ValidationResult ValidateAddress()
        {
            return ValidationRules.Validate(true);
        }

        public async Task<Inspection> CreateIntakeInspection(int structureId)
        {
            // The inspection is assigned to the current login, starts in the New flow status and
            // is scheduled at the current local time.
            var inspection = new Inspection
            {
                DeviceToken = _appProperties.DeviceToken,
                ExecutorLoginId = CurrentLogin.Id,
                FlowStatus = InspectionFlowStatus.New,
                RootStructureId = structureId,
                ScheduledOn = DateTime.Now,
                Type = Common.Enums.InspectionType.Intake
            };

            return await _inspectionService.CreateNewInspection(inspection);
        }
    }
}
