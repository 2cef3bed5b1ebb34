namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
#line hidden
#line 3 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"
using System;

#line default
#line hidden
#line 4 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"

#line default
#line hidden
#line 5 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#line 6 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"

#line default
#line hidden
#line 7 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"

#line default
#line hidden

#line 8 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"

#line default
#line hidden

#line 9 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"
using Milanor.Common.Enums;

#line default
#line hidden

#line 10 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"

#line default
#line hidden

#line 11 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"

#line default
#line hidden

#line 12 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"
using Milanor.Building.Common.Extensions;

#line default
#line hidden

#line 13 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"
using Milanor.Building.Common.ReportGenerator.CoverIcons;

#line default
#line hidden

#line 14 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"
using Milanor.Building.Common.Model.Report;

#line default
#line hidden

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.440")]
    public class IntakeCoverIcon : RazorTemplateBase
    {
#line hidden

        #line  19 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"
 public BaseReport Model { get; set; }
        
        #line default
        #line hidden
#line hidden

#line hidden
        public override void Execute()
        {

#line 20 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\IntakeCoverIcon.cshtml-template"
      
        

#line default
#line hidden
WriteLiteral("<svg");

WriteLiteral(" xmlns=\"http://www.w3.org/2000/svg\"");

WriteLiteral(" \r\n     viewBox=\"0 0 259 259\"");

WriteLiteral(">\r\n    <g");

WriteAttribute("fill", " fill=\"", "\"", new global::System.Tuple<string, object, bool>[]{
global::System.Tuple.Create<string, object, bool>("", Model.ReportSettings?.TableBackgroundColor ?? "#5b9bd5", false)
});

WriteLiteral(" id=\"f6abd1ba-f98c-4936-8630-a2d0e17276f4\"");

WriteLiteral(" data-name=\"Intake_inspection\"");

WriteLiteral(">\r\n        <rect");

WriteLiteral(" x=\"192.839\"");

WriteLiteral(" y=\"47.96\"");

WriteLiteral(" width=\"10.832\"");

WriteLiteral(" height=\"19.933\"");

WriteLiteral(" />\r\n        <rect");

WriteLiteral(" x=\"192.839\"");

WriteLiteral(" y=\"90.381\"");

WriteLiteral(" width=\"10.832\"");

WriteLiteral(" height=\"19.933\"");

WriteLiteral(" />\r\n        <rect");

WriteLiteral(" x=\"192.839\"");

WriteLiteral(" y=\"132.802\"");

WriteLiteral(" width=\"10.832\"");

WriteLiteral(" height=\"19.933\"");

WriteLiteral(" />\r\n        <rect");

WriteLiteral(" x=\"148.167\"");

WriteLiteral(" y=\"132.802\"");

WriteLiteral(" width=\"10.832\"");

WriteLiteral(" height=\"19.933\"");

WriteLiteral(" />\r\n        <rect");

WriteLiteral(" x=\"103.497\"");

WriteLiteral(" y=\"132.802\"");

WriteLiteral(" width=\"10.832\"");

WriteLiteral(" height=\"19.933\"");

WriteLiteral(" />\r\n        <path");

WriteLiteral(" d=\"M252.173,246.8H234.1V21.194a5.457,5.457,0,0,0-5.457-5.456H190.219a5.457,5.457,0,0," +
"0,0,10.913h32.966V246.8h-44.48V181.738a5.174,5.174,0,0,0-5.169-5.169H133.627a5.1" +
"73,5.173,0,0,0-5.167,5.169V246.8H83.969v-88.6a5.457,5.457,0,0,0-10.913,0v88.6H5" +
"4.98a5.464,5.464,0,0,0,0,10.913H252.173a5.464,5.464,0,0,0,0-10.913ZM138.8,186.9" +
"08h29.57V246.8H138.8Z\"");

WriteLiteral(" />\r\n        <path");

WriteLiteral(@" d=""M120.246,124.4A61.3,61.3,0,1,0,64.695,89.553L7.713,146.534c-10.851,11.973-4.738,24.1,0,28.84a21.889,21.889,0,0,0,14.7,6.081c5.071,0,9.818-2.037,14.112-6.054L93.54,118.4A62.062,62.062,0,0,0,120.246,124.4Zm0-113.071A51.519,51.519,0,1,1,68.727,62.845,51.578,51.578,0,0,1,120.246,11.326ZM29.519,168.331a10.454,10.454,0,0,1-7.379,2.939,10.454,10.454,0,0,1-7.379-2.939,10.739,10.739,0,0,1,.045-14.808l55-54.995A61.025,61.025,0,0,0,84.561,113.29Z""");

WriteLiteral(" />\r\n        <path");

WriteLiteral(@" d=""M120.064,86.107a6.076,6.076,0,0,0-4.468,1.824,5.865,5.865,0,0,0-1.824,4.286q0,6.293,6.2,6.292a6.226,6.226,0,0,0,6.2-6.2,5.763,5.763,0,0,0-1.642-4.1A5.7,5.7,0,0,0,120.064,86.107Z""");

WriteLiteral(" />\r\n        <path");

WriteLiteral(@" d=""M105.291,47.807q3.465,0,4.651-4.013,2.462-9.027,10.669-9.028,10.031,0,10.031,8.937,0,4.287-4.377,8.937-6.565,6.932-8.526,10.989T115.778,74.8v1.824q0,4.2,4.012,4.195t4.013-4.195V74.07q0-7.75,3.921-12.311l7.934-8.3a15.817,15.817,0,0,0,3.556-9.94A16.007,16.007,0,0,0,135.2,32.578q-5.109-5.562-14.226-5.563-8.754,0-14.226,5.426t-5.472,11.536Q101.278,47.807,105.291,47.807Z""");

WriteLiteral(" />\r\n    </g>\r\n</svg>");

        }
    }
}
