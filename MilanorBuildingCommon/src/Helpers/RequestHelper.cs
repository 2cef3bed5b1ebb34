/*
 * Reduces a string to ASCII for a header value. It decomposes it, drops combining marks so
 * accented letters keep their base letter, and recomposes it. It then converts to ASCII, dropping
 * any remaining non-ASCII character; for example "Crème" becomes "Creme".
 */
using System.Globalization;
using System.Linq;
using System.Text;

namespace Milanor.Building.Common.Helpers;

public class RequestHelper
{
    public static string? GetHeaderString(string? str)
    {
        if (str == null) return null;
        var bytes = Encoding.Convert(
            Encoding.UTF8,
            Encoding.GetEncoding(
                Encoding.ASCII.EncodingName,
                new EncoderReplacementFallback(string.Empty),
                new DecoderExceptionFallback()),
            Encoding.UTF8.GetBytes(new string(str.Normalize(NormalizationForm.FormD)
                .Select(c => new
                {
                    c,
                    uc = CharUnicodeInfo.GetUnicodeCategory(c)
                })
                .Where(a => a.uc != UnicodeCategory.NonSpacingMark)
                .Select(a => a.c)
                .ToArray())
                .Normalize(NormalizationForm.FormC)));
        return  Encoding.ASCII.GetString(bytes);
    }
}
