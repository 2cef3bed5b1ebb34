/*
 * A label paired with its value as text, for display in a report's characteristic list.
 */
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model.Template;
using Milanor.Building.Common.Rules.Business;

namespace Milanor.Building.Common.Model.Report
{
    public class ReportStructureCharacteristic
    {
        public string Label { get; set; }
        public string ValueString { get; set; }
    }
}
