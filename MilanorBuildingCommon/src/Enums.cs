/*
 * Shared enumerations for products, settings, checkpoints, inspections, issues, structures,
 * meters, permissions and reports. Enums marked StoreAsText are written to SQLite by member name,
 * so for them renaming a member breaks stored rows. For the others, the numeric value is what
 * counts. Several enums give second names to existing members. An alias such as Complete =
 * Completed is the same value, not a new one, and a member placed after an alias without a number
 * takes the alias's value plus one.
 */
using System;
using SQLite;

namespace Milanor.Building.Common.Enums
{
    /// <summary>
    /// These values carry explicit numbers because stored or exchanged data depends on them. Never
    /// renumber or reuse them. Add new members after Intake.
    /// </summary>
    [StoreAsText]
    public enum BuildingProductType
    {
      /// <summary>
      /// Obsolete members stay so that stored rows holding these numbers still map to a name.
      /// </summary>
      [Obsolete]
      Pro = 0,

      [Obsolete]
      Lite = 1,

      [Obsolete]
      Residenz = 2,

      [Obsolete]
      BuildingActivation = 3,

      /// <summary>
      /// From here on each member is current. StoreAsText makes the SQLite column hold the member
      /// name, so renaming Buildings or any later member breaks reading of stored rows even when
      /// its number is kept.
      /// </summary>
      Buildings = 4,
      Users = 5,
      Inspections = 6,
      Units = 7,
      Subscription = 8,
      LiteSubscription = 9,
      ProSubscription = 10,
      PremiumSubscription = 11,
      DemoSubscription = 12,
      Pixometer = 13,
      Intake = 14,
      Pedb = 15,
      Unknown = 16,
      Demo = 17,
      Go = 18,
      IntakeInspection = 19,
      Premium = 20,
      PremiumProperty = 21,
      PremiumResidential = 22,
      StarterPackage = 23,
      HasMaintenance = 24,
    }

    /// <summary>
    /// Members without explicit numbers take their value from their position. Inserting or
    /// reordering shifts every later value, and Newtonsoft writes enums as numbers by default.
    /// </summary>
    public enum BusinessSettingSubType
    {
      /// <summary>
      /// Positions give Webhook_UpdateFlowStatusBasicAuth 0, AddBuildingFeeInfo 1 and
      /// Webhook_UpdateFlowStatus 2.
      /// </summary>
      Webhook_UpdateFlowStatusBasicAuth,
      AddBuildingFeeInfo,
      Webhook_UpdateFlowStatus,
    }

    /// <summary>
    /// This enum has no StoreAsText, so its position is its value: Culture 0, VATPayer 1,
    /// DoNotShowMessage 2. The obsolete VATPayer keeps HasVATNumber at 3, MilanorPartner at 4 and
    /// MilanorPartnerExpirationDate at 5.
    /// </summary>
    public enum BusinessSettingType
    {
      Culture,

      [Obsolete]
      VATPayer,

      DoNotShowMessage,
      HasVATNumber,
      MilanorPartner,
      MilanorPartnerExpirationDate,
    }

    /// <summary>
    /// CheckPointValue members are numbered by position. Add new values only at the end so that
    /// stored checkpoint values keep their meaning.
    /// </summary>
    [StoreAsText]
    public enum CheckPointValue
    {
      /// <summary>
      /// Under StoreAsText the column holds the name, such as "NotOk", so renaming a member breaks
      /// stored checkpoints just as reordering breaks numeric uses.
      /// </summary>
      Ok,
      NotOk,

      Functioning,
      NotFunctioning,

      NotRequired,
      RequiresRepairs,
      RequiresMaintenance,
      RequiresReplacing,

      Yes,
      No,

      Good,
      Acceptable,
      Poor,
      Bad,

      Pass,
      Fail,

      Excellent,
      Fair,

      NA,
    }

    /// <summary>
    /// Numbered by position. Append only, so that existing checkpoints keep their value type.
    /// </summary>
    [StoreAsText]
    public enum CheckPointValueType
    {
      /// <summary>
      /// By position OkNotOk is 0, Date is 10 and Fairness is 11, so a new value type appended here
      /// takes 12.
      /// </summary>
      OkNotOk,
      Maintenance,
      Functioning,
      Repairing,
      Replacing,
      ExpirationDate,
      YesNo,
      NoYes,
      Condition,
      PassFail,
      Date,
      Fairness,
    }

