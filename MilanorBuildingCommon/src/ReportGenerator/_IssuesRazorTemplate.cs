using Milanor.Building.Common.ReportGenerator.ViewModel;

namespace Milanor.Building.Common.ReportGenerator
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.308")]
    public class _IssuesRazorTemplate : RazorTemplateBase
    {
public IssuesViewModel Model { get; set; }

        private void Raw(string html)
        {
            WriteLiteral(html);
        }

        #line hidden
        public override void Execute()
        {
            
            #line 6 "Common\ReportGenerator\_IssuesRazorTemplate.cshtml"
 foreach (var issue in Model.Issues)
{
    var issueReport = new _IssueRazorTemplate
    {
        Model = new IssueViewModel
        {
            Issue = issue,
            ShowFullLocation = Model.ShowFullLocations
        }
    };
    
            
            #line default
            #line hidden
            
            #line 16 "Common\ReportGenerator\_IssuesRazorTemplate.cshtml"
Raw(issueReport.GenerateString());

            
            #line default
            #line hidden
            
            #line 16 "Common\ReportGenerator\_IssuesRazorTemplate.cshtml"
                              
}

            
            #line default
            #line hidden
WriteLiteral("\r\n");

        }
    }
}
