/*
 * Default font family and hex colour strings for report styling. They are mutable static fields,
 * so changing one affects every later reader.
 */
namespace Milanor.Building.Common.Styling
{
    public static class DefaultReportBusinessSettings
    {
        public static string DefaultFontFamilly = "Verdana";
        public static string FontColor = "#000000";
        public static string TableBackgroundColor = "#5B9BD5";
        public static string TableFontColor = "#ffffff";
        public static string SubTableBackgroundColor = "#DEEAF6";
        public static string SubTableFontColor = "#000000";
    }
}
