/*
 * Server-side report styling settings: a paper type, a font family and font and table colours kept
 * as strings, and an optional multimedium reference.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IBusinessReportSettings : IServerEntity
  {
    PaperType PaperType { get; set; }

    string FontFamily { get; set; }
    string FontColor { get; set; }
    string TableBackgroundColor { get; set; }
    string TableFontColor { get; set; }
    string SubTableBackgroundColor { get; set; }
    string SubTableFontColor { get; set; }
    int? MultimediumId { get; set; }
  }
}
