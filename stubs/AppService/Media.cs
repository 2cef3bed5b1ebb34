// Stand-in for the app maker's web service: media upload and download, and the file store (files under data/files).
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
