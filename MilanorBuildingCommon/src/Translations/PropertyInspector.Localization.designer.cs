namespace Milanor.Building.Common.Translations {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Localization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Localization() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Milanor.Building.Common.Translations.PropertyInspector.Localization", typeof(Localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Accept {
            get {
                return ResourceManager.GetString("Accept", resourceCulture);
            }
        }
        
        public static string AcceptAndConfirm {
            get {
                return ResourceManager.GetString("AcceptAndConfirm", resourceCulture);
            }
        }
        
        public static string AcceptTheCrop {
            get {
                return ResourceManager.GetString("AcceptTheCrop", resourceCulture);
            }
        }
        
        public static string AccessBuildingManager {
            get {
                return ResourceManager.GetString("AccessBuildingManager", resourceCulture);
            }
        }
        
        public static string Accessibility {
            get {
                return ResourceManager.GetString("Accessibility", resourceCulture);
            }
        }
        
        public static string Account {
            get {
                return ResourceManager.GetString("Account", resourceCulture);
            }
        }
        
        public static string AccountAlreadyExistsMessage {
            get {
                return ResourceManager.GetString("AccountAlreadyExistsMessage", resourceCulture);
            }
        }
        
        public static string AccountConfirmation {
            get {
                return ResourceManager.GetString("AccountConfirmation", resourceCulture);
            }
        }
        
        public static string AccountConfirmationFailed {
            get {
                return ResourceManager.GetString("AccountConfirmationFailed", resourceCulture);
            }
        }
        
        public static string AccountDetails {
            get {
                return ResourceManager.GetString("AccountDetails", resourceCulture);
            }
        }
        
        public static string AccountExists {
            get {
                return ResourceManager.GetString("AccountExists", resourceCulture);
            }
        }
        
        public static string AccountInvitation {
            get {
                return ResourceManager.GetString("AccountInvitation", resourceCulture);
            }
        }
        
        public static string AccountNotActive {
            get {
                return ResourceManager.GetString("AccountNotActive", resourceCulture);
            }
        }
        
        public static string AccountNumber {
            get {
                return ResourceManager.GetString("AccountNumber", resourceCulture);
            }
        }
        
        public static string AccountRegistration {
            get {
                return ResourceManager.GetString("AccountRegistration", resourceCulture);
            }
        }
        
        public static string AccountRemoval {
            get {
                return ResourceManager.GetString("AccountRemoval", resourceCulture);
            }
        }
        
        public static string AccountRoles {
            get {
                return ResourceManager.GetString("AccountRoles", resourceCulture);
            }
        }
        
        public static string Subunit {
            get {
                return ResourceManager.GetString("Subunit", resourceCulture);
            }
        }
        
        public static string Subunits {
            get {
                return ResourceManager.GetString("Subunits", resourceCulture);
            }
        }
        
        public static string Action {
            get {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }
        
        public static string ActionAssignmentUpdatesSubject {
            get {
                return ResourceManager.GetString("ActionAssignmentUpdatesSubject", resourceCulture);
            }
        }
        
        public static string ActionDetails {
            get {
                return ResourceManager.GetString("ActionDetails", resourceCulture);
            }
        }
        
        public static string ActionIsIrreversible {
            get {
                return ResourceManager.GetString("ActionIsIrreversible", resourceCulture);
            }
        }
        
        public static string ActionLog {
            get {
                return ResourceManager.GetString("ActionLog", resourceCulture);
            }
        }
        
        public static string ActionLogAssigned {
            get {
                return ResourceManager.GetString("ActionLogAssigned", resourceCulture);
            }
        }
        
        public static string ActionLogUnassigned {
            get {
                return ResourceManager.GetString("ActionLogUnassigned", resourceCulture);
            }
        }
        
        public static string ActionNotAvailable {
            get {
                return ResourceManager.GetString("ActionNotAvailable", resourceCulture);
            }
        }
        
        public static string Actions {
            get {
                return ResourceManager.GetString("Actions", resourceCulture);
            }
        }
        
        public static string ActionsAssignedSubjectTitle {
            get {
                return ResourceManager.GetString("ActionsAssignedSubjectTitle", resourceCulture);
            }
        }
        
        public static string ActionsByType {
            get {
                return ResourceManager.GetString("ActionsByType", resourceCulture);
            }
        }
        
        public static string ActionsCancelledSubjectTitle {
            get {
                return ResourceManager.GetString("ActionsCancelledSubjectTitle", resourceCulture);
            }
        }
        
        public static string ActionsResolvedSubjectTitle {
            get {
                return ResourceManager.GetString("ActionsResolvedSubjectTitle", resourceCulture);
            }
        }
        
        public static string ActionStatus {
            get {
                return ResourceManager.GetString("ActionStatus", resourceCulture);
            }
        }
        
        public static string ActionsUnassignedSubjectTitle {
            get {
                return ResourceManager.GetString("ActionsUnassignedSubjectTitle", resourceCulture);
            }
        }
        
        public static string Activate {
            get {
                return ResourceManager.GetString("Activate", resourceCulture);
            }
        }
        
        public static string ActivateYourSubscription {
            get {
                return ResourceManager.GetString("ActivateYourSubscription", resourceCulture);
            }
        }
        
        public static string Activation {
            get {
                return ResourceManager.GetString("Activation", resourceCulture);
            }
        }
        
        public static string ActivationFailed {
            get {
                return ResourceManager.GetString("ActivationFailed", resourceCulture);
            }
        }
        
        public static string Active {
            get {
                return ResourceManager.GetString("Active", resourceCulture);
            }
        }
        
        public static string ActiveCard {
            get {
                return ResourceManager.GetString("ActiveCard", resourceCulture);
            }
        }
        
        public static string ActiveCardExpirationDate {
            get {
                return ResourceManager.GetString("ActiveCardExpirationDate", resourceCulture);
            }
        }
        
        public static string activeFiltersLabel {
            get {
                return ResourceManager.GetString("activeFiltersLabel", resourceCulture);
            }
        }
        
        public static string ActiveSubscription {
            get {
                return ResourceManager.GetString("ActiveSubscription", resourceCulture);
            }
        }
        
        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        public static string AddAction {
            get {
                return ResourceManager.GetString("AddAction", resourceCulture);
            }
        }
        
        public static string AddAnotherJob {
            get {
                return ResourceManager.GetString("AddAnotherJob", resourceCulture);
            }
        }
        
        public static string AddAPicture {
            get {
                return ResourceManager.GetString("AddAPicture", resourceCulture);
            }
        }
        
        public static string AddBuilding {
            get {
                return ResourceManager.GetString("AddBuilding", resourceCulture);
            }
        }
        
        public static string AddBuildingFeeInfo {
            get {
                return ResourceManager.GetString("AddBuildingFeeInfo", resourceCulture);
            }
        }
        
        public static string AddBuildingLayer {
            get {
                return ResourceManager.GetString("AddBuildingLayer", resourceCulture);
            }
        }
        
        public static string AddBuildingRole {
            get {
                return ResourceManager.GetString("AddBuildingRole", resourceCulture);
            }
        }
        
        public static string AddBuildings {
            get {
                return ResourceManager.GetString("AddBuildings", resourceCulture);
            }
        }
        
        public static string AddCheckpoint {
            get {
                return ResourceManager.GetString("AddCheckpoint", resourceCulture);
            }
        }
        
        public static string AddCheckpointTooltip {
            get {
                return ResourceManager.GetString("AddCheckpointTooltip", resourceCulture);
            }
        }
        
        public static string AddContact {
            get {
                return ResourceManager.GetString("AddContact", resourceCulture);
            }
        }
        
        public static string AddCustomCheckpoint {
            get {
                return ResourceManager.GetString("AddCustomCheckpoint", resourceCulture);
            }
        }
        
        public static string AddDirectIssueToBuilding {
            get {
                return ResourceManager.GetString("AddDirectIssueToBuilding", resourceCulture);
            }
        }
        
        public static string AddDocument {
            get {
                return ResourceManager.GetString("AddDocument", resourceCulture);
            }
        }
        
        public static string AddElement {
            get {
                return ResourceManager.GetString("AddElement", resourceCulture);
            }
        }
        
        public static string AddFunction {
            get {
                return ResourceManager.GetString("AddFunction", resourceCulture);
            }
        }
        
        public static string AddGroup {
            get {
                return ResourceManager.GetString("AddGroup", resourceCulture);
            }
        }
        
        public static string AddGroupTooltip {
            get {
                return ResourceManager.GetString("AddGroupTooltip", resourceCulture);
            }
        }
        
        public static string AddItem {
            get {
                return ResourceManager.GetString("AddItem", resourceCulture);
            }
        }
        
        public static string AddItemNgx {
            get {
                return ResourceManager.GetString("AddItemNgx", resourceCulture);
            }
        }
        
        public static string AdditionalComment {
            get {
                return ResourceManager.GetString("AdditionalComment", resourceCulture);
            }
        }
        
        public static string AddLogin {
            get {
                return ResourceManager.GetString("AddLogin", resourceCulture);
            }
        }
        
        public static string AddMetersDescription {
            get {
                return ResourceManager.GetString("AddMetersDescription", resourceCulture);
            }
        }
        
        public static string AddNew {
            get {
                return ResourceManager.GetString("AddNew", resourceCulture);
            }
        }
        
        public static string AddNewBuildingEnvelope {
            get {
                return ResourceManager.GetString("AddNewBuildingEnvelope", resourceCulture);
            }
        }
        
        public static string AddNewCard {
            get {
                return ResourceManager.GetString("AddNewCard", resourceCulture);
            }
        }
        
        public static string AddNewCheckpoint {
            get {
                return ResourceManager.GetString("AddNewCheckpoint", resourceCulture);
            }
        }
        
        public static string AddNewCommonAreas {
            get {
                return ResourceManager.GetString("AddNewCommonAreas", resourceCulture);
            }
        }
        
        public static string AddNewCustomCheckpoint {
            get {
                return ResourceManager.GetString("AddNewCustomCheckpoint", resourceCulture);
            }
        }
        
        public static string AddNewExterior {
            get {
                return ResourceManager.GetString("AddNewExterior", resourceCulture);
            }
        }
        
        public static string AddNewFloors {
            get {
                return ResourceManager.GetString("AddNewFloors", resourceCulture);
            }
        }
        
        public static string AddNewGroup {
            get {
                return ResourceManager.GetString("AddNewGroup", resourceCulture);
            }
        }
        
        public static string AddNewIssue {
            get {
                return ResourceManager.GetString("AddNewIssue", resourceCulture);
            }
        }
        
        public static string AddNewLogin {
            get {
                return ResourceManager.GetString("AddNewLogin", resourceCulture);
            }
        }
        
        public static string AddNewMeter {
            get {
                return ResourceManager.GetString("AddNewMeter", resourceCulture);
            }
        }
        
        public static string AddNewPrivateUnits {
            get {
                return ResourceManager.GetString("AddNewPrivateUnits", resourceCulture);
            }
        }
        
        public static string AddNewUtilities {
            get {
                return ResourceManager.GetString("AddNewUtilities", resourceCulture);
            }
        }
        
        public static string AddPrivateUnitFeeInfo {
            get {
                return ResourceManager.GetString("AddPrivateUnitFeeInfo", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string AddRole {
            get {
                return ResourceManager.GetString("AddRole", resourceCulture);
            }
        }
        
        public static string AddSection {
            get {
                return ResourceManager.GetString("AddSection", resourceCulture);
            }
        }
        
        public static string AddSectionTooltip {
            get {
                return ResourceManager.GetString("AddSectionTooltip", resourceCulture);
            }
        }
        
        public static string AddToFavourites {
            get {
                return ResourceManager.GetString("AddToFavourites", resourceCulture);
            }
        }
        
        public static string AddUserFeeInfo {
            get {
                return ResourceManager.GetString("AddUserFeeInfo", resourceCulture);
            }
        }
        
        public static string AfterClicking {
            get {
                return ResourceManager.GetString("AfterClicking", resourceCulture);
            }
        }
        
        public static string Agree {
            get {
                return ResourceManager.GetString("Agree", resourceCulture);
            }
        }
        
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        public static string AllBuildingIssues {
            get {
                return ResourceManager.GetString("AllBuildingIssues", resourceCulture);
            }
        }
        
        public static string AllBuildings {
            get {
                return ResourceManager.GetString("AllBuildings", resourceCulture);
            }
        }
        
        public static string AllOpenBuildingIssues {
            get {
                return ResourceManager.GetString("AllOpenBuildingIssues", resourceCulture);
            }
        }
        
        public static string Alphabetical {
            get {
                return ResourceManager.GetString("Alphabetical", resourceCulture);
            }
        }
        
        public static string AlreadyHaveAnAccount {
            get {
                return ResourceManager.GetString("AlreadyHaveAnAccount", resourceCulture);
            }
        }
        
        public static string Amount {
            get {
                return ResourceManager.GetString("Amount", resourceCulture);
            }
        }
        
        public static string AnActivationEmailHasBeenSent {
            get {
                return ResourceManager.GetString("AnActivationEmailHasBeenSent", resourceCulture);
            }
        }
        
        public static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }
        
        public static string AnEmailWillBeSendTo {
            get {
                return ResourceManager.GetString("AnEmailWillBeSendTo", resourceCulture);
            }
        }
        
        public static string AnErrorOccuredWhileProcessingThePayment {
            get {
                return ResourceManager.GetString("AnErrorOccuredWhileProcessingThePayment", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumCommentDelete {
            get {
                return ResourceManager.GetString("AnnotateMultimediumCommentDelete", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumCommentSave {
            get {
                return ResourceManager.GetString("AnnotateMultimediumCommentSave", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumCommentTitle {
            get {
                return ResourceManager.GetString("AnnotateMultimediumCommentTitle", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumDiscardChangesExitButton {
            get {
                return ResourceManager.GetString("AnnotateMultimediumDiscardChangesExitButton", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumDiscardChangesMessage {
            get {
                return ResourceManager.GetString("AnnotateMultimediumDiscardChangesMessage", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumDiscardChangesStayButton {
            get {
                return ResourceManager.GetString("AnnotateMultimediumDiscardChangesStayButton", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumDiscardChangesTitle {
            get {
                return ResourceManager.GetString("AnnotateMultimediumDiscardChangesTitle", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeColorBlack {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeColorBlack", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeColorBlue {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeColorBlue", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeColorGreen {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeColorGreen", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeColorOrange {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeColorOrange", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeColorRed {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeColorRed", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeColorWhite {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeColorWhite", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeColorYellow {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeColorYellow", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeWeightFine {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeWeightFine", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeWeightHeavy {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeWeightHeavy", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeWeightNormal {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeWeightNormal", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeWeightThick {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeWeightThick", resourceCulture);
            }
        }
        
        public static string AnnotateMultimediumStrokeWeightThin {
            get {
                return ResourceManager.GetString("AnnotateMultimediumStrokeWeightThin", resourceCulture);
            }
        }
        
        public static string Apartment {
            get {
                return ResourceManager.GetString("Apartment", resourceCulture);
            }
        }
        
        public static string Apartments {
            get {
                return ResourceManager.GetString("Apartments", resourceCulture);
            }
        }
        
        public static string ApiToken {
            get {
                return ResourceManager.GetString("ApiToken", resourceCulture);
            }
        }
        
        public static string App {
            get {
                return ResourceManager.GetString("App", resourceCulture);
            }
        }
        
        public static string AppBuildNumber {
            get {
                return ResourceManager.GetString("AppBuildNumber", resourceCulture);
            }
        }
        
        public static string Appendix {
            get {
                return ResourceManager.GetString("Appendix", resourceCulture);
            }
        }
        
        public static string ApplicationHasNoReportSettingsContentToDisplay {
            get {
                return ResourceManager.GetString("ApplicationHasNoReportSettingsContentToDisplay", resourceCulture);
            }
        }
        
        public static string ApplicationHasNoReportSettingsLayoutToDisplay {
            get {
                return ResourceManager.GetString("ApplicationHasNoReportSettingsLayoutToDisplay", resourceCulture);
            }
        }
        
        public static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        
        public static string AppSync_Authenticating {
            get {
                return ResourceManager.GetString("AppSync_Authenticating", resourceCulture);
            }
        }
        
        public static string AppSync_Completed {
            get {
                return ResourceManager.GetString("AppSync_Completed", resourceCulture);
            }
        }
        
        public static string AppSync_Error {
            get {
                return ResourceManager.GetString("AppSync_Error", resourceCulture);
            }
        }
        
        public static string AppSync_ErrorSync {
            get {
                return ResourceManager.GetString("AppSync_ErrorSync", resourceCulture);
            }
        }
        
        public static string AppSync_MultimediaDownload {
            get {
                return ResourceManager.GetString("AppSync_MultimediaDownload", resourceCulture);
            }
        }
        
        public static string AppSync_MultimediaDownloadStart {
            get {
                return ResourceManager.GetString("AppSync_MultimediaDownloadStart", resourceCulture);
            }
        }
        
        public static string AppSync_MultimediaUpload {
            get {
                return ResourceManager.GetString("AppSync_MultimediaUpload", resourceCulture);
            }
        }
        
        public static string AppSync_OneWaySync {
            get {
                return ResourceManager.GetString("AppSync_OneWaySync", resourceCulture);
            }
        }
        
        public static string AppSync_StepsLabel {
            get {
                return ResourceManager.GetString("AppSync_StepsLabel", resourceCulture);
            }
        }
        
        public static string AppSync_TwoWaySync {
            get {
                return ResourceManager.GetString("AppSync_TwoWaySync", resourceCulture);
            }
        }
        
        public static string AppVersion {
            get {
                return ResourceManager.GetString("AppVersion", resourceCulture);
            }
        }
        
        public static string Apr {
            get {
                return ResourceManager.GetString("Apr", resourceCulture);
            }
        }
        
        public static string April {
            get {
                return ResourceManager.GetString("April", resourceCulture);
            }
        }
        
        public static string Area {
            get {
                return ResourceManager.GetString("Area", resourceCulture);
            }
        }
        
        public static string AreaLabels {
            get {
                return ResourceManager.GetString("AreaLabels", resourceCulture);
            }
        }
        
        public static string AreYouSure {
            get {
                return ResourceManager.GetString("AreYouSure", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToCancelInspection {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToCancelInspection", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDelete {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDelete", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteBuildingPhoto {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteBuildingPhoto", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteCheckpoint {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteCheckpoint", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteCheckpoint_Duplicate_1_ {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteCheckpoint_Duplicate[1]", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteCheckpoint_Duplicate_2_ {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteCheckpoint_Duplicate[2]", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteCheckpoint_Duplicate_3_ {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteCheckpoint_Duplicate[3]", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteCheckpointPhoto {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteCheckpointPhoto", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteContactFromThisInterventionTeam {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteContactFromThisInterventionTeam", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteContactFunction {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteContactFunction", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteContactTo {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteContactTo", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteDocument {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteDocument", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteInterventionTeam {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteInterventionTeam", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteMeter {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteMeter", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeletePhoto {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeletePhoto", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteRole {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteRole", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteStructure {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteStructure", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteThisRole {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteThisRole", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToRemoveContactFromThisLocation {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToRemoveContactFromThisLocation", resourceCulture);
            }
        }
        
        public static string Assign {
            get {
                return ResourceManager.GetString("Assign", resourceCulture);
            }
        }
        
        public static string Assigned {
            get {
                return ResourceManager.GetString("Assigned", resourceCulture);
            }
        }
        
        public static string AssignedTo {
            get {
                return ResourceManager.GetString("AssignedTo", resourceCulture);
            }
        }
        
        public static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        
        public static string AttentionPoints {
            get {
                return ResourceManager.GetString("AttentionPoints", resourceCulture);
            }
        }
        
        public static string AttentionPointsDescription {
            get {
                return ResourceManager.GetString("AttentionPointsDescription", resourceCulture);
            }
        }
        
        public static string AttentionPointsEmptyText {
            get {
                return ResourceManager.GetString("AttentionPointsEmptyText", resourceCulture);
            }
        }
        
        public static string Aug {
            get {
                return ResourceManager.GetString("Aug", resourceCulture);
            }
        }
        
        public static string August {
            get {
                return ResourceManager.GetString("August", resourceCulture);
            }
        }
        
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        public static string BackgroundColor {
            get {
                return ResourceManager.GetString("BackgroundColor", resourceCulture);
            }
        }
        
        public static string BackToPurchasePages {
            get {
                return ResourceManager.GetString("BackToPurchasePages", resourceCulture);
            }
        }
        
        public static string BackToStep1 {
            get {
                return ResourceManager.GetString("BackToStep1", resourceCulture);
            }
        }
        
        public static string BackToStep2 {
            get {
                return ResourceManager.GetString("BackToStep2", resourceCulture);
            }
        }
        
        public static string Basic {
            get {
                return ResourceManager.GetString("Basic", resourceCulture);
            }
        }
        
        public static string BirthDate {
            get {
                return ResourceManager.GetString("BirthDate", resourceCulture);
            }
        }
        
        public static string BlackText {
            get {
                return ResourceManager.GetString("BlackText", resourceCulture);
            }
        }
        
        public static string Build {
            get {
                return ResourceManager.GetString("Build", resourceCulture);
            }
        }
        
        public static string Building {
            get {
                return ResourceManager.GetString("Building", resourceCulture);
            }
        }
        
        public static string BuildingChecklistsView {
            get {
                return ResourceManager.GetString("BuildingChecklistsView", resourceCulture);
            }
        }
        
        public static string BuildingDashboardView {
            get {
                return ResourceManager.GetString("BuildingDashboardView", resourceCulture);
            }
        }
        
        public static string BuildingDocuments {
            get {
                return ResourceManager.GetString("BuildingDocuments", resourceCulture);
            }
        }
        
        public static string BuildingDocumentsEmptyStateLabel {
            get {
                return ResourceManager.GetString("BuildingDocumentsEmptyStateLabel", resourceCulture);
            }
        }
        
        public static string BuildingEnterpriseNumber {
            get {
                return ResourceManager.GetString("BuildingEnterpriseNumber", resourceCulture);
            }
        }
        
        public static string BuildingHistoryView {
            get {
                return ResourceManager.GetString("BuildingHistoryView", resourceCulture);
            }
        }
        
        public static string BuildingInfo {
            get {
                return ResourceManager.GetString("BuildingInfo", resourceCulture);
            }
        }
        
        public static string BuildingInitialization {
            get {
                return ResourceManager.GetString("BuildingInitialization", resourceCulture);
            }
        }
        
        public static string BuildingIssuesView {
            get {
                return ResourceManager.GetString("BuildingIssuesView", resourceCulture);
            }
        }
        
        public static string BuildingLayer {
            get {
                return ResourceManager.GetString("BuildingLayer", resourceCulture);
            }
        }
        
        public static string BuildingLayers {
            get {
                return ResourceManager.GetString("BuildingLayers", resourceCulture);
            }
        }
        
        public static string BuildingList {
            get {
                return ResourceManager.GetString("BuildingList", resourceCulture);
            }
        }
        
        public static string BuildingManager {
            get {
                return ResourceManager.GetString("BuildingManager", resourceCulture);
            }
        }
        
        public static string BuildingMetersView {
            get {
                return ResourceManager.GetString("BuildingMetersView", resourceCulture);
            }
        }
        
        public static string BuildingOnSite {
            get {
                return ResourceManager.GetString("BuildingOnSite", resourceCulture);
            }
        }
        
        public static string Buildings {
            get {
                return ResourceManager.GetString("Buildings", resourceCulture);
            }
        }
        
        public static string BuildingsAdd {
            get {
                return ResourceManager.GetString("BuildingsAdd", resourceCulture);
            }
        }
        
        public static string BuildingsAndInspections {
            get {
                return ResourceManager.GetString("BuildingsAndInspections", resourceCulture);
            }
        }
        
        public static string BuildingsEdit {
            get {
                return ResourceManager.GetString("BuildingsEdit", resourceCulture);
            }
        }
        
        public static string BuildingSetup {
            get {
                return ResourceManager.GetString("BuildingSetup", resourceCulture);
            }
        }
        
        public static string BuildingsOnSite {
            get {
                return ResourceManager.GetString("BuildingsOnSite", resourceCulture);
            }
        }
        
        public static string BuildingStructureView {
            get {
                return ResourceManager.GetString("BuildingStructureView", resourceCulture);
            }
        }
        
        public static string BuildingsView {
            get {
                return ResourceManager.GetString("BuildingsView", resourceCulture);
            }
        }
        
        public static string Business {
            get {
                return ResourceManager.GetString("Business", resourceCulture);
            }
        }
        
        public static string BusinessInfo {
            get {
                return ResourceManager.GetString("BusinessInfo", resourceCulture);
            }
        }
        
        public static string BusinessName {
            get {
                return ResourceManager.GetString("BusinessName", resourceCulture);
            }
        }
        
        public static string BusinessNameIs {
            get {
                return ResourceManager.GetString("BusinessNameIs", resourceCulture);
            }
        }
        
        public static string By {
            get {
                return ResourceManager.GetString("By", resourceCulture);
            }
        }
        
        public static string ByTeam {
            get {
                return ResourceManager.GetString("ByTeam", resourceCulture);
            }
        }
        
        public static string CallContact {
            get {
                return ResourceManager.GetString("CallContact", resourceCulture);
            }
        }
        
        public static string Calori {
            get {
                return ResourceManager.GetString("Calori", resourceCulture);
            }
        }
        
        public static string Camera {
            get {
                return ResourceManager.GetString("Camera", resourceCulture);
            }
        }
        
        public static string CameraAccessError {
            get {
                return ResourceManager.GetString("CameraAccessError", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CanceledJobs {
            get {
                return ResourceManager.GetString("CanceledJobs", resourceCulture);
            }
        }
        
        public static string CancelInspectionActionDescription {
            get {
                return ResourceManager.GetString("CancelInspectionActionDescription", resourceCulture);
            }
        }
        
        public static string CancelInspectionDescription {
            get {
                return ResourceManager.GetString("CancelInspectionDescription", resourceCulture);
            }
        }
        
        public static string CancelInspectionOption {
            get {
                return ResourceManager.GetString("CancelInspectionOption", resourceCulture);
            }
        }
        
        public static string CancelIssue {
            get {
                return ResourceManager.GetString("CancelIssue", resourceCulture);
            }
        }
        
        public static string Cancelled {
            get {
                return ResourceManager.GetString("Cancelled", resourceCulture);
            }
        }
    }
}
