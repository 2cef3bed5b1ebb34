using Milanor.Building.Common.ReportGenerator.ViewModel;

namespace Milanor.Building.Common.ReportGenerator
{
    /// <summary>
    /// Characteristics partial of the structure template: one table per category, a row per
    /// characteristic with its label and value.
    /// </summary>
    public class _CharacteristicsRazorTemplate : RazorTemplateBase
    {
        public CharacteristicsViewModel Model { get; set; }

        public override void Execute()
        {
            foreach (var category in Model.CharacteristicCategories)
            {
WriteLiteral("<div class=\"avoid-page-break\">\r\n    <h6>");
Write(category.Label);
WriteLiteral("</h6>\r\n    <table class=\"modern mt-1 mb-2 pl-1\">\r\n        <tbody>\r\n");
                foreach (var characteristic in category.Characteristics)
                {
WriteLiteral("            <tr class=\"avoid-page-break\"> <td width=\"25%\">");
Write(characteristic.Label);
WriteLiteral("</td> <td class=\"text-left\">");
Write(characteristic.ValueString);
WriteLiteral("</td> </tr>\r\n");
                }
WriteLiteral("        </tbody>\r\n    </table>\r\n</div>\r\n");
            }
        }
    }
}
