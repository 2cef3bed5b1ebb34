using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.Translations;
using System;
using System.Linq;

namespace Milanor.Building.Common.ReportGenerator
{
    [System.CodeDom.Compiler.GeneratedCode("RazorTemplatePreprocessor", "16.4.0.308")]
    public class TableOfContentsRazorTemplate : RazorTemplateBase
    {
        public InspectionReport Model { get; set; }

        private void Raw(string html)
        {
            WriteLiteral(html);
        }
        public override void Execute()
        {
            var metrics = Model.GetInspectionMetrics();
WriteLiteral("\r\n<div");

WriteLiteral(" class=\"page\"");

WriteLiteral(">\r\n    <header>");

Write(Localization.TableOfContents);

WriteLiteral("</header>\r\n    \r\n    <div");

WriteLiteral(" class=\"toc\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"toc-row\"");

WriteLiteral(">\r\n            <div>");

Write(Model.ReportName);

WriteLiteral(" - ");

            Write(Model.GetReportStructuresFlatList().First().Label);
WriteLiteral("</div>\r\n            <div");

WriteLiteral(" id=\"toc_title_inspection\"");

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral("></div>\r\n        </div>\r\n\r\n");

            foreach (var reportStructure in Model.GetReportStructuresFlatList())
            {
                var numeric = reportStructure.GetNumeric(Model.Type, false);
                if (reportStructure.ShowTitleInReport(Model.Type) && !string.IsNullOrEmpty(numeric))
                { 
WriteLiteral("                <div");

WriteLiteral(" class=\"toc-row avoid-page-break\"");

WriteLiteral(">\r\n                    <div");

WriteAttribute("class", " class=\"", "\""
            , Tuple.Create<string, object, bool>("", "toc-indent-", true), Tuple.Create<string, object, bool>("", reportStructure.GetLevel(), false));

WriteLiteral(">");

            Write(numeric);

WriteLiteral(" ");

            Write(reportStructure.Label);

WriteLiteral("</div>\r\n                    <div");

WriteAttribute("id", " id=\"", "\""
            , Tuple.Create<string, object, bool>("", "toc_title_structure_", true), Tuple.Create<string, object, bool>("", reportStructure.Id, false));

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral("></div>\r\n                </div>\r\n");

                }
            }

WriteLiteral("\r\n");

            if (Model.MeterReadings.Any() && (Model.MeterReadings.Any(m => !m.IsEmpty()) || Model.ShowEmptyMeterReadings()))
            { 
WriteLiteral("            <div");

WriteLiteral(" class=\"toc-row avoid-page-break\"");

WriteLiteral(">\r\n                <div>");

            Write(Model.TitleNumberForMeters());

WriteLiteral(". ");

            Write(Localization.Meters);

WriteLiteral("</div>\r\n                <div");

WriteLiteral(" id=\"toc_title_meter_readings\"");

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral("></div>\r\n            </div>\r\n");

            }

WriteLiteral("\r\n        <div");

WriteLiteral(" class=\"toc-row avoid-page-break\"");

WriteLiteral(">\r\n            <div>");

Write(Localization.Signature);

WriteLiteral("</div>\r\n            <div");

WriteLiteral(" id=\"toc_title_signatures\"");

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral("></div>\r\n        </div>\r\n\r\n");

            if (Model.GetAppendixIssues().Any())
            { 
WriteLiteral("            <div");

WriteLiteral(" class=\"toc-row avoid-page-break\"");

WriteLiteral(">\r\n                <div>");

            Write(Localization.Appendix);

WriteLiteral("</div>\r\n                <div");

WriteLiteral(" id=\"toc_title_appendix\"");

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral("></div>\r\n            </div>\r\n");

            }
WriteLiteral("    </div>\r\n</div>\r\n");


        }
    }
}
