using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Report;

namespace Milanor.Building.Common.ReportGenerator
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.313")]
    public class FooterRazorTemplate : RazorTemplateBase
    {
        public BaseReport Model { get; set; }

#pragma warning disable 1998
        public override void Execute()
        {
            WriteLiteral("<style type=\"text/css\">\r\n    .footer {\r\n        border-top: ");
            Write(this.Model.ReportSettings != null ? this.Model.ReportSettings.FontColor : "#000000");
            WriteLiteral(" 1px solid;\r\n        font-family: ");
            Write(this.Model.ReportSettings != null ? this.Model.ReportSettings.FontFamily : "Calibri, Tahoma, Arial, sans-serif");
            WriteLiteral(";\r\n        color: ");
            Write(this.Model.ReportSettings != null ? this.Model.ReportSettings.FontColor : "#000000");
            WriteLiteral(";\r\n        margin:0;\r\n        padding:0;\r\n        padding-top: 0.5rem;\r\n" +
"        height:100vh;\r\n        width:100%;\r\n    }\r\n\r\n    .grid-container {\r\n" +
"        display: inline-grid;\r\n        grid-template-columns: auto auto auto;\r\n" +
"    }\r\n</style>\r\n\r\n<div class=\"footer grid-container\">\r\n    <div>\r\n");
            WriteLiteral("        ");
            Write(this.Model.ReportName);
            WriteLiteral(" <br />\r\n");
            WriteLiteral("        ");
            Write(this.Model.BuildingAddress.Label);
            WriteLiteral(" <br />\r\n");
            WriteLiteral("        ");
            Write(((IShortAddress)this.Model.BuildingAddress).Format());
            WriteLiteral("\r\n    </div>\r\n    <div style=\"text-align: center;\">\r\n");
            WriteLiteral("        ");
            Write(this.Model.ReportBusiness?.Name ?? " - ");
            WriteLiteral("\r\n    </div>\r\n    <div>\r\n        <div style=\"width: 100%;text-align: right;\"" +
" id=\"page-number-container\" abcpdf-tag-visible=\"\">&nbsp;</div>\r\n    </div>\r\n</div>");
        }
#pragma warning restore 1998
    }
}

namespace Milanor.Building.Common.ReportGenerator
{
    using Milanor.Building.Common.Model.Report;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "4.12.3.81")]
    public class HeaderRazorTemplate : RazorTemplateBase
    {
        public InspectionReport Model { get; set; }

        public override void Execute()
        {
            WriteLiteral("\r\n");

            WriteLiteral("\r\n<header>\r\n    ");

            WriteLiteral("\r\n</header>");
        }
    }
}
