using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.ReportGenerator;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.ReportGenerator.ViewModel;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.Common.ReportGenerator
{
    [System.CodeDom.Compiler.GeneratedCode("RazorTemplatePreprocessor", "17.0.0.343")]
    public class _StructureRazorTemplate : RazorTemplateBase
    {
        public Milanor.Building.Common.ReportGenerator.ViewModel.StructureViewModel Model { get; set; }

        private void Raw(string html) {
            WriteLiteral(html);
        }

        public override void Execute()
        {
            
  
    string numeric = Model.Structure.GetNumeric(Model.InspectionType, Model.IsAppendix);
    
    bool showTitle = ((!Model.IsAppendix && Model.Structure.ShowTitleInReport(Model.InspectionType)) || (Model.IsAppendix && Model.Structure.ShowTitleInAppendix(Model.InspectionType)));
    bool showSomethingElse = ((!Model.IsAppendix && Model.Structure.ShowInReport(Model.InspectionType)) || (Model.IsAppendix && Model.Structure.ShowInAppendix(Model.InspectionType)));

WriteLiteral("\r\n\r\n");

    if (showTitle || showSomethingElse)
    {

WriteLiteral("    <div>\r\n");

        if (showTitle)
        {
            if (!String.IsNullOrEmpty(numeric))
            {

WriteLiteral("                <header");

WriteAttribute("id", " id=\"", "\"", 
new Tuple<string, object, bool>("", "title_structure_", true), 
new Tuple<string, object, bool>("", Model.Structure.Id, false)
);

WriteLiteral(" abcpdf-tag-visible=\"\"");

WriteLiteral(" class=\"subheader mt-2 avoid-page-break\"");

WriteLiteral(">");

Write(numeric);

WriteLiteral(" ");

Write(Model.Structure.Label);

WriteLiteral("</header>\r\n");

            }
        }

WriteLiteral("        ");

        if (showSomethingElse)
        {
            if (!String.IsNullOrEmpty(Model.Structure.Description))
            {

WriteLiteral("                <div");

WriteLiteral(" class=\"structure-section-header avoid-page-break\"");

WriteLiteral(">\r\n                    <h5>");

Write(Localization.Description);

WriteLiteral("</h5>\r\n                    <div>\r\n");

WriteLiteral("                        ");

Write(Model.Structure.Description);

WriteLiteral("\r\n                    </div>\r\n                </div>\r\n");

            }

            if (!String.IsNullOrEmpty(Model.Structure.InspectionComment))
            {

WriteLiteral("                <div");

WriteLiteral(" class=\"structure-section-header avoid-page-break\"");

WriteLiteral(">\r\n                    <h5>");

Write(Localization.InspectionComment);

WriteLiteral("</h5>\r\n                    <div>\r\n");

WriteLiteral("                        ");

Write(Model.Structure.InspectionComment);

WriteLiteral("\r\n                    </div>\r\n                </div>\r\n");

            }

            if (!Model.IsAppendix && Model.Structure.ShowMultimediaInReport(Model.InspectionType))
            {
                int pagesCountPhoto = (int)Math.Ceiling(Model.Structure.Multimedia.Count / 4.0);
                for (int page = 0; page < pagesCountPhoto; page++)
                {
                    List<IMultimedium> resultPhoto = Model.Structure.Multimedia
                        .Skip(page * 4)
                        .Take(4)
                        .ToList();


WriteLiteral("                    <div");

WriteLiteral(" class=\"multimedia avoid-page-break\"");

WriteLiteral(">\r\n                        <div");

WriteLiteral(" class=\"structure-section-header\"");

WriteLiteral("><h5>");

Write(Localization.Photos);

WriteLiteral("</h5></div>\r\n                        <div");

WriteLiteral(" class=\"photos\"");

WriteLiteral(">\r\n");

                        foreach (var photo in resultPhoto)
                        {


WriteLiteral("                                <div>\r\n                                    <div");

WriteLiteral(" class=\"image-centered\"");

WriteLiteral(">\r\n                                        <img");

WriteAttribute("src", " src=\"", "\"", 
new Tuple<string, object, bool>("", photo.GetUrl(), false)
);

WriteLiteral(" alt=\"Issue Photo\"");

WriteLiteral(" />\r\n                                    </div>\r\n                                    <p");

WriteLiteral(" align=\"center\"");

WriteLiteral(">");

Write(photo.Comment);

WriteLiteral("</p>\r\n                                </div>\r\n");

                        }


WriteLiteral("                        </div>\r\n                    </div>\r\n");

                }
            }

            if (!Model.IsAppendix && Model.Structure.ShowParentCharacteristicsInReport(Model.InspectionType))
            {
WriteLiteral("                <div");

WriteLiteral(" class=\"structure-section-header avoid-page-break\"");

WriteLiteral("><h5>");

Write(Localization.SiteCharacteristics);

WriteLiteral("</h5></div>\r\n");

                var characteristicsPartial = new _CharacteristicsRazorTemplate()
                {
                    Model = new CharacteristicsViewModel
                    {
                        CharacteristicCategories = Model.Structure.ParentCharacteristics
                    }
                };
Raw(characteristicsPartial.GenerateString());


            }

            if (!Model.IsAppendix && Model.Structure.ShowCharacteristicsInReport(Model.InspectionType))
            {
                if (Model.Structure.ShowParentCharacteristicsInReport(Model.InspectionType))
                {
WriteLiteral("                    <div");

WriteLiteral(" class=\"structure-section-header avoid-page-break\"");

WriteLiteral("><h5>");

Write(Localization.Characteristics);

WriteLiteral("</h5></div>\r\n");

                }

                var characteristicsPartial = new _CharacteristicsRazorTemplate()
                {
                    Model = new CharacteristicsViewModel
                    {
                        CharacteristicCategories = Model.Structure.Characteristics
                    }
                };
Raw(characteristicsPartial.GenerateString());


            }

            if ((!Model.IsAppendix && Model.Structure.ShowElementsInReport(Model.InspectionType)) || (Model.IsAppendix && Model.Structure.ShowElementsInAppendix(Model.InspectionType)))
            {

WriteLiteral("                <div");

WriteLiteral(" class=\"checkpoints\"");

WriteLiteral(">\r\n                    <div");

WriteLiteral(" class=\"structure-section-header\"");

WriteLiteral(">\r\n                        <h5");

WriteLiteral(" class=\"avoid-page-break\"");

WriteLiteral(">");

Write(Localization.Elements);

WriteLiteral("</h5>\r\n                        <div");

WriteLiteral(" class=\"checkpoint-articles\"");

WriteLiteral(">\r\n\r\n");

                foreach (var element in Model.Structure.Elements)
                {

WriteLiteral("                                <div");

WriteLiteral(" class=\"structure-section-header avoid-page-break\"");

WriteLiteral(">\r\n                                    <h5>");

Write(element.Element);

WriteLiteral("</h5>\r\n                                </div>\r\n");

WriteLiteral("                                <div");

WriteLiteral(" class=\"issue-articles element-issues\"");

WriteLiteral(">\r\n");


                    var issuesPartial = new _IssuesRazorTemplate()
                    {
                        Model = new IssuesViewModel()
                        {
                            Issues = Model.IsAppendix ? element.AppendixIssues : element.ReportIssues
                        }
                    };

                    var issuesResult = issuesPartial.GenerateString();
                    
                                        Raw(issuesResult);
                    
WriteLiteral("\r\n                                </div>\r\n");

                }

WriteLiteral("                        </div>\r\n                    </div>\r\n\r\n                </div>\r\n");

            }

            if ((!Model.IsAppendix && Model.Structure.ShowCheckpointsInReport(Model.InspectionType)) || (Model.IsAppendix && Model.Structure.ShowCheckpointsInAppendix(Model.InspectionType)))
            {

WriteLiteral("                <div");

WriteLiteral(" class=\"checkpoints\"");

WriteLiteral(">\r\n                    <div");

WriteLiteral(" class=\"structure-section-header avoid-page-break\"");

WriteLiteral("><h5>");

Write(Localization.Checkpoints);

WriteLiteral("</h5></div>\r\n                    <div");

WriteLiteral(" class=\"checkpoint-articles\"");

WriteLiteral(">\r\n");


                var checkPointsPartial = new _CheckPointsRazorTemplate()
                {
                    Model = new CheckPointsViewModel()
                    {
                        CheckPoints = Model.Structure.CheckPoints,
                        IsAppendix = Model.IsAppendix
                    }
                };

                var checkPointsResult = checkPointsPartial.GenerateString();
                
Raw(checkPointsResult);

WriteLiteral("\r\n                    </div>\r\n                </div>\r\n");

            }

            if (!Model.IsAppendix && Model.Structure.ShowIssuesInReport() || (Model.IsAppendix && Model.Structure.ShowIssuesInAppendix()))
            {

WriteLiteral("                <div");

WriteLiteral(" class=\"issues\"");

WriteLiteral(">\r\n                    <div");

WriteLiteral(" class=\"structure-section-header avoid-page-break\"");

WriteLiteral("><h5>");

Write(Localization.Issues);

WriteLiteral("</h5></div>\r\n                    <div");

WriteLiteral(" class=\"issue-articles\"");

WriteLiteral(">\r\n");

                var issuesPartial = new _IssuesRazorTemplate()
                {
                    Model = new IssuesViewModel()
                    {
                        Issues = Model.IsAppendix ? Model.Structure.AppendixIssues : Model.Structure.ReportIssues
                    }
                };

                var issuesResult = issuesPartial.GenerateString();
                
Raw(issuesResult);

WriteLiteral("\r\n                    </div>\r\n                </div>\r\n");

            }
        }

WriteLiteral("    </div>\r\n");

    }

WriteLiteral("\r\n");

        }
    }
}
