namespace Milanor.Building.Common.ReportGenerator {
    using System;
    using System.Linq;
    using Milanor.Building.Common.Model;
    
    /// <summary>
    /// Class representing a Razor template.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.5.0.173")]
    public class UnitInspectionFullReportRazorTemplate : RazorTemplateBase {
        public Milanor.Building.Common.Model.Report.UnitInspectionReport Model { get; set; }
        
        private void Raw(string html)
        {
           WriteLiteral(html); 
        }
        
        public override void Execute() {

  var summary = Model.GetInspectionMetrics();

WriteLiteral("\r\n<div");
WriteLiteral(" class=\"page\"");
WriteLiteral(">\r\n    <!-- Inspection metrics -->\r\n    <header");
WriteLiteral(" id=\"title_inspection_metrics\"");
WriteLiteral(" abcpdf-tag-visible=\"\"");
WriteLiteral(">");
Write(Milanor.Building.Common.Translations.Localization.InspectionMetrics);
WriteLiteral("</header>\r\n    <div");
WriteLiteral(" class=\"inspection-metrics avoid-page-break\"");
WriteLiteral(">\r\n        <span>");
Write(Milanor.Building.Common.Translations.Localization.ExecutedBy);
WriteLiteral(": ");
                                   Write(Model.ExecutorContact.FirstName);
WriteLiteral(" ");
                                                                    Write(Model.ExecutorContact.LastName);
WriteLiteral("</span>\r\n        <span>");
Write(Milanor.Building.Common.Translations.Localization.ExecutedOn);
WriteLiteral(": ");
                                 Write(Model.ExecutedOn?.ToString("d"));
WriteLiteral("</span>\r\n");
        if (summary.CheckPointCount > 0)
        {
WriteLiteral("            <span>");
Write(Milanor.Building.Common.Translations.Localization.Checkpoints);
WriteLiteral(": ");
                                                 Write(summary.CheckpointsLine);
WriteLiteral("</span>\r\n");
        }
WriteLiteral("        <span>");
Write(Milanor.Building.Common.Translations.Localization.NewIssues);
WriteLiteral(": ");
                              Write(summary.NewIssueCount);
WriteLiteral("</span>\r\n        <span>");
Write(Milanor.Building.Common.Translations.Localization.TotalIssues);
WriteLiteral(": ");
                               Write(summary.IssueCount);
WriteLiteral("</span>\r\n    </div>\r\n    <!-- Inspection Building -->\r\n    <header");
WriteLiteral(" id=\"title_inspection\"");
WriteLiteral(" abcpdf-tag-visible=\"\"");
WriteLiteral(" class=\"mt-2\"");
WriteLiteral(">");
                                                                                     Write(Model.GetReportStructuresFlatList().First().Label);
WriteLiteral("</header>\r\n");
    if (!string.IsNullOrEmpty(Model.Comment))
    {
WriteLiteral("        <div");
WriteLiteral(" class=\"structure-section-header avoid-page-break\"");
WriteLiteral(">\r\n            <h5>");
Write(Milanor.Building.Common.Translations.Localization.Comment);
WriteLiteral("</h5>\r\n            <div>\r\n");
WriteLiteral("                ");
           Write(Model.Comment);
WriteLiteral("\r\n            </div>\r\n        </div>\r\n");
    }
WriteLiteral("    ");
if (!string.IsNullOrEmpty(Model.Conditions))
    {
WriteLiteral("        <div");
WriteLiteral(" class=\"structure-section-header avoid-page-break\"");
WriteLiteral(">\r\n            <h5>");
Write(Milanor.Building.Common.Translations.Localization.Conditions);
WriteLiteral("</h5>\r\n            <div>\r\n");
WriteLiteral("                ");
           Write(Model.Conditions);
WriteLiteral("\r\n            </div>\r\n        </div>\r\n");
    }
WriteLiteral(@"
    <!-- Checklist-->
");
    var checklistTemplate = new _ChecklistRazorTemplate
    {
        Model = new ViewModel.ChecklistViewModel
        {
            Checklist = Model.Checklist,
            IsAppendix = false
        }
    };
Raw(checklistTemplate.GenerateString().Trim());
WriteLiteral(@"

    <!-- Structures -->
");
    foreach (var structure in Model.GetReportStructuresFlatList())
    {
        var structureTemplate = new _StructureRazorTemplate
        {
            Model = new ViewModel.StructureViewModel
            {
                Structure = structure,
                InspectionType = Model.Type,
                IsAppendix = false
            }
        };
   Raw(structureTemplate.GenerateString().Trim());
    }
WriteLiteral(@"
    <!-- Meters -->
");
    if (Model.MeterReadings.Any())
    {
        if (Model.MeterReadings.Any(m => !m.IsEmpty()) || Model.ShowEmptyMeterReadings())
        {
WriteLiteral("        <header");
WriteLiteral(" id=\"title_meter_readings\"");
WriteLiteral(" abcpdf-tag-visible=\"\"");
WriteLiteral(" class=\"subheader mb-2 mt-2 avoid-page-break\"");
WriteLiteral(">");
                                                                                                      Write(Model.TitleNumberForMeters());
WriteLiteral(". ");
                                                                                                                            Write(Milanor.Building.Common.Translations.Localization.Meters);
WriteLiteral("</header>\r\n");
            var meterTemplate = new _MetersRazorTemplate { Model = Model };
       Raw(meterTemplate.GenerateString().Trim());
        }
    }
WriteLiteral(@"
    <!--Signature-->
    <div");
WriteLiteral(" class=\"avoid-page-break\"");
WriteLiteral(">\r\n        <header");
WriteLiteral(" id=\"title_signatures\"");
WriteLiteral(" abcpdf-tag-visible=\"\"");
WriteLiteral(" class=\"mt-2\"");
WriteLiteral(">");
Write(Milanor.Building.Common.Translations.Localization.Signature);
WriteLiteral("</header>\r\n        <div");
WriteLiteral(" class=\"mt-2 mb-2 ml-2\"");
WriteLiteral(">");
                                   Write(Model.ExecutorContact.FullName());
WriteLiteral("</div>\r\n");
        if (Model.InspectionSignature != null && Model.InspectionSignature.Multimedium != null)
        {
WriteLiteral("            <img");
WriteAttribute("src", " src=\"", "\"", new Tuple<string, object, bool>[]
{
    Tuple.Create<string, object, bool>("", Model.InspectionSignature.Multimedium.GetUrl(), false)
});
WriteLiteral(" alt=\"\"");
WriteLiteral(" class=\"signature ml-2\"");
WriteLiteral(" />\r\n");
        }
        else
        {
WriteLiteral("            <div");
WriteLiteral(" class=\"signature ml-2\"");
WriteLiteral("></div>\r\n");
        }
WriteLiteral("        <div");
WriteLiteral(" class=\"ml-2 mt-2\"");
WriteLiteral(">");
Write(Milanor.Building.Common.Translations.Localization.ExecutedOn);
WriteLiteral(": ");
                        Write(Model.ExecutedOn?.ToShortDateString() ?? " - ");
WriteLiteral("</div>\r\n    </div>\r\n</div>\r\n");
if (Model.GetAppendixIssues().Any())
{
WriteLiteral("    <div");
WriteLiteral(" style=\"page-break-before:always\"");
WriteLiteral(">&nbsp;</div>\r\n");
WriteLiteral("    <div");
WriteLiteral(" class=\"page\"");
WriteLiteral(">\r\n        <header");
WriteLiteral(" id=\"title_appendix\"");
WriteLiteral(" abcpdf-tag-visible=\"\"");
WriteLiteral(">");
Write(Milanor.Building.Common.Translations.Localization.Appendix);
WriteLiteral("</header>\r\n\r\n");
        var appendixChecklistTemplate = new _ChecklistRazorTemplate
        {
            Model = new ViewModel.ChecklistViewModel
            {
                Checklist = Model.Checklist,
                IsAppendix = true
            }
        };
   Raw(appendixChecklistTemplate.GenerateString().Trim());
WriteLiteral("\r\n\r\n");
        foreach (var structure in Model.GetReportStructuresFlatList())
        {
            var structureTemplate = new _StructureRazorTemplate
            {
                Model = new ViewModel.StructureViewModel()
                {
                    Structure = structure,
                    InspectionType = Model.Type,
                    IsAppendix = true
                }
            };
       Raw(structureTemplate.GenerateString().Trim());
        }
WriteLiteral("    </div>\r\n");
}

        }
    }
}