    public enum CheckpointEditOnTheGoOptions
    {
      EditCheckpoints,
    }

    public enum CheckpointFilterValue
    {
      Negative,
      NotEvaluated,
      Evaluated,
    }

    public enum CleaningType
    {
      NotNecessary,
      NormalRegularCleaning,
      ThoroughCleaning
    }

    public enum ContactCreationType
    {
      New,
      Link,
      /// <summary>
      /// AddNewContact and LinkExistingContact are New (0) and Link (1) under second names. The
      /// pairs compare equal, and a switch cannot list both names of one pair as separate cases.
      /// </summary>
      AddNewContact = New,
      LinkExistingContact = Link,
    }

    public enum DeviceLogType
    {
      Register,
      Login,
      Logout,
      Sync
    }

    public enum DoNotShowMessageBusinessSettingsSubType
    {
      /// <summary>
      /// AddBuildingFeeInfo is 0 here but 1 in BusinessSettingSubType, so the two same-named
      /// members cannot be converted into each other by casting the number.
      /// </summary>
      AddBuildingFeeInfo,
    }

    public enum DrawingMode
    {
      Pencil,
      Eraser
    }

    public enum ElementEditOnTheGoOptions
    {
      EditElements,
    }

    public enum ExportIssuesOptionsBy
    {
      CreationDate,
      ModificationDate,
    }

    /// <summary>
    /// The explicit numbers are part of the stored report settings. Do not change them.
    /// </summary>
    public enum Font
    {
      Arial = 0,
      Impact = 1,
      Helvetica = 2,
      Georgia = 3,
      Tahoma = 4,
      Verdana = 5
    }

    public enum ImportStatus
    {
      /// <summary>
      /// Ok is the zero value, so an ImportStatus that was never assigned reads as Ok.
      /// </summary>
      Ok,
      Unspecified,
      ValidationFailed,
      DbError,
    }

    public enum ImportValidationRowAction
    {
      Add,
      Update,
      NoAction,
    }

    public enum ImportValidationRowStatus
    {
      Ok,
      MissingMandatoryFields,
      InvalidValue,
    }

    /// <summary>
    /// Ok is 3 here, not 0, so a default ImportValidationStatus reads as InvalidFile. A success
    /// check must compare with Ok rather than test for zero.
    /// </summary>
    public enum ImportValidationStatus
    {
      InvalidFile,
      MissingColumn,
      NoData,
      Ok,
      Unspecified,
      InternalEntriesError,
    }

    [StoreAsText]
    public enum InspectionFlowStatus
    {
      Planned,
      InProgress,
      Completed,
      Cancelled,
      Created,
      Approved,
      Closed,
      Locked,
      New,
      Pending,
      Validated,
      Draft,
      ReadyToSubmit,
      /// <summary>
      /// These five are second names, not new states: Complete and Executed both equal Completed
      /// (2), and Open equals InProgress (1). Enum.ToString may return any name of a shared value,
      /// so either name of a pair can appear in stored text, and both parse back to the same value.
      /// A member added after Executed without a number would take 3 and collide with Cancelled.
      /// </summary>
      Complete = Completed,
      Canceled = Cancelled,
      Open = InProgress,
      Scheduled = Planned,
      Executed = Completed,
    }

    public enum InspectionLogActionType
    {
      Start,
      Stop,
      New,
      CancelInspection,
      Cancelled,
      Close,
      Created,
      End,
      Finished,
      InspectionEnd,
      MarkedAsResumed,
      MarkedAsStarted,
    }

    [StoreAsText]
    public enum InspectionLogType
    {
      Inspection,
      EditFloor,
      EditBuildingEnvelope,
      EditSystems,
      EditMeters,
      Ceiling,
      Create,
      Floor,
      InspectionCancelled,
      InspectionStarted,
      LocationPinpointed,
      Staircase,
      Undetermined,
      Unit,
      Unspecified,
    }

