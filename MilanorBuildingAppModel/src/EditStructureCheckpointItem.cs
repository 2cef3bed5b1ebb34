using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.Model
{
    /// <summary>
    /// A template checkpoint of a structure, as shown when editing which checkpoints the structure
    /// gets for one inspection type.
    /// </summary>
    public class EditStructureCheckpointItem
    {
        public int TemplateCheckPointId { get; set; }

        public string TemplateLabel { get; set; }

        public IssueCategoryType IssueCategory { get; set; }

        public bool Visible { get; set; }

        public bool Mandatory { get; set; }

        public int? CheckPointInspectionTypeId { get; set; }
    }
}
