namespace Milanor.Building.Common.Translations
{
    public partial class Localization
    {
        public static string FeedbackSubmitted {
            get {
                return ResourceManager.GetString("FeedbackSubmitted", resourceCulture);
            }
        }

        public static string FeedbackSuccess {
            get {
                return ResourceManager.GetString("FeedbackSuccess", resourceCulture);
            }
        }

        public static string FeedbackTitle {
            get {
                return ResourceManager.GetString("FeedbackTitle", resourceCulture);
            }
        }

        public static string FileOverSizeLimit {
            get {
                return ResourceManager.GetString("FileOverSizeLimit", resourceCulture);
            }
        }

        public static string FillOutTheAddress {
            get {
                return ResourceManager.GetString("FillOutTheAddress", resourceCulture);
            }
        }

        public static string Filter {
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }

        public static string FilterAndSortActions {
            get {
                return ResourceManager.GetString("FilterAndSortActions", resourceCulture);
            }
        }

        public static string FilterAndSortCheckpoints {
            get {
                return ResourceManager.GetString("FilterAndSortCheckpoints", resourceCulture);
            }
        }

        public static string FilterAndSortIssues {
            get {
                return ResourceManager.GetString("FilterAndSortIssues", resourceCulture);
            }
        }

        public static string FilterAndSortMeters {
            get {
                return ResourceManager.GetString("FilterAndSortMeters", resourceCulture);
            }
        }

        public static string FilterBuildings {
            get {
                return ResourceManager.GetString("FilterBuildings", resourceCulture);
            }
        }

        public static string FilterBy {
            get {
                return ResourceManager.GetString("FilterBy", resourceCulture);
            }
        }

        public static string FilterInspections {
            get {
                return ResourceManager.GetString("FilterInspections", resourceCulture);
            }
        }

        public static string FilterIssuesBy {
            get {
                return ResourceManager.GetString("FilterIssuesBy", resourceCulture);
            }
        }

        public static string Filters {
            get {
                return ResourceManager.GetString("Filters", resourceCulture);
            }
        }

        public static string Finish {
            get {
                return ResourceManager.GetString("Finish", resourceCulture);
            }
        }

        public static string FinishAndConfigureMessage {
            get {
                return ResourceManager.GetString("FinishAndConfigureMessage", resourceCulture);
            }
        }

        public static string FinishAndStartIntakeMessage {
            get {
                return ResourceManager.GetString("FinishAndStartIntakeMessage", resourceCulture);
            }
        }

        public static string Finished {
            get {
                return ResourceManager.GetString("Finished", resourceCulture);
            }
        }

        public static string FinishedOn {
            get {
                return ResourceManager.GetString("FinishedOn", resourceCulture);
            }
        }

        public static string Finishing {
            get {
                return ResourceManager.GetString("Finishing", resourceCulture);
            }
        }

        public static string FinishingBlock {
            get {
                return ResourceManager.GetString("FinishingBlock", resourceCulture);
            }
        }

        public static string FinishInspection {
            get {
                return ResourceManager.GetString("FinishInspection", resourceCulture);
            }
        }

        public static string FinishInspection_Duplicate_1_ {
            get {
                return ResourceManager.GetString("FinishInspection_Duplicate[1]", resourceCulture);
            }
        }

        public static string FinishInspection_Duplicate_2_ {
            get {
                return ResourceManager.GetString("FinishInspection_Duplicate[2]", resourceCulture);
            }
        }

        public static string FinishInspection_Duplicate_3_ {
            get {
                return ResourceManager.GetString("FinishInspection_Duplicate[3]", resourceCulture);
            }
        }

        public static string FinishInspectionActionDescription {
            get {
                return ResourceManager.GetString("FinishInspectionActionDescription", resourceCulture);
            }
        }

        public static string FinishInspectionAlert {
            get {
                return ResourceManager.GetString("FinishInspectionAlert", resourceCulture);
            }
        }

        public static string FinishInspectionDescription {
            get {
                return ResourceManager.GetString("FinishInspectionDescription", resourceCulture);
            }
        }

