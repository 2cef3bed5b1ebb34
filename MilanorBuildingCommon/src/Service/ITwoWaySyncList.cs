/*
 * Bundles one settable List per record kind for addresses, contacts, documents, inspections,
 * issues, meters, multimedia, structures, signatures and characteristics, plus the maintenance
 * records. The lists are grouped by entity rather than by parent record, so links between items
 * travel as id properties inside each record.
 */
using System.Collections.Generic;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Maintenance;

namespace Milanor.Building.Common.Service {
	public interface ITwoWaySyncList {
		List<IAddress> Addresses { get; set; }
		List<IBuildingDocument> BuildingDocuments { get; set; }
		List<IContact> Contacts { get; set; }
		List<IContactDocument> ContactDocuments { get; set; }
		List<IStructureTemplateCheckPoint> StructureTemplateCheckPoints { get; set; }
		List<IContactMultimedium> ContactMultimedia { get; set; }
		List<IInspectionCheckPointMultimedium> InspectionCheckPointMultimedia { get; set; }
		List<IInspection> Inspections { get; set; }
		List<IInspectionCheckPoint> InspectionCheckPoints { get; set; }
		List<IIssue> Issues { get; set; }
		List<IIssueMultimedium> IssueMultimedia { get; set; }
		List<IMeter> Meters { get; set; }
		List<IMeterReading> MeterReadings { get; set; }
		List<IMeterReadingMultimedium> MeterReadingMultimedia { get; set; }
		List<IMultimedium> Multimedia { get; set; }
		/// <summary>
		/// IStructure resolves to Model.IStructure here, because only Model and Model.Maintenance
		/// are imported, not Model.Template.
		/// </summary>
		List<IStructure> Structures { get; set; }
		List<IStructureContact> StructureContacts { get; set; }
		List<IStructureContactMultimedium> StructureContactMultimedia { get; set; }
		List<IStructureInspectionComment> StructureInspectionComments { get; set; }
		List<IStructureMultimedium> StructureMultimedia { get; set; }
		List<IInspectionSignature> InspectionSignatures { get; set; }
		List<IInspectionDocument> InspectionDocuments { get; set; }
		List<IInspectionDocumentEmail> InspectionDocumentEmails { get; set; }
		List<IInspectionIssue> InspectionIssues { get; set; }
		List<IStructureCharacteristic> StructureCharacteristics { get; set; }
		/// <summary>
		/// The Maintenance-prefixed lists hold IMaintenanceEntity records keyed by nullable Guid
		/// Ids, which link actions, issues and logs to each other.
		/// </summary>
		List<IAction> MaintenanceActions { get; set; }
		List<IIssueAction> MaintenanceIssueActions { get; set; }
		List<IActionLog> MaintenanceActionLogs { get; set; }
		/// <summary>
		/// Intervention teams are typed here, whereas IOneWaySyncList carries its InterventionTeams
		/// list as plain objects.
		/// </summary>
		List<IInterventionTeam> MaintenanceInterventionTeams { get; set; }
	}
}