    /// <summary>
    /// The obsolete members still take positional numbers, so they cannot be removed without
    /// shifting no later value only because they come last. Keep them to preserve the numbering.
    /// </summary>
    [StoreAsText]
    public enum InspectionType
    {
      CheckUp,
      MeterReading,
      Inspect,
      Checklist,
      Systems,
      Janitor,
      QuickAudit,
      Intake,
      QuickAuditLite,
      /// <summary>
      /// The obsolete members hold 9 to 13, from QuickAuditOld to MaintenanceCheck, so Audit stays
      /// at 14. Removing them would move Audit and every later member down.
      /// </summary>
      [Obsolete]
      QuickAuditOld,
      [Obsolete]
      Contacts,
      [Obsolete]
      Controls,
      [Obsolete]
      IncidentCheck,
      [Obsolete]
      MaintenanceCheck,
      Audit,
      Default,
      Pedb,
      Check,
      /// <summary>
      /// CheckList (18) and Checklist (3) are separate members whose names differ only in case, so
      /// a case-insensitive parse of stored text cannot be relied on to tell them apart.
      /// </summary>
      CheckList,
      Element,
      InlineJsonCheckup,
      IntakeInspection,
      OnSite,
      PowerMeter,
      Private,
      QuickInspection,
      System,
      UnitChecklist,
      Walkthrough,
      Assessment,
      Complaint,
      Compliance,
      Construction,
      Design,
      DwellingIntake,
      GeneralInspection,
      Inspection,
      Insurance,
      LiabilityInspection,
      Meeting,
      MeterO,
      Notification,
      OwnerSearch,
      PersonalActions,
      Pleadings,
      PractitionerTesting,
      WaterTesting,
      /// <summary>
      /// AutomatedSafetyHealthInspection and None are both Default (15), and Meter is MeterReading
      /// (1). A member appended after Meter without a number would become 2 and collide with
      /// Inspect.
      /// </summary>
      AutomatedSafetyHealthInspection = Default,
      None = Default,
      Meter = MeterReading,
    }

    [StoreAsText]
    public enum IssueCategoryType
    {
      Structural,
      Finishing,
      Technical,
      Security,
      ConformityAndSafety,
      Maintenance,
      Inspection,
      Other,
    }

    public enum IssueNotificationStatus
    {
      Open,
      Processing,
      Handled,
      WithoutConsequence,
    }

    [StoreAsText]
    public enum IssueStatus
    {
      Open,
      Cancelled,
      Resolved,
      Snoozed,
      Merged,
      InProgress,
      Default,
      Repaired,
      Covered,
      /// <summary>
      /// Closed is the same value as Cancelled (1), not Resolved, so an issue set to Closed
      /// compares equal to Cancelled. Opened is Open (0).
      /// </summary>
      Opened = Open,
      Closed = Cancelled,
    }

    [StoreAsText]
    public enum IssueSubType
    {
      Dirty,
      VeryDirty,
      ExtremelyDirty,

      SomeMarkings,
      SeveralMarkings,
      ALotOfMarkings,
      MarkingsEverywhere,

      SmallDamages,
      SubstantialDamages,
      MajorDamages,

      Missing,
      NotFunctioning,

      /// <summary>
      /// These names also occur in CleaningType and PaintingType, but with other numbers:
      /// NormalRegularCleaning is 12 here and 1 in CleaningType. Converting between these enums
      /// must go by name, not by cast.
      /// </summary>
      NormalRegularCleaning,
      ThoroughCleaning,

      ToRetouch,
      PartialRepaintingNecessary,
      FullRepaintingNecessary,

      SmallRepairsNeeded,
      MajorRepairsNeeded,

      DetailInspectionNecessary,
      TechnicalInspectionUrgent,
    }

    /// <summary>
    /// The explicit numbers are relied on for stored issues. Append new types with new numbers.
    /// </summary>
    [StoreAsText]
    public enum IssueType
    {
      General = 0,
      Integrity = 1,
      Humidity = 2,
      Degradation = 3,
      Materials = 4,
      Functionality = 5,
      Conformity = 6,
      Accessibility = 7,
      Structural = 8,
      Equipment = 9,
      Disability = 10,
      Cleanliness = 11,
      Markings = 12,
      Missing = 13,
      Removal = 14,
      Inspection = 15,
      Other = 16,
    }

    public enum JobsLoginStatus
    {
      NotInvited,
      Invited,
      Confirmed,
    }

    public enum MeterGroupingType
    {
      Location,
      PrivateUnit,
      MeterType
    }


    [StoreAsText]
    public enum MeterType
    {
      Gas,
      Water,
      Electricity,
      ElectricityPeak,
      ElectricityOffPeak,
      ElectricityNightExclusive,
      Calori,
    }

    public enum NotificationType
    {
      NewIssueNotifications,
      UnreadIssueNotificationMessages,
    }

