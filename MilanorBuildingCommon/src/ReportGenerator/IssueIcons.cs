using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.ReportGenerator
{
    /// <summary>
    /// Hidden SVG sprite that the issue template refers to with xlink:href="#icons_issue_{Category}":
    /// one 44x44 symbol per issue category, a coloured disc with the category's initial.
    /// </summary>
    public class IssueIcons : RazorTemplateBase
    {
        private static readonly string[] Colors = { "#5b9bd5", "#ed7d31", "#70ad47", "#c00000", "#ffc000", "#7030a0", "#808080" };

        public override void Execute()
        {
WriteLiteral("<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" style=\"display: none\">\r\n");
            foreach (IssueCategoryType category in Enum.GetValues(typeof(IssueCategoryType)))
            {
WriteLiteral("    <symbol id=\"icons_issue_");
Write(category);
WriteLiteral("\" viewBox=\"0 0 44 44\">\r\n        <circle cx=\"22\" cy=\"22\" r=\"21\" fill=\"");
Write(Colors[Math.Abs((int)category) % Colors.Length]);
WriteLiteral("\" />\r\n        <text x=\"22\" y=\"30\" text-anchor=\"middle\" font-family=\"Verdana, sans-serif\" font-size=\"22\" fill=\"#ffffff\">");
Write(category.ToString().Substring(0, 1));
WriteLiteral("</text>\r\n    </symbol>\r\n");
            }
WriteLiteral("</svg>\r\n");
        }
    }
}
