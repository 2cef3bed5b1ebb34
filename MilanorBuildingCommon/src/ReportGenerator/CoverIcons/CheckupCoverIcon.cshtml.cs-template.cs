namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
#line hidden
#line 3 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"
using System;

#line default
#line hidden
#line 4 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"

#line default
#line hidden
#line 5 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#line 6 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"

#line default
#line hidden
#line 7 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"

#line default
#line hidden

#line 8 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"

#line default
#line hidden

#line 9 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"
using Milanor.Common.Enums;

#line default
#line hidden

#line 10 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"

#line default
#line hidden

#line 11 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"

#line default
#line hidden

#line 12 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"
using Milanor.Building.Common.Extensions;

#line default
#line hidden

#line 13 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"
using Milanor.Building.Common.ReportGenerator.CoverIcons;

#line default
#line hidden

#line 14 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"
using Milanor.Building.Common.Model.Report;

#line default
#line hidden

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.313")]
    public class CheckupCoverIcon : RazorTemplateBase
    {
#line hidden

        #line  19 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"
 public BaseReport Model { get; set; }
        
        #line default
        #line hidden
#line hidden

#line hidden
        public override void Execute()
        {

#line 20 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\CheckupCoverIcon.cshtml-template"
      
        

#line default
#line hidden
WriteLiteral("<svg");

WriteLiteral(" xmlns=\"http://www.w3.org/2000/svg\"");

WriteLiteral("\r\n     viewBox=\"0 0 220.018 257.6\"");

WriteLiteral(">\r\n    <title>Audit_no_padding</title>\r\n    <g");

WriteLiteral(" id=\"f585a892-6b5d-410d-9c77-c95d89b25373\"");

WriteLiteral(" data-name=\"Audit\"");

WriteLiteral(">\r\n        <path");

WriteAttribute("fill", " fill=\"", "\"", new global::System.Tuple<string, object, bool>[]{
global::System.Tuple.Create<string, object, bool>("", Model.ReportSettings?.TableBackgroundColor ?? "#5b9bd5", false)
});

WriteLiteral(@" d=""M185.508,257.6a34.51,34.51,0,1,1,16.871-64.607l.17.095.1-.168c2.858-4.818,6.162-14.394-3.831-24.387-4.626-4.625-9.658-6.971-14.958-6.971-7.39,0-12.929,4.506-13.964,5.409l-63.808,57.383a47.092,47.092,0,0,1-31.5,12.189,47.86,47.86,0,0,1-14.473-2.256,46.928,46.928,0,0,1-31.864-34.594l-9.273-40.575-.036-.039a73.365,73.365,0,0,1,2.589-101.12L71.985,7.506a25.624,25.624,0,0,1,36.24,0l.734.731.135-.086a16.81,16.81,0,1,1-6.869,8.63l.042-.119-1.6-1.6a14.961,14.961,0,0,0-21.128,0L29.088,65.516A62.631,62.631,0,0,0,13.067,92.967l-.03.109,73.549,78.452.11-.023a62.433,62.433,0,0,0,31.388-16.993l50.453-50.453a14.958,14.958,0,0,0,0-21.127l-1.905-1.906-.118.043a16.647,16.647,0,0,1-5.581.961,16.855,16.855,0,1,1,14.2-7.844l-.086.135,1.052,1.053a25.656,25.656,0,0,1,0,36.242L125.64,162.069a73.564,73.564,0,0,1-92.554,9.25l-.417-.278,6,26.269A36.339,36.339,0,0,0,63.345,224.1a37.133,37.133,0,0,0,11.21,1.749,36.468,36.468,0,0,0,24.386-9.44l63.853-57.425a33.321,33.321,0,0,1,21.179-8.073c8.187,0,15.724,3.387,22.4,10.067,16.283,16.281,8.688,32.5,4.666,38.713l-.083.129.1.114A34.484,34.484,0,0,1,185.508,257.6Zm0-58.331a23.821,23.821,0,1,0,23.821,23.822A23.848,23.848,0,0,0,185.508,199.269ZM10.818,106.834A62.863,62.863,0,0,0,29.09,154.255l.259.26a62.352,62.352,0,0,0,43.345,18.318l.472.008L10.842,106.363ZM160.931,59.1a6.121,6.121,0,1,0,6.12,6.121A6.128,6.128,0,0,0,160.931,59.1ZM118.083,16.21a6.121,6.121,0,1,0,6.119,6.121A6.128,6.128,0,0,0,118.083,16.21Zm67.43,219.082a12.2,12.2,0,1,1,12.2-12.2A12.217,12.217,0,0,1,185.513,235.292Z""");

WriteLiteral(" />\r\n    </g>\r\n</svg>");

        }
    }
}
