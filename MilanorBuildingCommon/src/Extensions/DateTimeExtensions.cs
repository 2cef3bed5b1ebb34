/*
 * Builds a short date format once from a culture's long date pattern and formats dates with it.
 * The format abbreviates month names, strips a leading weekday part, and falls back to "d" when it
 * is empty or fails to format. It is cached in a static field and reused for every later call,
 * whatever culture is passed, until ResetDateTimeFormat clears it.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Milanor.Building.Common.Extensions;

public static class DateTimeExtensions
{
    private static string? _shortDateFormat;
    public static string ToShortDate(this DateTime date, CultureInfo cultureInfo)
    {
        if (_shortDateFormat is null)
        {
            _shortDateFormat = cultureInfo.DateTimeFormat?.LongDatePattern?.Replace("MMMM", "MMM") ?? "d";
            
            // Remove day of the week information
            var regex = new Regex(".*?dddd*,*\\s*(.*)");
            // Example: the pattern "dddd, MMMM d, yyyy" becomes "dddd, MMM d, yyyy", and group 1
            // keeps "MMM d, yyyy".
            var match = regex.Match(_shortDateFormat);
            if (match.Groups.Count > 1)
            {
                _shortDateFormat = match.Groups[1].Value;
            }
            
            // Check if this format works
            try
            {
                DateTime.Now.ToString(_shortDateFormat);
            }
            catch (Exception)
            {
                _shortDateFormat = "d";
            }

            if (string.IsNullOrEmpty(_shortDateFormat))
            {
                // Falls back to the standard short date format and caches it.
                _shortDateFormat = "d";
            }
        }

        return date.ToString(_shortDateFormat);
    }

    public static void ResetDateTimeFormat()
    {
        _shortDateFormat = null;
    }
}
