using System;
using System.IO;
using System.Net;

namespace Milanor.Building.Common.ReportGenerator
{
    /// <summary>
    /// Base of every preprocessed Razor template here: Execute writes the page into the writer,
    /// GenerateString returns it. Values written with Write are HTML-encoded, literals are not;
    /// an Action&lt;TextWriter&gt; (a helper's result) writes itself.
    /// </summary>
    public abstract class RazorTemplateBase
    {
        private TextWriter _writer;

        public abstract void Execute();

        public string GenerateString()
        {
            using (var writer = new StringWriter())
            {
                _writer = writer;
                Execute();
                _writer = null;
                return writer.ToString();
            }
        }

        protected void WriteLiteral(string value) => WriteLiteralTo(_writer, value);

        protected void Write(object value) => WriteTo(_writer, value);

        protected void WriteAttribute(string name, string prefix, string suffix, params Tuple<string, object, bool>[] values) =>
            WriteAttributeTo(_writer, name, prefix, suffix, values);

        public static void WriteLiteralTo(TextWriter writer, string value) => writer.Write(value);

        public static void WriteTo(TextWriter writer, object value)
        {
            if (value is Action<TextWriter> helper)
                helper(writer);
            else if (value != null)
                writer.Write(WebUtility.HtmlEncode(value.ToString()));
        }

        /// <summary>
        /// Each value is (text before it, value, is literal). Null and false values are left out, true
        /// writes the attribute's name; an attribute with no value left is not written at all.
        /// </summary>
        public static void WriteAttributeTo(TextWriter writer, string name, string prefix, string suffix, params Tuple<string, object, bool>[] values)
        {
            var written = false;
            foreach (var (before, value, isLiteral) in values)
            {
                if (value == null || value is false)
                    continue;
                if (!written)
                    writer.Write(prefix);
                written = true;
                writer.Write(before);
                var text = value is true ? name : value.ToString();
                if (isLiteral)
                    writer.Write(text);
                else
                    WriteTo(writer, text);
            }
            if (written || values.Length == 0)
                writer.Write((written ? "" : prefix) + suffix);
        }
    }
}
