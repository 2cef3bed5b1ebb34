/*
 * A checklist template node that holds child nodes, its own checkpoints and media, and computes
 * figures over its whole subtree. The statistics recurse through child nodes, summing evaluated
 * inspection checkpoints looked up by node id against the count of template checkpoints.
 * GetAllCheckpoints flattens the subtree with each parent before its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;

namespace Milanor.Building.App.Model
{
    public class TemplateChecklistNodeDetail : ChecklistNode
    {
        public TemplateChecklistNodeDetail()
        {
            ChildNodes = new List<TemplateChecklistNodeDetail>();
            CheckPoints = new List<ChecklistNodeCheckPoint>();
        }
        public List<TemplateChecklistNodeDetail> ChildNodes { get; private set; }
        public List<ChecklistNodeCheckPoint> CheckPoints { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public List<Multimedium> Multimedia { get; set; }

        public (int evaluated, int total) GetCheckPointStatistics(IReadOnlyDictionary<int, List<InspectionCheckPointDetail>> inspectionCheckPoints)
        {
            return GetCheckPointStatistics(this, inspectionCheckPoints);
        }
        private static (int evaluated, int total) GetCheckPointStatistics(TemplateChecklistNodeDetail checklistNode, IReadOnlyDictionary<int, List<InspectionCheckPointDetail>> inspectionCheckPoints)
        {
            var evaluatedCount = 0;
            // Id must be set or reading Value throws; a node with no entry in the dictionary
            // contributes 0 evaluated.
            if (inspectionCheckPoints.ContainsKey(checklistNode.Id.Value))
            {
                evaluatedCount = // ReSharper disable once PossibleInvalidOperationException
                    inspectionCheckPoints[checklistNode.Id.Value].Count(x => x.IsEvaluated);
            }
            // The total counts this node's template checkpoints, not the inspection records. For
            // example, a node with 3 checkpoints (2 evaluated) and one child with 1 checkpoint (0
            // evaluated) gives (2, 4).
            var totalCount = checklistNode.CheckPoints.Count;
                
            foreach (var node in checklistNode.ChildNodes)
            {
                var (childEvaluated, childTotal) = GetCheckPointStatistics(node, inspectionCheckPoints);
                evaluatedCount += childEvaluated;
                totalCount += childTotal;
            }
            return (evaluatedCount, totalCount);
        }

        public IEnumerable<ChecklistNodeCheckPoint> GetAllCheckpoints()
        {
            var nodes = GetAllNodes();
            var checkpoints = new List<ChecklistNodeCheckPoint>();

            foreach (var node in nodes)
            {
                checkpoints.AddRange(node.CheckPoints);
            }

            return checkpoints;
        }
        
        private IEnumerable<TemplateChecklistNodeDetail> GetAllNodes()
        {
            // Pre-order: this node first, then each child's subtree in list order.
            var nodes = new List<TemplateChecklistNodeDetail> { this };

            foreach (var node in ChildNodes)
            {
                nodes.AddRange(node.GetAllNodes());
            }

            return nodes;
        }
    }
}
