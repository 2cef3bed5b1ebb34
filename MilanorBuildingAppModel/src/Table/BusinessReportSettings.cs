/*
 * Holds a business's report layout choices: paper type, font family, and colour strings for body
 * text, tables and sub-tables. The colours are stored as given and are not parsed.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class BusinessReportSettings : AServerEntity, IBusinessReportSettings
    {
        public PaperType PaperType { get; set; }
        public string FontFamily { get; set; }
        public string FontColor { get; set; }
        public string TableBackgroundColor { get; set; }
        public string TableFontColor { get; set; }
        public string SubTableBackgroundColor { get; set; }
        public string SubTableFontColor { get; set; }
        /// <summary>
        /// Optional multimedium reference; null means no file is linked.
        /// </summary>
        public int? MultimediumId { get; set; }
    }
}
