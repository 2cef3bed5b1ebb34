namespace Milanor.Building.Common.ReportGenerator
{
    using System;
    using System.CodeDom.Compiler;
    using System.Linq;
    using Milanor.Building.Common.Model;
    
    #line 1 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
    using Milanor.Building.Common.Model.Report;
    
    #line default
    #line hidden
    
    #line 2 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
    using Milanor.Building.Common.Translations;
    
    #line default
    #line hidden
    
    #line 3 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
    using System;
    
    #line default
    #line hidden
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "2.6.0.0")]
    public class _DetailedActionRazorTemplate : RazorTemplateBase
    {
#line hidden

    public ReportDetailedAction Model { get; set; }

public override void Execute()
{
WriteLiteral("<style");

WriteLiteral(" type=\"text/css\"");

WriteLiteral(">\n\n    .detailed-action {\n        padding-top: 0.5rem;\n        padding-bottom: 0.5rem;\n    }\n\n        .detailed-action:first-of-type {\n            border: none;\n        }\n\n    .action-issues ul {\n        list-style-type: disc;\n    }\n</style>\n");


WriteLiteral("<article");

WriteLiteral(" class=\"detailed-action avoid-page-break\"");

WriteLiteral(">\n    <p");

WriteLiteral(" class=\"mb-1\"");

WriteLiteral(">\n        <strong>");


            
            #line 33 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
           Write(Model.Type.GetTranslation());

            
            #line default
            #line hidden
WriteLiteral("</strong>\n");


            
            #line 34 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
         if (Model.Urgency != null)
        {

            
            #line default
            #line hidden
WriteLiteral("            <strong>(");


            
            #line 36 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
               Write(Localization.Urgent);

            
            #line default
            #line hidden
WriteLiteral(")</strong>\n");


            
            #line 37 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
WriteLiteral("    </p>\n");


            
            #line 39 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
         if (!string.IsNullOrEmpty(Model.Instructions))
        {
            
            
            #line default
            #line hidden
WriteLiteral("        <p");

WriteLiteral(" class=\"mb-2\"");

WriteLiteral(">");


            
            #line 41 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                         Write(Model.Instructions);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");


            
            #line 42 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
WriteLiteral("    ");


            
            #line 43 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
     if (!string.IsNullOrEmpty(Model.InterventionTeam))
    {

            
            #line default
            #line hidden
WriteLiteral("        <p");

WriteLiteral(" class=\"mb-1\"");

WriteLiteral(">");


            
            #line 45 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                     Write(Localization.InterventionTeam);

            
            #line default
            #line hidden
WriteLiteral(": ");


            
            #line 45 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                                                             Write(Model.InterventionTeam);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");


            
            #line 46 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("    ");


            
            #line 47 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
     if (Model.DueDate != null)
    {

            
            #line default
            #line hidden
WriteLiteral("        <p");

WriteLiteral(" class=\"mb-1\"");

WriteLiteral(">");


            
            #line 49 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                     Write(Localization.DueDate);

            
            #line default
            #line hidden
WriteLiteral(": ");


            
            #line 49 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                                                Write(Model.DueDate.Value.ToLocalTime().DateTime.ToShortDateString());

            
            #line default
            #line hidden
WriteLiteral("</p>\n");


            
            #line 50 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("    ");


            
            #line 51 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
     if (Model.Issues != null && Model.Issues.Any())
    {

            
            #line default
            #line hidden
WriteLiteral("        <div");

WriteLiteral(" class=\"mt-1 mb-1 pl-1 action-issues\"");

WriteLiteral(">\n            <strong>");


            
            #line 53 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
               Write(Localization.Issues);

            
            #line default
            #line hidden
WriteLiteral(":</strong>\n            <ul");

WriteLiteral(" class=\"ml-2\"");

WriteLiteral(">\n");


            
            #line 54 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                 foreach (var issue in Model.Issues)
                {

            
            #line default
            #line hidden
WriteLiteral("                    <li");

WriteLiteral(" class=\"mt-1\"");

WriteLiteral(">\n                        <p>\n                            <strong>");


            
            #line 57 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                               Write(issue.Category.GetTranslation());

            
            #line default
            #line hidden
WriteLiteral("</strong>\n");


            
            #line 58 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                             if (issue.Type != null)
                            {

            
            #line default
            #line hidden
WriteLiteral("                                <strong>- ");


            
            #line 60 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                                      Write(EnumTranslations.GetTranslation(issue.Type ?? Enums.IssueType.Other));

            
            #line default
            #line hidden
WriteLiteral("</strong>\n");


            
            #line 61 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                            }

            
            #line default
            #line hidden
WriteLiteral("                        </p>\n");


            
            #line 63 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                         if (!string.IsNullOrEmpty(issue.Description))
                        {

            
            #line default
            #line hidden
WriteLiteral("                            <p");

WriteLiteral(" class=\"mt-1\"");

WriteLiteral(">");


            
            #line 65 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                                             Write(issue.Description);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");


            
            #line 66 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                        }

            
            #line default
            #line hidden
WriteLiteral("                        ");


            
            #line 67 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                         if (!string.IsNullOrEmpty(issue.Location))
                        {

            
            #line default
            #line hidden
WriteLiteral("                            <p");

WriteLiteral(" class=\"mt-1 text-grey\"");

WriteLiteral(">");


            
            #line 69 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                                                     Write(Localization.Location);

            
            #line default
            #line hidden
WriteLiteral(": ");


            
            #line 69 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                                                                    Write(issue.Location);

            
            #line default
            #line hidden
WriteLiteral("</p>\n");


            
            #line 70 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                        }

            
            #line default
            #line hidden
WriteLiteral("                    </li>\n");


            
            #line 72 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                }

            
            #line default
            #line hidden
WriteLiteral("            </ul>\n        </div>\n");


            
            #line 74 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("\n    <p");

WriteLiteral(" class=\"text-grey\"");

WriteLiteral(">\n\n");


            
            #line 77 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
         if (Model.CreatedOn != null)
        {

            
            #line default
            #line hidden
WriteLiteral("            <span>");


            
            #line 79 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
             Write(Localization.CreatedOn);

            
            #line default
            #line hidden
WriteLiteral(" ");


            
            #line 79 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                                    Write(Model.CreatedOn.Value.ToLocalTime().DateTime.ToShortDateString());

            
            #line default
            #line hidden
WriteLiteral("</span>\n");


            
            #line 80 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
WriteLiteral("        ");


            
            #line 81 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
         if (!string.IsNullOrEmpty(Model.CreatorName))
        {

            
            #line default
            #line hidden
WriteLiteral("            <span>");


            
            #line 83 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
             Write(Localization.By);

            
            #line default
            #line hidden
WriteLiteral(" ");


            
            #line 83 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
                                   Write(Model.CreatorName);

            
            #line default
            #line hidden
WriteLiteral("</span>\n");


            
            #line 84 "../../ReportGenerator/Templates/DetailedActionRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
WriteLiteral("    </p>\n</article>");


}
#pragma warning restore 1591
    }
}
