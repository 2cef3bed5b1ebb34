/*
 * Join row linking a multimedium to an issue, with Index ordering that issue's media.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class IssueMultimedium : AClientServerEntity, IIssueMultimedium
    {
        [ForeignKey(typeof(Multimedium))]
        public int MultimediumId { get; set; }

        [ForeignKey(typeof(Issue))]
        public int IssueId { get; set; }

        public int Index { get; set; }
    }
}
