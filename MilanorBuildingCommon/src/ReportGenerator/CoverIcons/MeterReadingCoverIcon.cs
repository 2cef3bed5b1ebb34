#pragma warning disable 1591

namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
    using System;
    
    
    /// <summary>
    /// Class to produce the template output
    /// </summary>
    
    #line 2 "..\..\Reports\CoverIcons\MeterReading.cshtml"
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.313")]
    public class MeterReadingCoverIcon : RazorTemplateBase
    {
#line hidden

#line 2 "..\..\Reports\CoverIcons\MeterReading.cshtml"
    public Milanor.Building.Common.Model.Report.BaseReport Model { get; set; }

        public override void Execute()
        {
WriteLiteral("<svg");

WriteLiteral(" xmlns=\"http://www.w3.org/2000/svg\"");

WriteLiteral(" viewBox=\"0 0 257.95 258.003\"");

WriteLiteral(">\r\n    <title>Meter reading_no_padding</title>\r\n    <g");

WriteLiteral(" id=\"a24b29d7-3644-43ae-bc72-c2ab00cc542f\"");

WriteLiteral(" data-name=\"Inspect\"");

WriteLiteral(">\r\n        <path");

WriteAttribute("fill", " fill=\"", "\"", new System.Tuple<string, object, bool>("", (this.Model.ReportSettings?.TableBackgroundColor ?? "#5b9bd5"), false));

WriteLiteral(" d=\"M128.956,258a136.049,136.049,0,0,1-30.748-3.574A127.488,127.488,0,0,1,3.531,159.762c-9.167-39.4-.29-79.805,24.355-110.842a128.949,128.949,0,1,1,192.24,171.258A128.12,128.12,0,0,1,128.956,258ZM21.019,178.035a118.52,118.52,0,0,0,215.868,0l.323-.707H20.7ZM128.953,10.409a125.4,125.4,0,0,0-30.509,3.829A116.368,116.368,0,0,0,15.107,95.347a120.337,120.337,0,0,0,1.395,71.23l.114.341H241.291l.114-.341A118.529,118.529,0,0,0,128.953,10.409Zm25.3,207.639V200.292h10.408v17.756Zm-30.506,0V200.292h10.416v17.756Zm-30.509,0V200.292h10.415v17.756Zm35.714-63.312A25.764,25.764,0,0,1,103.221,129c0-20.258,20.1-67.346,20.95-69.341l2.194-5.115a2.729,2.729,0,0,1,4.988-.066l2.331,5.06c2.149,4.7,21,46.562,21,69.462A25.764,25.764,0,0,1,128.953,154.736Zm-.327-78.4c-4.507,11.584-14.989,39.9-14.989,52.664a15.319,15.319,0,1,0,30.638,0c0-14.411-9.223-39.186-14.72-52.671l-.474-1.162Zm89.135,57.877V123.8h17.205v10.416Zm-194.826,0V123.8h17.21v10.416ZM188.066,62.525l12.173-12.171,7.359,7.363L195.431,69.888ZM50.307,57.715l7.363-7.359L69.837,62.523l-7.358,7.364Zm73.441-17.524V22.986h10.416V40.191Z\"");

WriteLiteral(" />\r\n    </g>\r\n</svg>");

        }
    }
}
#pragma warning restore 1591
