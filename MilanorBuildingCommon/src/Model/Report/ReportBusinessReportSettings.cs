/*
 * Report style settings implementing IBusinessReportSettings: paper type, fonts, table and
 * sub-table colors, and an optional image. AlphaColor turns a hex color into a CSS rgba string
 * with a given opacity.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model.Report
{
    public class ReportBusinessReportSettings : IBusinessReportSettings
    {
        public int? Id { get; set; }
        public int? CreatedBy { get; set; }
        public int? ModifiedBy { get; set; }
        public Boolean IsDeleted { get; set; }
        public PaperType PaperType { get; set; }
        public string FontFamily { get; set; }
        public string FontColor { get; set; }
        public string TableBackgroundColor { get; set; }
        public string TableFontColor { get; set; }
        public string SubTableBackgroundColor { get; set; }
        public string SubTableFontColor { get; set; }
        public int? MultimediumId { get; set; }
        public IMultimedium Multimedia { get; set; }

        public string AlphaColor(string htmlColor, int alphaPercentage)
        {
            // All leading '#' characters are removed. Null input, or any length other than six
            // such as "#fff", returns null. A six-character string with non-hex characters makes
            // int.Parse throw.
            htmlColor = htmlColor?.TrimStart('#');
            if (htmlColor?.Length == 6)
            {
                var r = int.Parse(htmlColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                var g = int.Parse(htmlColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                var b = int.Parse(htmlColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                // The percentage is not clamped, so 150 gives 1.5. Invariant formatting keeps a
                // decimal point, so "#5b9bd5" at 40 gives "rgba(91,155,213,0.4)" in every culture.
                var percent = (double)alphaPercentage / 100;
                var a = percent.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                return String.Format("rgba({0},{1},{2},{3})", r, g, b, a);
            }
            else
                return null;
        }

        public bool DebugPageBreaks { get; set; }
    }
}
