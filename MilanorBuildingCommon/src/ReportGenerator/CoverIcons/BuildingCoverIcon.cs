using System;
using Milanor.Building.Common.ReportGenerator;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.ReportGenerator.CoverIcons;

namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
    [System.CodeDom.Compiler.GeneratedCode("RazorTemplatePreprocessor", "16.4.0.313")]
    public class BuildingCoverIcon : RazorTemplateBase
    {
        public Milanor.Building.Common.Model.Report.BaseReport Model { get; set; }

        public override void Execute()
        {
WriteLiteral("<svg");

WriteLiteral(" xmlns=\"http://www.w3.org/2000/svg\"");

WriteLiteral("\r\n     width=\"30dp\"");

WriteLiteral("\r\n     height=\"30dp\"");

WriteLiteral("\r\n     viewBox=\"0 0 30 30\"");

WriteLiteral(">\r\n    <path");

WriteAttribute("fill", " fill=\"", "\"", 
new Tuple<string, object, bool>("", (Model.ReportSettings?.TableBackgroundColor ?? "#5b9bd5"), false)
);

WriteLiteral("\n          d=\"M26.37,26.37V11.75H15V2H3.63V26.37H2V28H28V26.37ZM5.25,3.63H8.5V6.88H5.25Zm0,4.87H8.5v3.25H5.25Zm0,4.88H8.5v3.25H5.25Zm0,4.88H8.5V21.5H5.25Zm6.5,8.12H6.88V23.12h4.88Zm1.62-4.88H10.12V18.25h3.25Zm0-4.88H10.12V13.37h3.25Zm0-4.87H10.12V8.5h3.25Zm0-4.88H10.12V3.63h3.25Zm3.25,6.5h3.25v3.25H16.62Zm0,4.88h3.25V21.5H16.62Zm6.5,8.12H18.25V23.12h4.88Zm1.62-4.88H21.5V18.25h3.25Zm0-4.88H21.5V13.37h3.25Zm0,0\"");

WriteLiteral(" />\r\n</svg>");

        }
    }
}
