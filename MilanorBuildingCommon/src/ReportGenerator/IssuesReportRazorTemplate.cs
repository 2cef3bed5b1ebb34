using System;
using System.CodeDom.Compiler;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.ReportGenerator.ViewModel;

namespace Milanor.Building.Common.ReportGenerator
{
    using System;

    [GeneratedCode("RazorTemplatePreprocessor", "17.4.0.312")]
    public class IssuesReportRazorTemplate : RazorTemplateBase
    {
        public Milanor.Building.Common.Model.Report.IssuesReport Model
        {
            get;
            set;
        }

        private void Raw(string html)
        {
            WriteLiteral(html);
        }
        public override void Execute()
        {
            WriteLiteral("<div");

            WriteLiteral(" class=\"page\"");

            WriteLiteral(" style=\"margin: 20px\"");

            WriteLiteral(">\r\n");



#line 3 "..\..\ReportGenerator\IssuesReportRazorTemplate.cshtml"
            foreach (var issue in Model.Issues)
            {
                var issueViewModel = new IssueViewModel()
                {
                    Issue = issue,
                    ShowFullLocation = true
                };
                var model = new _IssueRazorTemplate()
                {
                    Model = issueViewModel
                };
                Raw(model.GenerateString().Trim());
            }


#line default
#line hidden
            WriteLiteral("</div>\r\n\r\n");

        }
    }
}
#pragma warning restore 1591
