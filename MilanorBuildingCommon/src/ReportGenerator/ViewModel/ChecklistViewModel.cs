/*
 * Pairs one report checklist node with an appendix flag for rendering.
 */
using Milanor.Building.Common.Model.Report;

namespace Milanor.Building.Common.ReportGenerator.ViewModel
{
    public class ChecklistViewModel
    {
        public ReportChecklistNode Checklist { get; set; }
        public bool IsAppendix { get; set; }
    }
}
