namespace Milanor.Building.Common.ReportGenerator
{
    using Milanor.Building.Common.Model;
    using Milanor.Building.Common.Model.Report;
    using Milanor.Building.Common.Translations;
    using Enums;
    using System.Collections.Generic;
    using System.Linq;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.308")]
    public class InspectionIssuesReportRazorTemplate : RazorTemplateBase
    {
        public InspectionReport Model { get; set; }

        public InspectionIssuesReportRazorTemplate()
        {
        }
        private void Raw(string html)
        {
            WriteLiteral(html);
        }

        public override void Execute()
        {
            InspectionReport report = Model;
            Summary summary = report.GetInspectionMetrics();

            WriteLiteral("\r\n<div");

            WriteLiteral(" style=\"margin: 20px\"");

            WriteLiteral(">\r\n\r\n    ");

            WriteLiteral(@"
    <div>
        <h2>1. ");

            Write(Localization.InspectionMetrics);

            WriteLiteral("</h2>\r\n        <strong>");

            Write(Localization.StartedOn);

            WriteLiteral(": </strong> ");

            Write(report.StartedOn);

            WriteLiteral("<br />\r\n        <strong>");

            Write(Localization.Checkpoints);

            WriteLiteral(": </strong> ");

            Write(summary.CheckpointsLine);

            WriteLiteral("<br />\r\n        <strong>");

            Write(Localization.NewIssues);

            WriteLiteral(": </strong> ");

            Write(summary.NewIssueCount);

            WriteLiteral("<br />\r\n        <strong>");

            Write(Localization.TotalIssues);

            WriteLiteral(": </strong> ");

            Write(summary.IssueCount);

            WriteLiteral("<br />\r\n    </div>\r\n    <h2>1. Issues</h2>\r\n    <br />\r\n");

            foreach (var reportStructure in report.GetReportStructuresFlatList())
            {
                foreach (var issue in reportStructure.Issues)
                {
                    IList<IMultimedium> firstImages = issue.Multimedia.Take(2).ToList();
                    IList<IMultimedium> secondImages = issue.Multimedia.Skip(2).Take(4).ToList();

                    WriteLiteral("            <table");

                    WriteLiteral(" class=\"bordertop\"");

                    WriteLiteral(">\r\n                <thead></thead>\r\n                <tbody>\r\n                    <tr>\r\n                        <td");

                    WriteLiteral(" class=\"data\"");

                    WriteLiteral(">\r\n                            <strong>Location: </strong> ");

                    Write(reportStructure.Label);

                    WriteLiteral(" <br />\r\n                            <strong>Category: </strong>\r\n");

                    WriteLiteral("                            ");

                    Write(issue.Category.GetTranslation());

                    WriteLiteral("\r\n                            <br />\r\n");

                    if (issue.Type.HasValue)
                    {
                        WriteLiteral("                                <strong>Type: </strong>\r\n");

                        Write(issue.Type.Value.GetTranslation());

                        WriteLiteral("                                <br />\r\n");
                    }

                    WriteLiteral("                            <strong>Description: </strong> ");

                    Write(issue.Description);

                    WriteLiteral(" <br />\r\n                            ");

                    WriteLiteral("\r\n                            <br /><br />\r\n                        <td");

                    WriteLiteral(" class=\"media avoid-page-break\"");

                    WriteLiteral(" align=\"right\"");

                    WriteLiteral(">\r\n");

                    foreach (var image in firstImages)
                    {
                        WriteLiteral("                                <img");

                        WriteAttribute("src", " src=\"", "\"", new[] { Tuple.Create("", (object)image, false) });

                        WriteLiteral(" width=\"162\"");

                        WriteLiteral(" height=\"162\"");

                        WriteLiteral(" alt=\"\"");

                        WriteLiteral(" />\r\n");
                    }

                    WriteLiteral("                        </td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td");

                    WriteLiteral(" class=\"full media avoid-page-break\"");

                    WriteLiteral(" align=\"right\"");

                    WriteLiteral(" colspan=\"2\"");

                    WriteLiteral(">\r\n");

                    foreach (var image in secondImages)
                    {
                        WriteLiteral("                                <img");

                        WriteAttribute("src", " src=\"", "\"", new[] { Tuple.Create("", (object)image, false) });

                        WriteLiteral(" width=\"162\"");

                        WriteLiteral(" height=\"162\"");

                        WriteLiteral(" alt=\"\"");

                        WriteLiteral(" />\r\n");
                    }

                    WriteLiteral("                        </td>\r\n                    </tr>\r\n                </tbody>\r\n            </table>\r\n");
                }
            }

            WriteLiteral("    ");

            foreach (var issue in report.GetIssueSummary())
            {
                foreach (var checkPoint in issue.IssuesByCheckPoints)
                {
                    foreach (var detailedIssue in checkPoint.Issues)
                    {
                        IList<IMultimedium> firstImages = detailedIssue.Multimedia.Take(2).ToList();
                        IList<IMultimedium> secondImages = detailedIssue.Multimedia.Skip(2).Take(4).ToList();

                        WriteLiteral("                <table");

                        WriteLiteral(" class=\"bordertop\"");

                        WriteLiteral(">\r\n                    <thead></thead>\r\n                    <tbody>\r\n                        <tr>\r\n                            <td");

                        WriteLiteral(" class=\"data\"");

                        WriteLiteral(">\r\n                                <strong>Location: </strong> ");

                        Write(issue.Structure.Type.GetTranslation());

                        WriteLiteral(" ");

                        Write(issue.Structure.Label);

                        WriteLiteral(" <br />\r\n                                <strong>Checkpoint: </strong> ");

                        Write(checkPoint.CheckPoint.Label);

                        WriteLiteral(" <br />\r\n                                <strong>Category: </strong>\r\n");

                        WriteLiteral("                                ");

                        Write(detailedIssue.Category.GetTranslation());

                        WriteLiteral("\r\n                                <br />\r\n");

                        if (detailedIssue.Type.HasValue)
                        {
                            WriteLiteral("                                    <strong>Type: </strong> ");

                            Write(detailedIssue.Type.Value.GetTranslation());

                            WriteLiteral(" <br />\r\n");
                        }

                        WriteLiteral("                                <strong>Description: </strong> ");

                        Write(detailedIssue.Description);

                        WriteLiteral(" <br />\r\n                                ");

                        WriteLiteral("\r\n                                <br /><br />\r\n                            <td");

                        WriteLiteral(" class=\"media avoid-page-break\"");

                        WriteLiteral(" align=\"right\"");

                        WriteLiteral(">\r\n");

                        foreach (var image in firstImages)
                        {
                            WriteLiteral("                                    <img");

                            WriteAttribute("src", " src=\"", "\"", new[] { Tuple.Create("", (object)image, false) });

                            WriteLiteral(" width=\"162\"");

                            WriteLiteral(" height=\"162\"");

                            WriteLiteral(" alt=\"\"");

                            WriteLiteral(" />\r\n");
                        }

                        WriteLiteral("                            </td>\r\n                        </tr>\r\n                        <tr>\r\n                            <td");

                        WriteLiteral(" class=\"full media avoid-page-break\"");

                        WriteLiteral(" align=\"right\"");

                        WriteLiteral(" colspan=\"2\"");

                        WriteLiteral(">\r\n");

                        foreach (var image in secondImages)
                        {
                            WriteLiteral("                                    <img");

                            WriteAttribute("src", " src=\"", "\"", new[] { Tuple.Create("", (object)image, false) });

                            WriteLiteral(" width=\"162\"");

                            WriteLiteral(" height=\"162\"");

                            WriteLiteral(" alt=\"\"");

                            WriteLiteral(" />\r\n");
                        }

                        WriteLiteral("                            </td>\r\n                        </tr>\r\n                    </tbody>\r\n                </table>\r\n");
                    }
                }
            }

            WriteLiteral("    <!--Signatures-->\r\n    <div");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral(">\r\n        <h2>");

            Write(report.TitleNumberForSignatures());

            WriteLiteral(". ");

            Write(Localization.Signature);

            WriteLiteral("</h2>\r\n        <div>");

            Write(report.ExecutorContact.FullName());

            WriteLiteral("</div>\r\n");

            if (report.InspectionSignature != null && report.InspectionSignature.Multimedium != null)
            {
                WriteLiteral("            <img");

                WriteAttribute("src", " src=\"", "\"", new[] { Tuple.Create("", (object)report.InspectionSignature.Multimedium.GetUrl(), false) });

                WriteLiteral(" alt=\"\"");

                WriteLiteral(" class=\"signatureBox\"");

                WriteLiteral(" />\r\n");
            }
            else
            {
                WriteLiteral("            <div");

                WriteLiteral(" class=\"signatureBox\"");

                WriteLiteral("></div>\r\n");
            }

            WriteLiteral("    </div>\r\n");

            WriteLiteral("</div>");
        }
    }
}
namespace Milanor.Building.Common.ReportGenerator
{
    using Milanor.Building.Common.Model;
    using Milanor.Building.Common.Model.Report;
    using Milanor.Building.Common.Translations;
    using Enums;
    using System.Collections.Generic;
    using System.Linq;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "4.12.3.81")]
    public class InspectionMetersReportRazorTemplate : RazorTemplateBase
    {
        public InspectionReport Model { get; set; }

        public InspectionMetersReportRazorTemplate()
        {
        }
        private void Raw(string html)
        {
            WriteLiteral(html);
        }

        public override void Execute()
        {
            bool hasComment = !string.IsNullOrEmpty(Model.Comment);
            bool hasConditions = !string.IsNullOrEmpty(Model.Conditions);

            WriteLiteral("\r\n<div");

            WriteLiteral(" class=\"page\"");

            WriteLiteral(">\r\n    \r\n    <!-- Meters -->\r\n");

            if (Model.MeterReadings.Any() || hasComment || hasConditions)
            {
                WriteLiteral("        <header");

                WriteLiteral(" class=\"mb-2 mt-2\"");

                WriteLiteral(">");

                Write(Localization.Meters);

                WriteLiteral("</header>\r\n");

                if (!string.IsNullOrEmpty(Model.Comment))
                {
                    WriteLiteral("            <div");

                    WriteLiteral(" class=\"structure-section-header\"");

                    WriteLiteral(">\r\n                <h5>");

                    Write(Localization.Comment);

                    WriteLiteral("</h5>\r\n                <div>\r\n");

                    WriteLiteral("                    ");

                    Write(Model.Comment);

                    WriteLiteral("\r\n                </div>\r\n            </div>\r\n");
                }

                if (!string.IsNullOrEmpty(Model.Conditions))
                {
                    WriteLiteral("            <div");

                    WriteLiteral(" class=\"structure-section-header\"");

                    WriteLiteral(">\r\n                <h5>");

                    Write(Localization.Conditions);

                    WriteLiteral("</h5>\r\n                <div>\r\n");

                    WriteLiteral("                    ");

                    Write(Model.Conditions);

                    WriteLiteral("\r\n                </div>\r\n            </div>\r\n");
                }
                var template = new _MetersRazorTemplate() { Model = this.Model };
                var result = template.GenerateString();

                Raw(result);
            }

            WriteLiteral("    <!--Signature-->\r\n    <div");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral(">\r\n        <header");

            WriteLiteral(" class=\"mt-2\"");

            WriteLiteral(">");

            Write(Localization.Signature);

            WriteLiteral("</header>\r\n        <div");

            WriteLiteral(" class=\"mt-2 mb-2 ml-2\"");

            WriteLiteral(">");

            Write(Model.ExecutorContact.FullName());

            WriteLiteral("</div>\r\n");

            if (Model.InspectionSignature != null && Model.InspectionSignature.Multimedium != null)
            {
                WriteLiteral("            <img");

                WriteAttribute("src", " src=\"", "\"", new[] { Tuple.Create("", (object)Model.InspectionSignature.Multimedium.GetUrl(), false) });

                WriteLiteral(" alt=\"\"");

                WriteLiteral(" class=\"signature ml-2\"");

                WriteLiteral("/>\r\n");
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

            Write(Localization.ExecutedOn);

            WriteLiteral(": ");

            Write(Model.ExecutedOn?.ToShortDateString() ?? " - ");

            WriteLiteral("</div>\r\n    </div>\r\n</div>\r\n");
        }
    }
}
