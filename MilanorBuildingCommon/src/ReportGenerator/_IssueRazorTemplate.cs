using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.ReportGenerator.ViewModel;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Enums = Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.ReportGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Milanor.Building.Common.Model.Report;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "2.6.0.0")]
    public class _IssueRazorTemplate : RazorTemplateBase
    {
public IssueViewModel Model { get; set; }

        private void Raw(string html)
        {
            WriteLiteral(html);
        }

        #line hidden
        
        public override void Execute()
        {
WriteLiteral("<article");

WriteLiteral(" class=\"issue\"");

WriteLiteral(">\n    <div");

WriteLiteral(" class=\"issue-detail-row avoid-page-break\"");

WriteLiteral(">\n        <div");

WriteLiteral(" class=\"issue-details\"");

WriteLiteral(">\n            <div");

WriteLiteral(" class=\"d-flex\"");

WriteLiteral(">\n                <div");

WriteLiteral(" class=\"issue-icon mr-1\"");

WriteLiteral(">\n                    <svg");

WriteLiteral(" viewBox=\"0 0 44 44\"");

WriteLiteral(">\n                        <use");

WriteAttribute("xlink:href", " xlink:href=\"", "\"", new System.Tuple<string, object, bool>[]{
new System.Tuple<string, object, bool>("", (object)("#icons_issue_"), true), 
new System.Tuple<string, object, bool>("", (object)(Model.Issue.Category), false)
});

WriteLiteral(" />\n                    </svg>\n                </div>\n                <div");

WriteLiteral(" class=\"issue-icon-label\"");

WriteLiteral(">\n");






            
            #line 27 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                    if (Model.Issue.Status != Enums.IssueStatus.Default &&
                        Model.Issue.Status != Enums.IssueStatus.Snoozed)
                    {
                        
            
            #line default
            #line hidden
            
            #line 31 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                         Raw("                        <div class=\"mb-1\">");

            
            #line default
            #line hidden
WriteLiteral("\n                            <strong>");

            
            #line 32 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                               Write(EnumTranslations.GetTranslation(@Model.Issue.Status));

            
            #line default
            #line hidden
WriteLiteral("</strong>\n                        </div>\n");

            
            #line 33 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                    }
                    


            
            #line default
            #line hidden
WriteLiteral("                    ");

            
            #line 35 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                     if (!string.IsNullOrEmpty(Model.Issue.Title))
                    {
                        
            
            #line default
            #line hidden
            
            #line 37 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                         Raw("                        <div class=\"mb-1\">");

            
            #line default
            #line hidden
WriteLiteral("\n                            <strong>");

            
            #line 38 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                               Write(Model.Issue.Title);

            
            #line default
            #line hidden
WriteLiteral("</strong>\n");

            
            #line 39 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                             if (Model.Issue.Urgency.HasValue || (Model.Issue.Actions?.Any(a => a.Urgency.HasValue) ?? false))
            {

                
            
            #line default
            #line hidden
WriteLiteral("                                <strong>");

WriteLiteral("- ");

            
            #line 41 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                 Write(Localization.Urgent);

            
            #line default
            #line hidden
WriteLiteral("</strong>\n");

            
            #line 42 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                

            
            #line default
            #line hidden
            
            #line 42 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
            }
            

            
            #line default
            #line hidden
WriteLiteral("                        </div>\n");

            
            #line 44 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                    }


            
            #line default
            #line hidden
WriteLiteral("                    ");

            
            #line 46 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                     if (!string.IsNullOrEmpty(Model.Issue.Description))
                    {
                        
            
            #line default
            #line hidden
            
            #line 48 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                         Raw("                        <div class=\"mb-1\">");

            
            #line default
            #line hidden
WriteLiteral("\n                            <span>");

            
            #line 49 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                             Write(Model.Issue.Description);

            
            #line default
            #line hidden
WriteLiteral("</span>\n                        </div>\n");

            
            #line 51 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                    }


            
            #line default
            #line hidden
WriteLiteral("                    <div>\n");

WriteLiteral("                        ");

            
            #line 54 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                   Write(EnumTranslations.GetTranslation(@Model.Issue.Category));

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 55 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                         if (Model.Issue.Type != null)
                        {

                            
            
            #line default
            #line hidden
WriteLiteral("                            ");

WriteLiteral("(");

            
            #line 57 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                 Write(EnumTranslations.GetTranslation(@Model.Issue.Type.GetValueOrDefault()));

            
            #line default
            #line hidden
WriteLiteral(")\n");

            
            #line 58 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                        }
                   

            
            #line default
            #line hidden
WriteLiteral("                    </div>\n\n");

            
            #line 61 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"

                    if (Model.ShowFullLocation)
                    {
                        
            
            #line default
            #line hidden
            
            #line 64 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                         if (Model.Issue.Location != null)
                        {
                            
            
            #line default
            #line hidden
            
            #line 66 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                             Raw("                            <span class=\"text-grey\">");

            
            #line default
            #line hidden
WriteLiteral("");

            
            #line 66 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                                                              Write(Model.Issue.Location);

            
            #line default
            #line hidden
WriteLiteral("");

            
            #line 66 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                                                                                  Raw("</span>");

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 67 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                        }
                    }
                    else
                    {
                        
            
            #line default
            #line hidden
            
            #line 70 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                         if (Model.Issue.TemplateCheckPointLabel != null)
                        {
                            
            
            #line default
            #line hidden
            
            #line 72 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                             Raw("                            <span>");

Write(Localization.Checkpoint);

WriteLiteral(": ");

            
            #line 72 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                                                              Write(Model.Issue.TemplateCheckPointLabel);

            
            #line default
            #line hidden
WriteLiteral("</span>\n");

            
            #line 73 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                        }


            
            #line default
            #line hidden
            
            #line 75 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                         if (!string.IsNullOrEmpty(Model.Issue.ElementStructureLabel))
                        {
                            
            
            #line default
            #line hidden
            
            #line 77 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                             Raw("                            <span>");

Write(Localization.Element);

WriteLiteral(": ");

            
            #line 77 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                                                                Write(Model.Issue.ElementStructureLabel);

            
            #line default
            #line hidden
WriteLiteral("" + "</span>" + "\n");

            
            #line 78 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                        }
                    }
                    

WriteLiteral("\n");

            
            #line 80 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                     if (Model.Issue.Actions != null && Model.Issue.Actions.Any())
                    {
                        
            
            #line default
            #line hidden
            
            #line 82 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                         Raw("                        <div class=\"issue-actions mt-1 mb-1\">");

            
            #line default
            #line hidden
WriteLiteral("\n                            <label>");

            
            #line 83 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                              Write(Localization.Actions);

            
            #line default
            #line hidden
WriteLiteral(":</label>\n                            <ul>\n");

            
            #line 85 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                  
            
            #line default
            #line hidden
            
            #line 85 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                   foreach (var action in Model.Issue.Actions)
                                  {
                                    
            
            #line default
            #line hidden
            
            #line 87 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                     Raw("                                    <li class=\"ml-1\">");

            
            #line default
            #line hidden
WriteLiteral("\n                                        <label> ");

            
            #line 88 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                           Write(EnumTranslations.GetTranslation(action.Type));

            
            #line default
            #line hidden
WriteLiteral(" - ");

            
            #line 88 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                                                        Write(EnumTranslations.GetTranslation(action.Status));

            
            #line default
            #line hidden
WriteLiteral("</label>\n");

            
            #line 89 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                        

            
            #line default
            #line hidden
            
            #line 89 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                         if (!string.IsNullOrEmpty(action.InterventionTeam))
                                        {
                                            
            
            #line default
            #line hidden
WriteLiteral("                                            ");

WriteLiteral("<label>(");

            
            #line 91 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                         Write(action.InterventionTeam);

            
            #line default
            #line hidden
WriteLiteral(")</label>\n");

            
            #line 92 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                        }
                                        
            
            #line default
            #line hidden
WriteLiteral("                                        ");

            
            #line 93 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                         if (action.Urgency != null)
                                        {
                                            
            
            #line default
            #line hidden
WriteLiteral("                                            ");

WriteLiteral("<strong>");

WriteLiteral("- ");

            
            #line 95 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                      Write(Localization.Urgent);

            
            #line default
            #line hidden
WriteLiteral("</strong>\n");

            
            #line 96 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                        }
                                        

WriteLiteral("                                        ");

            
            #line 97 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                         if (!string.IsNullOrEmpty(action.Feedback))
                                        {
                                            
            
            #line default
            #line hidden
WriteLiteral("                                            ");

WriteLiteral("<div");

WriteLiteral(" class=\"text-grey\"");

WriteLiteral(">");

            
            #line 99 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                          Write(action.Feedback);

            
            #line default
            #line hidden
WriteLiteral("</div>\n");

            
            #line 100 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                        }
                                        
            
            #line default
            #line hidden
WriteLiteral("                                    ");

WriteLiteral("" + "</li>" + "\n");

            
            #line 101 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                }
                                

WriteLiteral("                            ");

WriteLiteral("</ul>\n                        </div>\n");

            
            #line 104 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                    }
                    

            
            #line default
            #line hidden
WriteLiteral("                </div>\n            </div>\n            <span");

WriteLiteral(" class=\"text-grey\"");

WriteLiteral(">\n");

WriteLiteral("                ");

            
            #line 109 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
           Write(Localization.CreatedOn);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 109 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                        Write(Model.Issue.ObservationDate.ToShortDateString());

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 110 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                 if (Model.Issue.CreatedBy != null)
                {
                    
            
            #line default
            #line hidden
            
            #line 112 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                 Raw("                    <span>");

            
            #line default
            #line hidden
WriteLiteral("");

            
            #line 112 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                             Write(Localization.By);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 112 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                 Write(Model.Issue.CreatedByFullName);

            
            #line default
            #line hidden
WriteLiteral("");

            
            #line 112 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                                                          Raw("</span>");

            
            #line default
            #line hidden
WriteLiteral("\n");

            
            #line 113 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                }
                

WriteLiteral("            ");

WriteLiteral("" + "</span>" + "\n");

            
            #line 115 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
             if (Model.Issue.Status == Enums.IssueStatus.Snoozed && Model.Issue.SnoozedUntil != null)
            {
                
            
            #line default
            #line hidden
WriteLiteral("                ");

WriteLiteral("<span");

WriteLiteral(" class=\"text-grey\"");

WriteLiteral(">\n");

WriteLiteral("                    ");

            
            #line 118 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
               Write(Localization.SnoozedUntil);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 118 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                                               Write(Model.Issue.SnoozedUntil.Value.ToShortDateString());

            
            #line default
            #line hidden
WriteLiteral("\n                ");

WriteLiteral("" + "</span>" + "\n");

            
            #line 120 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
            }
            

WriteLiteral("        ");

WriteLiteral("" + "</div>" + "\n");

WriteLiteral("        ");

WriteLiteral("<div");

WriteLiteral(" class=\"issue-detail-photos\"");

WriteLiteral(">\n");

            
            #line 123 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
             foreach (var multimedium in Model.Issue.Multimedia.Take(2))
            {
                var photo = new _MultimediumRazorTemplate {Model = multimedium};
                Raw(photo.GenerateString());
            }
            

            
            #line default
            #line hidden
WriteLiteral("        ");

WriteLiteral("" + "</div>\n" + "    " + "</div>\n");

            
            #line 128 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
    
            
            #line default
            #line hidden
            
            #line 129 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
     if (Model.Issue.Multimedia.Count() > 2)
    {
        
            
            #line default
            #line hidden
WriteLiteral("        ");

WriteLiteral("<div");

WriteLiteral(" class=\"issue-detail-row avoid-page-break\"");

WriteLiteral(">\n            <div></div>\n            <div");

WriteLiteral(" class=\"issue-detail-photos second-row-photos\"");

WriteLiteral(">\n");

            
            #line 133 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
                 foreach (var multimedium in Model.Issue.Multimedia.Skip(2))
                {
                    var photo = new _MultimediumRazorTemplate {Model = multimedium};
                    Raw(photo.GenerateString());
                }
                

WriteLiteral("            ");

WriteLiteral("</div>\n        ");

WriteLiteral("</div>\n");

            
            #line 138 "Common\ReportGenerator\_IssueRazorTemplate.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("</article>\n\n");

        }
    }
}