    public enum OrderStatusType
    {
      Created,
      Cancelled,
      Failed,
      Completed,
    }

    public enum OrderType
    {
      Manual,
      Automatic,
    }

    public enum PaintingType
    {
      /// <summary>
      /// NotNecessary takes 0 here. IssueSubType has no such member, and its ToRetouch is 14
      /// against 1 here.
      /// </summary>
      NotNecessary,
      ToRetouch,
      PartialRepaintingNecessary,
      FullRepaintingNecessary
    }

    [StoreAsText]
    public enum PaperType
    {
      A4,
      Legal,
      Letter
    }

    /// <summary>
    /// Permissions are stored per role as positional numbers. Inserting a member in the middle
    /// would change which permission every later stored value grants. Add new permissions at the
    /// end.
    /// </summary>
    [StoreAsText]
    public enum Permission
    {
      Manager,
      UserManagement,
      RolesEdit,
      DevicesView,
      Payment,
      BuildingsAdd,
      BuildingsView,
      BuildingsEdit,
      EditOnTheGo,

      InspectionsView,
      InspectionsEdit,
      InspectionAssignExecutor,
      InspectionsExecuteCheckUp,
      InspectionsExecuteInspect,
      InspectionsExecuteChecklist,
      InspectionsExecuteMeterReading,
      InspectionsExecuteSystems,
      InspectionsExecuteJanitor,
      InspectionsExecuteQuickAudit,
      InspectionsExecuteQuickAuditLite,
      InspectionsExecuteIntake,

      IssueResolve,

      ContactsView,
      ContactsEdit,

      DocumentsEdit,
      DocumentsView,

      EditJobs,

      /// <summary>
      /// These are kept only to hold their positions. Removing them would renumber every permission
      /// after them.
      /// </summary>
      [Obsolete]
      MaintenanceView,

      [Obsolete]
      MaintenanceExecute,

      [Obsolete]
      Inspector,

      [Obsolete]
      Inspect,

      [Obsolete]
      IssuesAssignContractor,

      /// <summary>
      /// Upgrade is 32 only because the five obsolete members before it hold 27 to 31.
      /// </summary>
      Upgrade,
      ReportSettingsView,

      ManagerCompanyInfoLogoUploadView,
      ManagerBuildingStructureView,
      ManagerBuildingIssuesView,
      ManagerBuildingMetersView,
      ManagerBuildingChecklistsView,
      ManagerBuildingDashboardView,
      ManagerBuildingHistoryView,
      ManagerBuildingExecutorsView,
      BuildingIssueMultipleJobs,
      /// <summary>
      /// PartnerManagement (43) is the last distinct permission. New permissions belong here,
      /// before the aliases: a member added after WalkthroughInspectionApartmentsView without a
      /// number would take ContactsView + 1 = 23 and grant ContactsEdit.
      /// </summary>
      PartnerManagement,
      // The names the app's screens and services check, for the permissions above that the products grant.
      BUILDING_READ = BuildingsView,
      ExecuteSiteStructureInspection = InspectionsExecuteInspect,
      /// <summary>
      /// Aliases share one value, so a role holding BuildingsView passes checks written against
      /// ViewStructure, Buildings or BUILDING_READ. Each alias grants exactly what its target does.
      /// </summary>
      ViewStructure = BuildingsView,
      AddMultipleJobs = BuildingIssueMultipleJobs,
      AddNewUnit = BuildingsAdd,
      AllowEditContacts = ContactsEdit,
      Buildings = BuildingsView,
      CreateAndEditIssue = IssueResolve,
      CreateInspection_CheckList = InspectionsExecuteChecklist,
      CreateInspection_CheckUp = InspectionsExecuteCheckUp,
      CreateInspection_Inspection = InspectionsExecuteInspect,
      CreateInspection_MeterReading = InspectionsExecuteMeterReading,
      CreateInspection_QuickAudit = InspectionsExecuteQuickAudit,
      CreateInspection_QuickAuditLite = InspectionsExecuteQuickAuditLite,
      CreateStructure = BuildingsAdd,
      Create_locations = BuildingsAdd,
      Edit = EditOnTheGo,
      EditBuilding = BuildingsEdit,
      EditContacts = ContactsEdit,
      EditJob = EditJobs,
      EditValidatedItemContacts = ContactsEdit,
      InspectionEdit = EditOnTheGo,
      LaunchInspectionCheckUp = InspectionsExecuteCheckUp,
      LaunchInspectionChecklist = InspectionsExecuteChecklist,
      LaunchInspectionIntake = InspectionsExecuteIntake,
      LaunchInspectionJanitor = InspectionsExecuteJanitor,
      LaunchInspectionMeterReading = InspectionsExecuteMeterReading,
      LaunchInspectionQuickAudit = InspectionsExecuteQuickAudit,
      LaunchInspectionQuickAuditLite = InspectionsExecuteQuickAuditLite,
      LaunchInspectionStrolling = InspectionsExecuteInspect,
      LaunchInspectionSystem = InspectionsExecuteSystems,
      ManageContacts = ContactsView,
      ManageDocuments = DocumentsView,
      /// <summary>
      /// SiteEdit, SiteView and Update_users point at contact permissions, not building ones, so a
      /// role needs ContactsEdit or ContactsView to pass these checks.
      /// </summary>
      SiteEdit = ContactsEdit,
      SiteView = ContactsView,
      StructureContactCreateEditDelete = ContactsEdit,
      StructureContactList = ContactsView,
      StructuresEdit = BuildingsEdit,
      UpdateBuilding = BuildingsEdit,
      Update_users = ContactsEdit,
      ViewApartmentInspectionActions = EditOnTheGo,
      ViewContacts = ContactsView,
      ViewUpgrade = Upgrade,
      ViewValidatedItemContacts = ContactsView,
      WalkthroughInspectionApartmentsContactsEdit = ContactsEdit,
      WalkthroughInspectionApartmentsView = ContactsView,
    }

