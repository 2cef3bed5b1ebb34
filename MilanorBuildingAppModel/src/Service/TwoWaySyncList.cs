/*
 * Holds a set of table collections exchanged in a two-way sync as interface-typed lists, and
 * converts them back to the concrete table row types. Newtonsoft builds an instance through the
 * JSON constructor, which receives concrete lists and copies each one into its interface-typed
 * property. The parameterless constructor leaves every property null, for callers that assign the
 * lists one by one. The Get methods run the other way, filtering each interface list down to the
 * concrete row type. Every Get method needs its property to be non-null first.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common.Service;
using Newtonsoft.Json;

namespace Milanor.Building.App.Model.Service
{
    /// <summary>
    /// Exposes its lists with element types from Common.Model, while the constructor and the Get
    /// methods work with this app's table classes.
    /// </summary>
    public class TwoWaySyncList
        : ITwoWaySyncList
    {
        /// <summary>
        /// Newtonsoft binds JSON properties to these parameters by name, ignoring case, so each
        /// parameter name must stay in step with its property name; for example, maintenanceActions
        /// feeds MaintenanceActions. The parameters use concrete element types because Newtonsoft
        /// cannot create instances of the interface element types the properties declare without
        /// extra type settings.
        /// </summary>
        [JsonConstructor]
        public TwoWaySyncList(
            List<Address> addresses,
            List<BuildingDocument> buildingDocuments,
            List<Contact> contacts,
            List<ContactDocument> contactDocuments,
            List<StructureTemplateCheckPoint> structureTemplateCheckPoints,
            List<ContactMultimedium> contactMultimedia,
            List<InspectionCheckPointMultimedium> inspectionCheckPointMultimedia,
            List<Inspection> inspections,
            List<InspectionCheckPoint> inspectionCheckPoints,
            List<Issue> issues,
            List<IssueMultimedium> issueMultimedia,
            List<Meter> meters,
            List<MeterReading> meterReadings,
            List<MeterReadingMultimedium> meterReadingMultimedia,
            List<Multimedium> multimedia,
            List<Structure> structures,
            List<StructureContact> structureContacts,
            List<StructureContactMultimedium> structureContactMultimedia,
            List<StructureInspectionComment> structureInspectionComments,
            List<StructureMultimedium> structureMultimedia,
            List<StructureCharacteristic> structureCharacteristics,
            List<InspectionSignature> inspectionSignatures,
            List<InspectionDocument> inspectionDocuments,
            List<InspectionDocumentEmail> inspectionDocumentEmails,
            List<IssueLog> issueLogs,
            List<InspectionLog> inspectionLogs,
            List<InspectionIssue> inspectionIssues,
            List<Action> maintenanceActions,
            List<IssueAction> maintenanceIssueActions,
            List<ActionLog> maintenanceActionLogs,
            List<InterventionTeam> maintenanceInterventionTeams
        )
            
        {
            // Each ToList<T> call builds a new list upcast to the interface element type, so later
            // changes to the argument list do not reach the property. These first lists are
            // required: a null argument, such as from a JSON payload missing that key, makes
            // ToList throw ArgumentNullException.
            Addresses = addresses.ToList<Common.Model.IAddress>();
            BuildingDocuments = buildingDocuments.ToList<Common.Model.IBuildingDocument>();
            Contacts = contacts.ToList<Common.Model.IContact>();
            ContactDocuments = contactDocuments.ToList<Common.Model.IContactDocument>();
            StructureTemplateCheckPoints = structureTemplateCheckPoints.ToList<Common.Model.IStructureTemplateCheckPoint>();
            ContactMultimedia = contactMultimedia.ToList<Common.Model.IContactMultimedium>();
            InspectionCheckPointMultimedia = inspectionCheckPointMultimedia.ToList<Common.Model.IInspectionCheckPointMultimedium>();
            Inspections = inspections.ToList<Common.Model.IInspection>();
            InspectionCheckPoints = inspectionCheckPoints.ToList<Common.Model.IInspectionCheckPoint>();
            Issues = issues.ToList<Common.Model.IIssue>();
            IssueMultimedia = issueMultimedia.ToList<Common.Model.IIssueMultimedium>();
            Meters = meters.ToList<Common.Model.IMeter>();
            MeterReadings = meterReadings.ToList<Common.Model.IMeterReading>();
            MeterReadingMultimedia = meterReadingMultimedia.ToList<Common.Model.IMeterReadingMultimedium>();
            Multimedia = multimedia.ToList<Common.Model.IMultimedium>();
            Structures = structures.ToList<Common.Model.IStructure>();
            StructureContacts = structureContacts.ToList<Common.Model.IStructureContact>();
            StructureContactMultimedia = structureContactMultimedia.ToList<Common.Model.IStructureContactMultimedium>();
            StructureInspectionComments = structureInspectionComments.ToList<Common.Model.IStructureInspectionComment>();
            StructureMultimedia = structureMultimedia.ToList<Common.Model.IStructureMultimedium>();
            InspectionSignatures = inspectionSignatures.ToList<Common.Model.IInspectionSignature>();
            InspectionDocuments = inspectionDocuments.ToList<Common.Model.IInspectionDocument>();
            InspectionDocumentEmails = inspectionDocumentEmails.ToList<Common.Model.IInspectionDocumentEmail>();
            // From here on, each list tolerates null. A missing or null argument becomes an empty
            // list, so the matching Get method returns an empty result instead of throwing.
            IssueLogs = issueLogs?.ToList<Common.Model.IIssueLog>() ?? new List<Common.Model.IIssueLog>();
            InspectionLogs = inspectionLogs?.ToList<Common.Model.IInspectionLog>() ?? new List<Common.Model.IInspectionLog>();
            InspectionIssues = inspectionIssues?.ToList<Common.Model.IInspectionIssue>() ?? new List<Common.Model.IInspectionIssue>();
            // The maintenance lists feed GetActions, GetIssueActions, GetActionLogs and
            // GetInterventionTeams, whose method names drop the Maintenance prefix.
            MaintenanceActions = maintenanceActions?.ToList<Common.Model.Maintenance.IAction>() ?? new List<Common.Model.Maintenance.IAction>();
            MaintenanceIssueActions = maintenanceIssueActions?.ToList<Common.Model.Maintenance.IIssueAction>() ?? new List<Common.Model.Maintenance.IIssueAction>();
            MaintenanceActionLogs = maintenanceActionLogs?.ToList<Common.Model.Maintenance.IActionLog>() ?? new List<Common.Model.Maintenance.IActionLog>();
            MaintenanceInterventionTeams = maintenanceInterventionTeams?.ToList<Common.Model.Maintenance.IInterventionTeam>() ?? new List<Common.Model.Maintenance.IInterventionTeam>();
            StructureCharacteristics = structureCharacteristics?.ToList<Common.Model.IStructureCharacteristic>() ?? new List<Common.Model.IStructureCharacteristic>();
        }

        /// <summary>
        /// Leaves every list property null, so each list must be assigned before its Get method is
        /// called, or OfType throws ArgumentNullException. Newtonsoft does not pick this
        /// constructor because the other one carries JsonConstructor.
        /// </summary>
        public TwoWaySyncList()
        {
        }

        /// <summary>
        /// The setters are public, so any list can be replaced after construction, including with
        /// null, which makes its Get method throw.
        /// </summary>
        public List<Common.Model.IAddress> Addresses { get; set; }
        public List<Common.Model.IBuildingDocument> BuildingDocuments { get; set; }
        public List<Common.Model.IContact> Contacts { get; set; }
        public List<Common.Model.IContactDocument> ContactDocuments { get; set; }
        public List<Common.Model.IStructureTemplateCheckPoint> StructureTemplateCheckPoints { get; set; }
        public List<Common.Model.IContactMultimedium> ContactMultimedia { get; set; }
        public List<Common.Model.IInspectionCheckPointMultimedium> InspectionCheckPointMultimedia { get; set; }
        public List<Common.Model.IInspection> Inspections { get; set; }
        public List<Common.Model.IInspectionCheckPoint> InspectionCheckPoints { get; set; }
        public List<Common.Model.IIssue> Issues { get; set; }
        public List<Common.Model.IIssueMultimedium> IssueMultimedia { get; set; }
        public List<Common.Model.IMeter> Meters { get; set; }
        public List<Common.Model.IMeterReading> MeterReadings { get; set; }
        public List<Common.Model.IMeterReadingMultimedium> MeterReadingMultimedia { get; set; }
        public List<Common.Model.IMultimedium> Multimedia { get; set; }
        public List<Common.Model.IStructure> Structures { get; set; }
        public List<Common.Model.IStructureContact> StructureContacts { get; set; }
        public List<Common.Model.IStructureContactMultimedium> StructureContactMultimedia { get; set; }
        public List<Common.Model.IStructureInspectionComment> StructureInspectionComments { get; set; }
        public List<Common.Model.IStructureMultimedium> StructureMultimedia { get; set; }
        public List<Common.Model.IStructureCharacteristic> StructureCharacteristics { get; set; }
        public List<Common.Model.IInspectionSignature> InspectionSignatures { get; set; }
        public List<Common.Model.IInspectionDocument> InspectionDocuments { get; set; }
        public List<Common.Model.IInspectionDocumentEmail> InspectionDocumentEmails { get; set; }
        public List<Common.Model.IInspectionIssue> InspectionIssues { get; set; }
        public List<Common.Model.Maintenance.IAction> MaintenanceActions { get; set; }
        public List<Common.Model.Maintenance.IIssueAction> MaintenanceIssueActions { get; set; }
        public List<Common.Model.Maintenance.IActionLog> MaintenanceActionLogs { get; set; }
        public List<Common.Model.Maintenance.IInterventionTeam> MaintenanceInterventionTeams { get; set; }
        public List<Common.Model.IIssueLog> IssueLogs { get; set; }
        public List<Common.Model.IInspectionLog> InspectionLogs { get; set; }

        /// <summary>
        /// Each Get method filters with OfType, which keeps only elements of this concrete type or
        /// a type derived from it, and drops nulls and other implementations of the interface.
        /// Example: an Addresses list holding two Address rows, one null and one other IAddress
        /// implementation yields a list of 2. Each call returns a new list, so adding to or
        /// removing from it leaves the property unchanged, though the row objects themselves are
        /// shared.
        /// </summary>
        public List<Address> GetAddresses()
        {
            return Addresses.OfType<Address>().ToList();
        }

        public List<Contact> GetContacts()
        {
            return Contacts.OfType<Contact>().ToList();
        }

        public List<ContactDocument> GetContactDocuments()
        {
            return ContactDocuments.OfType<ContactDocument>().ToList();
        }

        public List<StructureTemplateCheckPoint> GetStructureTemplateCheckPoints()
        {
            return StructureTemplateCheckPoints.OfType<StructureTemplateCheckPoint>().ToList();
        }

        public List<ContactMultimedium> GetContactMultimedia()
        {
            return ContactMultimedia.OfType<ContactMultimedium>().ToList();
        }

        public List<InspectionCheckPointMultimedium> GetInspectionCheckPointMultimedia()
        {
            return InspectionCheckPointMultimedia.OfType<InspectionCheckPointMultimedium>().ToList();
        }

        public List<Inspection> GetInspections()
        {
            return Inspections.OfType<Inspection>().ToList();
        }

        public List<InspectionCheckPoint> GetInspectionCheckPoints()
        {
            return InspectionCheckPoints.OfType<InspectionCheckPoint>().ToList();
        }

        public List<Issue> GetIssues()
        {
            // Issues is among the required constructor arguments, so after JSON construction this
            // never reads a null source.
            return Issues.OfType<Issue>().ToList();
        }

        public List<IssueMultimedium> GetIssueMultimedia()
        {
            return IssueMultimedia.OfType<IssueMultimedium>().ToList();
        }

        public List<Meter> GetMeters()
        {
            return Meters.OfType<Meter>().ToList();
        }

        public List<MeterReading> GetMeterReadings()
        {
            return MeterReadings.OfType<MeterReading>().ToList();
        }

        public List<MeterReadingMultimedium> GetMeterReadingMultimedia()
        {
            return MeterReadingMultimedia.OfType<MeterReadingMultimedium>().ToList();
        }

        public List<Multimedium> GetMultimedia()
        {
            return Multimedia.OfType<Multimedium>().ToList();
        }

        public List<Structure> GetStructures()
        {
            return Structures.OfType<Structure>().ToList();
        }

        public List<StructureContact> GetStructureContacts()
        {
            return StructureContacts.OfType<StructureContact>().ToList();
        }

        public List<StructureContactMultimedium> GetStructureContactMultimedia()
        {
            return StructureContactMultimedia.OfType<StructureContactMultimedium>().ToList();
        }

        public List<StructureInspectionComment> GetStructureInspectionComments()
        {
            return StructureInspectionComments.OfType<StructureInspectionComment>().ToList();
        }

        public List<StructureMultimedium> GetStructureMultimedia()
        {
            return StructureMultimedia.OfType<StructureMultimedium>().ToList();
        }

        /// <summary>
        /// StructureCharacteristics defaults to an empty list in the JSON constructor, so this
        /// returns an empty list when the payload had none.
        /// </summary>
        public List<StructureCharacteristic> GetStructureCharacteristics()
        {
            return StructureCharacteristics.OfType<StructureCharacteristic>().ToList();
        }

        public List<InspectionSignature> GetInspectionSignatures()
        {
            return InspectionSignatures.OfType<InspectionSignature>().ToList();
        }

        public List<InspectionDocument> GetInspectionDocuments()
        {
            return InspectionDocuments.OfType<InspectionDocument>().ToList();
        }

        public List<InspectionDocumentEmail> GetInspectionDocumentEmails()
        {
            return InspectionDocumentEmails.OfType<InspectionDocumentEmail>().ToList();
        }

        public List<BuildingDocument> GetBuildingDocuments()
        {
            return BuildingDocuments.OfType<BuildingDocument>().ToList();
        }

        /// <summary>
        /// Action here is the table type imported by this file's namespaces, not System.Action,
        /// because this file does not import System. The method reads MaintenanceActions despite
        /// its shorter name.
        /// </summary>
        public List<Action> GetActions()
        {
            return MaintenanceActions.OfType<Action>().ToList();
        }

        public List<IssueAction> GetIssueActions()
        {
            return MaintenanceIssueActions.OfType<IssueAction>().ToList();
        }

        public List<ActionLog> GetActionLogs()
        {
            return MaintenanceActionLogs.OfType<ActionLog>().ToList();
        }

        /// <summary>
        /// IssueLogs is never null after the JSON constructor, so this returns an empty list when
        /// the payload lacked issue logs. After the parameterless constructor, it throws until the
        /// property is set.
        /// </summary>
        public List<IssueLog> GetIssueLogs()
        {
            return IssueLogs.OfType<IssueLog>().ToList();
        }

        public List<InspectionLog> GetInspectionLogs()
        {
            return InspectionLogs.OfType<InspectionLog>().ToList();
        }
        
        /// <summary>
        /// InspectionIssues, like the log lists, defaults to empty in the JSON constructor.
        /// </summary>
        public List<InspectionIssue> GetInspectionIssues()
        {
            return InspectionIssues.OfType<InspectionIssue>().ToList();
        }

        /// <summary>
        /// Reads MaintenanceInterventionTeams, one of the null-tolerant lists, so it returns an
        /// empty list rather than failing when the JSON constructor received no teams.
        /// </summary>
        public List<InterventionTeam> GetInterventionTeams()
        {
            return MaintenanceInterventionTeams.OfType<InterventionTeam>().ToList();
        }
    }
}
