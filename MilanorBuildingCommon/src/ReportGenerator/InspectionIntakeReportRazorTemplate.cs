namespace Milanor.Building.Common.ReportGenerator
{
    using Enums;
    using Model;
    using Model.Report;
    using ReportGenerator.ViewModel;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    
    #line 1 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
    
        #line default
        #line hidden
        
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.440")]
    public class InspectionIntakeReportRazorTemplate : RazorTemplateBase
    {
#line hidden

        
        #line 3 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
        public Building.Common.Model.Report.InspectionReport Model { get; set; }
        
        #line default
        #line hidden
        
        #line 4 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
        private void Raw(string html)
        {
            WriteLiteral(html);
        }

        #line default
        #line hidden


        public override void Execute()
        {
            
            #line 7 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
             
                Building.Common.Model.Report.Summary summary = Model.GetInspectionMetrics();

                var hasConditions = !string.IsNullOrEmpty(this.Model.Comment);
                var hasWeahterCondition = !string.IsNullOrEmpty(this.Model.Conditions);

                var executionDateTime = Model.ExecutedOn ?? DateTime.Now;
                var inspectedStructure = Model.GetReportStructuresFlatList().First();
                var executionDuration = executionDateTime - Model.StartedOn.Value;
            
            
            #line default
            #line hidden
            WriteLiteral("\r\n<div");

            WriteLiteral(" class=\"page\"");

            WriteLiteral(">\r\n    <!-- Inspection details -->\r\n    <header");

            WriteLiteral(" id=\"title_inspection_metrics\"");

            WriteLiteral(" abcpdf-tag-visible=\"\"");

            WriteLiteral(">");

            
            #line 26 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
            Write(Translations.Localization.InspectionDetails);

            
            #line default
            #line hidden
            WriteLiteral("</header>\r\n    <div");

            WriteLiteral(" class=\"inspection-metrics avoid-page-break\"");

            WriteLiteral(">\r\n        ");

            
            #line 28 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
   Write(string.Format(
     Translations.Localization.InspectionPerformedDetails,
     this.Model.ExecutorContact.FullName(),
     Translations.EnumTranslations.GetTranslation(this.Model.Type),
     inspectedStructure.Label,
     executionDateTime.ToString("d"),
     executionDateTime.ToString("t")
     ));

            
            #line default
            #line hidden
            WriteLiteral("\r\n\r\n        <table");

            WriteLiteral(" class=\"modern mt-2 mb-2 pl-1\"");

            WriteLiteral(">\r\n            <thead>\r\n                <tr> <th");

            WriteLiteral(" class=\"text-right\"");

            WriteLiteral(" width=\"25%\"");

            WriteLiteral("></th> <th");

            WriteLiteral(" class=\"text-right\"");

            WriteLiteral("></th> </tr>\r\n            </thead>\r\n            <tbody>\r\n        " +
            "        <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 45 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                   Write(Translations.Localization.Type);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 45 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                       Write(Translations.EnumTranslations.GetTranslation(this.Model.Type));

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n                <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 48 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                   Write(inspectedStructure.Type == StructureType.Site ? @Translations.Localization.Site : Translations.Localization.Building);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 48 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                                                                                                             Write(inspectedStructure.Label);

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 50 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                 if (!string.IsNullOrEmpty(inspectedStructure.Reference))
                {

            
            #line default
            #line hidden
            WriteLiteral("                    <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 52 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                       Write(Translations.Localization.Reference);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 52 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                      Write(inspectedStructure.Reference);

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 54 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                }

            
            #line default
            #line hidden
            WriteLiteral("                ");

            
            #line 55 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                 if (!string.IsNullOrEmpty(Model.BuildingAddress.Format()))
                {

            
            #line default
            #line hidden
            WriteLiteral("                    <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 57 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                       Write(Translations.Localization.Address);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 57 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                    Write(Model.BuildingAddress.Format());

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 59 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                }

            
            #line default
            #line hidden
            WriteLiteral("                <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 61 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                   Write(Translations.Localization.ExecutedOn);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 61 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                              Write(executionDateTime.ToString("g"));

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n                <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 63 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                   Write(Translations.Localization.ExecutedBy);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 63 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                             Write(Model.ExecutorContact.FullName());

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n                <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 65 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                   Write(Translations.Localization.Duration);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 65 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                          Write(((int)executionDuration.TotalHours).ToString() + executionDuration.ToString(@"\:mm"));

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 67 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                 if (inspectedStructure.Type == StructureType.Site)
                {

            
            #line default
            #line hidden
            WriteLiteral("                    <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 69 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                       Write(Translations.Localization.Buildings);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 69 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                 Write(inspectedStructure.Children.Where(s => s.Type == StructureType.Building).Count());

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 71 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                }
                else
                {

            
            #line default
            #line hidden
            WriteLiteral("                    <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 74 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                       Write(Translations.Localization.Floors);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 74 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                Write(inspectedStructure.Children.Where(s => s.Type == StructureType.Floor).Count());

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 76 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                }

            
            #line default
            #line hidden
            WriteLiteral("            </tbody>\r\n        </table>\r\n\r\n");

            
            #line 80 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
         if (Model.InspectionContacts?.Any() ?? false)
        {

            
            #line default
            #line hidden
            WriteLiteral("            <header");

            WriteLiteral(" abcpdf-tag-visible=\"\"");

            WriteLiteral(" class=\"subheader mt-2 avoid-page-break\"");

            WriteLiteral(">1. ");

            
            #line 81 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                            Write(Translations.Localization.ContactInfo);

            
            #line default
            #line hidden
            WriteLiteral("</header>\r\n");

            WriteLiteral("            <table");

            WriteLiteral(" class=\"modern mt-2 mb-2 pl-1\"");

            WriteLiteral(">\r\n                <thead>\r\n                    <tr>\r\n                 " +
            "       <th");

            WriteLiteral(" class=\"text-right\"");

            WriteLiteral(" width=\"25%\"");

            WriteLiteral(">");

            
            #line 86 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                                     Write(Translations.Localization.Function);

            
            #line default
            #line hidden
            WriteLiteral("</th>\r\n                        <th");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 87 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                              Write(Translations.Localization.Name);

            
            #line default
            #line hidden
            WriteLiteral("</th>\r\n                        <th");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 88 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                              Write(Translations.Localization.Phone);

            
            #line default
            #line hidden
            WriteLiteral("</th>\r\n                        <th");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 89 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                              Write(Translations.Localization.Email);

            
            #line default
            #line hidden
            WriteLiteral("</th>\r\n                    </tr>\r\n                </thead>\r\n        " +
            "        <tbody>\r\n");

            
            #line 92 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                     foreach (var item in Model.InspectionContacts)
                    {

            
            #line default
            #line hidden
            WriteLiteral("                        <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral(">\r\n                            <td>");

            
            #line 94 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                           Write(Translations.EnumTranslations.GetTranslation(item.Key ?? StructureContactType.Other));

            
            #line default
            #line hidden
            WriteLiteral("</td>\r\n                            <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 95 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                              Write(item.Value.FullName());

            
            #line default
            #line hidden
            WriteLiteral("</td>\r\n                            <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 96 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                              Write(item.Value.Telephone);

            
            #line default
            #line hidden
            WriteLiteral("</td>\r\n                            <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 97 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                              Write(item.Value.Email);

            
            #line default
            #line hidden
            WriteLiteral("</td>\r\n                        </tr>\r\n");

            
            #line 99 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
            WriteLiteral("                </tbody>\r\n            </table>\r\n");

            
            #line 102 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
            WriteLiteral("\r\n");

            
            #line 104 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
          if (!(string.IsNullOrEmpty(Model.Temperature) && string.IsNullOrEmpty(Model.Weather)) || !string.IsNullOrEmpty(Model.Comment))
        {

            
            #line default
            #line hidden
            WriteLiteral("            <header");

            WriteLiteral(" abcpdf-tag-visible=\"\"");

            WriteLiteral(" class=\"subheader mt-2 avoid-page-break\"");

            WriteLiteral(">");

            
            #line 105 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                           Write(Model.InspectionContacts?.Any() ?? false ? "2" : "1");

            
            #line default
            #line hidden
            WriteLiteral(". ");

            
            #line 105 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                                                         Write(Translations.Localization.Conditions);

            
            #line default
            #line hidden
            WriteLiteral("</header>\r\n");

            WriteLiteral("            <table");

            WriteLiteral(" class=\"modern mt-2 mb-2 pl-1\"");

            WriteLiteral(">\r\n                <thead>\r\n                    <tr> <th");

            WriteLiteral(" class=\"text-right\"");

            WriteLiteral(" width=\"25%\"");

            WriteLiteral("></th> <th");

            WriteLiteral(" class=\"text-right\"");

            WriteLiteral("></th> </tr>\r\n                </thead>\r\n                <tbody>\r\n");

            
            #line 110 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                     if (!string.IsNullOrEmpty(Model.Temperature))
                    {

            
            #line default
            #line hidden
            WriteLiteral("                        <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 112 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                       Write(Translations.Localization.Temperature);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 112 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                        Write(Model.Temperature);

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 113 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
            WriteLiteral("                    ");

            
            #line 114 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                     if (!string.IsNullOrEmpty(Model.Weather))
                    {

            
            #line default
            #line hidden
            WriteLiteral("                        <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 116 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                       Write(Translations.Localization.Weather);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 116 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                     Write(Model.Weather);

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 117 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
            WriteLiteral("                    ");

            
            #line 118 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                     if (!string.IsNullOrEmpty(Model.Conditions))
                    {

            
            #line default
            #line hidden
            WriteLiteral("                        <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 120 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                       Write(Translations.Localization.Comments);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 120 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                      Write(Model.Conditions);

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 121 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
            WriteLiteral("                    ");

            
            #line 122 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                     if (!string.IsNullOrEmpty(Model.Comment))
                    {

            
            #line default
            #line hidden
            WriteLiteral("                        <tr");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral("> <td>");

            
            #line 124 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                       Write(Translations.Localization.Comments);

            
            #line default
            #line hidden
            WriteLiteral("</td> <td");

            WriteLiteral(" class=\"text-left\"");

            WriteLiteral(">");

            
            #line 124 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                                                  Write(Model.Comment);

            
            #line default
            #line hidden
            WriteLiteral("</td> </tr>\r\n");

            
            #line 125 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
            WriteLiteral("                </tbody>\r\n            </table>\r\n");

            
            #line 128 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
            WriteLiteral("    </div>\r\n\r\n    <div");

            WriteLiteral(" style=\"page-break-before:always\"");

            WriteLiteral(">&nbsp;</div>\r\n\r\n    <!-- Inspection Building -->\r\n    <header");

            WriteLiteral(" id=\"title_inspection\"");

            WriteLiteral(" abcpdf-tag-visible=\"\"");

            WriteLiteral(" class=\"mt-2\"");

            WriteLiteral(">");

            
            #line 135 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
             Write(inspectedStructure.Label);

            
            #line default
            #line hidden
            WriteLiteral("</header>\r\n\r\n");

            
            #line 137 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
     foreach (var structure in Model.GetReportStructuresFlatList())
    {

            
            #line default
            #line hidden
            
            #line 138 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
   Raw(new _StructureRazorTemplate
   {
      Model = new StructureViewModel
      {
         Structure = structure, 
         InspectionType = Model.Type, 
         IsAppendix = false
      }
   }.GenerateString());

            
            #line default
            #line hidden
            
            #line 147 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
    }

            
            #line default
            #line hidden
            WriteLiteral("\r\n    <!--Signature-->\r\n    <div");

            WriteLiteral(" class=\"avoid-page-break\"");

            WriteLiteral(">\r\n        <header");

            WriteLiteral(" class=\"mt-2\"");

            WriteLiteral(">");

            
            #line 150 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                               Write(Translations.Localization.Signature);

            
            #line default
            #line hidden
            WriteLiteral("</header>\r\n        <div");

            WriteLiteral(" class=\"mt-2 mb-2 ml-2\"");

            WriteLiteral(">");

            
            #line 151 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                Write(Model.ExecutorContact.FullName());

            
            #line default
            #line hidden
            WriteLiteral("</div>\r\n");

            
            #line 152 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
         if (Model.InspectionSignature != null && Model.InspectionSignature.Multimedium != null)
{

            
            #line default
            #line hidden
            WriteLiteral("            <img");

            WriteAttribute("src", " src=\"", "\"", new System.Tuple<string, object, bool>[]
            {
            new System.Tuple<string, object, bool>("", Model.InspectionSignature.Multimedium.GetUrl(), false)
            });

            WriteLiteral(" alt=\"\"");

            WriteLiteral(" class=\"signature ml-2\"");

            WriteLiteral(" />\r\n");

            
            #line 154 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
}
else
{

            
            #line default
            #line hidden
            WriteLiteral("            <div");

            WriteLiteral(" class=\"signature ml-2\"");

            WriteLiteral("></div>\r\n");

            
            #line 156 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
}

            
            #line default
            #line hidden
            WriteLiteral("        <div");

            WriteLiteral(" class=\"ml-2 mt-2\"");

            WriteLiteral(">");

            
            #line 157 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                Write(Translations.Localization.ExecutedOn);

            
            #line default
            #line hidden
            WriteLiteral(": ");

            
            #line 157 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                                                                                 Write(Model.ExecutedOn?.ToShortDateString() ?? @" - ");

            
            #line default
            #line hidden
            WriteLiteral("</div>\r\n    </div>\r\n</div>\r\n");

            
            #line 161 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
 if (Model.GetAppendixIssues().Any())
{

            
            #line default
            #line hidden
            WriteLiteral("    <div");

            WriteLiteral(" style=\"page-break-before:always\"");

            WriteLiteral(">&nbsp;</div>\r\n");

            WriteLiteral("    <div");

            WriteLiteral(" class=\"page\"");

            WriteLiteral(">\r\n        <header");

            WriteLiteral(" id=\"title_appendix\"");

            WriteLiteral(" abcpdf-tag-visible=\"\"");

            WriteLiteral(">");

            
            #line 165 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
                         Write(Translations.Localization.Appendix);

            
            #line default
            #line hidden
            WriteLiteral("</header>\r\n\r\n");

            
            #line 167 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
        Raw(new _ChecklistRazorTemplate
        {
            Model = new ChecklistViewModel
            {
                Checklist = Model.Checklist,
                IsAppendix = true
            }
        }.GenerateString());

            
            #line default
            #line hidden
            WriteLiteral("\r\n\r\n");

            
            #line 177 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
        foreach (var structure in Model.GetReportStructuresFlatList())
        {

            
            #line default
            #line hidden
            
            #line 178 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
       Raw(new _StructureRazorTemplate
       {
          Model = new StructureViewModel
          {
             Structure = structure,
             InspectionType = Model.Type,
             IsAppendix = true
          }
       }.GenerateString());

            
            #line default
            #line hidden
            
            #line 187 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
            WriteLiteral("    </div>\r\n");

            
            #line 189 "../../ReportGenerator/InspectionIntakeReportRazorTemplate.cshtml"
}

            
            #line default
            #line hidden
        }
    }
}
#pragma warning restore 1591
