/*
 * Extends a maintenance action with the issues it covers, its intervention team and an executable
 * flag, and builds multi-line display labels from those issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Model
{
    public class ActionSummary : Table.Maintenance.Action
    {
        public List<IssueSummary> Issues { get; set; }
        public Table.Maintenance.InterventionTeam InterventionTeam { get; set; }
        public bool CanBeExecuted { get; set; }
        public string ActionLabel
        {
            // Each issue gives one line: structure label, then " - checkpoint" and " - element"
            // only when non-empty, e.g. "Roof - Gutter" when the element label is empty.
            get => string.Join("\n", Issues.Select(i => i.StructureLabel + (string.IsNullOrEmpty(i.CheckpointLabel) ? null : " - " + i.CheckpointLabel) + (string.IsNullOrEmpty(i.ElementLabel) ? null : " - " + i.ElementLabel)));
        }
        public string ActionLabelPath
        {
            // Same format as ActionLabel, but starts each line with the structure path.
            get => string.Join("\n", Issues.Select(i => i.StructurePath + (string.IsNullOrEmpty(i.CheckpointLabel) ? null : " - " + i.CheckpointLabel) + (string.IsNullOrEmpty(i.ElementLabel) ? null : " - " + i.ElementLabel)));
        }

        public ActionSummary()
        {
            // Issues starts empty so both label getters work on a new instance.
            Issues = new List<IssueSummary>();
            CanBeExecuted = false;
        }
    }
}
