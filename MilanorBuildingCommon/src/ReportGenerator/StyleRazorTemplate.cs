/*
 * Execute reads Model.ReportSettings once and writes a single CSS style element, filling each
 * colour, the font and the page size into fixed rules. Model must be set before GenerateString
 * runs, since Model is read without a null check; a missing settings object is allowed and gives
 * the defaults. Setting values go through Write, the fixed CSS through WriteLiteral. Two parts
 * depend on the model: the cover photo rule gets a background image only when the building's
 * multimedium yields a URL, and debug outlines are added only when DebugPageBreaks is true.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.Styling;

namespace Milanor.Building.Common.ReportGenerator
{
    /// <summary>
    /// The report's style block: page size from the paper type, font and table colours from the
    /// business report settings (the defaults when there are none), the building photo as the
    /// cover background, and the layout classes the other templates use.
    /// </summary>
    public class StyleRazorTemplate : RazorTemplateBase
    {
        public BaseReport Model { get; set; }

        public override void Execute()
        {
            // Each value falls back on its own, so a settings object with a null FontColor still
            // gets the default colour while keeping its own font family.
            var settings = Model.ReportSettings;
            var fontFamily = settings?.FontFamily ?? DefaultReportBusinessSettings.DefaultFontFamilly;
            var fontColor = settings?.FontColor ?? DefaultReportBusinessSettings.FontColor;
            var tableBackgroundColor = settings?.TableBackgroundColor ?? DefaultReportBusinessSettings.TableBackgroundColor;
            var tableFontColor = settings?.TableFontColor ?? DefaultReportBusinessSettings.TableFontColor;
            var subTableBackgroundColor = settings?.SubTableBackgroundColor ?? DefaultReportBusinessSettings.SubTableBackgroundColor;
            var subTableFontColor = settings?.SubTableFontColor ?? DefaultReportBusinessSettings.SubTableFontColor;
            // With no settings, or no paper type set, the page is A4.
            var paperType = settings?.PaperType ?? PaperType.A4;

WriteLiteral("<style type=\"text/css\">\r\n    @page { size: ");
// For example, Legal writes "legal". Any value other than A4 or Legal, Letter included, writes
// "letter".
Write(paperType == PaperType.A4 ? "A4" : paperType == PaperType.Legal ? "legal" : "letter");
WriteLiteral("; margin: 15mm; }\r\n    body { font-family: ");
Write(fontFamily);
WriteLiteral("; color: ");
Write(fontColor);
WriteLiteral("; font-size: 10pt; }\r\n    h2, h5, h6, header.subheader { color: ");
// The headings and the subheader use the table header background as their text colour, so they
// match the header rows.
Write(tableBackgroundColor);
WriteLiteral("; }\r\n    header.subheader { font-size: 14pt; font-weight: bold; }\r\n" +
"    .structure-section-header h5, .structure-section-header { background-color: ");
Write(subTableBackgroundColor);
WriteLiteral("; color: ");
Write(subTableFontColor);
WriteLiteral("; padding: 2px 4px; }\r\n    table { width: 100%; border-collapse: collapse; }\r\n    table.modern th, table.modern thead td { background-color: ");
Write(tableBackgroundColor);
WriteLiteral("; color: ");
Write(tableFontColor);
WriteLiteral("; }\r\n    table.modern tbody tr:nth-child(even) { background-color: ");
// Even body rows get AlphaColor of the sub-table colour with 50. With no settings, or when
// AlphaColor returns null, the plain sub-table colour is used.
Write(settings?.AlphaColor(subTableBackgroundColor, 50) ?? subTableBackgroundColor);
WriteLiteral("; }\r\n    .bordertop { border-top: 1px solid ");
Write(fontColor);
WriteLiteral("; }\r\n    .borderbottom { border-bottom: 1px solid ");
Write(fontColor);
WriteLiteral("; }\r\n" +
"    .page { page-break-after: always; }\r\n" +
"    .longPage { page-break-before: always; }\r\n" +
"    .avoid-page-break { page-break-inside: avoid; }\r\n" +
"    .cover-page { page-break-after: always; display: flex; flex-direction: column; min-height: 250mm; }\r\n" +
"    .cover-header { display: flex; justify-content: space-between; }\r\n" +
"    .cover-header-logo img { max-height: 80px; }\r\n" +
"    .cover-photo { flex: 1; min-height: 100mm; background-size: cover; background-position: center; background-repeat: no-repeat;");
            // The image is added inside the open .cover-photo rule. Without a URL the photo area
            // still keeps its flex and 100mm minimum height, but it shows no image.
            if (Model.BuildingMultimedium?.GetUrl() != null)
            {
WriteLiteral(" background-image: url('");
Write(Model.BuildingMultimedium.GetUrl());
WriteLiteral("');");
            }
WriteLiteral(" }\r\n" +
"    .cover-report-icon img { display: block; margin: 10px auto; height: 80px; }\r\n" +
"    .cover-footer { display: flex; justify-content: space-between; }\r\n" +
"    .cover-address span, .cover-inspection-details span { display: block; }\r\n" +
"    .toc-row { display: flex; justify-content: space-between; }\r\n" +
"    .toc-indent-3 { padding-left: 12px; } .toc-indent-4 { padding-left: 24px; } .toc-indent-5 { padding-left: 36px; }\r\n" +
"    .photos, .issue-detail-photos, .checkpoint-detail-photos, .meter-photos { display: flex; flex-wrap: wrap; }\r\n" +
"    .photos img, .issue-detail-photos img, .checkpoint-detail-photos img, .meter-photo img, .media img { max-width: 45%; max-height: 60mm; }\r\n" +
"    .image-centered { text-align: center; }\r\n" +
"    .issue-icon { width: 44px; height: 44px; flex-shrink: 0; }\r\n" +
"    .meter-reading-icon { width: 50px; height: 50px; }\r\n" +
"    .signatureBox { width: 60mm; height: 30mm; border: 1px solid ");
Write(fontColor);
WriteLiteral("; }\r\n" +
"    .d-flex { display: flex; } .flex-column { flex-direction: column; } .justify-content-between { justify-content: space-between; }\r\n" +
"    .w-100 { width: 100%; } .right { float: right; }\r\n" +
"    .text-left { text-align: left; } .text-right { text-align: right; } .text-center { text-align: center; }\r\n" +
"    .text-grey { color: #808080; } .text-error { color: #d14115; }\r\n" +
"    .mt-1 { margin-top: 4px; } .mt-2 { margin-top: 8px; } .mb-1 { margin-bottom: 4px; } .mb-2 { margin-bottom: 8px; }\r\n" +
"    .ml-1 { margin-left: 4px; } .ml-2 { margin-left: 8px; } .mr-1 { margin-right: 4px; } .pl-1 { padding-left: 4px; }\r\n");
            // A null settings object or a null flag leaves the outlines out, the same as false.
            if (settings?.DebugPageBreaks == true)
            {
WriteLiteral("    .page, .longPage { outline: 1px dashed #ff0000; } .avoid-page-break { outline: 1px dotted #0000ff; }\r\n");
            }
WriteLiteral("</style>\r\n");
        }
    }
}
