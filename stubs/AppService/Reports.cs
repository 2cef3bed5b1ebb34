// Stand-in for the app maker's web service: report generation, the inspection reports rendered to PDF and kept in the file store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Milanor.Building.AppServiceStandIn
{
    public partial class Api
    {
        /// <summary>
        /// E10 GET sync/GenerateReports: every InspectionDocument of the business still without a
        /// file (the app adds one when it finishes an inspection) gets its report rendered to PDF, stored as a Pdf
        /// multimedium and linked; both reach the devices in their next two-way sync.
        /// </summary>
        public async Task GenerateReports(HttpContext context)
        {
            string code;
            lock (_store.Lock)
            {
                var login = Authenticate(context, out code);
                if (login != null)
                {
                    var pending = _store.Rows("InspectionDocuments")
                        .Where(d => d.BusinessId == login.BusinessId && !d.IsDeleted && d.Data.GetInt("MultimediumId") == null)
                        .ToList();
                    foreach (var document in pending)
                    {
                        var inspection = _store.Find("Inspections", document.Data.GetInt("InspectionId"));
                        if (inspection == null || inspection.IsDeleted) continue;
                        try
                        {
                            var html = ReportBuilder.BuildHtml(_store, login, inspection, document);
                            var pdf = PdfRenderer.Render(html);
                            AddReport(login, document, pdf);
                        }
                        catch (Exception exception)
                        {
                            Console.WriteLine($"Report for InspectionDocument {document.Key} failed: {exception}");
                        }
                    }
                    _store.Save();
                    code = Codes.NoError;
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
