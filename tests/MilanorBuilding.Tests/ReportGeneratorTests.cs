/*
 * Tests the report preview by passing a fixed report through a stub report service into
 * InspectionReportPreviewViewModel.LoadAsHtml and checking the returned HTML string. Report builds
 * one inspection with one structure, which has one characteristic category and one issue. Preview
 * pairs that report with an inspection type and renders it as a chosen report type. The tests
 * check escaping, issue icons, an issue photo's file path, and that characteristics appear only in
 * the intake report.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Report;
using Milanor.Common.Enums;
using Xunit;

namespace MilanorBuilding.Tests
{
    /// <summary>The report preview as the app builds it: the preview view model renders the report the report service gives.</summary>
    public class ReportGeneratorTests
    {
        /// <summary>
        /// The stub ignores the id and both flags and returns the report it was given, so the
        /// rendered HTML depends only on that report.
        /// </summary>
        private class ReportService(InspectionReport report) : IInspectionReportService
        {
            public Task<InspectionReport> GetInspectionReport(int inspectionId, bool includeMeterReadings = true, bool includeIssuesAppendix = false) => Task.FromResult(report);
        }

        /// <summary>
        /// The id 7 passed here matches the report's Id and the issue's InspectionId set in Report.
        /// </summary>
        private static Task<string> Preview(InspectionType inspectionType, ReportType reportType) =>
            new InspectionReportPreviewViewModel(new ReportService(Report(inspectionType)), null, null, null, null).LoadAsHtml(7, reportType, false);

        private static InspectionReport Report(InspectionType type)
        {
            var report = new InspectionReport
            {
                Id = 7,
                Type = type,
                StartedOn = new DateTime(2026, 3, 14, 9, 0, 0),
                ExecutedOn = new DateTime(2026, 3, 14, 10, 30, 0),
                BuildingReference = "REF-42",
                BuildingAddress = new Address { Label = "Harbour House", Street = "Quay Street", HouseNumber = 12, ZipCode = "1234", City = "Port Town" },
                ExecutorContact = new Contact { FirstName = "Ann", LastName = "Inspector" }
            };
            // The comment contains angle brackets so the full-report test can check that they come
            // out HTML-escaped as &lt;leaks&gt;.
            var structure = new ReportStructure
            {
                Id = 1,
                Label = "Main building",
                InspectionComment = "Roof <leaks> at the north side",
                Characteristics = new List<ReportStructureCharacteristicCategory>
                {
                    new ReportStructureCharacteristicCategory
                    {
                        Label = "Roof",
                        Characteristics = new List<ReportStructureCharacteristic> { new ReportStructureCharacteristic { Label = "Material", ValueString = "Slate" } }
                    }
                }
            };
            // The Security category is what makes the full report carry the icons_issue_Security
            // symbol and its reference.
            structure.Issues.Add(new ReportDetailedIssue { InspectionId = 7, IncludedInReport = true, Category = IssueCategoryType.Security, Status = IssueStatus.Open, Title = "Broken lock" });
            report.Structures.Add(structure);
            return report;
        }

        [Fact]
        public async Task FullReportShowsTheInspectionsData()
        {
            var html = await Preview(InspectionType.Inspect, ReportType.Full);

            Assert.StartsWith("<html><head><meta charset=\"UTF-8\"></head><body><style", html);
            Assert.Contains("Harbour House", html);
            Assert.Contains("Quay Street 12", html);
            Assert.Contains("REF-42", html);
            Assert.Contains("Ann Inspector", html);
            Assert.Contains("Main building", html);
            Assert.Contains("Roof &lt;leaks&gt; at the north side", html);
            Assert.Contains("Broken lock", html);
            // The icon must be defined as a symbol and also referenced through xlink:href, so both
            // strings are checked.
            Assert.Contains("<symbol id=\"icons_issue_Security\"", html);
            Assert.Contains("xlink:href=\"#icons_issue_Security\"", html);
            Assert.EndsWith("</body></html>", html);
        }

        [Fact]
        public async Task IssuePhotoShowsItsOwnFile()
        {
            var report = Report(InspectionType.Inspect);
            // The image path and the video snapshot path differ, so the assertion shows which one
            // the photo tag uses: the image's own LocalFilePath.
            report.Structures[0].Issues[0].Multimedia = new List<IMultimedium> { new Multimedium { Type = MultimediumType.Image, LocalFilePath = "lock.jpg", VideoSnapshotLocalFilePath = "lock-video.jpg" } };

            var html = await new InspectionReportPreviewViewModel(new ReportService(report), null, null, null, null).LoadAsHtml(7, ReportType.Full, false);

            Assert.Contains("<img src=\"lock.jpg\" alt=\"Issue Photo\" />", html);
        }

        [Theory]
        [InlineData(InspectionType.Intake, ReportType.Intake, true)]
        [InlineData(InspectionType.Inspect, ReportType.Full, false)]
        public async Task OnlyIntakeReportsListCharacteristics(InspectionType inspectionType, ReportType reportType, bool listed)
        {
            var html = await Preview(inspectionType, reportType);

            // Matches the exact table cell markup for Material/Slate: it is expected for Intake
            // with ReportType.Intake and absent for Inspect with ReportType.Full.
            Assert.Equal(listed, html.Contains("<td width=\"25%\">Material</td> <td class=\"text-left\">Slate</td>"));
        }
    }
}
