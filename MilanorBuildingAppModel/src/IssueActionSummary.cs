/*
 * Links an issue, by id, to one maintenance action and its intervention team.
 */
using Milanor.Building.App.Model.Table.Maintenance;

namespace Milanor.Building.App.Model
{
    public class IssueActionSummary
    {
        public int IssueId { get; set; }
        public Action Action { get; set; }
        public InterventionTeam InterventionTeam { get; set; }
    }
}
