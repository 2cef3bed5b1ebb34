using System;
using Milanor.Building.Common.ReportGenerator;
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.ReportGenerator
{
    [System.CodeDom.Compiler.GeneratedCode("RazorTemplatePreprocessor", "16.4.0.308")]
    public class _MultimediumRazorTemplate : RazorTemplateBase
    {
        public Milanor.Building.Common.Model.IMultimedium Model { get; set; }

        public override void Execute()
        {
WriteLiteral("<img");

WriteAttribute("src", " src=\"", "\"", 
new Tuple<string, object, bool>("", this.Model.Type == MultimediumType.IMAGE ? (Object)(this.Model.GetUrl()) : (Object)(this.Model.GetVideoSnapshotUrl()), false)
);

WriteLiteral(" alt=\"Issue Photo\"");

WriteLiteral(" />\r\n");

        }
    }
}