        public static string FinishInspectionOption {
            get {
                return ResourceManager.GetString("FinishInspectionOption", resourceCulture);
            }
        }

        public static string FinishMeterReadingOption {
            get {
                return ResourceManager.GetString("FinishMeterReadingOption", resourceCulture);
            }
        }

        public static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }

        public static string FirstNameIs {
            get {
                return ResourceManager.GetString("FirstNameIs", resourceCulture);
            }
        }

        public static string FirstSync {
            get {
                return ResourceManager.GetString("FirstSync", resourceCulture);
            }
        }

        public static string Floor {
            get {
                return ResourceManager.GetString("Floor", resourceCulture);
            }
        }

        public static string Floors {
            get {
                return ResourceManager.GetString("Floors", resourceCulture);
            }
        }

        public static string Font {
            get {
                return ResourceManager.GetString("Font", resourceCulture);
            }
        }

        public static string For {
            get {
                return ResourceManager.GetString("For", resourceCulture);
            }
        }

        public static string ForbiddenDetails {
            get {
                return ResourceManager.GetString("ForbiddenDetails", resourceCulture);
            }
        }

        public static string ForbiddenHeader {
            get {
                return ResourceManager.GetString("ForbiddenHeader", resourceCulture);
            }
        }

        public static string ForbiddenManagerRequiredDetails {
            get {
                return ResourceManager.GetString("ForbiddenManagerRequiredDetails", resourceCulture);
            }
        }

        public static string ForbiddenManagerRequiredHeader {
            get {
                return ResourceManager.GetString("ForbiddenManagerRequiredHeader", resourceCulture);
            }
        }

        public static string ForgotPassword {
            get {
                return ResourceManager.GetString("ForgotPassword", resourceCulture);
            }
        }

        public static string ForgotPasswordDetailMessage {
            get {
                return ResourceManager.GetString("ForgotPasswordDetailMessage", resourceCulture);
            }
        }

        public static string ForgotPasswordError {
            get {
                return ResourceManager.GetString("ForgotPasswordError", resourceCulture);
            }
        }

        public static string ForgotPasswordErrorMessage {
            get {
                return ResourceManager.GetString("ForgotPasswordErrorMessage", resourceCulture);
            }
        }

        public static string ForgotPasswordMailSubject {
            get {
                return ResourceManager.GetString("ForgotPasswordMailSubject", resourceCulture);
            }
        }

        public static string ForgotPasswordMessage {
            get {
                return ResourceManager.GetString("ForgotPasswordMessage", resourceCulture);
            }
        }

        public static string ForTheseServicesAMonthlySubscriptionIsCharged {
            get {
                return ResourceManager.GetString("ForTheseServicesAMonthlySubscriptionIsCharged", resourceCulture);
            }
        }

        public static string ForTheseServicesAYearlySubscriptionIsCharged {
            get {
                return ResourceManager.GetString("ForTheseServicesAYearlySubscriptionIsCharged", resourceCulture);
            }
        }

        public static string Fri {
            get {
                return ResourceManager.GetString("Fri", resourceCulture);
            }
        }

