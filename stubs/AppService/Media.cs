// Stand-in for the app maker's web service: media upload and download, documents as its web portal puts them, and the file store (files under data/files).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json.Linq;

namespace Milanor.Building.AppServiceStandIn
{
    public partial class Api
    {
        /// <summary>
        /// Puts a file in the file store: a FileStore row (id, reference, file name, content type)
        /// and the bytes under data/files/&lt;reference&gt;.
        /// </summary>
        public Row SaveFile(int businessId, string fileName, string contentType, byte[] bytes)
        {
            var reference = Guid.NewGuid().ToString("N");
            File.WriteAllBytes(Path.Combine(_store.DataFolder, "files", reference), bytes);
            return _store.Add("FileStore", "FileStore", businessId, new JObject
            {
                ["Reference"] = reference,
                ["FileName"] = fileName,
                ["ContentType"] = contentType,
                ["Size"] = bytes.Length
            });
        }

        private static string FileName(JObject multimedium, bool edited)
        {
            var id = multimedium.GetString("Id");
            if (edited) return id + "_edit.png";
            switch (multimedium.GetString("Type"))
            {
                case "Video": return id + ".mp4";
                case "Pdf": return id + ".pdf";
                default: return id + ".jpg";
            }
        }

        private static string ContentType(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".mp4": return "video/mp4";
                case ".pdf": return "application/pdf";
                case ".png": return "image/png";
                default: return "image/jpeg";
            }
        }

        /// <summary>
        /// E11 POST multimedia/upload (multipart: multimediumId, multimediumFile,
        /// editedMultimediumFile): stores the files of a synced multimedium and answers the row
        /// with its file store ids and references filled in.
        /// </summary>
        public async Task UploadMultimedium(HttpContext context)
        {
            var form = await context.Request.ReadFormAsync();
            var files = new (string Part, bool Edited, byte[] Bytes)[2];
            var i = 0;
            foreach (var (part, edited) in new[] { ("multimediumFile", false), ("editedMultimediumFile", true) })
            {
                var file = form.Files.GetFile(part);
                if (file == null) continue;
                using (var stream = new MemoryStream())
                {
                    await file.CopyToAsync(stream);
                    files[i++] = (part, edited, stream.ToArray());
                }
            }

            JObject response;
            lock (_store.Lock)
            {
                var login = Authenticate(context, out var code);
                var multimedium = login == null ? null : _store.Find("Multimedia", form["multimediumId"].ToString());
                if (login == null)
                    response = Response(code);
                else if (multimedium == null || multimedium.BusinessId != login.BusinessId)
                    response = Response(Codes.NotFound);
                else
                {
                    foreach (var (part, edited, bytes) in files.Take(i))
                    {
                        var name = FileName(multimedium.Data, edited);
                        var stored = SaveFile(login.BusinessId, name, ContentType(name), bytes);
                        var prefix = edited ? "EditedFileStore" : "FileStore";
                        multimedium.Data[prefix + "Id"] = stored.Data["Id"];
                        multimedium.Data[prefix + "Reference"] = stored.Data["Reference"];
                        if (!edited) multimedium.Data["FileSize"] = bytes.Length;
                    }
                    if (i > 0)
                    {
                        multimedium.Data["Version"] = (multimedium.Data.GetInt("Version") ?? 0) + 1;
                        _store.Touch(multimedium);
                    }
                    _store.Save();
                    response = new JObject { ["Code"] = Codes.Success, ["Multimedium"] = multimedium.Data.DeepClone() };
                }
            }
            await Write(context, response);
        }

