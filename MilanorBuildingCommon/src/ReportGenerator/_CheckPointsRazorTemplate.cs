namespace Milanor.Building.Common.ReportGenerator
{
    using System;
    using System.CodeDom.Compiler;
    using System.Linq;
    using Milanor.Building.Common.ReportGenerator.ViewModel;
    
    #line 1 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
    using System;
    
    #line default
    #line hidden
    
    #line 3 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
    
    #line default
    #line hidden
    
    #line 4 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
    using System.Linq;
    
    #line default
    #line hidden
    
    #line 5 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
    using Milanor.Building.Common.Model;
    
    #line default
    #line hidden
    
    #line 6 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
    using Milanor.Building.Common.Model.Report;
    
    #line default
    #line hidden
    
    #line 7 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
    using Milanor.Building.Common.Translations;
    
    #line default
    #line hidden
    
    #line 8 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
    using Milanor.Building.Common.ReportGenerator.ViewModel;
    
    #line default
    #line hidden
    using System.Linq;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.308")]
    public class _CheckPointsRazorTemplate : RazorTemplateBase
    {
#line hidden
        #line 13 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
  
    public CheckPointsViewModel Model { get; set; }
    
    void Raw(string html)
    {
        WriteLiteral(html); 
    }

        #line default
        #line hidden

public override void Execute()
{
WriteLiteral("<div");

WriteLiteral(" class=\"checkpoints-container\"");

WriteLiteral(">\r\n");



            
            #line 18 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
     foreach (var checkpoint in Model.CheckPoints.Where(m => (!Model.IsAppendix && m.ShowInReport()) || (Model.IsAppendix && m.ShowInAppendix())))
    {

            
            #line default
            #line hidden
WriteLiteral("        <article");

WriteLiteral(" class=\"checkpoint\"");

WriteLiteral(">\r\n            <div");

WriteLiteral(" class=\"checkpoint-detail-row avoid-page-break\"");

WriteLiteral(">\r\n\r\n                <div");

WriteLiteral(" class=\"checkpoint-details\"");

WriteLiteral(">\r\n                    <div");

WriteLiteral(" class=\"d-flex justify-content-between\"");

WriteLiteral(">\r\n                        <strong>");


            
            #line 27 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                           Write(checkpoint.TemplateCheckPoint.Label);

            
            #line default
            #line hidden
WriteLiteral("</strong>\r\n");


            
            #line 28 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                         if (checkpoint.Value != null)
                        {
                            if (Milanor.Building.Common.Rules.Business.CheckPointBusinessRules.IsNegativeAttentionPoint(checkpoint.TemplateCheckPoint.ValueType, checkpoint.Value.Value))
                            {

            
            #line default
            #line hidden
WriteLiteral("                                <strong");

WriteLiteral(" class=\"text-error\"");

WriteLiteral(">");


            
            #line 31 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                                                                   Write(EnumTranslations.GetTranslation(checkpoint.Value.Value));

            
            #line default
            #line hidden
WriteLiteral("</strong>\r\n");


            
            #line 32 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                            }
                            else
                            {

            
            #line default
            #line hidden
WriteLiteral("                                <strong>");


            
            #line 35 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                                   Write(EnumTranslations.GetTranslation(checkpoint.Value.Value));

            
            #line default
            #line hidden
WriteLiteral("</strong>\r\n");


            
            #line 36 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                            }
                        }
                        else if (checkpoint.DateTimeValue != null)
                        {

            
            #line default
            #line hidden
WriteLiteral("                            <strong>");


            
            #line 39 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                               Write(checkpoint.DateTimeValue.Value.ToShortDateString());

            
            #line default
            #line hidden
WriteLiteral("</strong>\r\n");


            
            #line 40 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                        }
                        else
                        {

            
            #line default
            #line hidden
WriteLiteral("                            <strong>");


            
            #line 43 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                               Write("...");

            
            #line default
            #line hidden
WriteLiteral("</strong>\r\n");


            
            #line 44 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                        }
            
            #line default
            #line hidden
WriteLiteral("                    </div>\r\n");


            
            #line 46 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                     if (!string.IsNullOrEmpty(checkpoint.Comment))
                    {

            
            #line default
            #line hidden
WriteLiteral("                        <div");

WriteLiteral(" class=\"checkpoint-comment\"");

WriteLiteral(">");


            
            #line 48 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                                    Write(checkpoint.Comment);

            
            #line default
            #line hidden
WriteLiteral("</div>\r\n");


            
            #line 49 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
WriteLiteral("                </div>\r\n\r\n                <div");

WriteLiteral(" class=\"checkpoint-detail-photos\"");

WriteLiteral(">\r\n");


            
            #line 53 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                     foreach (var item in checkpoint.Multimedia.Take(2))
                    {

            
            #line default
            #line hidden
WriteLiteral("                        <div>\r\n                            <div");

WriteLiteral(" class=\"image-centered\"");

WriteLiteral(">\r\n                                <img");

WriteAttribute("src", " src=\"", "\"", new System.Tuple<string, object, bool>[]{
new System.Tuple<string, object, bool>("", (object)item.GetUrl(), false)});

WriteLiteral(" alt=\"Issue Photo\"");

WriteLiteral(" />\r\n                            </div>\r\n                            <p");

WriteLiteral(" align=\"center\"");

WriteLiteral(">");


            
            #line 57 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                                     Write(item.Comment);

            
            #line default
            #line hidden
WriteLiteral("</p>\r\n                        </div>\r\n");


            
            #line 59 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
WriteLiteral("                </div>\r\n\r\n            </div>\r\n\r\n");


            
            #line 64 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
             if (checkpoint.Multimedia.Count > 2)
            {

            
            #line default
            #line hidden
WriteLiteral("                <div");

WriteLiteral(" class=\"checkpoint-detail-row avoid-page-break\"");

WriteLiteral(">\r\n                    <div></div>\r\n                    <div");

WriteLiteral(" class=\"checkpoint-detail-photos\"");

WriteLiteral(">\r\n");


            
            #line 67 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                         foreach (var item in checkpoint.Multimedia.Skip(2))
                        {

            
            #line default
            #line hidden
WriteLiteral("                        <div>\r\n                            <div");

WriteLiteral(" class=\"image-centered\"");

WriteLiteral(">\r\n                                <img");

WriteAttribute("src", " src=\"", "\"", new System.Tuple<string, object, bool>[]{
new System.Tuple<string, object, bool>("", (object)item.GetUrl(), false)});

WriteLiteral(" alt=\"Issue Photo\"");

WriteLiteral(" />\r\n                            </div>\r\n                            <p");

WriteLiteral(" align=\"center\"");

WriteLiteral(">");


            
            #line 71 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                                     Write(item.Comment);

            
            #line default
            #line hidden
WriteLiteral("</p>\r\n                        </div>\r\n");


            
            #line 73 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
WriteLiteral("                    </div>\r\n                </div>\r\n");


            
            #line 76 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
            }

            
            #line default
            #line hidden
WriteLiteral("\r\n");


            
            #line 78 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
             

                var issues = Model.IsAppendix ? checkpoint.AppendixIssues : checkpoint.ReportIssues;

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");


            
            #line 82 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
             if (issues.Any())
            {

            
            #line default
            #line hidden
WriteLiteral("                <div");

WriteLiteral(" class=\"issues\"");

WriteLiteral(">\r\n                    <div");

WriteLiteral(" class=\"issue-articles\"");

WriteLiteral(">\r\n");


            
            #line 85 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                          
                        var _issuesViewModel = new IssuesViewModel { Issues = issues };
                        var tempIssues = new _IssuesRazorTemplate() { Model = _issuesViewModel };
                        string content = tempIssues.GenerateString();

            
            #line default
            #line hidden
            
            #line 89 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
               Raw(content);

            
            #line default
            #line hidden
WriteLiteral("\r\n                    </div>\r\n                </div>\r\n");


            
            #line 92 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
            }

            
            #line default
            #line hidden
WriteLiteral("        </article>\r\n");


            
            #line 94 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("\r\n");


            
            #line 96 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
     if (!Model.IsAppendix && Model.CheckPoints.Any(m=>!m.ShowInReport()))
    {

            
            #line default
            #line hidden
WriteLiteral("        <article");

WriteLiteral(" class=\"checkpoint avoid-page-break\"");

WriteLiteral(">");


WriteLiteral("\r\n        <div");

WriteLiteral(" class=\"checkpoint-detail-row\"");

WriteLiteral(" style=\"justify-content: flex-start\"");

WriteLiteral(">\r\n            <span>");


            
            #line 99 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
             Write(Localization.EmptyCheckPoints);

            
            #line default
            #line hidden
WriteLiteral(" :</span>\r\n            <ul");

WriteLiteral(" class=\"empty-checkpoints\"");

WriteLiteral(">\r\n");


            
            #line 101 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                 foreach (var checkpoint in Model.CheckPoints.Where(m => !m.ShowInReport()))
                {

            
            #line default
            #line hidden
WriteLiteral("                    <li>");


            
            #line 103 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                   Write(checkpoint.TemplateCheckPoint.Label);

            
            #line default
            #line hidden
WriteLiteral("</li>\r\n");


            
            #line 104 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
                }

            
            #line default
            #line hidden
WriteLiteral("            </ul>\r\n        </div>\r\n    </article>\r\n");


            
            #line 107 "../../ReportGenerator/Templates/CheckPointsRazorTemplate.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("</div>\r\n\r\n");


}
#pragma warning restore 1591
    }
}
