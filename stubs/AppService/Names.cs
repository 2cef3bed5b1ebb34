// Stand-in for the app maker's web service: the table and list names of the app's sync protocol.
using System;
using System.Linq;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.AppServiceStandIn
{
    public static class Names
    {
        /// <summary>Every permission the app knows; the administrator role of a new business holds them all.</summary>
        public static readonly string[] Permissions = Enum.GetNames(typeof(Permission));

        /// <summary>The one-way lists: list name in the JSON, and the app's SQL table name for DeletedEntities.</summary>
        public static readonly (string List, string Table)[] OneWayLists =
        {
            ("TemplateCheckPoints", "TemplateCheckPoint"),
            ("TemplateCheckPointInspectionTypes", "TemplateCheckPointInspectionType"),
            ("TemplateCheckPointStructures", "TemplateCheckPointStructure"),
            ("TemplateStructures", "TemplateStructure"),
            ("TemplateStructureLinks", "TemplateStructureLink"),
            ("TemplateIssueObservations", "TemplateIssueObservation"),
            ("TemplateChecklistNodes", "TemplateChecklistNode"),
            ("TemplateChecklistNodeCheckPoints", "TemplateChecklistNodeCheckPoint"),
            ("TemplateChecklistNodeMultimedia", "TemplateChecklistNodeMultimedium"),
            ("TemplateChecklistVisibilities", "TemplateChecklistVisibility"),
            ("TemplateCharacteristics", "TemplateCharacteristic"),
            ("TemplateCharacteristicCategories", "TemplateCharacteristicCategory"),
            ("TemplateCharacteristicValues", "TemplateCharacteristicValue"),
            ("TemplateCharacteristicLinks", "TemplateCharacteristicLink"),
            ("Logins", "Login"),
            ("LoginRoles", "LoginRole"),
            ("Roles", "Role"),
            ("RolePermissions", "RolePermission"),
            ("LoginDevices", "LoginDevice"),
            ("BusinessProducts", "BusinessProduct"),
            ("BusinessReportSettings", "BusinessReportSettings"),
            ("MaintenanceDefaultInterventionTeams", "MaintenanceDefaultInterventionTeam"),
            ("MaintenanceInterventionTeamBuildings", "MaintenanceInterventionTeamBuilding"),
        };

        /// <summary>The two-way lists: list name in the JSON, and the entity (reserved id table) name.</summary>
        public static readonly (string List, string Entity)[] TwoWayLists =
        {
            ("Addresses", "Address"),
            ("BuildingDocuments", "BuildingDocument"),
            ("Contacts", "Contact"),
            ("ContactDocuments", "ContactDocument"),
            ("ContactMultimedia", "ContactMultimedium"),
            ("StructureTemplateCheckPoints", "StructureTemplateCheckPoint"),
            ("Inspections", "Inspection"),
            ("InspectionCheckPoints", "InspectionCheckPoint"),
            ("InspectionCheckPointMultimedia", "InspectionCheckPointMultimedium"),
            ("Issues", "Issue"),
            ("IssueMultimedia", "IssueMultimedium"),
            ("Meters", "Meter"),
            ("MeterReadings", "MeterReading"),
            ("MeterReadingMultimedia", "MeterReadingMultimedium"),
            ("Multimedia", "Multimedium"),
            ("Structures", "Structure"),
            ("StructureContacts", "StructureContact"),
            ("StructureContactMultimedia", "StructureContactMultimedium"),
            ("StructureInspectionComments", "StructureInspectionComment"),
            ("StructureMultimedia", "StructureMultimedium"),
            ("StructureCharacteristics", "StructureCharacteristic"),
            ("InspectionSignatures", "InspectionSignature"),
            ("InspectionDocuments", "InspectionDocument"),
            ("InspectionDocumentEmails", "InspectionDocumentEmail"),
            ("InspectionIssues", "InspectionIssue"),
            ("IssueLogs", "IssueLog"),
            ("InspectionLogs", "InspectionLog"),
            ("MaintenanceActions", "MaintenanceAction"),
            ("MaintenanceIssueActions", "MaintenanceIssueAction"),
            ("MaintenanceActionLogs", "MaintenanceActionLog"),
            ("MaintenanceInterventionTeams", "MaintenanceInterventionTeam"),
        };
    }
}
