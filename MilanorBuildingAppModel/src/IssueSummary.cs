/*
 * Extends an issue with labels for its structure, element and checkpoint, plus its structure path,
 * its actions and whether it is included in the report.
 */
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;
using Milanor.Building.App.Model.Table.Maintenance;

namespace Milanor.Building.App.Model
{
    public class IssueSummary : Issue
    {
        public string StructureLabel { get; set; }
        public string ElementLabel { get; set; }
        public string CheckpointLabel { get; set; }
        public string StructurePath { get; set; }
        /// <summary>
        /// Not set by default, so it stays null until assigned.
        /// </summary>
        public List<Action> Actions { get; set; }
        public bool IncludedInReport { get; set; }
    }
}
