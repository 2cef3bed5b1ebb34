using System.Collections.Generic;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Model
{
    /// <summary>
    /// What deleting a structure removes with it; a count is null when nothing of that kind is found.
    /// </summary>
    public class DeleteStructureSummary
    {
        public int? Structures { get; set; }
        public int? Inspections { get; set; }
        public int? Issues { get; set; }
        public int? InspectionCheckPoints { get; set; }
        public int? StructureContacts { get; set; }
        public int? Multimedia { get; set; }

        /// <summary>
        /// The confirmation question, then one line for each kind that has rows, e.g. "Issues: 3".
        /// </summary>
        public string GetDeleteMessage()
        {
            var lines = new List<string> { Localization.AreYouSureYouWantToDeleteStructure };
            void Add(string label, int? count)
            {
                if (count > 0) lines.Add($"{label}: {count}");
            }
            Add(Localization.Structures, Structures);
            Add(Localization.Inspections, Inspections);
            Add(Localization.Issues, Issues);
            Add(Localization.Checkpoints, InspectionCheckPoints);
            Add(Localization.Contacts, StructureContacts);
            Add(Localization.Pictures, Multimedia);
            return string.Join("\n", lines);
        }
    }
}
