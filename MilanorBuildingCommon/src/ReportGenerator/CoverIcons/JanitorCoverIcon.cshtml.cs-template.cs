namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
#line hidden
#line 3 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"
using System;

#line default
#line hidden
#line 4 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"

#line default
#line hidden
#line 5 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#line 6 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"

#line default
#line hidden
#line 7 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"

#line default
#line hidden

#line 8 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"

#line default
#line hidden

#line 9 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"
using Milanor.Common.Enums;

#line default
#line hidden

#line 10 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"

#line default
#line hidden

#line 11 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"

#line default
#line hidden

#line 12 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"
using Milanor.Building.Common.Extensions;

#line default
#line hidden

#line 13 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"
using Milanor.Building.Common.ReportGenerator.CoverIcons;

#line default
#line hidden

#line 14 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"
using Milanor.Building.Common.Model.Report;

#line default
#line hidden

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.313")]
    public class JanitorCoverIcon : RazorTemplateBase
    {
#line hidden

        #line  19 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"
 public BaseReport Model { get; set; }
        
        #line default
        #line hidden
#line hidden

#line hidden
        public override void Execute()
        {

#line 20 ".\src\Milanor.Building.Common\ReportGenerator\CoverIcons\JanitorCoverIcon.cshtml-template"
      
        

#line default
#line hidden
WriteLiteral("<svg");

WriteLiteral(" xmlns=\"http://www.w3.org/2000/svg\"");

WriteLiteral(" viewBox=\"0 0 259 259\"");

WriteLiteral(">\r\n    <path");

WriteAttribute("fill", " fill=\"", "\"", new global::System.Tuple<string, object, bool>[]{
global::System.Tuple.Create<string, object, bool>("", Model.ReportSettings?.TableBackgroundColor ?? "#5b9bd5", false)
});

WriteLiteral(@" d=""M130.964,62.052a6.94,6.94,0,1,1,9.814-.031l-.03.031a6.966,6.966,0,0,1-9.784,0Zm110.9-11.771L227.973,36.4a9.453,9.453,0,0,0-13.362,0l-1.255,1.254L212.1,36.4a9.461,9.461,0,0,0-13.368,0l-1.254,1.249-.906-.907a9.4,9.4,0,0,0-7.04-2.759l-17.1.348a37.888,37.888,0,0,0-2.57-2.857,36.09,36.09,0,1,0,0,51.06,36.663,36.663,0,0,0,5.094-6.4L225.5,76.1a9.393,9.393,0,0,0,6.681-2.764l9.681-9.682A9.461,9.461,0,0,0,241.863,50.281ZM225.076,65.61l-56.41.036-1.449,2.882a25.626,25.626,0,1,1-41.01-29.643,25.661,25.661,0,0,1,36.233,0,26.062,26.062,0,0,1,3.067,3.706l1.6,2.34,22.364-.461,8.007,8.008,7.936-7.931,7.94,7.925,7.936-7.925,12.426,12.426Zm12.267,122.757a41.629,41.629,0,0,0-39.93-10.879l-77.9-78.476a20.652,20.652,0,0,0-14.684-6.165h-.072a20.766,20.766,0,0,0-14.74,35.4l77.9,78.486a41.674,41.674,0,0,0,10.527,40.022A41.127,41.127,0,0,0,207.735,259a38.914,38.914,0,0,0,12.943-2.053,6.054,6.054,0,0,0,2.513-1.513,6.377,6.377,0,0,0,1.3-2.619,5.64,5.64,0,0,0-1.511-5.442L209.67,233.954c-4.132-4.152-4.531-10.762-.9-14.735a10.262,10.262,0,0,1,7.419-3.379c.071,0,.143,0,.21,0a10.169,10.169,0,0,1,7.29,3.057l13.89,14.007a5.793,5.793,0,0,0,9.6-2.247A41.261,41.261,0,0,0,237.343,188.367Zm1.449,30.857-7.649-7.715a21.215,21.215,0,0,0-15.155-6.154,20.638,20.638,0,0,0-14.945,6.783c-7.362,8.039-6.829,21.14,1.183,29.2l7.075,7.132a30.589,30.589,0,0,1-23.412-9.1,31.133,31.133,0,0,1-7.091-32.311l1.126-3.118L97.46,120.863a10.3,10.3,0,0,1,7.3-17.53h.036a10.233,10.233,0,0,1,7.275,3.061l82.455,83.069,3.123-1.091a31.083,31.083,0,0,1,32.249,7.373A30.734,30.734,0,0,1,238.792,219.224Zm-210.719,22a2.84,2.84,0,0,0,2.26,1.251H67.468A3.635,3.635,0,0,0,71,238.884l.656-123.458c0-1.852-2.5-3.489-5.343-3.5h-.036a6.589,6.589,0,0,0-4.1,1.316,2.851,2.851,0,0,0-1.254,2.264l-.676,116.239H30.278c-1.867,0-3.511,2.5-3.521,5.346A6.607,6.607,0,0,0,28.073,241.22ZM76.141,11.45a47.892,47.892,0,0,1,26.921,13.665,5.388,5.388,0,0,0,3.838,1.607h.019a5.439,5.439,0,0,0,3.862-9.271A58.737,58.737,0,0,0,77.788.7,59.923,59.923,0,0,0,68.708,0,59.192,59.192,0,0,0,10.36,50.211a58.856,58.856,0,0,0,32.614,62.17,5.394,5.394,0,0,0,2.372.549,5.473,5.473,0,0,0,4.9-3.063,5.435,5.435,0,0,0-2.513-7.268A48.281,48.281,0,0,1,76.141,11.45Z""");

WriteLiteral(" />\r\n</svg>");

        }
    }
}
