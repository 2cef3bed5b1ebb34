using System;
using System.Text;

namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
    /// <summary>
    /// Turns a rendered SVG into the base64 text of a "data:image/svg+xml;base64," image source.
    /// </summary>
    public static class SvgGenerator
    {
        public static string Generate(string svg)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(svg));
        }
    }
}
