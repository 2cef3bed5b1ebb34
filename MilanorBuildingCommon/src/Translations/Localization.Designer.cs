namespace Milanor.Building.Common.Translations {
    public partial class Localization {

        public static string CancelledSubscriptionMailSubject {
            get {
                return ResourceManager.GetString("CancelledSubscriptionMailSubject", resourceCulture);
            }
        }
       
        public static string CancelledSubscriptionMessage {
            get {
                return ResourceManager.GetString("CancelledSubscriptionMessage", resourceCulture);
            }
        }
        
        public static string CancellingInspection {
            get {
                return ResourceManager.GetString("CancellingInspection", resourceCulture);
            }
        }
        
        public static string CancelMeterReadingOption {
            get {
                return ResourceManager.GetString("CancelMeterReadingOption", resourceCulture);
            }
        }
        
        public static string CancelSubscription {
            get {
                return ResourceManager.GetString("CancelSubscription", resourceCulture);
            }
        }
        
        public static string CancelSubscriptionConfirmationMessage {
            get {
                return ResourceManager.GetString("CancelSubscriptionConfirmationMessage", resourceCulture);
            }
        }
        
        public static string CannotRemoveAdminRole {
            get {
                return ResourceManager.GetString("CannotRemoveAdminRole", resourceCulture);
            }
        }
        
        public static string Category {
            get {
                return ResourceManager.GetString("Category", resourceCulture);
            }
        }
        
        public static string ChangeExecutorStatus {
            get {
                return ResourceManager.GetString("ChangeExecutorStatus", resourceCulture);
            }
        }
        
        public static string ChangeStructureLabel {
            get {
                return ResourceManager.GetString("ChangeStructureLabel", resourceCulture);
            }
        }
        
        public static string ChangeStructureSurfaceArea {
            get {
                return ResourceManager.GetString("ChangeStructureSurfaceArea", resourceCulture);
            }
        }
        
        public static string MilanorBuildingManager {
            get {
                return ResourceManager.GetString("MilanorBuildingManager", resourceCulture);
            }
        }
        
        public static string Characteristics {
            get {
                return ResourceManager.GetString("Characteristics", resourceCulture);
            }
        }
        
        public static string CharacteristicsEmptyState {
            get {
                return ResourceManager.GetString("CharacteristicsEmptyState", resourceCulture);
            }
        }
        
        public static string CharacteristicsFor {
            get {
                return ResourceManager.GetString("CharacteristicsFor", resourceCulture);
            }
        }
        
        public static string CheckIfAllInformationIsCorrect {
            get {
                return ResourceManager.GetString("CheckIfAllInformationIsCorrect", resourceCulture);
            }
        }
        
        public static string Checklist {
            get {
                return ResourceManager.GetString("Checklist", resourceCulture);
            }
        }
        
        public static string ChecklistDescription {
            get {
                return ResourceManager.GetString("ChecklistDescription", resourceCulture);
            }
        }
        
        public static string ChecklistDisabledDescription {
            get {
                return ResourceManager.GetString("ChecklistDisabledDescription", resourceCulture);
            }
        }
        
        public static string ChecklistHasBeenCopied {
            get {
                return ResourceManager.GetString("ChecklistHasBeenCopied", resourceCulture);
            }
        }
        
        public static string ChecklistHasBeenCopiedMultiple {
            get {
                return ResourceManager.GetString("ChecklistHasBeenCopiedMultiple", resourceCulture);
            }
        }
        
        public static string ChecklistName {
            get {
                return ResourceManager.GetString("ChecklistName", resourceCulture);
            }
        }
        
        public static string Checklists {
            get {
                return ResourceManager.GetString("Checklists", resourceCulture);
            }
        }
        
        public static string ChecklistsDescriptionBuilding {
            get {
                return ResourceManager.GetString("ChecklistsDescriptionBuilding", resourceCulture);
            }
        }
        
        public static string ChecklistsDescriptionSite {
            get {
                return ResourceManager.GetString("ChecklistsDescriptionSite", resourceCulture);
            }
        }
        
        public static string ChecklistsEmptyDataMessage {
            get {
                return ResourceManager.GetString("ChecklistsEmptyDataMessage", resourceCulture);
            }
        }
        
        public static string ChecklistType {
            get {
                return ResourceManager.GetString("ChecklistType", resourceCulture);
            }
        }
        
        public static string ChecklistTypeError {
            get {
                return ResourceManager.GetString("ChecklistTypeError", resourceCulture);
            }
        }

        public static string Checkpoint {
            get {
                return ResourceManager.GetString("Checkpoint", resourceCulture);
            }
        }

        public static string CheckpointCascadeCurrentAndFutureDescription {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentAndFutureDescription", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentAndFutureDescription_Duplicate_1_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentAndFutureDescription_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentAndFutureDescription_Duplicate_2_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentAndFutureDescription_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentAndFutureDescription_Duplicate_3_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentAndFutureDescription_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentAndFutureTitle {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentAndFutureTitle", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentAndFutureTitle_Duplicate_1_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentAndFutureTitle_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentAndFutureTitle_Duplicate_2_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentAndFutureTitle_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentAndFutureTitle_Duplicate_3_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentAndFutureTitle_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentFutureAndExistingDescription {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentFutureAndExistingDescription", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentFutureAndExistingDescription_Duplicate_1_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentFutureAndExistingDescription_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentFutureAndExistingDescription_Duplicate_2_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentFutureAndExistingDescription_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentFutureAndExistingDescription_Duplicate_3_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentFutureAndExistingDescription_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentFutureAndExistingTitle {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentFutureAndExistingTitle", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentFutureAndExistingTitle_Duplicate_1_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentFutureAndExistingTitle_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentFutureAndExistingTitle_Duplicate_2_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentFutureAndExistingTitle_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeCurrentFutureAndExistingTitle_Duplicate_3_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeCurrentFutureAndExistingTitle_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeOnlyCurrentDescription {
            get {
                return ResourceManager.GetString("CheckpointCascadeOnlyCurrentDescription", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeOnlyCurrentDescription_Duplicate_1_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeOnlyCurrentDescription_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeOnlyCurrentDescription_Duplicate_2_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeOnlyCurrentDescription_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeOnlyCurrentDescription_Duplicate_3_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeOnlyCurrentDescription_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeOnlyCurrentTitle {
            get {
                return ResourceManager.GetString("CheckpointCascadeOnlyCurrentTitle", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeOnlyCurrentTitle_Duplicate_1_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeOnlyCurrentTitle_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeOnlyCurrentTitle_Duplicate_2_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeOnlyCurrentTitle_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string CheckpointCascadeOnlyCurrentTitle_Duplicate_3_ {
            get {
                return ResourceManager.GetString("CheckpointCascadeOnlyCurrentTitle_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string CheckpointEvaluationProgress {
            get {
                return ResourceManager.GetString("CheckpointEvaluationProgress", resourceCulture);
            }
        }
        
        public static string Checkpoints {
            get {
                return ResourceManager.GetString("Checkpoints", resourceCulture);
            }
        }
        
        public static string CheckpointsInformation {
            get {
                return ResourceManager.GetString("CheckpointsInformation", resourceCulture);
            }
        }
        
        public static string CheckpointState {
            get {
                return ResourceManager.GetString("CheckpointState", resourceCulture);
            }
        }
        
        public static string CheckPointValueType {
            get {
                return ResourceManager.GetString("CheckPointValueType", resourceCulture);
            }
        }
        
        public static string CheckSpamFolder {
            get {
                return ResourceManager.GetString("CheckSpamFolder", resourceCulture);
            }
        }
        
        public static string CheckUp {
            get {
                return ResourceManager.GetString("CheckUp", resourceCulture);
            }
        }
        
        public static string CheckUpDescription {
            get {
                return ResourceManager.GetString("CheckUpDescription", resourceCulture);
            }
        }
        
        public static string CheckUpDisabledDescription {
            get {
                return ResourceManager.GetString("CheckUpDisabledDescription", resourceCulture);
            }
        }
        
        public static string CheckupInspections {
            get {
                return ResourceManager.GetString("CheckupInspections", resourceCulture);
            }
        }
        
        public static string ChooseBuilding {
            get {
                return ResourceManager.GetString("ChooseBuilding", resourceCulture);
            }
        }
        
        public static string ChooseContactBuildingFunction {
            get {
                return ResourceManager.GetString("ChooseContactBuildingFunction", resourceCulture);
            }
        }
        
        public static string ChooseFile {
            get {
                return ResourceManager.GetString("ChooseFile", resourceCulture);
            }
        }
        
        public static string ChooseRole {
            get {
                return ResourceManager.GetString("ChooseRole", resourceCulture);
            }
        }
        
        public static string City {
            get {
                return ResourceManager.GetString("City", resourceCulture);
            }
        }
        
        public static string CityNameIs {
            get {
                return ResourceManager.GetString("CityNameIs", resourceCulture);
            }
        }
        
        public static string Cleanliness {
            get {
                return ResourceManager.GetString("Cleanliness", resourceCulture);
            }
        }
        
        public static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        
        public static string ClientId {
            get {
                return ResourceManager.GetString("ClientId", resourceCulture);
            }
        }
        
        public static string ClientSecret {
            get {
                return ResourceManager.GetString("ClientSecret", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string CloseInspectionAlert {
            get {
                return ResourceManager.GetString("CloseInspectionAlert", resourceCulture);
            }
        }
        
        public static string CloseMeterReadingAlert {
            get {
                return ResourceManager.GetString("CloseMeterReadingAlert", resourceCulture);
            }
        }
        
        public static string Code {
            get {
                return ResourceManager.GetString("Code", resourceCulture);
            }
        }
        
        public static string ComingSoon {
            get {
                return ResourceManager.GetString("ComingSoon", resourceCulture);
            }
        }
        
        public static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        public static string Comments {
            get {
                return ResourceManager.GetString("Comments", resourceCulture);
            }
        }
        
        public static string CommercialUnits {
            get {
                return ResourceManager.GetString("CommercialUnits", resourceCulture);
            }
        }
        
        public static string CommonArea {
            get {
                return ResourceManager.GetString("CommonArea", resourceCulture);
            }
        }
        
        public static string CommonAreas {
            get {
                return ResourceManager.GetString("CommonAreas", resourceCulture);
            }
        }
        
        public static string CommunalMeters {
            get {
                return ResourceManager.GetString("CommunalMeters", resourceCulture);
            }
        }
        
        public static string CommunalOnly {
            get {
                return ResourceManager.GetString("CommunalOnly", resourceCulture);
            }
        }
        
        public static string Communications {
            get {
                return ResourceManager.GetString("Communications", resourceCulture);
            }
        }
        
        public static string CompactReport {
            get {
                return ResourceManager.GetString("CompactReport", resourceCulture);
            }
        }
        
        public static string CompactReportDescription {
            get {
                return ResourceManager.GetString("CompactReportDescription", resourceCulture);
            }
        }
        
        public static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }
        
        public static string CompanyInfo {
            get {
                return ResourceManager.GetString("CompanyInfo", resourceCulture);
            }
        }
        
        public static string CompanyInfoLogoUploadView {
            get {
                return ResourceManager.GetString("CompanyInfoLogoUploadView", resourceCulture);
            }
        }
        
        public static string CompanyLogo {
            get {
                return ResourceManager.GetString("CompanyLogo", resourceCulture);
            }
        }
        
        public static string CompanyNameOrFirstNameAndLastNameAreRequired {
            get {
                return ResourceManager.GetString("CompanyNameOrFirstNameAndLastNameAreRequired", resourceCulture);
            }
        }
        
        public static string Complete {
            get {
                return ResourceManager.GetString("Complete", resourceCulture);
            }
        }
        
        public static string Completed {
            get {
                return ResourceManager.GetString("Completed", resourceCulture);
            }
        }
        
        public static string CompletedBuildingWizardText {
            get {
                return ResourceManager.GetString("CompletedBuildingWizardText", resourceCulture);
            }
        }
        
        public static string CompletedBuildingWizardTextWithIntakePermission {
            get {
                return ResourceManager.GetString("CompletedBuildingWizardTextWithIntakePermission", resourceCulture);
            }
        }
        
        public static string CompletedInspections {
            get {
                return ResourceManager.GetString("CompletedInspections", resourceCulture);
            }
        }
        
        public static string CompletedJobs {
            get {
                return ResourceManager.GetString("CompletedJobs", resourceCulture);
            }
        }
        
        public static string CompletedOn {
            get {
                return ResourceManager.GetString("CompletedOn", resourceCulture);
            }
        }
        
        public static string CompletedOn_Duplicate_1_ {
            get {
                return ResourceManager.GetString("CompletedOn_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string CompletedSiteWizardText {
            get {
                return ResourceManager.GetString("CompletedSiteWizardText", resourceCulture);
            }
        }
        
        public static string CompletedSiteWizardTextWithIntakePermission {
            get {
                return ResourceManager.GetString("CompletedSiteWizardTextWithIntakePermission", resourceCulture);
            }
        }
        
        public static string CompleteJobModal {
            get {
                return ResourceManager.GetString("CompleteJobModal", resourceCulture);
            }
        }
        
        public static string CompleteJobsModal {
            get {
                return ResourceManager.GetString("CompleteJobsModal", resourceCulture);
            }
        }
        
        public static string Conditions {
            get {
                return ResourceManager.GetString("Conditions", resourceCulture);
            }
        }
        
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        public static string ConfirmAccount {
            get {
                return ResourceManager.GetString("ConfirmAccount", resourceCulture);
            }
        }
        
        public static string ConfirmAccountMailSubject {
            get {
                return ResourceManager.GetString("ConfirmAccountMailSubject", resourceCulture);
            }
        }
        
        public static string ConfirmationEmailHasBeenResent {
            get {
                return ResourceManager.GetString("ConfirmationEmailHasBeenResent", resourceCulture);
            }
        }
        
        public static string ConfirmationText {
            get {
                return ResourceManager.GetString("ConfirmationText", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteVideo {
            get {
                return ResourceManager.GetString("ConfirmDeleteVideo", resourceCulture);
            }
        }
        
        public static string Confirmed {
            get {
                return ResourceManager.GetString("Confirmed", resourceCulture);
            }
        }
        
        public static string ConfirmForgotPassword {
            get {
                return ResourceManager.GetString("ConfirmForgotPassword", resourceCulture);
            }
        }
        
        public static string ConfirmLoginForMilanorBuilding {
            get {
                return ResourceManager.GetString("ConfirmLoginForMilanorBuilding", resourceCulture);
            }
        }
        
        public static string ConfirmPassword {
            get {
                return ResourceManager.GetString("ConfirmPassword", resourceCulture);
            }
        }
        
        public static string ConfirmPasswordDoesNotMatchThePassword {
            get {
                return ResourceManager.GetString("ConfirmPasswordDoesNotMatchThePassword", resourceCulture);
            }
        }

        public static string Conformity {
            get {
                return ResourceManager.GetString("Conformity", resourceCulture);
            }
        }
        
        public static string Conformity_safety {
            get {
                return ResourceManager.GetString("Conformity_safety", resourceCulture);
            }
        }
        
        public static string ConformityAndSafety {
            get {
                return ResourceManager.GetString("ConformityAndSafety", resourceCulture);
            }
        }
        
        public static string ConformityAndSafetyBlock {
            get {
                return ResourceManager.GetString("ConformityAndSafetyBlock", resourceCulture);
            }
        }
        
        public static string ConnectionRequired {
            get {
                return ResourceManager.GetString("ConnectionRequired", resourceCulture);
            }
        }
        
        public static string Contact {
            get {
                return ResourceManager.GetString("Contact", resourceCulture);
            }
        }
        
        public static string ContactDetails {
            get {
                return ResourceManager.GetString("ContactDetails", resourceCulture);
            }
        }
        
        public static string ContactDocsSupportedFiles {
            get {
                return ResourceManager.GetString("ContactDocsSupportedFiles", resourceCulture);
            }
        }
        
        public static string ContactInfo {
            get {
                return ResourceManager.GetString("ContactInfo", resourceCulture);
            }
        }
        
        public static string ContactInfo_CollapseMessage {
            get {
                return ResourceManager.GetString("ContactInfo_CollapseMessage", resourceCulture);
            }
        }
        
        public static string ContactInfo_ExpandMessage {
            get {
                return ResourceManager.GetString("ContactInfo_ExpandMessage", resourceCulture);
            }
        }
        
        public static string ContactListEmptyText {
            get {
                return ResourceManager.GetString("ContactListEmptyText", resourceCulture);
            }
        }
        
        public static string Contacts {
            get {
                return ResourceManager.GetString("Contacts", resourceCulture);
            }
        }
        
        public static string ContactsDescription {
            get {
                return ResourceManager.GetString("ContactsDescription", resourceCulture);
            }
        }
        
        public static string ContactsDisabledDescription {
            get {
                return ResourceManager.GetString("ContactsDisabledDescription", resourceCulture);
            }
        }
        
        public static string ContactsEdit {
            get {
                return ResourceManager.GetString("ContactsEdit", resourceCulture);
            }
        }
        
        public static string ContactsOfTheBuilding {
            get {
                return ResourceManager.GetString("ContactsOfTheBuilding", resourceCulture);
            }
        }
        
        public static string ContactsTabDescriptionBuilding {
            get {
                return ResourceManager.GetString("ContactsTabDescriptionBuilding", resourceCulture);
            }
        }
        
        public static string ContactsTabDescriptionSite {
            get {
                return ResourceManager.GetString("ContactsTabDescriptionSite", resourceCulture);
            }
        }
        
        public static string ContactsView {
            get {
                return ResourceManager.GetString("ContactsView", resourceCulture);
            }
        }
        
        public static string ContainsIssues {
            get {
                return ResourceManager.GetString("ContainsIssues", resourceCulture);
            }
        }
        
        public static string Content {
            get {
                return ResourceManager.GetString("Content", resourceCulture);
            }
        }
        
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        public static string ContinueBuildingInspectionDescription {
            get {
                return ResourceManager.GetString("ContinueBuildingInspectionDescription", resourceCulture);
            }
        }
        
        public static string ContinueBuildingInspectionOption {
            get {
                return ResourceManager.GetString("ContinueBuildingInspectionOption", resourceCulture);
            }
        }
        
        public static string ContinueConfiguring {
            get {
                return ResourceManager.GetString("ContinueConfiguring", resourceCulture);
            }
        }
        
        public static string ContinueInspectionDescription {
            get {
                return ResourceManager.GetString("ContinueInspectionDescription", resourceCulture);
            }
        }
        
        public static string ContinueInspectionOption {
            get {
                return ResourceManager.GetString("ContinueInspectionOption", resourceCulture);
            }
        }
        
        public static string ContinueMeterReadingDescription {
            get {
                return ResourceManager.GetString("ContinueMeterReadingDescription", resourceCulture);
            }
        }
        
        public static string ContinueMeterReadingLaterActionDescription {
            get {
                return ResourceManager.GetString("ContinueMeterReadingLaterActionDescription", resourceCulture);
            }
        }

        public static string ContinueMeterReadingLaterDescription {
            get {
                return ResourceManager.GetString("ContinueMeterReadingLaterDescription", resourceCulture);
            }
        }
        
        public static string ContinueMeterReadingLaterOption {
            get {
                return ResourceManager.GetString("ContinueMeterReadingLaterOption", resourceCulture);
            }
        }
        
        public static string ContinueMeterReadingOption {
            get {
                return ResourceManager.GetString("ContinueMeterReadingOption", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string CopyAddressFromBuilding {
            get {
                return ResourceManager.GetString("CopyAddressFromBuilding", resourceCulture);
            }
        }
        
        public static string CopyAddressFromSite {
            get {
                return ResourceManager.GetString("CopyAddressFromSite", resourceCulture);
            }
        }
        
        public static string CopyBuilding {
            get {
                return ResourceManager.GetString("CopyBuilding", resourceCulture);
            }
        }
        
        public static string CopyChecklist {
            get {
                return ResourceManager.GetString("CopyChecklist", resourceCulture);
            }
        }
        
        public static string CopyChecklistBuilding {
            get {
                return ResourceManager.GetString("CopyChecklistBuilding", resourceCulture);
            }
        }
        
        public static string CopyChecklistNote {
            get {
                return ResourceManager.GetString("CopyChecklistNote", resourceCulture);
            }
        }
        
        public static string CopyChecklistTooltip {
            get {
                return ResourceManager.GetString("CopyChecklistTooltip", resourceCulture);
            }
        }
        
        public static string CopyFromObservation {
            get {
                return ResourceManager.GetString("CopyFromObservation", resourceCulture);
            }
        }
        
        public static string CopyItem {
            get {
                return ResourceManager.GetString("CopyItem", resourceCulture);
            }
        }
        
        public static string CopyOf {
            get {
                return ResourceManager.GetString("CopyOf", resourceCulture);
            }
        }
        
        public static string CopySite {
            get {
                return ResourceManager.GetString("CopySite", resourceCulture);
            }
        }
        
        public static string CopyStructurePopup {
            get {
                return ResourceManager.GetString("CopyStructurePopup", resourceCulture);
            }
        }
        
        public static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }
        
        public static string CountryIs {
            get {
                return ResourceManager.GetString("CountryIs", resourceCulture);
            }
        }
        
        public static string Create {
            get {
                return ResourceManager.GetString("Create", resourceCulture);
            }
        }
        
        public static string CreateAnAccount {
            get {
                return ResourceManager.GetString("CreateAnAccount", resourceCulture);
            }
        }
        
        public static string CreateAnInspection {
            get {
                return ResourceManager.GetString("CreateAnInspection", resourceCulture);
            }
        }
        
        public static string CreateBuildingDoneHint {
            get {
                return ResourceManager.GetString("CreateBuildingDoneHint", resourceCulture);
            }
        }
        
        public static string CreateBuildingStructuresHint {
            get {
                return ResourceManager.GetString("CreateBuildingStructuresHint", resourceCulture);
            }
        }
        
        public static string CreateCheckpoint {
            get {
                return ResourceManager.GetString("CreateCheckpoint", resourceCulture);
            }
        }
        
        public static string CreateCopyOfStructure {
            get {
                return ResourceManager.GetString("CreateCopyOfStructure", resourceCulture);
            }
        }
        
        public static string CreateCustomCheckpoint {
            get {
                return ResourceManager.GetString("CreateCustomCheckpoint", resourceCulture);
            }
        }
        
        public static string Created {
            get {
                return ResourceManager.GetString("Created", resourceCulture);
            }
        }
        
        public static string CreatedBy {
            get {
                return ResourceManager.GetString("CreatedBy", resourceCulture);
            }
        }
        
        public static string CreateDocument {
            get {
                return ResourceManager.GetString("CreateDocument", resourceCulture);
            }
        }
        
        public static string CreatedOn {
            get {
                return ResourceManager.GetString("CreatedOn", resourceCulture);
            }
        }
        
        public static string CreateFromExistingContact {
            get {
                return ResourceManager.GetString("CreateFromExistingContact", resourceCulture);
            }
        }
        
        public static string CreateItem {
            get {
                return ResourceManager.GetString("CreateItem", resourceCulture);
            }
        }
        
        public static string CreateLogin {
            get {
                return ResourceManager.GetString("CreateLogin", resourceCulture);
            }
        }
        
        public static string CreateNCopiesOfStructure {
            get {
                return ResourceManager.GetString("CreateNCopiesOfStructure", resourceCulture);
            }
        }
        
        public static string CreateNewChecklist {
            get {
                return ResourceManager.GetString("CreateNewChecklist", resourceCulture);
            }
        }
        
        public static string CreateNewContact {
            get {
                return ResourceManager.GetString("CreateNewContact", resourceCulture);
            }
        }
        
        public static string CreateNewInspection {
            get {
                return ResourceManager.GetString("CreateNewInspection", resourceCulture);
            }
        }
        
        public static string CreateNewInterventionTeam {
            get {
                return ResourceManager.GetString("CreateNewInterventionTeam", resourceCulture);
            }
        }
        
        public static string CreateNode {
            get {
                return ResourceManager.GetString("CreateNode", resourceCulture);
            }
        }
        
        public static string CreatePluralCopyOfStructure {
            get {
                return ResourceManager.GetString("CreatePluralCopyOfStructure", resourceCulture);
            }
        }
        
        public static string CreateSingleCopyOfStructure {
            get {
                return ResourceManager.GetString("CreateSingleCopyOfStructure", resourceCulture);
            }
        }
        
        public static string CreateSiteDoneHint {
            get {
                return ResourceManager.GetString("CreateSiteDoneHint", resourceCulture);
            }
        }
        
        public static string CropAllImagesAutomatically {
            get {
                return ResourceManager.GetString("CropAllImagesAutomatically", resourceCulture);
            }
        }
        
        public static string CropImagesBeforeUpload {
            get {
                return ResourceManager.GetString("CropImagesBeforeUpload", resourceCulture);
            }
        }
        
        public static string CurrentProvider {
            get {
                return ResourceManager.GetString("CurrentProvider", resourceCulture);
            }
        }
        
        public static string CustomDeviceName {
            get {
                return ResourceManager.GetString("CustomDeviceName", resourceCulture);
            }
        }
        
        public static string CustomerInfo {
            get {
                return ResourceManager.GetString("CustomerInfo", resourceCulture);
            }
        }
        
        public static string CustomisePredefinedChecklistHeader {
            get {
                return ResourceManager.GetString("CustomisePredefinedChecklistHeader", resourceCulture);
            }
        }
        
        public static string CustomisePredefinedChecklistText {
            get {
                return ResourceManager.GetString("CustomisePredefinedChecklistText", resourceCulture);
            }
        }
        
        public static string Damage {
            get {
                return ResourceManager.GetString("Damage", resourceCulture);
            }
        }
        
        public static string Dashboard {
            get {
                return ResourceManager.GetString("Dashboard", resourceCulture);
            }
        }
        
        public static string DashboardDescriptionBuilding {
            get {
                return ResourceManager.GetString("DashboardDescriptionBuilding", resourceCulture);
            }
        }
        
        public static string DashboardDescriptionSite {
            get {
                return ResourceManager.GetString("DashboardDescriptionSite", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string DateOfBirth {
            get {
                return ResourceManager.GetString("DateOfBirth", resourceCulture);
            }
        }
        
        public static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        public static string Deactivate {
            get {
                return ResourceManager.GetString("Deactivate", resourceCulture);
            }
        }
        
        public static string Dec {
            get {
                return ResourceManager.GetString("Dec", resourceCulture);
            }
        }
        
        public static string December {
            get {
                return ResourceManager.GetString("December", resourceCulture);
            }
        }
        
        public static string Degradation {
            get {
                return ResourceManager.GetString("Degradation", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteBuilding {
            get {
                return ResourceManager.GetString("DeleteBuilding", resourceCulture);
            }
        }
        
        public static string DeleteChecklist {
            get {
                return ResourceManager.GetString("DeleteChecklist", resourceCulture);
            }
        }
        
        public static string DeleteCheckpoint {
            get {
                return ResourceManager.GetString("DeleteCheckpoint", resourceCulture);
            }
        }
        
        public static string DeleteCheckpointCascadeDialogCancel {
            get {
                return ResourceManager.GetString("DeleteCheckpointCascadeDialogCancel", resourceCulture);
            }
        }
        
        public static string DeleteCheckpointCascadeDialogCancel_Duplicate_1_ {
            get {
                return ResourceManager.GetString("DeleteCheckpointCascadeDialogCancel_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string DeleteCheckpointCascadeDialogCancel_Duplicate_2_ {
            get {
                return ResourceManager.GetString("DeleteCheckpointCascadeDialogCancel_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string DeleteCheckpointCascadeDialogCancel_Duplicate_3_ {
            get {
                return ResourceManager.GetString("DeleteCheckpointCascadeDialogCancel_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string DeleteCheckpointCascadeDialogConfirm {
            get {
                return ResourceManager.GetString("DeleteCheckpointCascadeDialogConfirm", resourceCulture);
            }
        }
    }
}
