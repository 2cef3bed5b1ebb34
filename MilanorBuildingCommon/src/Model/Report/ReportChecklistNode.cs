/*
 * A checklist tree node for a report that holds child nodes and inspection checkpoints and answers
 * questions about its whole subtree. Each query checks the node's own checkpoints first and then
 * recurses depth-first into the children, stopping at the first match.
 */
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.Common.Model.Report
{
    public class ReportChecklistNode
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public Enums.TemplateChecklistNodeType? Type { get; set; }

        public List<ReportChecklistNode> ChildNodes { get; private set; }
        public List<ReportInspectionCheckPoint> CheckPoints { get; private set; }

        public ReportChecklistNode()
        {
            ChildNodes = new List<ReportChecklistNode>();
            CheckPoints = new List<ReportInspectionCheckPoint>();
        }

        /// <summary>
        /// Pre-order walk. omitParent drops only this node, because the recursive calls use the
        /// default and always include each child. For example, root A with child B and grandchild C
        /// gives [B, C] when omitParent is true.
        /// </summary>
        public List<ReportChecklistNode> GetAllNodes(bool omitParent = false)
        {
            var nodes = new List<ReportChecklistNode>();
            if (!omitParent) nodes.Add(this);

            foreach (var child in ChildNodes)
            {
                nodes.AddRange(child.GetAllNodes());
            }

            return nodes;
        }

        /// <summary>
        /// Counts every issue, whether it is bound for the report or for the appendix.
        /// </summary>
        public bool HasIssues()
        {
            foreach (var c in CheckPoints)
            {
                if (c.HasIssues()) return true;
            }

            foreach (var n in ChildNodes)
            {
                if (n.HasIssues()) return true;
            }

            return false;
        }

        /// <summary>
        /// True when any node in the subtree has at least one checkpoint, because
        /// ShowCheckPointsInReport only tests whether the list is non-empty, not what the
        /// checkpoints contain.
        /// </summary>
        public bool ShowInReport()
        {
            if (ShowCheckPointsInReport()) return true;

            foreach (var n in ChildNodes)
            {
                if (n.ShowInReport()) return true;
            }

            return false;
        }

        /// <summary>
        /// Depends only on checkpoints that carry issues excluded from the main report.
        /// </summary>
        public bool ShowInAppendix()
        {
            if (ShowCheckPointsInAppendix()) return true;

            foreach (var n in ChildNodes)
            {
                if (n.ShowInAppendix()) return true;
            }

            return false;
        }


        public bool ShowCheckPointsInReport() => CheckPoints.Any();

        public bool ShowCheckPointsInAppendix()
        {
            foreach (var c in CheckPoints)
            {
                if (c.ShowInAppendix()) return true;
            }

            return false;
        }
    }
}