        /// <summary>
        /// The stand-in's own call, as the maker's web portal puts a document (multipart: username, building or
        /// contact, label, description, file): the file goes in the file store, and a multimedium with a
        /// BuildingDocument on the business's building of that name, or a ContactDocument on its contact of that
        /// name (first and last name), reach the devices by their next two-way sync.
        /// </summary>
        public async Task PutDocument(HttpContext context)
        {
            var form = await context.Request.ReadFormAsync();
            var file = form.Files.GetFile("file");
            using var bytes = new MemoryStream();
            if (file != null) await file.CopyToAsync(bytes);
            JObject document = null;
            lock (_store.Lock)
            {
                var login = FindLogin(form["username"]);
                bool Live(Row row) => login != null && row.BusinessId == login.BusinessId && !row.IsDeleted;
                var building = _store.Rows("Structures").FirstOrDefault(s => Live(s) && s.Data.GetString("ParentStructureId") == null && s.Data.GetString("Label") == form["building"]);
                var contact = _store.Rows("Contacts").FirstOrDefault(c => Live(c) && $"{c.Data.GetString("FirstName")} {c.Data.GetString("LastName")}".Trim() == form["contact"]);
                if (file != null && (building != null || contact != null))
                {
                    var name = Path.GetFileName(file.FileName);
                    var stored = SaveFile(login.BusinessId, name, ContentType(name), bytes.ToArray());
                    var now = _store.Now();
                    var multimedium = _store.Add("Multimedia", "Multimedium", login.BusinessId, new JObject
                    {
                        ["Type"] = ContentType(name) switch { "application/pdf" => "Pdf", "video/mp4" => "Video", _ => "Image" },
                        ["FileStoreId"] = stored.Data["Id"],
                        ["FileStoreReference"] = stored.Data["Reference"],
                        ["FileSize"] = stored.Data["Size"],
                        ["DateTaken"] = now,
                        ["Version"] = 1,
                        ["CreatedBy"] = login.Data["Id"],
                        ["IsDeleted"] = false
                    });
                    var values = new JObject
                    {
                        [building != null ? "StructureId" : "ContactId"] = (building ?? contact).Data["Id"],
                        ["MultimediumId"] = multimedium.Data["Id"],
                        ["Filename"] = name,
                        ["Label"] = form["label"].ToString(),
                        ["Description"] = form["description"].ToString(),
                        ["ServerCreatedOn"] = building != null ? now : null,
                        ["Version"] = 1,
                        ["CreatedBy"] = login.Data["Id"],
                        ["IsDeleted"] = false
                    };
                    document = building != null ? _store.Add("BuildingDocuments", "BuildingDocument", login.BusinessId, values).Data
                        : _store.Add("ContactDocuments", "ContactDocument", login.BusinessId, values).Data;
                    _store.Save();
                }
            }
            if (document == null) context.Response.StatusCode = StatusCodes.Status400BadRequest;
            await Write(context, document ?? new JObject());
        }

        private Row FindFile(string reference) => _store.Rows("FileStore").FirstOrDefault(f => f.Data.GetString("Reference") == reference);

        private async Task SendFile(HttpContext context, Row file)
        {
            var bytes = await File.ReadAllBytesAsync(Path.Combine(_store.DataFolder, "files", file.Data.GetString("Reference")));
            context.Response.ContentType = file.Data.GetString("ContentType");
            context.Response.Headers[HeaderNames.ContentDisposition] = new ContentDispositionHeaderValue("attachment") { FileName = file.Data.GetString("FileName") }.ToString();
            await context.Response.Body.WriteAsync(bytes);
        }

        /// <summary>E12 GET multimedia/download/{reference}: a file of the caller's business.</summary>
        public async Task DownloadMultimedium(HttpContext context)
        {
            Row file;
            lock (_store.Lock)
            {
                var login = Authenticate(context, out _);
                file = FindFile(context.Request.RouteValues["reference"]?.ToString());
                if (login == null)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                if (file == null || file.BusinessId != login.BusinessId)
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    return;
                }
            }
            await SendFile(context, file);
        }

        /// <summary>
        /// E13 GET {file store}?reference=: a stored file by its reference, with its file name in
        /// Content-Disposition. The app's document viewer sends no credentials.
        /// </summary>
        public async Task FileStore(HttpContext context)
        {
            Row file;
            lock (_store.Lock)
            {
                file = FindFile(context.Request.Query["reference"]);
            }
            if (file == null)
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return;
            }
            await SendFile(context, file);
        }
    }
}