        public static string Friday {
            get {
                return ResourceManager.GetString("Friday", resourceCulture);
            }
        }

        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }

        public static string FullReport {
            get {
                return ResourceManager.GetString("FullReport", resourceCulture);
            }
        }

        public static string FullReportDescription {
            get {
                return ResourceManager.GetString("FullReportDescription", resourceCulture);
            }
        }

        public static string Function {
            get {
                return ResourceManager.GetString("Function", resourceCulture);
            }
        }

        public static string Functionality {
            get {
                return ResourceManager.GetString("Functionality", resourceCulture);
            }
        }

        public static string Functions {
            get {
                return ResourceManager.GetString("Functions", resourceCulture);
            }
        }

        public static string Gas {
            get {
                return ResourceManager.GetString("Gas", resourceCulture);
            }
        }

        public static string GDPR_ContactDocumentDescription {
            get {
                return ResourceManager.GetString("GDPR_ContactDocumentDescription", resourceCulture);
            }
        }

        public static string GDPR_ContactDocumentTitle {
            get {
                return ResourceManager.GetString("GDPR_ContactDocumentTitle", resourceCulture);
            }
        }

        public static string GDPR_PrivacyCommisionText {
            get {
                return ResourceManager.GetString("GDPR_PrivacyCommisionText", resourceCulture);
            }
        }

        public static string GDPRLegalText {
            get {
                return ResourceManager.GetString("GDPRLegalText", resourceCulture);
            }
        }

        public static string Gender {
            get {
                return ResourceManager.GetString("Gender", resourceCulture);
            }
        }

        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }

        public static string GeneralIssue {
            get {
                return ResourceManager.GetString("GeneralIssue", resourceCulture);
            }
        }

        public static string GenerateApiToken {
            get {
                return ResourceManager.GetString("GenerateApiToken", resourceCulture);
            }
        }

        public static string GenerateIssueReport {
            get {
                return ResourceManager.GetString("GenerateIssueReport", resourceCulture);
            }
        }

        public static string GenerateIssueReport_Duplicate_1_ {
            get {
                return ResourceManager.GetString("GenerateIssueReport_Duplicate[1]", resourceCulture);
            }
        }

        public static string GenerateReport {
            get {
                return ResourceManager.GetString("GenerateReport", resourceCulture);
            }
        }

        public static string GenerateReports {
            get {
                return ResourceManager.GetString("GenerateReports", resourceCulture);
            }
        }

        public static string GenerateStateOfBuilding {
            get {
                return ResourceManager.GetString("GenerateStateOfBuilding", resourceCulture);
            }
        }

        public static string GenericPopoverQuestion {
            get {
                return ResourceManager.GetString("GenericPopoverQuestion", resourceCulture);
            }
        }

        public static string GetStarted {
            get {
                return ResourceManager.GetString("GetStarted", resourceCulture);
            }
        }

        public static string GoBackToLogin {
            get {
                return ResourceManager.GetString("GoBackToLogin", resourceCulture);
            }
        }

        public static string GoToBuildingManager {
            get {
                return ResourceManager.GetString("GoToBuildingManager", resourceCulture);
            }
        }

        public static string GoToBuildingMonitor {
            get {
                return ResourceManager.GetString("GoToBuildingMonitor", resourceCulture);
            }
        }

        public static string GoToDashboard {
            get {
                return ResourceManager.GetString("GoToDashboard", resourceCulture);
            }
        }

        public static string GoToRegisterScreen {
            get {
                return ResourceManager.GetString("GoToRegisterScreen", resourceCulture);
            }
        }

        public static string GPSLocation {
            get {
                return ResourceManager.GetString("GPSLocation", resourceCulture);
            }
        }

        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }

        public static string GroupLabel {
            get {
                return ResourceManager.GetString("GroupLabel", resourceCulture);
            }
        }

        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }

        public static string Helpdesk {
            get {
                return ResourceManager.GetString("Helpdesk", resourceCulture);
            }
        }

        public static string Here {
            get {
                return ResourceManager.GetString("Here", resourceCulture);
            }
        }

        public static string HidePremium {
            get {
                return ResourceManager.GetString("HidePremium", resourceCulture);
            }
        }

        public static string HideProPremium {
            get {
                return ResourceManager.GetString("HideProPremium", resourceCulture);
            }
        }

        public static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }

        public static string Hour {
            get {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }

        public static string HouseNumber {
            get {
                return ResourceManager.GetString("HouseNumber", resourceCulture);
            }
        }

        public static string HouseNumberExtension {
            get {
                return ResourceManager.GetString("HouseNumberExtension", resourceCulture);
            }
        }

        public static string Humidity {
            get {
                return ResourceManager.GetString("Humidity", resourceCulture);
            }
        }

        public static string IAmSorry {
            get {
                return ResourceManager.GetString("IAmSorry", resourceCulture);
            }
        }

        public static string IdCardNumber {
            get {
                return ResourceManager.GetString("IdCardNumber", resourceCulture);
            }
        }

        public static string Identification {
            get {
                return ResourceManager.GetString("Identification", resourceCulture);
            }
        }

        public static string IDontHaveAVatNumber {
            get {
                return ResourceManager.GetString("IDontHaveAVatNumber", resourceCulture);
            }
        }

        public static string IHaveAVatNumber {
            get {
                return ResourceManager.GetString("IHaveAVatNumber", resourceCulture);
            }
        }

        public static string IHaveReadAndAgreeToTheLicenseAgreementAbove {
            get {
                return ResourceManager.GetString("IHaveReadAndAgreeToTheLicenseAgreementAbove",
                                                 resourceCulture);
            }
        }

        public static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }

        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }

        public static string ImportContactsSuccessMsg {
            get {
                return ResourceManager.GetString("ImportContactsSuccessMsg", resourceCulture);
            }
        }

        public static string ImportExport {
            get {
                return ResourceManager.GetString("ImportExport", resourceCulture);
            }
        }

        public static string ImportMeters {
            get {
                return ResourceManager.GetString("ImportMeters", resourceCulture);
            }
        }

        public static string ImportMetersSuccessMsg {
            get {
                return ResourceManager.GetString("ImportMetersSuccessMsg", resourceCulture);
            }
        }

        public static string ImportPreview {
            get {
                return ResourceManager.GetString("ImportPreview", resourceCulture);
            }
        }

        public static string ImportValidationStatus_InvalidFile {
            get {
                return ResourceManager.GetString("ImportValidationStatus_InvalidFile", resourceCulture);
            }
        }

        public static string ImportValidationStatus_MissingColumn {
            get {
                return ResourceManager.GetString("ImportValidationStatus_MissingColumn", resourceCulture);
            }
        }

        public static string ImportValidationStatus_NoData {
            get {
                return ResourceManager.GetString("ImportValidationStatus_NoData", resourceCulture);
            }
        }

        public static string ImportValidationStatus_Unspecified {
            get {
                return ResourceManager.GetString("ImportValidationStatus_Unspecified", resourceCulture);
            }
        }

        public static string Inactive {
            get {
                return ResourceManager.GetString("Inactive", resourceCulture);
            }
        }

        public static string InactiveSubscriptionMessage {
            get {
                return ResourceManager.GetString("InactiveSubscriptionMessage", resourceCulture);
            }
        }

        public static string IncidentList {
            get {
                return ResourceManager.GetString("IncidentList", resourceCulture);
            }
        }

        public static string IncludeInReport {
            get {
                return ResourceManager.GetString("IncludeInReport", resourceCulture);
            }
        }

        public static string IncludeIssuesAppendix {
            get {
                return ResourceManager.GetString("IncludeIssuesAppendix", resourceCulture);
            }
        }

        public static string IncorrectPassword {
            get {
                return ResourceManager.GetString("IncorrectPassword", resourceCulture);
            }
        }

        public static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }

        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }

        public static string InformationTitle {
            get {
                return ResourceManager.GetString("InformationTitle", resourceCulture);
            }
        }

        public static string InOrderToAddLoginEmailIsRequired {
            get {
                return ResourceManager.GetString("InOrderToAddLoginEmailIsRequired", resourceCulture);
            }
        }

        public static string Inspect {
            get {
                return ResourceManager.GetString("Inspect", resourceCulture);
            }
        }

        public static string InspectDescription {
            get {
                return ResourceManager.GetString("InspectDescription", resourceCulture);
            }
        }

        public static string InspectDisabledDescription {
            get {
                return ResourceManager.GetString("InspectDisabledDescription", resourceCulture);
            }
        }

        public static string Inspection {
            get {
                return ResourceManager.GetString("Inspection", resourceCulture);
            }
        }

        public static string InspectionAssignExecutor {
            get {
                return ResourceManager.GetString("InspectionAssignExecutor", resourceCulture);
            }
        }

        public static string InspectionCheckPoints {
            get {
                return ResourceManager.GetString("InspectionCheckPoints", resourceCulture);
            }
        }

        public static string InspectionComment {
            get {
                return ResourceManager.GetString("InspectionComment", resourceCulture);
            }
        }

        public static string InspectionCouldntBeFinished {
            get {
                return ResourceManager.GetString("InspectionCouldntBeFinished", resourceCulture);
            }
        }

        public static string InspectionDate {
            get {
                return ResourceManager.GetString("InspectionDate", resourceCulture);
            }
        }

        public static string InspectionDetails {
            get {
                return ResourceManager.GetString("InspectionDetails", resourceCulture);
            }
        }

        public static string InspectionFinished {
            get {
                return ResourceManager.GetString("InspectionFinished", resourceCulture);
            }
        }

        public static string InspectionImages {
            get {
                return ResourceManager.GetString("InspectionImages", resourceCulture);
            }
        }

        public static string InspectionIssues {
            get {
                return ResourceManager.GetString("InspectionIssues", resourceCulture);
            }
        }

        public static string InspectionListEmptyText {
            get {
                return ResourceManager.GetString("InspectionListEmptyText", resourceCulture);
            }
        }

        public static string InspectionMetrics {
            get {
                return ResourceManager.GetString("InspectionMetrics", resourceCulture);
            }
        }

        public static string InspectionPerformedDetails {
            get {
                return ResourceManager.GetString("InspectionPerformedDetails", resourceCulture);
            }
        }

        public static string InspectionReport {
            get {
                return ResourceManager.GetString("InspectionReport", resourceCulture);
            }
        }

        public static string InspectionReportGenerationFailed {
            get {
                return ResourceManager.GetString("InspectionReportGenerationFailed", resourceCulture);
            }
        }

        public static string InspectionReportGenerationStarted {
            get {
                return ResourceManager.GetString("InspectionReportGenerationStarted", resourceCulture);
            }
        }

        public static string InspectionReportGenerationSucceeded {
            get {
                return ResourceManager.GetString("InspectionReportGenerationSucceeded", resourceCulture);
            }
        }

        public static string Inspections {
            get {
                return ResourceManager.GetString("Inspections", resourceCulture);
            }
        }

        public static string InspectionsDescription {
            get {
                return ResourceManager.GetString("InspectionsDescription", resourceCulture);
            }
        }

        public static string InspectionsEdit {
            get {
                return ResourceManager.GetString("InspectionsEdit", resourceCulture);
            }
        }

        public static string InspectionsExecuteChecklist {
            get {
                return ResourceManager.GetString("InspectionsExecuteChecklist", resourceCulture);
            }
        }

        public static string InspectionsExecuteCheckUp {
            get {
                return ResourceManager.GetString("InspectionsExecuteCheckUp", resourceCulture);
            }
        }

        public static string InspectionsExecuteInspect {
            get {
                return ResourceManager.GetString("InspectionsExecuteInspect", resourceCulture);
            }
        }

        public static string InspectionsExecuteIntake {
            get {
                return ResourceManager.GetString("InspectionsExecuteIntake", resourceCulture);
            }
        }

        public static string InspectionsExecuteJanitor {
            get {
                return ResourceManager.GetString("InspectionsExecuteJanitor", resourceCulture);
            }
        }

        public static string InspectionsExecuteMeterReading {
            get {
                return ResourceManager.GetString("InspectionsExecuteMeterReading", resourceCulture);
            }
        }

        public static string InspectionsExecuteQuickAudit {
            get {
                return ResourceManager.GetString("InspectionsExecuteQuickAudit", resourceCulture);
            }
        }

        public static string InspectionsExecuteQuickAuditLite {
            get {
                return ResourceManager.GetString("InspectionsExecuteQuickAuditLite", resourceCulture);
            }
        }

        public static string InspectionsExecuteSystems {
            get {
                return ResourceManager.GetString("InspectionsExecuteSystems", resourceCulture);
            }
        }

        public static string InspectionsView {
            get {
                return ResourceManager.GetString("InspectionsView", resourceCulture);
            }
        }

        public static string InspectionType {
            get {
                return ResourceManager.GetString("InspectionType", resourceCulture);
            }
        }

        public static string Inspector {
            get {
                return ResourceManager.GetString("Inspector", resourceCulture);
            }
        }

        public static string Instructions {
            get {
                return ResourceManager.GetString("Instructions", resourceCulture);
            }
        }

        public static string IntakeDescription {
            get {
                return ResourceManager.GetString("IntakeDescription", resourceCulture);
            }
        }

        public static string Integrity {
            get {
                return ResourceManager.GetString("Integrity", resourceCulture);
            }
        }

        public static string Intervention {
            get {
                return ResourceManager.GetString("Intervention", resourceCulture);
            }
        }

        public static string Interventions {
            get {
                return ResourceManager.GetString("Interventions", resourceCulture);
            }
        }

        public static string InterventionTeam {
            get {
                return ResourceManager.GetString("InterventionTeam", resourceCulture);
            }
        }

        public static string InterventionTeamActionsTooltip {
            get {
                return ResourceManager.GetString("InterventionTeamActionsTooltip", resourceCulture);
            }
        }

        public static string InterventionTeams {
            get {
                return ResourceManager.GetString("InterventionTeams", resourceCulture);
            }
        }

        public static string InvalidCredentials {
            get {
                return ResourceManager.GetString("InvalidCredentials", resourceCulture);
            }
        }

        public static string InvalidDate {
            get {
                return ResourceManager.GetString("InvalidDate", resourceCulture);
            }
        }

        public static string InvalidEmail {
            get {
                return ResourceManager.GetString("InvalidEmail", resourceCulture);
            }
        }

        public static string InvalidEntries {
            get {
                return ResourceManager.GetString("InvalidEntries", resourceCulture);
            }
        }

        public static string InvalidMailbox {
            get {
                return ResourceManager.GetString("InvalidMailbox", resourceCulture);
            }
        }

        public static string Invoice {
            get {
                return ResourceManager.GetString("Invoice", resourceCulture);
            }
        }

        public static string InvoiceEmail {
            get {
                return ResourceManager.GetString("InvoiceEmail", resourceCulture);
            }
        }

        public static string InvoiceEmailSubject {
            get {
                return ResourceManager.GetString("InvoiceEmailSubject", resourceCulture);
            }
        }

        public static string InvoiceNumber {
            get {
                return ResourceManager.GetString("InvoiceNumber", resourceCulture);
            }
        }

        public static string Involved {
            get {
                return ResourceManager.GetString("Involved", resourceCulture);
            }
        }

        public static string Issue {
            get {
                return ResourceManager.GetString("Issue", resourceCulture);
            }
        }

        public static string IssueCategory {
            get {
                return ResourceManager.GetString("IssueCategory", resourceCulture);
            }
        }

        public static string IssueDetails {
            get {
                return ResourceManager.GetString("IssueDetails", resourceCulture);
            }
        }

        public static string IssueList {
            get {
                return ResourceManager.GetString("IssueList", resourceCulture);
            }
        }

        public static string IssueListEmptyText {
            get {
                return ResourceManager.GetString("IssueListEmptyText", resourceCulture);
            }
        }

        public static string IssueLocationInfo {
            get {
                return ResourceManager.GetString("IssueLocationInfo", resourceCulture);
            }
        }

        public static string IssueLog {
            get {
                return ResourceManager.GetString("IssueLog", resourceCulture);
            }
        }

        public static string IssueMergeError {
            get {
                return ResourceManager.GetString("IssueMergeError", resourceCulture);
            }
        }

        public static string IssueModificationInfo {
            get {
                return ResourceManager.GetString("IssueModificationInfo", resourceCulture);
            }
        }

        public static string IssueObserverAndInspectionInfo {
            get {
                return ResourceManager.GetString("IssueObserverAndInspectionInfo", resourceCulture);
            }
        }

        public static string IssueObserverInfo {
            get {
                return ResourceManager.GetString("IssueObserverInfo", resourceCulture);
            }
        }

        public static string IssueOn {
            get {
                return ResourceManager.GetString("IssueOn", resourceCulture);
            }
        }

        public static string IssuePresent {
            get {
                return ResourceManager.GetString("IssuePresent", resourceCulture);
            }
        }

        public static string IssueReport {
            get {
                return ResourceManager.GetString("IssueReport", resourceCulture);
            }
        }

        public static string IssueReportDescription {
            get {
                return ResourceManager.GetString("IssueReportDescription", resourceCulture);
            }
        }

        public static string IssueResolve {
            get {
                return ResourceManager.GetString("IssueResolve", resourceCulture);
            }
        }

        public static string Issues {
            get {
                return ResourceManager.GetString("Issues", resourceCulture);
            }
        }

        public static string IssuesAssignContractor {
            get {
                return ResourceManager.GetString("IssuesAssignContractor", resourceCulture);
            }
        }

        public static string IssuesByCategory {
            get {
                return ResourceManager.GetString("IssuesByCategory", resourceCulture);
            }
        }

        public static string IssuesDescriptionBuilding {
            get {
                return ResourceManager.GetString("IssuesDescriptionBuilding", resourceCulture);
            }
        }

        public static string IssuesDescriptionSite {
            get {
                return ResourceManager.GetString("IssuesDescriptionSite", resourceCulture);
            }
        }

        public static string IssuesOn {
            get {
                return ResourceManager.GetString("IssuesOn", resourceCulture);
            }
        }

        public static string IssuesPresent {
            get {
                return ResourceManager.GetString("IssuesPresent", resourceCulture);
            }
        }

        public static string IssuesReport {
            get {
                return ResourceManager.GetString("IssuesReport", resourceCulture);
            }
        }

        public static string IssueStatus {
            get {
                return ResourceManager.GetString("IssueStatus", resourceCulture);
            }
        }

        public static string IssueSubtype {
            get {
                return ResourceManager.GetString("IssueSubtype", resourceCulture);
            }
        }

        public static string IssueSummaryFilter_AllOpen {
            get {
                return ResourceManager.GetString("IssueSummaryFilter_AllOpen", resourceCulture);
            }
        }

        public static string IssueSummaryFilter_DuringInspecion {
            get {
                return ResourceManager.GetString("IssueSummaryFilter_DuringInspecion", resourceCulture);
            }
        }

        public static string IssueType {
            get {
                return ResourceManager.GetString("IssueType", resourceCulture);
            }
        }

        public static string Jan {
            get {
                return ResourceManager.GetString("Jan", resourceCulture);
            }
        }

        public static string JanitorDescription {
            get {
                return ResourceManager.GetString("JanitorDescription", resourceCulture);
            }
        }

        public static string JanitorDisabledDescription {
            get {
                return ResourceManager.GetString("JanitorDisabledDescription", resourceCulture);
            }
        }

        public static string January {
            get {
                return ResourceManager.GetString("January", resourceCulture);
            }
        }

        public static string Job {
            get {
                return ResourceManager.GetString("Job", resourceCulture);
            }
        }

        public static string JobAssignedOn {
            get {
                return ResourceManager.GetString("JobAssignedOn", resourceCulture);
            }
        }

        public static string JobFor {
            get {
                return ResourceManager.GetString("JobFor", resourceCulture);
            }
        }

        public static string JobLog {
            get {
                return ResourceManager.GetString("JobLog", resourceCulture);
            }
        }

        public static string JobSent {
            get {
                return ResourceManager.GetString("JobSent", resourceCulture);
            }
        }

        public static string JobsResolved {
            get {
                return ResourceManager.GetString("JobsResolved", resourceCulture);
            }
        }

        public static string JobsSent {
            get {
                return ResourceManager.GetString("JobsSent", resourceCulture);
            }
        }

        public static string JobStatus {
            get {
                return ResourceManager.GetString("JobStatus", resourceCulture);
            }
        }

        public static string JobType {
            get {
                return ResourceManager.GetString("JobType", resourceCulture);
            }
        }

        public static string Jul {
            get {
                return ResourceManager.GetString("Jul", resourceCulture);
            }
        }

        public static string July {
            get {
                return ResourceManager.GetString("July", resourceCulture);
            }
        }

        public static string Jun {
            get {
                return ResourceManager.GetString("Jun", resourceCulture);
            }
        }

        public static string June {
            get {
                return ResourceManager.GetString("June", resourceCulture);
            }
        }

        public static string KindOfProblem {
            get {
                return ResourceManager.GetString("KindOfProblem", resourceCulture);
            }
        }

        public static string Label {
            get {
                return ResourceManager.GetString("Label", resourceCulture);
            }
        }

        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }

        public static string LanguageIs {
            get {
                return ResourceManager.GetString("LanguageIs", resourceCulture);
            }
        }

        public static string Last {
            get {
                return ResourceManager.GetString("Last", resourceCulture);
            }
        }

        public static string LastInspection {
            get {
                return ResourceManager.GetString("LastInspection", resourceCulture);
            }
        }

        public static string LastInspections {
            get {
                return ResourceManager.GetString("LastInspections", resourceCulture);
            }
        }

        public static string LastLogin {
            get {
                return ResourceManager.GetString("LastLogin", resourceCulture);
            }
        }

        public static string LastModifiedBy {
            get {
                return ResourceManager.GetString("LastModifiedBy", resourceCulture);
            }
        }

        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }

        public static string LastNameIs {
            get {
                return ResourceManager.GetString("LastNameIs", resourceCulture);
            }
        }

        public static string LastPayment {
            get {
                return ResourceManager.GetString("LastPayment", resourceCulture);
            }
        }

        public static string LastSync {
            get {
                return ResourceManager.GetString("LastSync", resourceCulture);
            }
        }

        public static string LastSynced {
            get {
                return ResourceManager.GetString("LastSynced", resourceCulture);
            }
        }

        public static string Later {
            get {
                return ResourceManager.GetString("Later", resourceCulture);
            }
        }

        public static string Latest {
            get {
                return ResourceManager.GetString("Latest", resourceCulture);
            }
        }

        public static string LatestInspections {
            get {
                return ResourceManager.GetString("LatestInspections", resourceCulture);
            }
        }

        public static string LatestIssues {
            get {
                return ResourceManager.GetString("LatestIssues", resourceCulture);
            }
        }

        public static string Layout {
            get {
                return ResourceManager.GetString("Layout", resourceCulture);
            }
        }

        public static string LCD {
            get {
                return ResourceManager.GetString("LCD", resourceCulture);
            }
        }

        public static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }

        public static string Library {
            get {
                return ResourceManager.GetString("Library", resourceCulture);
            }
        }

        public static string LicenseAgreement {
            get {
                return ResourceManager.GetString("LicenseAgreement", resourceCulture);
            }
        }

        public static string LicenseNotAgreed {
            get {
                return ResourceManager.GetString("LicenseNotAgreed", resourceCulture);
            }
        }

        public static string LinkedJobs {
            get {
                return ResourceManager.GetString("LinkedJobs", resourceCulture);
            }
        }

        public static string LinkedToPrivateUnit {
            get {
                return ResourceManager.GetString("LinkedToPrivateUnit", resourceCulture);
            }
        }

        public static string Lite {
            get {
                return ResourceManager.GetString("Lite", resourceCulture);
            }
        }

        public static string LitePaymentReportCreditDescription {
            get {
                return ResourceManager.GetString("LitePaymentReportCreditDescription",
                                                 resourceCulture);
            }
        }

        public static string LivingUnits {
            get {
                return ResourceManager.GetString("LivingUnits", resourceCulture);
            }
        }
    }
}
