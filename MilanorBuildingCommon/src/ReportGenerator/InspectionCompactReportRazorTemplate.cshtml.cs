using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.Translations;
using System;
using System.Linq;

namespace Milanor.Building.Common.ReportGenerator
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.308")]
    public class InspectionCompactReportRazorTemplate : RazorTemplateBase
    {
        public InspectionReport Model { get; set; }

        private void Raw(string html)
        {
            WriteLiteral(html);
        }

#pragma warning disable 1998
        public override void Execute()
        {
            var inspectionMetrics = Model.GetInspectionMetrics();

            WriteLiteral("\r\n");

            WriteLiteral("\r\n<div");

            WriteLiteral(" class=\"longPage\"");

            WriteLiteral(">\r\n    <h2>1. ");
            Write(Localization.InspectionMetrics);
            WriteLiteral("</h2>\r\n    <strong>");
            Write(Localization.StartedOn);
            WriteLiteral(": </strong> ");
            Write(this.Model.StartedOn);
            WriteLiteral("<br />\r\n    <strong>");
            Write(Localization.Checkpoints);
            WriteLiteral(": </strong> ");
            Write(inspectionMetrics.CheckpointsLine);
            WriteLiteral("<br />\r\n    <strong>");
            Write(Localization.NewIssues);
            WriteLiteral(": </strong> ");
            Write(inspectionMetrics.NewIssueCount);
            WriteLiteral("<br />\r\n    <strong>");
            Write(Localization.TotalIssues);
            WriteLiteral(": </strong> ");
            Write(inspectionMetrics.IssueCount);
            WriteLiteral("<br />\r\n</div>\r\n<!-- KENMERKEN -->\r\n<div");

            WriteLiteral(" class=\"longPage\"");

            WriteLiteral(">\r\n    ");

            WriteLiteral("\r\n    <div");

            WriteLiteral(" class=\"content\"");

            WriteLiteral(">\r\n        <h2>1. CheckPoints</h2>\r\n");

            foreach (var checkpoint in Model.GetCheckpointSummaryByTemplate())
            {
                WriteLiteral("            <div");

                WriteLiteral(" class=\"borderbottom avoid-page-break\"");

                WriteLiteral(">\r\n                <h6>\r\n");

                WriteLiteral("                    ");
                Write(checkpoint.Label);
                WriteLiteral("\r\n                    <div");

                WriteLiteral(" class=\"check right\"");

                WriteLiteral(">\r\n");

                WriteLiteral("                        ");
                Write(checkpoint.CheckpointsWithNegativeValues);
                WriteLiteral("/");
                Write(checkpoint.CheckpointsWithAValue);
                WriteLiteral("/");
                Write(checkpoint.CheckpointsTotalNumber);
                WriteLiteral("\r\n                    </div>\r\n                </h6>\r\n            </div>\r" +
"\n");
            }

            WriteLiteral("        ");

            WriteLiteral("\r\n    </div>\r\n</div>\r\n");

            if (Model.MeterReadings.Any())
            {
                var partialView = new _MetersRazorTemplate() { Model = Model };
                var html = partialView.GenerateString();
                Raw(html);
            }

            WriteLiteral("<!--Signatures-->\r\n<div");

            WriteLiteral(" style=\"page-break-before:always\"");

            WriteLiteral(">&nbsp;</div>\r\n<div");

            WriteLiteral(" class=\"longPage avoid-page-break\"");

            WriteLiteral(">\r\n    <h2>3. ");
            Write(Localization.Signature);
            WriteLiteral("</h2>\r\n    <div>");
            Write(Model.ExecutorContact.FullName());
            WriteLiteral("</div>\r\n");

            if (Model.InspectionSignature != null && Model.InspectionSignature.Multimedium != null)
            {
                WriteLiteral("        <img");

                WriteAttribute("src", " src=\"", "\"", new System.Tuple<string, object, bool>[]{
                    Tuple.Create<string, object, bool>("", Model.InspectionSignature.Multimedium.GetUrl(), false)});

                WriteLiteral(" alt=\"\"");

                WriteLiteral(" class=\"signatureBox\"");

                WriteLiteral(" />\r\n");
            }
            else
            {
                WriteLiteral("        <div");

                WriteLiteral(" class=\"signatureBox\"");

                WriteLiteral("></div>\r\n");
            }

            WriteLiteral("</div>\r\n");
        }
#pragma warning restore 1998
    }
}