    public enum PermissionGroup
    {
      /// <summary>
      /// BuildingManager is 0, and the obsolete Maintenances (6) and Inspector (7) come last. A
      /// group appended after them starts at 8.
      /// </summary>
      BuildingManager,
      Buildings,
      Inspections,
      Issues,
      Contacts,
      Documents,
      /// <summary>
      /// Kept so that later members, and any stored values, keep their numbers.
      /// </summary>
      [Obsolete]
      Maintenances,
      [Obsolete]
      Inspector
    }

    public enum ReportCreditStatus
    {
      Open,
      Credited,
    }

    [StoreAsText]
    public enum ReportType
    {
      FullReport,
      CompactReport,
      IssuesReport,
      MetersReport,
      IntakeReport,
      StateOfTheBuilding,
      SystemReport,
      ServiceOverview,
      /// <summary>
      /// Full, Compact, Issues, Meters and Intake are second names for the first five report types.
      /// A member appended after Intake without a number would take IntakeReport + 1 = 5 and
      /// collide with StateOfTheBuilding.
      /// </summary>
      Full = FullReport,
      Compact = CompactReport,
      Issues = IssuesReport,
      Meters = MetersReport,
      Intake = IntakeReport,
    }

    public enum ServerType
    {
      Dev,
      Live,
      Staging,
      DevThijs,
      Local,
      AndroidSimulator,
      Production,
    }

    [StoreAsText]
    public enum StructureContactType
    {
      Tenant,
      Owner,
      Janitor,
      Manager,
      Responsible,
      Other,
      General,
    }

