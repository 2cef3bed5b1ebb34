using System;
using Milanor.Building.Common.ReportGenerator;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.ReportGenerator.CoverIcons;

namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
    [System.CodeDom.Compiler.GeneratedCode("RazorTemplatePreprocessor", "16.4.0.313")]
    public class ChecklistCoverIcon : RazorTemplateBase
    {
        public Milanor.Building.Common.Model.Report.BaseReport Model { get; set; }

        public override void Execute()
        {
WriteLiteral("<svg");

WriteLiteral(" xmlns=\"http://www.w3.org/2000/svg\"");

WriteLiteral(" viewBox=\"0 0 181.258 259\"");

WriteLiteral(">\r\n    <title>Checklist_no_padding</title>\r\n    <g");

WriteLiteral(" id=\"a55efc9d-5ee3-4bfa-a3fd-16937c84cb5c\"");

WriteLiteral(" data-name=\"Inspect\"");

WriteLiteral("><path");

WriteAttribute("fill", " fill=\"", "\"", 
new Tuple<string, object, bool>("", (Model.ReportSettings?.TableBackgroundColor ?? "#5b9bd5"), false)
);

WriteLiteral(" d=\"M12.909,259A12.928,12.928,0,0,1,0,246.082V47.9A12.93,12.93,0,0,1,12.913,34.981H34.981V28.438a12.9,12.9,0,0,1,12.886-12.89H67.6l.134-.292A30.035,30.035,0,0,1,70.99,9.819a24.55,24.55,0,0,1,39.279,0,29.987,29.987,0,0,1,3.26,5.436l.134.292H133.4a12.9,12.9,0,0,1,12.881,12.89v6.543h22.069A12.929,12.929,0,0,1,181.258,47.9V246.082A12.928,12.928,0,0,1,168.35,259Zm0-213.785a2.653,2.653,0,0,0-2.68,2.684V246.082a2.652,2.652,0,0,0,2.676,2.685H168.35a2.683,2.683,0,0,0,2.675-2.685V47.9a2.653,2.653,0,0,0-2.679-2.684H146.277v6.553A12.9,12.9,0,0,1,133.4,64.649H47.862A12.9,12.9,0,0,1,34.981,51.768V45.215ZM47.867,25.78a2.627,2.627,0,0,0-2.652,2.658v23.33a2.65,2.65,0,0,0,2.647,2.648H133.4a2.651,2.651,0,0,0,2.648-2.648V28.438A2.625,2.625,0,0,0,133.4,25.78H110.065A5.1,5.1,0,0,1,105.1,21.9a14.9,14.9,0,0,0-.611-1.7,20.031,20.031,0,0,0-2.409-4.246,14.326,14.326,0,0,0-22.91,0,19.856,19.856,0,0,0-2.4,4.245,13.366,13.366,0,0,0-.611,1.7,5.113,5.113,0,0,1-4.967,3.875Zm.006,186.577a5.087,5.087,0,0,1-3.62-1.5l-7.774-7.774a5.118,5.118,0,0,1,7.238-7.237L47.873,200l11.932-11.932a5.116,5.116,0,0,1,7.233,7.237L51.49,210.856A5.07,5.07,0,0,1,47.873,212.357ZM90.65,204.58a5.117,5.117,0,1,1,0-10.234h50.492a5.117,5.117,0,1,1,0,10.234ZM47.873,165.711a5.094,5.094,0,0,1-3.619-1.5l-7.775-7.775a5.118,5.118,0,0,1,7.238-7.238l4.155,4.155,11.933-11.929a5.116,5.116,0,0,1,7.234,7.237L51.49,164.214A5.082,5.082,0,0,1,47.873,165.711Zm42.777-7.773a5.117,5.117,0,1,1,0-10.234h50.492a5.117,5.117,0,0,1,0,10.234ZM47.873,119.069a5.094,5.094,0,0,1-3.619-1.5l-7.775-7.78a5.116,5.116,0,1,1,7.239-7.232l4.154,4.154L59.805,94.782a5.116,5.116,0,1,1,7.233,7.237L51.49,117.572A5.082,5.082,0,0,1,47.873,119.069Zm42.759-7.778a5.115,5.115,0,1,1,0-10.229H141.12a5.115,5.115,0,1,1,0,10.229Z\"");

WriteLiteral(" /></g>\r\n</svg>");

        }
    }
}
