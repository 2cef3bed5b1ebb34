/*
 * Join row linking an inspection to an issue, so one issue can be tied to several inspections.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class InspectionIssue : AClientServerEntity, IInspectionIssue
    {
        [ForeignKey(typeof(Inspection))]
        public int InspectionId { get; set; }

        [ForeignKey(typeof(Issue))]
        public int IssueId { get; set; }
    }
}
