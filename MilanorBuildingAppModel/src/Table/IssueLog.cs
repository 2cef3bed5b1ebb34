/*
 * Logs a status change or comment on an issue. IssueId, Status and Created are all nullable, so a
 * row may carry only a comment.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class IssueLog : AClientServerEntity, IIssueLog
    {
        [ForeignKey(typeof(Issue))]
        public int? IssueId { get; set; }

        public IssueStatus? Status { get; set; }

        public string Comment { get; set; }

        public DateTime? Created { get; set; }
    }
}
