namespace Milanor.Building.Common.ReportGenerator
{
    using System;
    using System.Linq;
    using Milanor.Building.Common.Model;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.0.0.343")]
    public class InspectionFullReportRazorTemplate : RazorTemplateBase
    {
#line hidden
        public Milanor.Building.Common.Model.Report.InspectionReport Model
        {
            get;
            set;
        }

#nullable restore
#line 1 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
private void Raw(string html)
{
#line default
#line hidden
#nullable disable
#nullable restore
#line 24 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
WriteLiteral(html);

#line default
#line hidden
#nullable disable
}
#line default
#line hidden

        public override void Execute()
        {
         
#nullable restore
#line 4 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
  
    var inspectionMetrics = Model.GetInspectionMetrics();

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
    
#line default
#line hidden
#nullable disable


WriteLiteral("\r\n<div");

WriteLiteral(" class=\"page\"");

WriteLiteral(">\r\n    <!-- Inspection metrics -->\r\n    <header");

WriteLiteral(" id=\"title_inspection_metrics\"");

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral(">");

#nullable restore
#line 12 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                  Write(Translations.Localization.InspectionMetrics);

#line default
#line hidden
#nullable disable

WriteLiteral("</header>\r\n    <div");

WriteLiteral(" class=\"inspection-metrics avoid-page-break\"");

WriteLiteral(">\r\n        <span>");

#nullable restore
#line 14 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
         Write(Translations.Localization.ExecutedBy);

#line default
#line hidden
#nullable disable

WriteLiteral(": ");

#nullable restore
#line 14 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                             Write(Model.ExecutorContact.FirstName);

#line default
#line hidden
#nullable disable

WriteLiteral(" ");

#nullable restore
#line 14 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                                                           Write(Model.ExecutorContact.LastName);

#line default
#line hidden
#nullable disable

WriteLiteral("</span>\r\n        <span>");

#nullable restore
#line 15 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
         Write(Translations.Localization.ExecutedOn);

#line default
#line hidden
#nullable disable

WriteLiteral(": ");

#nullable restore
#line 15 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                     Write(Model.ExecutedOn?.ToString("d"));

#line default
#line hidden
#nullable disable

WriteLiteral("</span>\r\n");

#nullable restore
#line 16 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
         if (inspectionMetrics.CheckPointCount > 0)
        {

#line default
#line hidden
#nullable disable

WriteLiteral("            <span>");

#nullable restore
#line 18 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
             Write(Translations.Localization.Checkpoints);

#line default
#line hidden
#nullable disable

WriteLiteral(": ");

#nullable restore
#line 18 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                         Write(inspectionMetrics.CheckpointsLine);

#line default
#line hidden
#nullable disable

WriteLiteral("</span>\r\n");

#nullable restore
#line 19 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
        }

#line default
#line hidden
#nullable disable

WriteLiteral("        <span>");

#nullable restore
#line 20 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
         Write(Translations.Localization.NewIssues);

#line default
#line hidden
#nullable disable

WriteLiteral(": ");

#nullable restore
#line 20 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                  Write(inspectionMetrics.NewIssueCount);

#line default
#line hidden
#nullable disable

WriteLiteral("</span>\r\n        <span>");

#nullable restore
#line 21 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
         Write(Translations.Localization.TotalIssues);

#line default
#line hidden
#nullable disable

WriteLiteral(": ");

#nullable restore
#line 21 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                    Write(inspectionMetrics.IssueCount);

#line default
#line hidden
#nullable disable

WriteLiteral("</span>\r\n    </div>\r\n    <!-- Inspection Building -->\r\n    <header");

WriteLiteral(" id=\"title_inspection\"");

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral(" class=\"mt-2\"");

WriteLiteral(">");

#nullable restore
#line 24 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                   Write(Model.GetReportStructuresFlatList().First().Label);

#line default
#line hidden
#nullable disable

WriteLiteral("</header>\r\n");

#nullable restore
#line 25 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
    if(!String.IsNullOrEmpty(Model.Comment)){

#line default
#line hidden
#nullable disable

WriteLiteral("        <div");

WriteLiteral(" class=\"structure-section-header avoid-page-break\"");

WriteLiteral(">\r\n            <h5>");

#nullable restore
#line 27 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
           Write(Translations.Localization.Comment);

#line default
#line hidden
#nullable disable

WriteLiteral("</h5>\r\n            <div>\r\n");

WriteLiteral("                ");

#nullable restore
#line 29 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
           Write(Model.Comment);

#line default
#line hidden
#nullable disable

WriteLiteral("\r\n            </div>\r\n        </div>\r\n");

#nullable restore
#line 32 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
    }

#line default
#line hidden
#nullable disable

WriteLiteral("    ");

#nullable restore
#line 33 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
if(!String.IsNullOrEmpty(Model.Conditions)){

#line default
#line hidden
#nullable disable

WriteLiteral("        <div");

WriteLiteral(" class=\"structure-section-header avoid-page-break\"");

WriteLiteral(">\r\n            <h5>");

#nullable restore
#line 34 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
           Write(Translations.Localization.Conditions);

#line default
#line hidden
#nullable disable

WriteLiteral("</h5>\r\n            <div>\r\n");

WriteLiteral("                ");

#nullable restore
#line 36 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
           Write(Model.Conditions);

#line default
#line hidden
#nullable disable

WriteLiteral("\r\n            </div>\r\n        </div>\r\n");

#nullable restore
#line 39 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
    }

#line default
#line hidden
#nullable disable

WriteLiteral("\r\n    <!-- Checklist-->\r\n");

#nullable restore
#line 42 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
     _ChecklistRazorTemplate template = new _ChecklistRazorTemplate{ Model = new ViewModel.ChecklistViewModel { Checklist = Model.Checklist, IsAppendix = false} };

#line default
#line hidden
#nullable disable

#nullable restore
#line 43 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
            Raw(template.GenerateString().Trim());

#line default
#line hidden
#nullable disable

WriteLiteral("\r\n\r\n    <!-- Structures -->\r\n");

#nullable restore
#line 46 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
     foreach (var structure in Model.GetReportStructuresFlatList()) {

        _StructureRazorTemplate template2 = new _StructureRazorTemplate { Model = new ViewModel.StructureViewModel { Structure = structure, InspectionType = Model.Type, IsAppendix = false } };

#line default
#line hidden
#nullable disable

#nullable restore
#line 48 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                Raw(template2.GenerateString().Trim());

#line default
#line hidden
#nullable disable

#nullable restore
#line 49 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
    }

#line default
#line hidden
#nullable disable

WriteLiteral("\r\n    <!-- Meters -->\r\n");

#nullable restore
#line 52 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
     if (Model.MeterReadings.Any() && (Model.MeterReadings.Any(m => !m.IsEmpty()) || Model.ShowEmptyMeterReadings())) {

#line default
#line hidden
#nullable disable

WriteLiteral("        <header");

WriteLiteral(" id=\"title_meter_readings\"");

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral(" class=\"subheader mb-2 mt-2 avoid-page-break\"");

WriteLiteral(">");

#nullable restore
#line 53 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                                                                        Write(Model.TitleNumberForMeters());

#line default
#line hidden
#nullable disable

WriteLiteral(". ");

#nullable restore
#line 53 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                                                                                                         Write(Translations.Localization.Meters);

#line default
#line hidden
#nullable disable

WriteLiteral("</header>\r\n");

#nullable restore
#line 54 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
         _MetersRazorTemplate template3 = new _MetersRazorTemplate { Model = Model };

#line default
#line hidden
#nullable disable

#nullable restore
#line 55 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                Raw(template3.GenerateString().Trim());

#line default
#line hidden
#nullable disable

#nullable restore
#line 56 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
    }

#line default
#line hidden
#nullable disable

WriteLiteral("\r\n    <!--Signature-->\r\n    <div");

WriteLiteral(" class=\"avoid-page-break\"");

WriteLiteral(">\r\n        <header");

WriteLiteral(" id=\"title_signatures\"");

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral(" class=\"mt-2\"");

WriteLiteral(">");

#nullable restore
#line 58 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                              Write(Translations.Localization.Signature);

#line default
#line hidden
#nullable disable

WriteLiteral("</header>\r\n        <div");

WriteLiteral(" class=\"mt-2 mb-2 ml-2\"");

WriteLiteral(">");

#nullable restore
#line 59 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                   Write(Model.ExecutorContact.FullName());

#line default
#line hidden
#nullable disable

WriteLiteral("</div>\r\n");

#nullable restore
#line 60 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
         if (Model.InspectionSignature != null && Model.InspectionSignature.Multimedium != null)
        {

#line default
#line hidden
#nullable disable

WriteLiteral("            <img");

WriteAttribute("src", " src=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", Model.InspectionSignature.Multimedium.GetUrl(), false) });

WriteLiteral(" alt=\"\"");

WriteLiteral(" class=\"signature ml-2\"");

WriteLiteral(" />\r\n");

#nullable restore
#line 62 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
        }
        else
        {

#line default
#line hidden
#nullable disable

WriteLiteral("            <div");

WriteLiteral(" class=\"signature ml-2\"");

WriteLiteral("></div>\r\n");

#nullable restore
#line 67 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
        }

#line default
#line hidden
#nullable disable

WriteLiteral("        <div");

WriteLiteral(" class=\"ml-2 mt-2\"");

WriteLiteral(">");

#nullable restore
#line 68 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
            Write(Translations.Localization.ExecutedOn);

#line default
#line hidden
#nullable disable

WriteLiteral(": ");

#nullable restore
#line 68 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                                                Write(Model.ExecutedOn?.ToShortDateString() ?? " - ");

#line default
#line hidden
#nullable disable

WriteLiteral("</div>\r\n    </div>\r\n</div>\r\n");

#nullable restore
#line 72 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
 if (Model.GetAppendixIssues().Any())
{

#line default
#line hidden
#nullable disable

WriteLiteral("    <div");

WriteLiteral(" style=\"page-break-before:always\"");

WriteLiteral(">&nbsp;</div>\r\n");

WriteLiteral("    <div");

WriteLiteral(" class=\"page\"");

WriteLiteral(">\r\n        <header");

WriteLiteral(" id=\"title_appendix\"");

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral(">");

#nullable restore
#line 75 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                                     Write(Translations.Localization.Appendix);

#line default
#line hidden
#nullable disable

WriteLiteral("</header>\r\n\r\n");

#nullable restore
#line 77 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
         _ChecklistRazorTemplate template4 = new _ChecklistRazorTemplate { Model = new ViewModel.ChecklistViewModel { Checklist = Model.Checklist, IsAppendix = true } };

#line default
#line hidden
#nullable disable

#nullable restore
#line 78 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                Raw(template4.GenerateString().Trim());

#line default
#line hidden
#nullable disable

WriteLiteral("\r\n\r\n");

#nullable restore
#line 82 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
         foreach (var structure in Model.GetReportStructuresFlatList()) {

            _StructureRazorTemplate template5 = new _StructureRazorTemplate { Model = new ViewModel.StructureViewModel { Structure = structure, InspectionType = Model.Type, IsAppendix = true } };

#line default
#line hidden
#nullable disable

#nullable restore
#line 84 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
                    Raw(template5.GenerateString().Trim());

#line default
#line hidden
#nullable disable

#nullable restore
#line 85 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
        }

#line default
#line hidden
#nullable disable

WriteLiteral("    </div>\r\n");

#nullable restore
#line 87 "Building/Common/ReportGenerator/InspectionFullReportRazorTemplate.cshtml"
}

#line default
#line hidden
#nullable disable

        }
    }
}
