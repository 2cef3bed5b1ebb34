namespace Milanor.Building.Common.ReportGenerator
{
    using System;
    using System.Linq;
    
    #line 1 "ReportGenerator/_MetersRazorTemplate.cshtml"
    using System.Collections.Generic;
    
    #line default
    #line hidden
    
    #line 2 "ReportGenerator/_MetersRazorTemplate.cshtml"
    using System.IO;
    
    #line default
    #line hidden
    
    #line 3 "ReportGenerator/_MetersRazorTemplate.cshtml"
    using Milanor.Building.Common.Model.Report;
    
    #line default
    #line hidden
    
    #line 5 "ReportGenerator/_MetersRazorTemplate.cshtml"
    using Exception = System.Exception;
    using _MetersRazorTemplateBase = Milanor.Building.Common.ReportGenerator.RazorTemplateBase;
    
    #line default
    #line hidden
    
    #line 6 "ReportGenerator/_MetersRazorTemplate.cshtml"
    using Milanor.Building.Common.Model;
    
    #line default
    #line hidden
    
    #line 7 "ReportGenerator/_MetersRazorTemplate.cshtml"
    
    #line default
    #line hidden
    
    #line 9 "ReportGenerator/_MetersRazorTemplate.cshtml"
    
    #line default
    #line hidden
    
    #line 10 "ReportGenerator/_MetersRazorTemplate.cshtml"
    using Milanor.Building.Common.Rules;
    
    #line default
    #line hidden
    
    #line 11 "ReportGenerator/_MetersRazorTemplate.cshtml"
    
    #line default
    #line hidden
    
    #line 12 "ReportGenerator/_MetersRazorTemplate.cshtml"
    using Milanor.Building.Common.Translations;
    
    #line default
    #line hidden
    
    #line 13 "ReportGenerator/_MetersRazorTemplate.cshtml"
    
    #line default
    #line hidden
    
    #line 14 "ReportGenerator/_MetersRazorTemplate.cshtml"
    using Enums;
    
    #line default
    #line hidden
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.440")]
    public class _MetersRazorTemplate : _MetersRazorTemplateBase
    {
#line 1157 "ReportGenerator/_MetersRazorTemplate.cshtml"

        public InspectionReport Model { get; set; }
        public static Action<TextWriter> WriteMeterReadings(Dictionary<int, List<ReportMeterReading>> groupedMeterReadingDictionary, int structureId, IAddress buildingAddress) =>
            __razor_helper_writer => {
            
            #line default
            #line hidden
            
            #line 1169 "ReportGenerator/_MetersRazorTemplate.cshtml"
   
        var photos = new Dictionary<int, IMultimedium>();
        int count = 0;
        var groupedMeterReadingDictionaryAtCurrentLocation = groupedMeterReadingDictionary.Where(g => g.Key == structureId).ToDictionary(g => g.Key, g => g.Value);
        var groupedMeterReadingDictionaryOthers = groupedMeterReadingDictionary.Except(groupedMeterReadingDictionaryAtCurrentLocation).ToDictionary(g => g.Key, g => g.Value);


            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " id=\"articles\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n\r\n");
            
            #line 1176 "ReportGenerator/_MetersRazorTemplate.cshtml"
            
            #line default
            #line hidden
            
            #line 1177 "ReportGenerator/_MetersRazorTemplate.cshtml"
         if (groupedMeterReadingDictionaryAtCurrentLocation.Any())
        {

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "            <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"structure-section-header\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"width: 100%\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n                <h5>");
            
            #line 1180 "ReportGenerator/_MetersRazorTemplate.cshtml"
               _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, Localization.CommunalMeters);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "</h5>\r\n            </div>\r\n");
            
            #line 1182 "ReportGenerator/_MetersRazorTemplate.cshtml"
             foreach (var key in groupedMeterReadingDictionaryAtCurrentLocation.Keys)
            {
                foreach (var meterReading in groupedMeterReadingDictionaryAtCurrentLocation[key])
                {
                    if (meterReading.Multimedium != null)
                    {
                        count++;
                        photos.Add(count, meterReading.Multimedium);
                    }

            
            #line default
            #line hidden
            
            #line 1193 "ReportGenerator/_MetersRazorTemplate.cshtml"
               _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, WriteMeterReading(meterReading, buildingAddress, count));

            
            #line default
            #line hidden
            
            #line 1194 "ReportGenerator/_MetersRazorTemplate.cshtml"
                }
            }
            
            #line default
            #line hidden
            
            #line 1195 "ReportGenerator/_MetersRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "\r\n");
            
            #line 1197 "ReportGenerator/_MetersRazorTemplate.cshtml"
         if (groupedMeterReadingDictionaryOthers.Any())
        {

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "            <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"structure-section-header\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"width: 100%\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n                <h5>");
            
            #line 1200 "ReportGenerator/_MetersRazorTemplate.cshtml"
               _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, Localization.PrivateMeters);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "</h5>\r\n            </div>\r\n");
            
            #line 1202 "ReportGenerator/_MetersRazorTemplate.cshtml"
             foreach (var key in groupedMeterReadingDictionaryOthers.Keys)
            {
                foreach (var meterReading in groupedMeterReadingDictionaryOthers[key])
                {
                    if (meterReading.Multimedium != null)
                    {
                        count++;
                        photos.Add(count, meterReading.Multimedium);
                    }

            
            #line default
            #line hidden
            
            #line 1213 "ReportGenerator/_MetersRazorTemplate.cshtml"
               _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, WriteMeterReading(meterReading, buildingAddress, count));

            
            #line default
            #line hidden
            
            #line 1214 "ReportGenerator/_MetersRazorTemplate.cshtml"
                }
            }
            
            #line default
            #line hidden
            
            #line 1215 "ReportGenerator/_MetersRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "\r\n");
            
            #line 1217 "ReportGenerator/_MetersRazorTemplate.cshtml"
         if (photos.Count > 0)
        {

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "            <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"structure-section-header\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"width: 100%\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n                <h5>");
            
            #line 1220 "ReportGenerator/_MetersRazorTemplate.cshtml"
               _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, Localization.MeterMultimedia);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "</h5>\r\n            </div>\r\n");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "            <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-photos avoid-page-break\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n");
            
            #line 1224 "ReportGenerator/_MetersRazorTemplate.cshtml"
             foreach (var key in photos.Keys)
            {
                var meterPhoto = photos[key];
                

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                    <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-photo \"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n                        <img");
            _MetersRazorTemplateBase.WriteAttributeTo(__razor_helper_writer, "src", " src=\"", "\"", new System.Tuple<string, object, bool>[] {
            System.Tuple.Create<string, object, bool>("", meterPhoto.GetUrl(), false)
            });
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " alt=\"Issue Photo\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n                        <div>#");
            
            #line 1226 "ReportGenerator/_MetersRazorTemplate.cshtml"
                        _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, key);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "</div>\r\n                    </div>\r\n");
            
            #line 1228 "ReportGenerator/_MetersRazorTemplate.cshtml"
            }

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "            </div>\r\n");
            
            #line 1230 "ReportGenerator/_MetersRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    </div>\r\n");
            
            #line 1233 "ReportGenerator/_MetersRazorTemplate.cshtml"
}
        ;

        public static Action<TextWriter> WriteMeterReading(ReportMeterReading meterReading, IAddress buildingAddress, int count) =>
            __razor_helper_writer => {
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    <article");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter d-flex avoid-page-break\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n        <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-icon mr-1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "            ");
            
            #line 1236 "ReportGenerator/_MetersRazorTemplate.cshtml"
       _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, GetIcon(meterReading));

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "\r\n        </div>\r\n        <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"d-flex flex-column meter-details\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n            <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"d-flex justify-content-between\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n                <div>\r\n");
            
            #line 1239 "ReportGenerator/_MetersRazorTemplate.cshtml"
                    
            #line default
            #line hidden
            
            #line 1240 "ReportGenerator/_MetersRazorTemplate.cshtml"
                     if (meterReading.Multimedium != null)
                    {

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                        <span>[#");
            
            #line 1242 "ReportGenerator/_MetersRazorTemplate.cshtml"
                           _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, count);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "] </span>\r\n");
            
            #line 1243 "ReportGenerator/_MetersRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                    ");
            
            #line 1244 "ReportGenerator/_MetersRazorTemplate.cshtml"
               _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, meterReading.Label);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "\r\n");
            
            #line 1245 "ReportGenerator/_MetersRazorTemplate.cshtml"
                     if (meterReading.LocationPath != null && (meterReading.ApartmentLabel == null || !meterReading.LocationPath.EndsWith(meterReading.ApartmentLabel)))
                    {

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                        ");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "- ");
            
            #line 1247 "ReportGenerator/_MetersRazorTemplate.cshtml"
                               _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, meterReading.LocationPath);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "\r\n");
            
            #line 1248 "ReportGenerator/_MetersRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                    ");
            
            #line 1249 "ReportGenerator/_MetersRazorTemplate.cshtml"
                     if (meterReading.ApartmentLabel != null)
                    {

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                        ");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "- ");
            
            #line 1251 "ReportGenerator/_MetersRazorTemplate.cshtml"
                               _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, meterReading.ApartmentLabel);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "\r\n");
            
            #line 1252 "ReportGenerator/_MetersRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                </div>\r\n                <div><strong>");
            
            #line 1254 "ReportGenerator/_MetersRazorTemplate.cshtml"
                              _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, meterReading.Value);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "</strong></div>\r\n            </div>\r\n            <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"d-flex justify-content-between\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n                <div>\r\n");
            
            #line 1257 "ReportGenerator/_MetersRazorTemplate.cshtml"
                    
            #line default
            #line hidden
            
            #line 1258 "ReportGenerator/_MetersRazorTemplate.cshtml"
                     if (!string.IsNullOrEmpty(meterReading.Meter.Reference))
                    {

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                        <small>");
            
            #line 1260 "ReportGenerator/_MetersRazorTemplate.cshtml"
                           _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, Localization.Ref);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ": ");
            
            #line 1260 "ReportGenerator/_MetersRazorTemplate.cshtml"
                                    _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, meterReading.Meter.Reference);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "</small>\r\n");
            
            #line 1261 "ReportGenerator/_MetersRazorTemplate.cshtml"
                    }

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                </div>\r\n                <div>");
            
            #line 1263 "ReportGenerator/_MetersRazorTemplate.cshtml"
                  _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, meterReading.DateTime?.ToString("d"));
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "</div>\r\n            </div>\r\n");
            
            #line 1265 "ReportGenerator/_MetersRazorTemplate.cshtml"
             if (!string.IsNullOrEmpty(meterReading.Meter.Code))
            {

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"d-flex justify-content-between\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n                    <div>");
            
            #line 1267 "ReportGenerator/_MetersRazorTemplate.cshtml"
                    _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, CountryRules.IsEANCountry(buildingAddress.Country) ? Localization.Ean : Localization.Code);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ": ");
            
            #line 1267 "ReportGenerator/_MetersRazorTemplate.cshtml"
                                                                                                                   _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, meterReading.Meter.Code);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "</div>\r\n                </div>\r\n");
            
            #line 1269 "ReportGenerator/_MetersRazorTemplate.cshtml"
            }
            
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "            ");
            
            #line 1270 "ReportGenerator/_MetersRazorTemplate.cshtml"
             if (!string.IsNullOrEmpty(meterReading.Meter.Provider))
            {

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "                <div");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"d-flex justify-content-between\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n                    <div>");
            
            #line 1272 "ReportGenerator/_MetersRazorTemplate.cshtml"
                    _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, Localization.Provider);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ": ");
            
            #line 1272 "ReportGenerator/_MetersRazorTemplate.cshtml"
                                                    _MetersRazorTemplateBase.WriteTo(__razor_helper_writer, meterReading.Meter.Provider);
            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "</div>\r\n                </div>\r\n");
            
            #line 1274 "ReportGenerator/_MetersRazorTemplate.cshtml"
            }

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "        </div>\r\n    </article>\r\n");
            
            #line 1276 "ReportGenerator/_MetersRazorTemplate.cshtml"

        }
        ;

        public static Action<TextWriter> GetIcon(ReportMeterReading meterReading) =>
            __razor_helper_writer => {
            
            #line default
            #line hidden
            
            #line 1281 "ReportGenerator/_MetersRazorTemplate.cshtml"
   
        switch (meterReading.Meter.Type)
        {
            case MeterType.Gas:

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    <svg");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-reading-icon w-100\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " x=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " y=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " width=\"50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " viewBox=\"0 0 50 50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " version=\"1.1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns=\"http://www.w3.org/2000/svg\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns:xlink=\"http://www.w3.org/1999/xlink\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"display: block; margin-left: auto;\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M0,0L0,50L50,50L50,0Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " fill=\"#FFFFFF\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " stroke=\"none\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M7,39.6l36.4,0l0,3.1L7,42.7L7,39.6Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M10,32l30.4,0l0,6.1L10,38.1L10,32Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M25.2,7.7c0,0,-5.3,12.3,-5.3,15.2c0,7.1,10.6,7.1,10.6,0C30.5,20,25.2,7.7,25.2,7.7Zm0,19.4c-2.1,0,-3.8,-1.7,-3.8,-3.8c0,-2.1,3.8,-13,3.8,-13c0,0,3.8,10.9,3.8,13c0,2.1,-1.7,3.8,-3.8,3.8Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M43.8,15.1c0,0,-8.8,6.6,-10,8.7c-2.9,5,4.6,9.4,7.6,4.4c1.2,-2.1,2.4,-13.1,2.4,-13.1ZM35.9,28.9C34.4,28,33.9,26.1,34.7,24.6c0.9,-1.5,8,-7.6,8,-7.6c0,0,-1.7,9.3,-2.6,10.8c-0.8,1.5,-2.7,2,-4.2,1.1Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M9.1,28.2c1.2,2.1,3.9,2.8,6,1.6c2,-1.2,2.8,-3.9,1.5,-6C15.4,21.7,6.6,15.1,6.6,15.1c0,0,1.2,11,2.5,13.1Zm1.2,-0.4C9.4,26.3,7.7,17,7.7,17c0,0,7.1,6.2,8,7.6c2.1,3.7,-3.3,6.8,-5.4,3.2Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n    </svg>\r\n");
            
            #line 1306 "ReportGenerator/_MetersRazorTemplate.cshtml"
                break;
            case MeterType.Water:

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    <svg");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-reading-icon w-100\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " x=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " y=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " width=\"50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " viewBox=\"0 0 50 50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " version=\"1.1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns=\"http://www.w3.org/2000/svg\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns:xlink=\"http://www.w3.org/1999/xlink\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"display: block; margin-left: auto;\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M0,0L0,50L50,50L50,0Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " fill=\"#FFFFFF\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " stroke=\"none\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M40.3,22.5l0,-11l-4.1,0l0,2.7l-4.1,0l0,-5.5l3.5,0C36.3,8.6,36.8,8,36.7,7.3C36.8,6.7,36.3,6.1,35.6,6L25.3,6C24.6,6.1,24.1,6.7,24.1,7.3c0,0.7,0.5,1.3,1.2,1.4l4,0l0,5.5l-7.7,0c-8.3,0,-10.1,2.9,-10.1,12.4l-1.4,0l0,2.7l8.2,0l0,-2.7l-1.3,0c0,-4,-0.4,-6.9,4.6,-6.9l14.6,0l0,2.8Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M18.3,40.6c0,2.2,-1.9,3.9,-4.1,3.9c-2.2,0,-4,-1.7,-4.1,-3.9c0,-2.1,4.1,-8.5,4.1,-8.5c0,0,4.1,6.4,4.1,8.5Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n    </svg>\r\n");
            
            #line 1331 "ReportGenerator/_MetersRazorTemplate.cshtml"
                break;
            case MeterType.Electricity:

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    <svg");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-reading-icon w-100\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " x=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " y=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " width=\"50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " viewBox=\"0 0 50 50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " version=\"1.1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns=\"http://www.w3.org/2000/svg\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns:xlink=\"http://www.w3.org/1999/xlink\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"display: block; margin-left: auto;\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M0,0L0,50L50,50L50,0Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " fill=\"#FFFFFF\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " stroke=\"none\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M25.2,3.6C21.1,3.5,17.1,5.1,14.2,8c-3,2.9,-4.6,6.9,-4.5,11c0,7.8,7.8,11.1,7.8,17.5l0,6c0,2.4,1.3,4.4,3.7,4.4l8,0c2.5,0,3.7,-2,3.7,-4.3l0,-6.1c0,-6.4,7.8,-9.7,7.8,-17.5C40.8,14.9,39.2,10.9,36.3,8C33.3,5.1,29.3,3.5,25.2,3.6Zm0,41.7C21.6,45.3,19,45.6,19,42.2l12.4,0c0,3.4,-2.6,3.1,-6.2,3.1Zm6.2,-4.6L19,40.7l0,-3.1l12.4,0ZM31.3,36.1l-12.2,0C19.1,30.4,11.3,24.9,11.3,19C11.3,11.9,16.2,5.1,25.2,5.1c9,0,13.9,6.8,13.9,13.9c0,5.9,-7.8,11.4,-7.8,17.1Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M30.8,24.6L29.9,21.8c0.2,-0.5,0.4,-1,0.5,-1.5L33.1,19L30.4,17.7C30.3,17.2,30.1,16.8,29.9,16.3l0.9,-2.8l-2.9,0.9C27.5,14.2,27,13.9,26.5,13.8L25.2,11.1l-1.3,2.7c-0.5,0.1,-0.9,0.3,-1.4,0.6l-2.9,-1l1,2.9c-0.3,0.4,-0.5,0.9,-0.6,1.4L17.3,19L20,20.3c0.1,0.5,0.3,1,0.6,1.4l-1,2.9l2.9,-1c0.4,0.3,0.9,0.5,1.4,0.6l1.3,2.7l1.2,-2.7c0.5,-0.1,1,-0.3,1.4,-0.6ZM21.3,19c0,-3.5,4.2,-5.2,6.7,-2.8c2.5,2.5,0.7,6.8,-2.8,6.8C23,23,21.3,21.2,21.3,19Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n    </svg>\r\n");
            
            #line 1356 "ReportGenerator/_MetersRazorTemplate.cshtml"
                break;
            case MeterType.ElectricityPeak:

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    <svg");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-reading-icon w-100\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " x=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " y=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " width=\"50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " viewBox=\"0 0 50 50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " version=\"1.1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns=\"http://www.w3.org/2000/svg\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns:xlink=\"http://www.w3.org/1999/xlink\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"display: block; margin-left: auto;\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M0,0L0,50L50,50L50,0Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " fill=\"#FFFFFF\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " stroke=\"none\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M25.2,3.6C21.1,3.5,17.1,5.1,14.2,8c-3,2.9,-4.6,6.9,-4.5,11c0,7.8,7.8,11.1,7.8,17.5l0,6c0,2.4,1.3,4.4,3.7,4.4l8,0c2.5,0,3.7,-2,3.7,-4.3l0,-6.1c0,-6.4,7.8,-9.7,7.8,-17.5C40.8,14.9,39.2,10.9,36.3,8C33.3,5.1,29.3,3.5,25.2,3.6Zm0,41.7C21.6,45.3,19,45.6,19,42.2l12.4,0c0,3.4,-2.6,3.1,-6.2,3.1Zm6.2,-4.6L19,40.7l0,-3.1l12.4,0ZM31.3,36.1l-12.2,0C19.1,30.4,11.3,24.9,11.3,19C11.3,11.9,16.2,5.1,25.2,5.1c9,0,13.9,6.8,13.9,13.9c0,5.9,-7.8,11.4,-7.8,17.1Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M30.8,24.6L29.9,21.8c0.2,-0.5,0.4,-1,0.5,-1.5L33.1,19L30.4,17.7C30.3,17.2,30.1,16.8,29.9,16.3l0.9,-2.8l-2.9,0.9C27.5,14.2,27,13.9,26.5,13.8L25.2,11.1l-1.3,2.7c-0.5,0.1,-0.9,0.3,-1.4,0.6l-2.9,-1l1,2.9c-0.3,0.4,-0.5,0.9,-0.6,1.4L17.3,19L20,20.3c0.1,0.5,0.3,1,0.6,1.4l-1,2.9l2.9,-1c0.4,0.3,0.9,0.5,1.4,0.6l1.3,2.7l1.2,-2.7c0.5,-0.1,1,-0.3,1.4,-0.6ZM21.3,19c0,-3.5,4.2,-5.2,6.7,-2.8c2.5,2.5,0.7,6.8,-2.8,6.8C23,23,21.3,21.2,21.3,19Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n    </svg>\r\n");
            
            #line 1381 "ReportGenerator/_MetersRazorTemplate.cshtml"
                break;
            case MeterType.ElectricityOffPeak:

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    <svg");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-reading-icon w-100\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " x=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " y=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " width=\"50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " viewBox=\"0 0 50 50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " version=\"1.1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns=\"http://www.w3.org/2000/svg\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns:xlink=\"http://www.w3.org/1999/xlink\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"display: block; margin-left: auto;\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M0,0L0,50L50,50L50,0Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " fill=\"#FFFFFF\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " stroke=\"none\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M25.2,3.6C21.1,3.5,17.1,5.1,14.2,8c-3,2.9,-4.6,6.9,-4.5,11c0,7.8,7.8,11.1,7.8,17.5l0,6c0,2.4,1.3,4.4,3.7,4.4l8,0c2.5,0,3.7,-2,3.7,-4.3l0,-6.1c0,-6.4,7.8,-9.7,7.8,-17.5C40.8,14.9,39.2,10.9,36.3,8C33.3,5.1,29.3,3.5,25.2,3.6Zm0,41.7C21.6,45.3,19,45.6,19,42.2l12.4,0c0,3.4,-2.6,3.1,-6.2,3.1Zm6.2,-4.6L19,40.7l0,-3.1l12.4,0ZM31.3,36.1l-12.2,0C19.1,30.4,11.3,24.9,11.3,19C11.3,11.9,16.2,5.1,25.2,5.1c9,0,13.9,6.8,13.9,13.9c0,5.9,-7.8,11.4,-7.8,17.1Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M30.8,24.6L29.9,21.8c0.2,-0.5,0.4,-1,0.5,-1.5L33.1,19L30.4,17.7C30.3,17.2,30.1,16.8,29.9,16.3l0.9,-2.8l-2.9,0.9C27.5,14.2,27,13.9,26.5,13.8L25.2,11.1l-1.3,2.7c-0.5,0.1,-0.9,0.3,-1.4,0.6l-2.9,-1l1,2.9c-0.3,0.4,-0.5,0.9,-0.6,1.4L17.3,19L20,20.3c0.1,0.5,0.3,1,0.6,1.4l-1,2.9l2.9,-1c0.4,0.3,0.9,0.5,1.4,0.6l1.3,2.7l1.2,-2.7c0.5,-0.1,1,-0.3,1.4,-0.6ZM21.3,19c0,-3.5,4.2,-5.2,6.7,-2.8c2.5,2.5,0.7,6.8,-2.8,6.8C23,23,21.3,21.2,21.3,19Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n    </svg>\r\n");
            
            #line 1406 "ReportGenerator/_MetersRazorTemplate.cshtml"
                break;
            case MeterType.ElectricityNightExclusive:

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    <svg");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-reading-icon w-100\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " x=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " y=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " width=\"50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " viewBox=\"0 0 50 50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " version=\"1.1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns=\"http://www.w3.org/2000/svg\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns:xlink=\"http://www.w3.org/1999/xlink\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"display: block; margin-left: auto;\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M0,0L0,50L50,50L50,0Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " fill=\"#FFFFFF\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " stroke=\"none\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M25.2,3.6C21.1,3.5,17.1,5.1,14.2,8C11.3,10.9,9.7,14.9,9.8,19c0,7.8,7.7,11.1,7.7,17.5l0,6c0,2.4,1.3,4.4,3.7,4.4l8,0c2.5,0,3.7,-2,3.7,-4.4l0,-6c0,-6.4,7.8,-9.7,7.8,-17.5C40.8,14.9,39.2,10.9,36.2,8C33.3,5.1,29.3,3.5,25.2,3.6Zm0,41.7C21.6,45.3,19,45.6,19,42.2l12.4,0c0,3.4,-2.5,3.1,-6.2,3.1Zm6.2,-4.6L19,40.7l0,-3.1l12.4,0ZM31.3,36L19.1,36c0,-5.6,-7.8,-11.1,-7.8,-17C11.3,11.9,16.1,5.1,25.2,5.1c9.1,0,13.9,6.8,13.9,13.9c0,5.9,-7.8,11.3,-7.8,17Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M29.6,21.8C23.2,21.9,21.8,12.9,27.9,10.9C22.6,9.3,17.6,14.3,19.4,19.6c1.7,5.3,8.7,6.4,12,1.9c-0.6,0.2,-1.2,0.3,-1.8,0.3Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n    </svg>\r\n");
            
            #line 1431 "ReportGenerator/_MetersRazorTemplate.cshtml"
                break;
            case MeterType.Calori:

            
            #line default
            #line hidden
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, "    <svg");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"meter-reading-icon w-100\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " x=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " y=\"0\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " width=\"50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " viewBox=\"0 0 50 50\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " version=\"1.1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns=\"http://www.w3.org/2000/svg\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " xmlns:xlink=\"http://www.w3.org/1999/xlink\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " style=\"display: block; margin-left: auto;\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, ">\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M0,0L0,50L50,50L50,0Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " fill=\"#FFFFFF\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " stroke=\"none\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n        <path");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " d=\"M5.6,41.8l0,1.5l7.6,0l0,-1.5l4.5,0l0,1.5l7.5,0l0,-1.5l4.5,0l0,1.5l7.6,0l0,-1.5l3,0l0,-1.5l1.5,0l0,-1.5l-1.5,0l0,-1.5l-3,0l0,-24.1l6,0l0,-1.5l1.5,0l0,-1.5l-1.5,0l0,-1.6l-6,0l0,-1.5l-7.6,0l0,1.5l-4.5,0l0,-1.5l-7.5,0l0,1.5l-4.5,0l0,-1.5l-7.6,0l0,1.5m31.7,1.5l4.5,0l0,1.5l-4.5,0Zm-31.7,0l0,30.2m6.1,1.5l-4.6,0L7.1,8.6l4.6,0Zm6,-1.5l-4.5,0l0,-30.1l4.5,0Zm6,1.5l-4.5,0l0,-33.2l4.5,0Zm6,-1.5l-4.5,0l0,-30.1l4.5,0Zm6.1,1.5l-4.6,0l0,-33.2l4.5,0Zm3,-3.1l0,1.6l-1.5,0l0,-1.5Z\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " class=\"g1_1\"");
            _MetersRazorTemplateBase.WriteLiteralTo(__razor_helper_writer, " />\r\n    </svg>\r\n");
            
            #line 1459 "ReportGenerator/_MetersRazorTemplate.cshtml"
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

            
            #line default
            #line hidden
            
            #line 1461 "ReportGenerator/_MetersRazorTemplate.cshtml"

    }

        ;
        public override void Execute()
        {
            
            #line 859 "ReportGenerator/_MetersRazorTemplate.cshtml"
  

    int structureId = Model.RootStructureId;
    IAddress buildingAddress = Model.BuildingAddress;
    var filledInMeterReadingDictionary = Model.GetGroupedFilledInMeterReadings(MeterGroupingType.PrivateUnit);
    var unFilledInMeterReadingDictionary = Model.GetGroupedEmptyMeterReadings(MeterGroupingType.PrivateUnit);
    bool filledReadingsExist = filledInMeterReadingDictionary.Any();
    bool showUnFilledReadings = Model.ShowEmptyMeterReadings() && unFilledInMeterReadingDictionary.Any();

            
            #line default
            #line hidden
            WriteLiteral("\r\n\r\n    <div>\r\n");
            
            #line 867 "ReportGenerator/_MetersRazorTemplate.cshtml"
            
            #line default
            #line hidden
            
            #line 868 "ReportGenerator/_MetersRazorTemplate.cshtml"
         if (filledReadingsExist)
        {
            
            #line default
            #line hidden
            
            #line 869 "ReportGenerator/_MetersRazorTemplate.cshtml"
               if (showUnFilledReadings)
              {

            
            #line default
            #line hidden
            WriteLiteral("                <header");
            WriteLiteral(" class=\" s subheader mb-2 mt-2\"");
            WriteLiteral(">");
            
            #line 871 "ReportGenerator/_MetersRazorTemplate.cshtml"
                                                                      Write(Model.TitleNumberForMeters());
            
            #line default
            #line hidden
            WriteLiteral(".1 ");
            
            #line 871 "ReportGenerator/_MetersRazorTemplate.cshtml"
                                                                                                     Write(Localization.RecordedMeters);
            
            #line default
            #line hidden
            WriteLiteral("</header>\r\n");
            
            #line 872 "ReportGenerator/_MetersRazorTemplate.cshtml"
              }

            
            #line default
            #line hidden
            
            #line 873 "ReportGenerator/_MetersRazorTemplate.cshtml"
         Write(WriteMeterReadings(filledInMeterReadingDictionary, structureId, buildingAddress));

            
            #line default
            #line hidden
            
            #line 874 "ReportGenerator/_MetersRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
            WriteLiteral("        ");
            
            #line 876 "ReportGenerator/_MetersRazorTemplate.cshtml"
         if (showUnFilledReadings)
        {
            
            #line default
            #line hidden
            
            #line 877 "ReportGenerator/_MetersRazorTemplate.cshtml"
         if (filledReadingsExist){

            
            #line default
            #line hidden
            WriteLiteral("                <header");
            WriteLiteral(" class=\"subheader mb-2 mt-2\"");
            WriteLiteral(">");
            
            #line 879 "ReportGenerator/_MetersRazorTemplate.cshtml"
                                                            Write(Model.TitleNumberForMeters());
            
            #line default
            #line hidden
            WriteLiteral(".2 ");
            
            #line 879 "ReportGenerator/_MetersRazorTemplate.cshtml"
                                                                                                         Write(Localization.UnrecordedMeters);
            
            #line default
            #line hidden
            WriteLiteral("</header>\r\n");
            
            #line 880 "ReportGenerator/_MetersRazorTemplate.cshtml"
         }
            
            #line default
            #line hidden
            
            #line 881 "ReportGenerator/_MetersRazorTemplate.cshtml"
          Write(WriteMeterReadings(unFilledInMeterReadingDictionary, structureId, buildingAddress));
         
            
            #line default
            #line hidden
            
            #line 882 "ReportGenerator/_MetersRazorTemplate.cshtml"
        }

            
            #line default
            #line hidden
            WriteLiteral("    </div>\r\n\r\n");
            
            #line 885 "ReportGenerator/_MetersRazorTemplate.cshtml"
    

            
            #line default
            #line hidden
            WriteLiteral("\r\n");
            
            #line 887 "ReportGenerator/_MetersRazorTemplate.cshtml"

            
            #line default
            #line hidden
            WriteLiteral("\r\n");
        }
    }
}
#pragma warning restore 1591
