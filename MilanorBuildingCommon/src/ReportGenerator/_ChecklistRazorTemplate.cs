namespace Milanor.Building.Common.ReportGenerator
{
    using System;
    using System.CodeDom.Compiler;
    using Milanor.Building.Common.ReportGenerator.ViewModel;
    
    #line 1 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
    using System;
    
    #line default
    #line hidden
    
    #line 2 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
    
    #line default
    #line hidden
    
    #line 3 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
    using Milanor.Building.Common.Model;
    
    #line default
    #line hidden
    
    #line 4 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
    using Milanor.Building.Common.Model.Report;
    
    #line default
    #line hidden
    
    #line 5 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
    using Milanor.Building.Common.ReportGenerator.ViewModel;
    
    #line default
    #line hidden
    using Milanor.Common.Enums;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.4.0.308")]
    public class _ChecklistRazorTemplate : RazorTemplateBase
    {
#line hidden
        #line 9 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
  
    public ChecklistViewModel Model { get; set; }
    
    void Raw(string html)
    {
        WriteLiteral(html); 
    }

        #line default
        #line hidden

public override void Execute()
{
            
            #line 16 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
 if (Model.Checklist != null)
{
    foreach (var checkpointInChecklist in Model.Checklist.GetAllNodes(true))
    {
        if ((!Model.IsAppendix && checkpointInChecklist.ShowInReport()) || (Model.IsAppendix && checkpointInChecklist.ShowInAppendix()))
        {

            
            #line default
            #line hidden
WriteLiteral("            <header");

WriteAttribute("id", " id=\"", "\"", new System.Tuple<string, object, bool>[]{
new System.Tuple<string, object, bool>("", (object)"title_checklistNode_", true), 
new System.Tuple<string, object, bool>("", (object)checkpointInChecklist.Id, false)});

            
            #line 22 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral(" class=\"subheader mt-2 avoid-page-break\"");

WriteLiteral(">");


            
            #line default
            #line hidden
            
            #line 22 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
                                                                               Write(checkpointInChecklist.Label);

            
            #line default
            #line hidden
WriteLiteral("</header>\r\n");



            
            #line 23 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
             if ((!Model.IsAppendix && checkpointInChecklist.ShowCheckPointsInReport()) || (Model.IsAppendix && checkpointInChecklist.ShowCheckPointsInAppendix()))
            { 

            
            #line default
            #line hidden
WriteLiteral("                <div");

WriteLiteral(" class=\"checkpoints avoid-page-break\"");

WriteLiteral(">\r\n                    <div");

WriteLiteral(" class=\"checkpoint-articles\"");

WriteLiteral(">\r\n");


            
            #line 26 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
                          
                        var _checkpointsViewModel = new CheckPointsViewModel { CheckPoints = checkpointInChecklist.CheckPoints, IsAppendix = Model.IsAppendix };
                        var tempCheckpoints = new _CheckPointsRazorTemplate() { Model = _checkpointsViewModel };
                        string articles = tempCheckpoints.GenerateString();

            
            #line default
            #line hidden
            
            #line 30 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
               Raw(articles); 
            
            #line default
            #line hidden
WriteLiteral("\r\n                    </div>\r\n                </div>\r\n");


            
            #line 33 "../../ReportGenerator/Templates/ChecklistRazorTemplate.cshtml"
            }
        }
    }
}

            
            #line default
            #line hidden
WriteLiteral("\r\n");


}
#pragma warning restore 1591
    }
}
