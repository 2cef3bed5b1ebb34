// Stand-in for the app maker's web service: turns report HTML into a PDF, with wkhtmltopdf when installed, else a plain PDF of the report's text.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Milanor.Building.AppServiceStandIn
{
    public static class PdfRenderer
    {
        public static byte[] Render(string html)
        {
            return FindOnPath("wkhtmltopdf") is string tool ? RenderWith(tool, html) : TextPdf(html);
        }

        private static string FindOnPath(string name)
        {
            foreach (var folder in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
            {
                var file = Path.Combine(folder, name);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        private static byte[] RenderWith(string tool, string html)
        {
            var folder = Path.Combine(Path.GetTempPath(), "appservice-report-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var input = Path.Combine(folder, "report.html");
                var output = Path.Combine(folder, "report.pdf");
                File.WriteAllText(input, html, Encoding.UTF8);
                var start = new ProcessStartInfo(tool) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
                foreach (var argument in new[] { "--quiet", "--enable-local-file-access", "--encoding", "utf-8", input, output }) start.ArgumentList.Add(argument);
                start.Environment["QT_QPA_PLATFORM"] = "offscreen";
                start.Environment["XDG_RUNTIME_DIR"] = folder;
                using (var process = Process.Start(start))
                {
                    var errors = process.StandardError.ReadToEndAsync();
                    process.StandardOutput.ReadToEnd();
                    if (!process.WaitForExit(120000)) process.Kill(true);
                    if (!File.Exists(output) || new FileInfo(output).Length == 0)
                        throw new InvalidOperationException("wkhtmltopdf made no PDF: " + errors.Result);
                }
                return File.ReadAllBytes(output);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A minimal valid PDF holding the report's text (tags dropped), one line per paragraph,
        /// 60 lines a page, in Helvetica.
        /// </summary>
        public static byte[] TextPdf(string html)
        {
            var text = Regex.Replace(html, @"<(style|script)[^>]*>.*?</\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|/div|/tr|/h\d|/li)[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", " "));
            var lines = new System.Collections.Generic.List<string>();
            foreach (var raw in text.Split('\n'))
            {
                var line = Regex.Replace(raw, @"\s+", " ").Trim();
                while (line.Length > 90)
                {
                    lines.Add(line.Substring(0, 90));
                    line = line.Substring(90);
                }
                if (line.Length > 0) lines.Add(line);
            }
            if (lines.Count == 0) lines.Add("");

            var objects = new System.Collections.Generic.List<string>();
            var pageCount = (lines.Count + 59) / 60;
            var kids = new StringBuilder();
            for (var p = 0; p < pageCount; p++) kids.Append($"{4 + 2 * p} 0 R ");
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add($"<< /Type /Pages /Kids [{kids}] /Count {pageCount} >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (var p = 0; p < pageCount; p++)
            {
                var content = new StringBuilder("BT /F1 10 Tf 40 800 Td 13 TL\n");
                foreach (var line in lines.GetRange(p * 60, Math.Min(60, lines.Count - p * 60)))
                    content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * p} 0 R >>");
                var stream = content.ToString();
                objects.Add($"<< /Length {Encoding.Latin1.GetByteCount(stream)} >>\nstream\n{stream}\nendstream");
            }

            var pdf = new MemoryStream();
            void Put(string s) { var b = Encoding.Latin1.GetBytes(s); pdf.Write(b, 0, b.Length); }
            Put("%PDF-1.4\n");
            var offsets = new long[objects.Count];
            for (var i = 0; i < objects.Count; i++)
            {
                offsets[i] = pdf.Position;
                Put($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Position;
            Put($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets) Put($"{offset:D10} 00000 n \n");
            Put($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return pdf.ToArray();
        }
    }
}
