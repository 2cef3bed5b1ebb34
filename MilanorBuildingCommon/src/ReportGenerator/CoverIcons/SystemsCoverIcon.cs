#pragma warning disable 1591

namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
    using System;
    
    
    /// <summary>
    /// Class to produce the template output
    /// </summary>
    
    #line 2 "..\..\Reports\CoverIcons\Systems.cshtml"
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.440")]
    public class SystemsCoverIcon : RazorTemplateBase
    {
#line hidden

#line 2 "..\..\Reports\CoverIcons\Systems.cshtml"
    public Milanor.Building.Common.Model.Report.BaseReport Model { get; set; }

        public override void Execute()
        {
WriteLiteral("<svg");

WriteLiteral(" xmlns=\"http://www.w3.org/2000/svg\"");

WriteLiteral(" viewBox=\"0 0 259 259\"");

WriteLiteral(">\r\n    <title>Systems</title>\r\n    <g");

WriteLiteral(" id=\"b8578703-db25-4262-9781-0757a5e03de9\"");

WriteLiteral(" data-name=\"Systems\"");

WriteLiteral(">\r\n        <path");

WriteAttribute("fill", " fill=\"", "\"", new System.Tuple<string, object, bool>("", (this.Model.ReportSettings?.TableBackgroundColor ?? "#5b9bd5"), false));

WriteLiteral(" d=\"M220.255,0H38.759a5.215,5.215,0,0,0-5.217,5.2V29.039h-.014a5.215,5.215,0,0,0-5.2,5.216V54.086a5.215,5.215,0,0,0,5.2,5.216h.014v44.312l-.014,0a5.216,5.216,0,0,0-5.2,5.217v19.831a5.215,5.215,0,0,0,5.2,5.216h.014v44.312h-.014a5.215,5.215,0,0,0-5.2,5.216v19.832a5.215,5.215,0,0,0,5.2,5.216l.014,0v24.081a5.222,5.222,0,0,0,5.217,5.217h65.089v16.039a5.217,5.217,0,0,0,10.434,0V237.745h10v16.039a5.217,5.217,0,0,0,10.434,0V237.745h10v16.039a5.217,5.217,0,0,0,10.434,0V237.745h65.1a5.216,5.216,0,0,0,5.2-5.217V5.216A5.215,5.215,0,0,0,220.255,0Zm-5.188,227.31H44.005V10.462H215.067Zm-68.779-78.859a1,1,0,0,1-.14,1.059l-31.776,37.734a.994.994,0,0,1-1.675-1.026l11.127-26.425H113.613a.994.994,0,0,1-.889-1.437l14.895-29.789a.992.992,0,0,1,.888-.549H144.4a.993.993,0,0,1,.839,1.524l-11.613,18.335h11.767A.993.993,0,0,1,146.288,148.451ZM86.135,52.425a5.23,5.23,0,0,1,5.216-5.232h76.3a5.218,5.218,0,0,1,0,10.435h-76.3A5.215,5.215,0,0,1,86.135,52.425Zm0,30.435a5.23,5.23,0,0,1,5.216-5.232h76.3a5.218,5.218,0,0,1,0,10.435h-76.3A5.215,5.215,0,0,1,86.135,82.86Z\"");

WriteLiteral(" />\r\n    </g>\r\n</svg>");

        }
    }
}
#pragma warning restore 1591