    /// <summary>
    /// Numbered by position and used to type stored structure nodes. Append only.
    /// </summary>
    [StoreAsText]
    public enum StructureType
    {
      Building,
      Floor,
      Space,
      PrivateUnits,
      LivingUnit,
      SubLivingUnit,
      CommercialUnit,
      Meters,
      Utilities,
      Utility,
      BuildingEnvelope,
      BuildingEnvelopeElement,
      Exterior,
      ExteriorElement,
      BasicElementGroup,
      BasicElement,
      SpecificElementGroup,
      SpecificElement,
      ConformityElementGroup,
      ConformityElement,
      Site,
      Unit,
      CurrentBusinessStructure,
      Flat,
      Location,
      Plot,
      PublicUnit,
      Rent,
      SiteStructure,
      Storey,
      ApartementBuilding,
      Apartment,
      Basement,
      BuildingComplex,
      BuildingFloor,
      BuildingSection,
      Ceiling,
      Cellar,
      CommonArea,
      CommonAreaStructure,
      CommonAreaWithStructures,
      CommonUnit,
      ConciergeUnit,
      DefaultStructure,
      Department,
      Equipment,
      House,
      Lift,
      MultiFamilyHouse,
      NestedStructure,
      OtherBuilding,
      Parking,
      ParkingSpace,
      PrivateApartment,
      PrivateUnitStructure,
      PrivateUnitWithStructures,
      ResidenceContainer,
      Roofs,
      Room,
      Root,
      Row,
      SafeHouse,
      Saving,
      SemiDetachedHouse,
      SharedCommonArea,
      SharedExtra,
      SimpleStructure,
      Staircase,
      Structure,
      TerracedHouse,
      Therico,
      Undefined,
      AmmeublementThérico,
      AerialPart,
      Apartment_Bathroom,
      Apartment_Kitchen,
      Apartment_Room,
      ChimneyPart,
      RoofCover,
      RoofPart,
      Storage,
      SubStructure,
      SubStructureCover,
      TechRoom,
      /// <summary>
      /// These aliases add no structure kinds: BuildingLayer and PhysicalBuilding both equal Floor
      /// (1), and Terrain equals Exterior (12). A member appended after Terrain without a number
      /// would take 13 and collide with ExteriorElement.
      /// </summary>
      BuildingLayer = Floor,
      PrivateUnit = PrivateUnits,
      PhysicalBuilding = Floor,
      CommonRoom = Space,
      SubUnit = SubLivingUnit,
      Meter = Meters,
      /// <summary>
      /// ParkingSurface equals Utilities (8), not Parking, so a test for Parking does not match it.
      /// </summary>
      ParkingSurface = Utilities,
      Entrance = BuildingEnvelope,
      Terrain = Exterior,
    }

    public enum Temperature
    {
      Cold,
      Mild,
      Hot
    }

    [StoreAsText]
    public enum TemplateChecklistNodeType
    {
      CheckUp,
      QuickAudit,
      Systems,
      Janitor,
      Default,
    }

    public enum UnitType
    {
      M,
      M_2,
      FT,
      FT_2,
      SquareFoot,
      SquareMeter,
    }

    public enum UpdateCheckpointInInspectionOptions
    {
      CurrentInspection,
      NextInspection,
      /// <summary>
      /// OnlyCurrentInspection is CurrentInspection (0) under a second name, not a third option.
      /// </summary>
      OnlyCurrentInspection = CurrentInspection,
    }

    public enum ValidationRuleType
    {
      Username,
      Password,
      ConfirmPassword,
      Country,
      Language,
      BusinessName,
      FirstName,
      LastName,
      Company,
      FromAndToDate,
      Age,
      FunctionType,
      FunctionTitle,
      InspectionType,
      InspectionExecutor,
      InspectionBuilding,
      InspectionScheduledOn,
      InspectionLoginDevice,
      InspectionTemplateChecklist,
      ResidenceName,
      SurfaceArea,
      NumberOfRooms,
      IssueTitle,
      IssueDescription,
      Address,
      AddressMinimumRequired,
      BuildingAssigned,
      BuildingInspectionDateSchedulded,
      BuildingInspectionTemplateChecklist,
      BuildingInspectionType,
      ContactFunctionTitle,
      Dates,
      Description,
      Email,
      OneOfAddressFiledsMandatory,
      StructureContactFromAfterTo,
      StructureContactTitle,
      StructureContactTitleEmpty,
      StructureContactType,
      StructureContactTypeEmpty,
      StructureNumberOfRoom,
      StructureSurface,
      Title,
      BuildingAddress,
      BuildingReferenceAlphaNumeric,
      ContactStructure,
      ContactTo,
      ContactType,
      InspectionEditBuilding,
      InspectionEditDate,
      InspectionEditInspectionType,
      InspectionEditTemplate,
      ResidenceNameCode,
      context_contact_company,
      context_contact_firstname,
      context_contact_lastname,
      context_contactfunction_contactfunctiontype,
      context_contactfunction_title,
      generic_email,
    }

    public enum Weather
    {
      Sunny,
      Cloudy,
      Rainy
    }


    public enum AddCheckpointType
    {
      New,
      Previously,
      Predefined,
    }

    /// <summary>
    /// The explicit numbers identify the app kind. Keep them stable.
    /// </summary>
    public enum AppType
    {
      /// <summary>
      /// The numbers run from 0 to 3 with no gaps, so a new app kind takes 4.
      /// </summary>
      RoomInspectionApp = 0,

      FloorInspectionApp = 1,

      BuildingInspectionApp = 2,
      Inspection_App = 3,
    }
}
