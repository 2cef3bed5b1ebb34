namespace Milanor.Building.Common.Translations {
    public partial class Localization {
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string LoadMore {
            get {
                return ResourceManager.GetString("LoadMore", resourceCulture);
            }
        }
        
        public static string LoadMore_Duplicate_1_ {
            get {
                return ResourceManager.GetString("LoadMore_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string LoadMore_Duplicate_2_ {
            get {
                return ResourceManager.GetString("LoadMore_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }
        
        public static string LocationArea {
            get {
                return ResourceManager.GetString("LocationArea", resourceCulture);
            }
        }
        
        public static string LocationFloor {
            get {
                return ResourceManager.GetString("LocationFloor", resourceCulture);
            }
        }
        
        public static string Locations {
            get {
                return ResourceManager.GetString("Locations", resourceCulture);
            }
        }
        
        public static string Log {
            get {
                return ResourceManager.GetString("Log", resourceCulture);
            }
        }
        
        public static string Logbook {
            get {
                return ResourceManager.GetString("Logbook", resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        public static string LoginAlreadyConfirmed {
            get {
                return ResourceManager.GetString("LoginAlreadyConfirmed", resourceCulture);
            }
        }
        
        public static string LoginFailed {
            get {
                return ResourceManager.GetString("LoginFailed", resourceCulture);
            }
        }
        
        public static string LoginInTheMilanorBuildingManager {
            get {
                return ResourceManager.GetString("LoginInTheMilanorBuildingManager", resourceCulture);
            }
        }
        
        public static string LoginPopupTitle {
            get {
                return ResourceManager.GetString("LoginPopupTitle", resourceCulture);
            }
        }
        
        public static string Logins {
            get {
                return ResourceManager.GetString("Logins", resourceCulture);
            }
        }
        
        public static string LoginsDetails {
            get {
                return ResourceManager.GetString("LoginsDetails", resourceCulture);
            }
        }
        
        public static string LoginToYourAccount {
            get {
                return ResourceManager.GetString("LoginToYourAccount", resourceCulture);
            }
        }
        
        public static string Logo {
            get {
                return ResourceManager.GetString("Logo", resourceCulture);
            }
        }
        
        public static string LogoDescription {
            get {
                return ResourceManager.GetString("LogoDescription", resourceCulture);
            }
        }
        
        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        public static string LogoutFailed {
            get {
                return ResourceManager.GetString("LogoutFailed", resourceCulture);
            }
        }
        
        public static string LogoutWarning {
            get {
                return ResourceManager.GetString("LogoutWarning", resourceCulture);
            }
        }
        
        public static string Mailbox {
            get {
                return ResourceManager.GetString("Mailbox", resourceCulture);
            }
        }
        
        public static string MailContact {
            get {
                return ResourceManager.GetString("MailContact", resourceCulture);
            }
        }
        
        public static string MailSent {
            get {
                return ResourceManager.GetString("MailSent", resourceCulture);
            }
        }
        
        public static string MaintenanceAll {
            get {
                return ResourceManager.GetString("MaintenanceAll", resourceCulture);
            }
        }
        
        public static string MaintenanceBlock {
            get {
                return ResourceManager.GetString("MaintenanceBlock", resourceCulture);
            }
        }
        
        public static string MaintenanceCancel {
            get {
                return ResourceManager.GetString("MaintenanceCancel", resourceCulture);
            }
        }
        
        public static string MaintenanceComplete {
            get {
                return ResourceManager.GetString("MaintenanceComplete", resourceCulture);
            }
        }
        
        public static string MaintenanceDescription {
            get {
                return ResourceManager.GetString("MaintenanceDescription", resourceCulture);
            }
        }
        
        public static string MaintenanceDetails {
            get {
                return ResourceManager.GetString("MaintenanceDetails", resourceCulture);
            }
        }
        
        public static string MaintenanceDetailTitle {
            get {
                return ResourceManager.GetString("MaintenanceDetailTitle", resourceCulture);
            }
        }
        
        public static string MaintenanceExecute {
            get {
                return ResourceManager.GetString("MaintenanceExecute", resourceCulture);
            }
        }
        
        public static string MaintenanceHeader {
            get {
                return ResourceManager.GetString("MaintenanceHeader", resourceCulture);
            }
        }
        
        public static string MaintenanceTodo {
            get {
                return ResourceManager.GetString("MaintenanceTodo", resourceCulture);
            }
        }
        
        public static string MaintenanceView {
            get {
                return ResourceManager.GetString("MaintenanceView", resourceCulture);
            }
        }
        
        public static string MakeMultipleCopies {
            get {
                return ResourceManager.GetString("MakeMultipleCopies", resourceCulture);
            }
        }
        
        public static string Manager {
            get {
                return ResourceManager.GetString("Manager", resourceCulture);
            }
        }
        
        public static string ManagerBuildingChecklistsView {
            get {
                return ResourceManager.GetString("ManagerBuildingChecklistsView", resourceCulture);
            }
        }
        
        public static string ManagerBuildingIssuesView {
            get {
                return ResourceManager.GetString("ManagerBuildingIssuesView", resourceCulture);
            }
        }
        
        public static string ManagerBuildingMetersView {
            get {
                return ResourceManager.GetString("ManagerBuildingMetersView", resourceCulture);
            }
        }
        
        public static string ManagerBuildingStructureView {
            get {
                return ResourceManager.GetString("ManagerBuildingStructureView", resourceCulture);
            }
        }
        
        public static string Mandatory {
            get {
                return ResourceManager.GetString("Mandatory", resourceCulture);
            }
        }
        
        public static string MandatoryCheckpoints {
            get {
                return ResourceManager.GetString("MandatoryCheckpoints", resourceCulture);
            }
        }
        
        public static string MandatoryCheckpointsDescription {
            get {
                return ResourceManager.GetString("MandatoryCheckpointsDescription", resourceCulture);
            }
        }
        
        public static string MandatoryCheckpointsError {
            get {
                return ResourceManager.GetString("MandatoryCheckpointsError", resourceCulture);
            }
        }
        
        public static string Mar {
            get {
                return ResourceManager.GetString("Mar", resourceCulture);
            }
        }
        
        public static string March {
            get {
                return ResourceManager.GetString("March", resourceCulture);
            }
        }
        
        public static string Markings {
            get {
                return ResourceManager.GetString("Markings", resourceCulture);
            }
        }
        
        public static string Materials {
            get {
                return ResourceManager.GetString("Materials", resourceCulture);
            }
        }
        
        public static string MaximumUploadFileSize {
            get {
                return ResourceManager.GetString("MaximumUploadFileSize", resourceCulture);
            }
        }
        
        public static string MaxLengthAllowedIs {
            get {
                return ResourceManager.GetString("MaxLengthAllowedIs", resourceCulture);
            }
        }
        
        public static string May {
            get {
                return ResourceManager.GetString("May", resourceCulture);
            }
        }
        
        public static string Media {
            get {
                return ResourceManager.GetString("Media", resourceCulture);
            }
        }
        
        public static string MergeIssues {
            get {
                return ResourceManager.GetString("MergeIssues", resourceCulture);
            }
        }
        
        public static string Messages {
            get {
                return ResourceManager.GetString("Messages", resourceCulture);
            }
        }
        
        public static string Meter {
            get {
                return ResourceManager.GetString("Meter", resourceCulture);
            }
        }
        
        public static string MeterAddedNotification {
            get {
                return ResourceManager.GetString("MeterAddedNotification", resourceCulture);
            }
        }
        
        public static string MeterAddedNotification_Duplicate_1_ {
            get {
                return ResourceManager.GetString("MeterAddedNotification_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string MeterAddedNotification_Duplicate_2_ {
            get {
                return ResourceManager.GetString("MeterAddedNotification_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string MeterAddedNotification_Duplicate_3_ {
            get {
                return ResourceManager.GetString("MeterAddedNotification_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string MeterListEmptyText {
            get {
                return ResourceManager.GetString("MeterListEmptyText", resourceCulture);
            }
        }
        
        public static string MeterLocation {
            get {
                return ResourceManager.GetString("MeterLocation", resourceCulture);
            }
        }
        
        public static string MeterMultimedia {
            get {
                return ResourceManager.GetString("MeterMultimedia", resourceCulture);
            }
        }
        
        public static string MeterReading {
            get {
                return ResourceManager.GetString("MeterReading", resourceCulture);
            }
        }
        
        public static string MeterReadingDescription {
            get {
                return ResourceManager.GetString("MeterReadingDescription", resourceCulture);
            }
        }
        
        public static string MeterReadingDisabledDescription {
            get {
                return ResourceManager.GetString("MeterReadingDisabledDescription", resourceCulture);
            }
        }
        
        public static string MeterReadingFailed {
            get {
                return ResourceManager.GetString("MeterReadingFailed", resourceCulture);
            }
        }
        
        public static string MeterReadings {
            get {
                return ResourceManager.GetString("MeterReadings", resourceCulture);
            }
        }
        
        public static string Meters {
            get {
                return ResourceManager.GetString("Meters", resourceCulture);
            }
        }
        
        public static string MetersDescription {
            get {
                return ResourceManager.GetString("MetersDescription", resourceCulture);
            }
        }
        
        public static string MetersReportDescription {
            get {
                return ResourceManager.GetString("MetersReportDescription", resourceCulture);
            }
        }
        
        public static string Metrics {
            get {
                return ResourceManager.GetString("Metrics", resourceCulture);
            }
        }
        
        public static string Minute {
            get {
                return ResourceManager.GetString("Minute", resourceCulture);
            }
        }
        
        public static string Missing {
            get {
                return ResourceManager.GetString("Missing", resourceCulture);
            }
        }
        
        public static string MissingColumnsImportErrorMsg {
            get {
                return ResourceManager.GetString("MissingColumnsImportErrorMsg", resourceCulture);
            }
        }
        
        public static string MissingPdfViewerMessage {
            get {
                return ResourceManager.GetString("MissingPdfViewerMessage", resourceCulture);
            }
        }
        
        public static string MissingPdfViewerTitle {
            get {
                return ResourceManager.GetString("MissingPdfViewerTitle", resourceCulture);
            }
        }
        
        public static string MobileWarning {
            get {
                return ResourceManager.GetString("MobileWarning", resourceCulture);
            }
        }
        
        public static string Model {
            get {
                return ResourceManager.GetString("Model", resourceCulture);
            }
        }
        
        public static string Mon {
            get {
                return ResourceManager.GetString("Mon", resourceCulture);
            }
        }
        
        public static string Monday {
            get {
                return ResourceManager.GetString("Monday", resourceCulture);
            }
        }
        
        public static string Month {
            get {
                return ResourceManager.GetString("Month", resourceCulture);
            }
        }
        
        public static string Monthly {
            get {
                return ResourceManager.GetString("Monthly", resourceCulture);
            }
        }
        
        public static string Months {
            get {
                return ResourceManager.GetString("Months", resourceCulture);
            }
        }
        
        public static string More {
            get {
                return ResourceManager.GetString("More", resourceCulture);
            }
        }
        
        public static string MoveDown {
            get {
                return ResourceManager.GetString("MoveDown", resourceCulture);
            }
        }
        
        public static string MoveUp {
            get {
                return ResourceManager.GetString("MoveUp", resourceCulture);
            }
        }
        
        public static string MultimediumTypeNotSupported {
            get {
                return ResourceManager.GetString("MultimediumTypeNotSupported", resourceCulture);
            }
        }
        
        public static string Multiple {
            get {
                return ResourceManager.GetString("Multiple", resourceCulture);
            }
        }
        
        public static string Multiple_Duplicate_1_ {
            get {
                return ResourceManager.GetString("Multiple_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string Multiple_Duplicate_2_ {
            get {
                return ResourceManager.GetString("Multiple_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string Multiselect {
            get {
                return ResourceManager.GetString("Multiselect", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string NationalIdentificationNumber {
            get {
                return ResourceManager.GetString("NationalIdentificationNumber", resourceCulture);
            }
        }
        
        public static string NavigateToMaintenance {
            get {
                return ResourceManager.GetString("NavigateToMaintenance", resourceCulture);
            }
        }
        
        public static string NavigateToResidentzNotification {
            get {
                return ResourceManager.GetString("NavigateToResidentzNotification", resourceCulture);
            }
        }
        
        public static string Negative {
            get {
                return ResourceManager.GetString("Negative", resourceCulture);
            }
        }
        
        public static string NegativeCheckpoints {
            get {
                return ResourceManager.GetString("NegativeCheckpoints", resourceCulture);
            }
        }
        
        public static string NegativeValueLabel {
            get {
                return ResourceManager.GetString("NegativeValueLabel", resourceCulture);
            }
        }
        
        public static string NewAccount {
            get {
                return ResourceManager.GetString("NewAccount", resourceCulture);
            }
        }
        
        public static string NewBuilding {
            get {
                return ResourceManager.GetString("NewBuilding", resourceCulture);
            }
        }
        
        public static string NewBuildingCreated {
            get {
                return ResourceManager.GetString("NewBuildingCreated", resourceCulture);
            }
        }
        
        public static string NewBuildingInspectionDescription {
            get {
                return ResourceManager.GetString("NewBuildingInspectionDescription", resourceCulture);
            }
        }
        
        public static string NewBuildingInspectionOption {
            get {
                return ResourceManager.GetString("NewBuildingInspectionOption", resourceCulture);
            }
        }
        
        public static string NewBuildings {
            get {
                return ResourceManager.GetString("NewBuildings", resourceCulture);
            }
        }
        
        public static string NewBuildingsCreated {
            get {
                return ResourceManager.GetString("NewBuildingsCreated", resourceCulture);
            }
        }
        
        public static string NewBuildingsCreatedMailSubject {
            get {
                return ResourceManager.GetString("NewBuildingsCreatedMailSubject", resourceCulture);
            }
        }
        
        public static string NewChecklist {
            get {
                return ResourceManager.GetString("NewChecklist", resourceCulture);
            }
        }
        
        public static string NewContact {
            get {
                return ResourceManager.GetString("NewContact", resourceCulture);
            }
        }
        
        public static string NewCustomCheckpoint {
            get {
                return ResourceManager.GetString("NewCustomCheckpoint", resourceCulture);
            }
        }
        
        public static string NewEntries {
            get {
                return ResourceManager.GetString("NewEntries", resourceCulture);
            }
        }
        
        public static string NewestFirst {
            get {
                return ResourceManager.GetString("NewestFirst", resourceCulture);
            }
        }
        
        public static string NewExecutorEmail {
            get {
                return ResourceManager.GetString("NewExecutorEmail", resourceCulture);
            }
        }
        
        public static string NewExecutorName {
            get {
                return ResourceManager.GetString("NewExecutorName", resourceCulture);
            }
        }
        
        public static string NewFloor {
            get {
                return ResourceManager.GetString("NewFloor", resourceCulture);
            }
        }
        
        public static string NewIssue {
            get {
                return ResourceManager.GetString("NewIssue", resourceCulture);
            }
        }
        
        public static string NewIssueNotification {
            get {
                return ResourceManager.GetString("NewIssueNotification", resourceCulture);
            }
        }
        
        public static string NewIssueNotifications {
            get {
                return ResourceManager.GetString("NewIssueNotifications", resourceCulture);
            }
        }
        
        public static string NewIssues {
            get {
                return ResourceManager.GetString("NewIssues", resourceCulture);
            }
        }
        
        public static string NewMeterInspectionOption {
            get {
                return ResourceManager.GetString("NewMeterInspectionOption", resourceCulture);
            }
        }
        
        public static string NewMeterReadingDescription {
            get {
                return ResourceManager.GetString("NewMeterReadingDescription", resourceCulture);
            }
        }
        
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        public static string NewStructuresCreatedMailSubject {
            get {
                return ResourceManager.GetString("NewStructuresCreatedMailSubject", resourceCulture);
            }
        }
        
        public static string NewUserCreatedMailSubject {
            get {
                return ResourceManager.GetString("NewUserCreatedMailSubject", resourceCulture);
            }
        }
        
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        public static string NextPayment {
            get {
                return ResourceManager.GetString("NextPayment", resourceCulture);
            }
        }
        
        public static string NextSubscriptionFee {
            get {
                return ResourceManager.GetString("NextSubscriptionFee", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string No_Units_Areas {
            get {
                return ResourceManager.GetString("No_Units_Areas", resourceCulture);
            }
        }
        
        public static string NoAccountYet {
            get {
                return ResourceManager.GetString("NoAccountYet", resourceCulture);
            }
        }
        
        public static string NoActionsSpecified {
            get {
                return ResourceManager.GetString("NoActionsSpecified", resourceCulture);
            }
        }
        
        public static string NoAnyViewBuildingsPremission {
            get {
                return ResourceManager.GetString("NoAnyViewBuildingsPremission", resourceCulture);
            }
        }
        
        public static string NoAttentionPointsMessage {
            get {
                return ResourceManager.GetString("NoAttentionPointsMessage", resourceCulture);
            }
        }
        
        public static string NoBuildingLayersPopupMessage {
            get {
                return ResourceManager.GetString("NoBuildingLayersPopupMessage", resourceCulture);
            }
        }
        
        public static string NoBuildingLayersPopupTitle {
            get {
                return ResourceManager.GetString("NoBuildingLayersPopupTitle", resourceCulture);
            }
        }
        
        public static string NoBuildingLoginMessage {
            get {
                return ResourceManager.GetString("NoBuildingLoginMessage", resourceCulture);
            }
        }
        
        public static string NoBuildingsInList {
            get {
                return ResourceManager.GetString("NoBuildingsInList", resourceCulture);
            }
        }
        
        public static string NoBuildingsPopupMessage {
            get {
                return ResourceManager.GetString("NoBuildingsPopupMessage", resourceCulture);
            }
        }
        
        public static string NoBuildingsPopupTitle {
            get {
                return ResourceManager.GetString("NoBuildingsPopupTitle", resourceCulture);
            }
        }
        
        public static string NoCheckedInspectionDescription {
            get {
                return ResourceManager.GetString("NoCheckedInspectionDescription", resourceCulture);
            }
        }
        
        public static string NoCheckedInspections {
            get {
                return ResourceManager.GetString("NoCheckedInspections", resourceCulture);
            }
        }
        
        public static string NoCheckList {
            get {
                return ResourceManager.GetString("NoCheckList", resourceCulture);
            }
        }
        
        public static string NoCheckList_Duplicate_1_ {
            get {
                return ResourceManager.GetString("NoCheckList_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string NoCheckList_Duplicate_2_ {
            get {
                return ResourceManager.GetString("NoCheckList_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string NoCheckList_Duplicate_3_ {
            get {
                return ResourceManager.GetString("NoCheckList_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string NoCheckListMessage {
            get {
                return ResourceManager.GetString("NoCheckListMessage", resourceCulture);
            }
        }
        
        public static string NoCheckListMessage_Duplicate_1_ {
            get {
                return ResourceManager.GetString("NoCheckListMessage_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string NoCheckListMessage_Duplicate_2_ {
            get {
                return ResourceManager.GetString("NoCheckListMessage_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string NoCheckListMessage_Duplicate_3_ {
            get {
                return ResourceManager.GetString("NoCheckListMessage_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string NoConnectionMessage {
            get {
                return ResourceManager.GetString("NoConnectionMessage", resourceCulture);
            }
        }
        
        public static string NoContent {
            get {
                return ResourceManager.GetString("NoContent", resourceCulture);
            }
        }
        
        public static string NoContentYet {
            get {
                return ResourceManager.GetString("NoContentYet", resourceCulture);
            }
        }
        
        public static string NoFinishedInspections {
            get {
                return ResourceManager.GetString("NoFinishedInspections", resourceCulture);
            }
        }
        
        public static string NoFinishedMaintenanceActions {
            get {
                return ResourceManager.GetString("NoFinishedMaintenanceActions", resourceCulture);
            }
        }
        
        public static string NoInspections {
            get {
                return ResourceManager.GetString("NoInspections", resourceCulture);
            }
        }
        
        public static string NoInspectionsPerformedYet {
            get {
                return ResourceManager.GetString("NoInspectionsPerformedYet", resourceCulture);
            }
        }
        
        public static string NoInterventionTeams {
            get {
                return ResourceManager.GetString("NoInterventionTeams", resourceCulture);
            }
        }
        
        public static string NoInterventionTeamsCreated {
            get {
                return ResourceManager.GetString("NoInterventionTeamsCreated", resourceCulture);
            }
        }
        
        public static string NoIssues {
            get {
                return ResourceManager.GetString("NoIssues", resourceCulture);
            }
        }
        
        public static string NoItemsFound {
            get {
                return ResourceManager.GetString("NoItemsFound", resourceCulture);
            }
        }
        
        public static string NoLogoText {
            get {
                return ResourceManager.GetString("NoLogoText", resourceCulture);
            }
        }
        
        public static string NoMaintenanceActions {
            get {
                return ResourceManager.GetString("NoMaintenanceActions", resourceCulture);
            }
        }
        
        public static string NoMaintenanceActionsAssignedToYourTeam {
            get {
                return ResourceManager.GetString("NoMaintenanceActionsAssignedToYourTeam", resourceCulture);
            }
        }
        
        public static string NoManagerPermission {
            get {
                return ResourceManager.GetString("NoManagerPermission", resourceCulture);
            }
        }
        
        public static string NoMeterReadingsRecorded {
            get {
                return ResourceManager.GetString("NoMeterReadingsRecorded", resourceCulture);
            }
        }
        
        public static string NoMeters {
            get {
                return ResourceManager.GetString("NoMeters", resourceCulture);
            }
        }
        
        public static string NoMoreIssuesToShow {
            get {
                return ResourceManager.GetString("NoMoreIssuesToShow", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string NoPermissionToLoginToApp {
            get {
                return ResourceManager.GetString("NoPermissionToLoginToApp", resourceCulture);
            }
        }
        
        public static string NoPrivateUnits {
            get {
                return ResourceManager.GetString("NoPrivateUnits", resourceCulture);
            }
        }
        
        public static string NoPrivateUnitsForBuilding {
            get {
                return ResourceManager.GetString("NoPrivateUnitsForBuilding", resourceCulture);
            }
        }
        
        public static string NoProductsDescription {
            get {
                return ResourceManager.GetString("NoProductsDescription", resourceCulture);
            }
        }
        
        public static string NoRegisteredIssuesOn {
            get {
                return ResourceManager.GetString("NoRegisteredIssuesOn", resourceCulture);
            }
        }
        
        public static string NoReportsForInspection {
            get {
                return ResourceManager.GetString("NoReportsForInspection", resourceCulture);
            }
        }
        
        public static string NoReportsForInspectionDescription {
            get {
                return ResourceManager.GetString("NoReportsForInspectionDescription", resourceCulture);
            }
        }
        
        public static string NoReservedIdsAvailableMessage {
            get {
                return ResourceManager.GetString("NoReservedIdsAvailableMessage", resourceCulture);
            }
        }
        
        public static string NormalText {
            get {
                return ResourceManager.GetString("NormalText", resourceCulture);
            }
        }
        
        public static string NoStructureCheckpoints {
            get {
                return ResourceManager.GetString("NoStructureCheckpoints", resourceCulture);
            }
        }
        
        public static string NoStructureElements {
            get {
                return ResourceManager.GetString("NoStructureElements", resourceCulture);
            }
        }
        
        public static string NotActivated {
            get {
                return ResourceManager.GetString("NotActivated", resourceCulture);
            }
        }
        
        public static string NotConfirmed {
            get {
                return ResourceManager.GetString("NotConfirmed", resourceCulture);
            }
        }
        
        public static string Note {
            get {
                return ResourceManager.GetString("Note", resourceCulture);
            }
        }
        
        public static string NotEnoughIssueData {
            get {
                return ResourceManager.GetString("NotEnoughIssueData", resourceCulture);
            }
        }
        
        public static string NotFoundHeader {
            get {
                return ResourceManager.GetString("NotFoundHeader", resourceCulture);
            }
        }
        
        public static string NotFoundSubheader {
            get {
                return ResourceManager.GetString("NotFoundSubheader", resourceCulture);
            }
        }
        
        public static string NoToDoInspections {
            get {
                return ResourceManager.GetString("NoToDoInspections", resourceCulture);
            }
        }
        
        public static string NoTodoMaintenanceActions {
            get {
                return ResourceManager.GetString("NoTodoMaintenanceActions", resourceCulture);
            }
        }
        
        public static string NotUrgent {
            get {
                return ResourceManager.GetString("NotUrgent", resourceCulture);
            }
        }
        
        public static string NoType {
            get {
                return ResourceManager.GetString("NoType", resourceCulture);
            }
        }
        
        public static string Nov {
            get {
                return ResourceManager.GetString("Nov", resourceCulture);
            }
        }
        
        public static string November {
            get {
                return ResourceManager.GetString("November", resourceCulture);
            }
        }
        
        public static string Nr {
            get {
                return ResourceManager.GetString("Nr", resourceCulture);
            }
        }
        
        public static string NumberOfCopies {
            get {
                return ResourceManager.GetString("NumberOfCopies", resourceCulture);
            }
        }
        
        public static string NumberOfCopiesQuestion {
            get {
                return ResourceManager.GetString("NumberOfCopiesQuestion", resourceCulture);
            }
        }
        
        public static string NumberOfNewUnits {
            get {
                return ResourceManager.GetString("NumberOfNewUnits", resourceCulture);
            }
        }
        
        public static string NumberOfUnits {
            get {
                return ResourceManager.GetString("NumberOfUnits", resourceCulture);
            }
        }
        
        public static string Observation {
            get {
                return ResourceManager.GetString("Observation", resourceCulture);
            }
        }
        
        public static string ObservationDate {
            get {
                return ResourceManager.GetString("ObservationDate", resourceCulture);
            }
        }
        
        public static string Observations {
            get {
                return ResourceManager.GetString("Observations", resourceCulture);
            }
        }
        
        public static string OccupantIs {
            get {
                return ResourceManager.GetString("OccupantIs", resourceCulture);
            }
        }
        
        public static string Oct {
            get {
                return ResourceManager.GetString("Oct", resourceCulture);
            }
        }
        
        public static string October {
            get {
                return ResourceManager.GetString("October", resourceCulture);
            }
        }
        
        public static string Of {
            get {
                return ResourceManager.GetString("Of", resourceCulture);
            }
        }
        
        public static string OfMilanorAreApplicable {
            get {
                return ResourceManager.GetString("OfMilanorAreApplicable", resourceCulture);
            }
        }
        
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        public static string OkIWantToSubscribe {
            get {
                return ResourceManager.GetString("OkIWantToSubscribe", resourceCulture);
            }
        }
        
        public static string OldestFirst {
            get {
                return ResourceManager.GetString("OldestFirst", resourceCulture);
            }
        }
        
        public static string On {
            get {
                return ResourceManager.GetString("On", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string OpenActions {
            get {
                return ResourceManager.GetString("OpenActions", resourceCulture);
            }
        }
        
        public static string OpenIssueReview {
            get {
                return ResourceManager.GetString("OpenIssueReview", resourceCulture);
            }
        }
        
        public static string OpenIssues {
            get {
                return ResourceManager.GetString("OpenIssues", resourceCulture);
            }
        }
        
        public static string OpenIssuesReview {
            get {
                return ResourceManager.GetString("OpenIssuesReview", resourceCulture);
            }
        }
        
        public static string OpenIssuesWithAllJobsCompleted {
            get {
                return ResourceManager.GetString("OpenIssuesWithAllJobsCompleted", resourceCulture);
            }
        }
        
        public static string OpenIssuesWithoutAnyJobs {
            get {
                return ResourceManager.GetString("OpenIssuesWithoutAnyJobs", resourceCulture);
            }
        }
        
        public static string OpenIssueWithAllJobsCompleted {
            get {
                return ResourceManager.GetString("OpenIssueWithAllJobsCompleted", resourceCulture);
            }
        }
        
        public static string OpenIssueWithoutAnyJobs {
            get {
                return ResourceManager.GetString("OpenIssueWithoutAnyJobs", resourceCulture);
            }
        }
        
        public static string Or {
            get {
                return ResourceManager.GetString("Or", resourceCulture);
            }
        }
        
        public static string OrderBy {
            get {
                return ResourceManager.GetString("OrderBy", resourceCulture);
            }
        }
        
        public static string OrDownloadMobileApp {
            get {
                return ResourceManager.GetString("OrDownloadMobileApp", resourceCulture);
            }
        }
        
        public static string Origin {
            get {
                return ResourceManager.GetString("Origin", resourceCulture);
            }
        }
        
        public static string OrYouCanAddNewCheckpoint {
            get {
                return ResourceManager.GetString("OrYouCanAddNewCheckpoint", resourceCulture);
            }
        }
        
        public static string OrYouCanDuplicateAnExistingOne {
            get {
                return ResourceManager.GetString("OrYouCanDuplicateAnExistingOne", resourceCulture);
            }
        }
        
        public static string OrYouCanLoginInTheMilanorBuildingManager {
            get {
                return ResourceManager.GetString("OrYouCanLoginInTheMilanorBuildingManager", resourceCulture);
            }
        }
        
        public static string OrYouCanProvideAllNecessaryInformationByYourself {
            get {
                return ResourceManager.GetString("OrYouCanProvideAllNecessaryInformationByYourself", resourceCulture);
            }
        }
        
        public static string OSVersion {
            get {
                return ResourceManager.GetString("OSVersion", resourceCulture);
            }
        }
        
        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
        
        public static string OtherIssues {
            get {
                return ResourceManager.GetString("OtherIssues", resourceCulture);
            }
        }
        
        public static string Page {
            get {
                return ResourceManager.GetString("Page", resourceCulture);
            }
        }
        
        public static string PaperFormat {
            get {
                return ResourceManager.GetString("PaperFormat", resourceCulture);
            }
        }
        
        public static string PartnerManagement {
            get {
                return ResourceManager.GetString("PartnerManagement", resourceCulture);
            }
        }
        
        public static string PartnersSettings {
            get {
                return ResourceManager.GetString("PartnersSettings", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PasswordlessMagicLinkMailSubject {
            get {
                return ResourceManager.GetString("PasswordlessMagicLinkMailSubject", resourceCulture);
            }
        }
        
        public static string PasswordMustBeAtLeast {
            get {
                return ResourceManager.GetString("PasswordMustBeAtLeast", resourceCulture);
            }
        }
        
        public static string PasswordReset {
            get {
                return ResourceManager.GetString("PasswordReset", resourceCulture);
            }
        }
        
        public static string PasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("PasswordsDoNotMatch", resourceCulture);
            }
        }
        
        public static string Pay {
            get {
                return ResourceManager.GetString("Pay", resourceCulture);
            }
        }
        
        public static string Payment {
            get {
                return ResourceManager.GetString("Payment", resourceCulture);
            }
        }
    }
}
