// Stand-in for the app maker's web service: report generation, the inspection reports rendered to PDF and kept in the file store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Milanor.Building.AppServiceStandIn
{
    public partial class Api
    {
        /// <summary>Documents whose report is being made, so two calls never make one twice.</summary>
        private readonly HashSet<string> _documentsInProgress = new HashSet<string>();

        /// <summary>
        /// E10 GET sync/GenerateReports: every InspectionDocument of the business still without a
        /// file (the app adds one when it finishes an inspection) gets its report built from the
        /// stored rows, rendered to PDF, stored as a Pdf multimedium and linked; both reach the
        /// devices in their next two-way sync. Answers when the reports are done.
        /// </summary>
        public async Task GenerateReports(HttpContext context)
        {
            string code;
            Row login;
            var pages = new List<(Row Document, string Html)>();
            lock (_store.Lock)
            {
                login = Authenticate(context, out code);
                if (login != null)
                {
                    var builder = new ReportBuilder(_store, _templates, login.BusinessId);
                    foreach (var document in _store.Rows("InspectionDocuments").Where(d => d.BusinessId == login.BusinessId && !d.IsDeleted && d.Data.GetInt("MultimediumId") == null).ToList())
                    {
                        var inspection = _store.Find("Inspections", document.Data.GetInt("InspectionId"));
                        if (inspection == null || inspection.IsDeleted || !_documentsInProgress.Add(document.Key)) continue;
                        try
                        {
                            var report = builder.Build(inspection.Data, document.Data, out var reportType);
                            pages.Add((document, ReportBuilder.Html(report, reportType)));
                        }
                        catch (Exception exception)
                        {
                            _documentsInProgress.Remove(document.Key);
                            Console.WriteLine($"Report for InspectionDocument {document.Key} failed: {exception}");
                        }
                    }
                    code = Codes.NoError;
                }
            }

            // Rendering runs outside the lock: it takes a while and the renderer may fetch files.
            foreach (var (document, html) in pages)
            {
                byte[] pdf = null;
                try
                {
                    pdf = await Task.Run(() => PdfRenderer.Render(html));
                }
                catch (Exception exception)
                {
                    Console.WriteLine($"Rendering the report of InspectionDocument {document.Key} failed: {exception}");
                }
                lock (_store.Lock)
                {
                    if (pdf != null && !document.IsDeleted && document.Data.GetInt("MultimediumId") == null) AddReport(login, document, pdf);
                    _documentsInProgress.Remove(document.Key);
                    _store.Save();
                }
            }
            await Write(context, Response(code));
        }

        private void AddReport(Row login, Row document, byte[] pdf)
        {
            var now = _store.Now();
            var multimedium = _store.Add("Multimedia", "Multimedium", login.BusinessId, new JObject
            {
                ["Type"] = "Pdf",
                ["DateTaken"] = now,
                ["FileSize"] = pdf.Length,
                ["HasFile"] = false,
                ["HasEditedFile"] = false,
                ["WithAnnotation"] = false,
                ["Version"] = 1,
                ["ClientCreatedOn"] = now,
                ["ClientModifiedOn"] = now,
                ["IsDeleted"] = false,
                ["IsModified"] = false,
                ["ExistsOnServer"] = true
            });
            var file = SaveFile(login.BusinessId, $"{multimedium.Key}.pdf", "application/pdf", pdf);
            multimedium.Data["FileStoreId"] = file.Data["Id"];
            multimedium.Data["FileStoreReference"] = file.Data["Reference"];

            document.Data["MultimediumId"] = multimedium.Data["Id"];
            document.Data["GeneratedOn"] = now;
            document.Data["Version"] = (document.Data.GetInt("Version") ?? 0) + 1;
            _store.Touch(document);
        }
    }
}
