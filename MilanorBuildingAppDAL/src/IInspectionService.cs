/*
 * Declares the inspection lifecycle and its queries: creating an inspection, adding, changing and
 * removing its checkpoints, setting it in progress, finishing or cancelling it, and reading
 * summaries, documents, generated report types, PDF links and permission checks. Buildings are
 * addressed by root structure id.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IInspectionService
    {
        /// <summary>
        /// Returns, per structure, the mandatory checkpoints that still have no value.
        /// </summary>
        List<CheckpointsStructureInfo> GetEmptyMandatoryCheckPointInfos(int inspectionId);
        InspectionCheckPointsSummary GetInspectionCheckPointsSummary(int inspectionId);
        Task<List<InspectionMeterReadingSummary>> GetInspectionMetersSummary(int inspectionId);

        /// <summary>
        /// The three optional flags narrow the list further; onlyInspectable has no default.
        /// </summary>
        List<Inspection> ListByBuilding(int rootStructureId, bool onlyInspectable,
            bool onlyInspectionsForThisDevice = false, bool onlyMyInspections = false);

        List<InspectionDetail> GetInspectionDetails(int rootStructureId);
        InspectionDetail GetPreviousInspectionDetail(int rootStructureId);
        Task<Inspection> CreateNewInspection(Inspection inspection);
        /// <summary>
        /// Add and update take the StructureTemplateCheckPoint itself rather than its id.
        /// </summary>
        Task AddCheckPointForCurrentInspection(int inspectionId, StructureTemplateCheckPoint checkPoint);
        /// <summary>
        /// Looks up by template checkpoint id, whereas removal takes a structure template
        /// checkpoint id; the two ids are different.
        /// </summary>
        InspectionCheckPoint GetCheckPointForInspection(int inspectionId, int structureId, int templateCheckPointId);
        void RemoveCheckPointForCurrentInspection(int inspectionId, int structureId, int structureTemplateCheckPointId);
        void UpdateCheckPointForCurrentInspection(int inspectionId, StructureTemplateCheckPoint checkPoint);
        Inspection Get(int inspectionId, bool allowDeleted = false);
        void Update(Inspection inspection);

        /// <summary>
        /// Finish takes the contacts to mail and whether the report carries the issues appendix.
        /// </summary>
        Task Finish(int inspectionId, List<Contact> sendMailToContacts, bool includeIssuesAppendix);

        Task CancelInspection(int inspectionId);

        InspectionDocument GetInspectionDocument(int documentId);
        List<ReportType> GetGeneratedReportTypes(int inspectionId);
        /// <summary>
        /// The PDF link is chosen per report type, so one inspection can have several.
        /// </summary>
        string GetInspectionPdfUrl(int inspectionId, ReportType reportType);
        List<InspectionDetail> List(bool completedInspections, bool onlyMyInspections = false);
        /// <summary>
        /// Login id is optional and the building structure id may be null.
        /// </summary>
        bool CheckPermissionForInspectionType(InspectionType inspectionType, int? buildingStructureId, int? loginId = null);

        Task SetInProgress(int inspectionId);
    }
}
