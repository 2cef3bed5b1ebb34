using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.ReportGenerator.CoverIcons;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Milanor.Building.Common.Enums;
using System;

namespace Milanor.Building.Common.ReportGenerator
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.2.0.177")]
    public class CoverPageRazorTemplate : RazorTemplateBase
    {
        public BaseReport Model { get; set; }

        private void Raw(string html)
        {
            WriteLiteral(html);
        }

#pragma warning disable 1998
        public override void Execute()
        {
            var inspectionReport = Model as InspectionReport;
            string executedon = null;
            if (inspectionReport?.ExecutedOn != null)
            {
                executedon = inspectionReport?.ExecutedOn.GetValueOrDefault().ToShortDateString();
            }

            WriteLiteral("\r\n\r\n<div class=\"cover-page\">\r\n    <div class=\"cover-header\">\r\n");

            if (Model?.ReportSettings?.Multimedia?.GetUrl() != null)
            {
                WriteLiteral("            <div class=\"cover-header-logo\">\r\n                <img src=\"");
                Write(Model.ReportSettings.Multimedia.GetUrl());
                WriteLiteral("\" alt=\"\" />\r\n            </div>\r\n");
            }

            WriteLiteral("        ");

            if (Model.ReportBusiness != null)
            {
                WriteLiteral("            <div class=\"cover-header-company\">\r\n                <div>");
                Write(Model.ReportBusiness.Name);
                WriteLiteral("</div>\r\n                <div>");
                Write(Model.ReportBusiness.Address.Street);
                WriteLiteral(" ");
                Write(Model.ReportBusiness.Address.HouseNumber);
                WriteLiteral(" ");
                Write(Model.ReportBusiness.Address.HouseNumberExtension);
                WriteLiteral("</div>\r\n                <div>");
                Write(Model.ReportBusiness.Address.ZipCode);
                WriteLiteral(" ");
                Write(Model.ReportBusiness.Address.City);
                WriteLiteral("</div>\r\n            </div>\r\n");
            }

            WriteLiteral("    </div>\r\n    <div class=\"photo-img cover-photo\"><!--hier geen code plaatsen, de f" +
"oto wordt in de achtergrond van de div geplaatst via de css rules bovenaan de" +
"ze pg--></div>\r\n    <div class=\"cover-report-icon\">\r\n        <img src=\"");
            WriteLiteral("data:image/svg+xml;base64,");
            WriteLiteral(" ");
            Write(CoverIconGenerator.Generate(Model));
            WriteLiteral("\" />\r\n    </div>\r\n    <header class=\"text-center\">");
            Write(Model.ReportName);
            WriteLiteral("</header>\r\n    <div class=\"cover-footer\">\r\n        <div class=\"cover-address\">\r\n    " +
"        <span>");
            Write(Localization.Ref);
            WriteLiteral(": ");
            Write(Model.BuildingReference);
            WriteLiteral("</span>\r\n            <span><strong>");
            Write(Model.BuildingAddress.Label);
            WriteLiteral("</strong></span>\r\n            <span>");
            Write(Model.BuildingAddress.Line1());
            WriteLiteral("</span>\r\n            <span>");
            Write(Model.BuildingAddress.Line2());
            WriteLiteral("</span>\r\n        </div>\r\n        <div class=\"cover-inspection-details\">\r\n");

            if (inspectionReport != null)
            {
                var inspectionMetrics = inspectionReport.GetInspectionMetrics();

                if (!string.IsNullOrWhiteSpace(executedon))
                {
                    WriteLiteral("                    <span>");
                    Write(Localization.ExecutedOn);
                    WriteLiteral(": ");
                    Write(executedon);
                    WriteLiteral("</span>\r\n");
                }

                WriteLiteral("                <span>");
                Write(Localization.By);
                WriteLiteral(": ");
                Write(inspectionReport.ExecutorContact.FullName());
                WriteLiteral("</span>\r\n");

                if (inspectionReport.Type != InspectionType.MeterReading)
                {
                    WriteLiteral("                    <span>&nbsp;</span>\r\n");

                    if (inspectionMetrics.NewIssueCount > 0)
                    {
                        WriteLiteral("                        <span>");
                        Write(Localization.NewIssues);
                        WriteLiteral(": ");
                        Write(inspectionMetrics.NewIssueCount);
                        WriteLiteral("</span>\r\n");
                    }

                    if (inspectionMetrics.CheckPointCount > 0)
                    {
                        WriteLiteral("                        <span>");
                        Write(Localization.EvaluatedCheckpoints);
                        WriteLiteral(": ");
                        Write(inspectionMetrics.CheckPointWithValuesCount);
                        WriteLiteral(" ");
                        Write(Localization.Of);
                        WriteLiteral(" ");
                        Write(inspectionMetrics.CheckPointCount);
                        WriteLiteral("</span>\r\n");
                    }
                }
            }

            WriteLiteral("        </div>\r\n    </div>\r\n</div>\r\n\r\n");
        }
#pragma warning restore 1998
    }
}
