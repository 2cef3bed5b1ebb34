/*
 * Declares issue editing and querying: adding, updating with an optional comment, deleting,
 * listing with optional filters, suggesting observation texts from template data, listing
 * unassigned issues and choosing whether an issue appears in an inspection's report.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IIssueService
    {
        Task Add(Issue issue);
        Task Update(Issue issue, string comment = null);
        Task Delete(int issueId);

        /// <summary>
        /// Every filter is optional; related inspection issues are included by default, while
        /// resolved and cancelled issues are left out unless asked for.
        /// </summary>
        List<IssueSummary> List(int? rootStructureId = null, int? inspectionId = null,
            bool includeRelatedInspectionIssues = true, int? locationStructureId = null,
            int? elementStructureId = null, Guid? actionId = null, bool includeResolvedIssues = false, bool includeCancelledIssues = false);
        Issue Get(int issueId);

        /// <summary>
        /// Category type is required, while issue type and the template ids may be null.
        /// </summary>
        List<string> GetIssueObservationValues(
            IssueCategoryType categoryType,
            IssueType? issueType,
            int? templateCheckPointId,
            int? templateStructureId,
            int? templateElementStructureId);
        List<IssueSummary> ListOfUnassignedIssues(int buildingStructureId);
        Task IncludeInReport(int inspectionId, int issueId, bool includeInReport);
        Task<InspectionIssue> GetInspectionIssue(int inspectionId, int issueId);
    }
}
