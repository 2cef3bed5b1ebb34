namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
#line hidden
#line 3 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"
using System;

#line default
#line hidden
#line 4 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"

#line default
#line hidden
#line 5 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#line 6 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"

#line default
#line hidden
#line 7 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"

#line default
#line hidden

#line 8 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"

#line default
#line hidden

#line 9 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"
using Milanor.Common.Enums;

#line default
#line hidden

#line 10 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"

#line default
#line hidden

#line 11 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"

#line default
#line hidden

#line 12 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"
using Milanor.Building.Common.Extensions;

#line default
#line hidden

#line 13 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"
using Milanor.Building.Common.ReportGenerator.CoverIcons;

#line default
#line hidden

#line 14 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"
using Milanor.Building.Common.Model.Report;

#line default
#line hidden

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.313")]
    public class InspectCoverIcon : RazorTemplateBase
    {
#line hidden

        #line  23 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"
 public BaseReport Model { get; set; }
        
        #line default
        #line hidden
#line hidden

#line hidden
        public override void Execute()
        {

#line 24 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\InspectCoverIcon.cshtml-template"
      
        

#line default
#line hidden
WriteLiteral("<svg");

WriteLiteral(" xmlns=\"http://www.w3.org/2000/svg\"");

WriteLiteral(" viewBox=\"0 0 258 258.044\"");

WriteLiteral("><title>Inspection_no_padding</title><g");

WriteLiteral(" id=\"aa36a735-aae2-4a3b-8855-6a98434a2871\"");

WriteLiteral(" data-name=\"Check-up\"");

WriteLiteral("><path");

WriteAttribute("fill", " fill=\"", "\"", new global::System.Tuple<string, object, bool>[]{
global::System.Tuple.Create<string, object, bool>("", Model.ReportSettings?.TableBackgroundColor ?? "#5b9bd5", false)
});

WriteLiteral(@" d=""M28.4,258.044a29.939,29.939,0,0,1-20.12-8.321c-6.482-6.483-14.824-23.063,0-39.415L91.85,126.729l-.032-.064a87.249,87.249,0,1,1,39.519,39.518l-.064-.033L47.7,249.723C41.8,255.244,35.3,258.044,28.4,258.044ZM16.055,218.079c-9.2,10.283-2.923,20.943,0,23.867a16.92,16.92,0,0,0,11.934,4.771,16.913,16.913,0,0,0,11.932-4.771l81.361-81.361-.1-.067a86.788,86.788,0,0,1-23.7-23.7l-.067-.1ZM170.387,11.107a76.507,76.507,0,1,0,76.507,76.507A76.593,76.593,0,0,0,170.387,11.107Zm38.607,43.3a5.709,5.709,0,0,1-3.879-1.523,50.916,50.916,0,0,0-5.225-4.273c-.956-.717-1.910-1.433-2.8-2.149a5.414,5.414,0,0,1-2.476-3.634,5.289,5.289,0,0,1,.835-4.136,5.176,5.176,0,0,1,4.529-2.59,6.3,6.3,0,0,1,3.229.932,64.368,64.368,0,0,1,9.689,8.073,5.369,5.369,0,0,1,0,7.777A6.014,6.014,0,0,1,208.994,54.408Zm-77.214,0A5.988,5.988,0,0,1,127.9,52.9a4.4,4.4,0,0,1-1.665-3.3,5.838,5.838,0,0,1,1.651-4.491,59.919,59.919,0,0,1,52.19-16.679,4.32,4.32,0,0,1,3.227,1.7,5.507,5.507,0,0,1,1.219,4.428,4.034,4.034,0,0,1-1.262,2.844,5.828,5.828,0,0,1-3.971,1.682,4.515,4.515,0,0,1-.89-.087,53.055,53.055,0,0,0-7.2-.493,49.778,49.778,0,0,0-35.534,14.386A5.708,5.708,0,0,1,131.78,54.408Z""");

WriteLiteral(" /></g></svg>");

        }
    }
}
