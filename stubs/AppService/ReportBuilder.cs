// Stand-in for the app maker's web service: builds an inspection's report from the stored rows and renders its HTML with 005's report generator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.ReportGenerator;
using Milanor.Building.Common.Rules.Business;
using Milanor.Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using TemplateCheckPoint = Milanor.Building.App.Model.Table.Template.CheckPoint;

namespace Milanor.Building.AppServiceStandIn
{
    /// <summary>
    /// The server side of the app's own report (001 InspectionReportService does the same from
    /// the device's database for its preview): the inspection with its building tree, check
    /// points, issues, media, meter readings, contacts, signature and the business's report
    /// settings. Media are given as their files in the file store folder.
    /// </summary>
    public class ReportBuilder
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            NullValueHandling = NullValueHandling.Ignore,
            Error = (sender, args) => args.ErrorContext.Handled = true
        });

        private readonly Store _store;
        private readonly Templates _templates;
        private readonly int _businessId;

        public ReportBuilder(Store store, Templates templates, int businessId)
        {
            _store = store;
            _templates = templates;
            _businessId = businessId;
        }

        private static T Map<T>(JObject row) => row.ToObject<T>(Serializer);

        /// <summary>The business's live rows of a two-way list.</summary>
        private IEnumerable<JObject> Rows(string list) => _store.Rows(list).Where(r => r.BusinessId == _businessId && !r.IsDeleted).Select(r => r.Data);

        private JObject Find(string list, int? id) => id == null ? null : Rows(list).FirstOrDefault(r => r.GetInt("Id") == id);

        private Multimedium Multimedium(int? id)
        {
            var row = Find("Multimedia", id);
            if (row == null) return null;
            var multimedium = Map<Multimedium>(row);
            multimedium.LocalFilePath = FilePath(multimedium.FileStoreReference);
            // The report template takes an image from its snapshot address, a video from its own.
            multimedium.VideoSnapshotLocalFilePath = multimedium.Type == MultimediumType.Video ? FilePath(multimedium.VideoSnapshotFileStoreReference) : multimedium.LocalFilePath;
            return multimedium;
        }

        private string FilePath(string reference) => reference == null ? null : Path.GetFullPath(Path.Combine(_store.DataFolder, "files", reference));

        private List<IMultimedium> Media(string list, string ownerField, int? ownerId) =>
            Rows(list).Where(r => r.GetInt(ownerField) == ownerId).OrderBy(r => r.GetInt("Index")).Select(r => Multimedium(r.GetInt("MultimediumId"))).Where(m => m != null).ToList<IMultimedium>();

        private Contact Contact(int? id)
        {
            var contact = Find("Contacts", id);
            return contact == null ? null : Map<Contact>(contact);
        }

        private string FullNameOfLogin(int loginId)
        {
            var contact = Rows("Contacts").FirstOrDefault(c => c.GetInt("LoginId") == loginId);
            if (contact != null) return Map<Contact>(contact).FullName();
            var login = _store.Find("Logins", loginId);
            return login == null ? null : Map<Login>(login.Data).FullName();
        }

        public InspectionReport Build(JObject inspectionRow, JObject documentRow, out ReportType reportType)
        {
            reportType = Map<InspectionDocument>(documentRow).Type;
            var report = Map<InspectionReport>(inspectionRow);
            var inspectionId = report.Id;
            report.IncludeIssuesAppendix = documentRow.GetBool("IncludeIssuesAppendix");

            if (report.ExecutorLoginId != null && Rows("Contacts").FirstOrDefault(c => c.GetInt("LoginId") == report.ExecutorLoginId) is JObject executor)
                report.ExecutorContact = Map<Contact>(executor);
            report.InspectionContacts = Rows("StructureContacts").Where(sc => sc.GetInt("StructureId") == report.RootStructureId)
                .Select(sc => new KeyValuePair<StructureContactType?, IContact>(Map<StructureContact>(sc).Type, Contact(sc.GetInt("ContactId"))))
                .Where(sc => sc.Value != null).ToList();
            var signature = Rows("InspectionSignatures").FirstOrDefault(s => s.GetInt("InspectionId") == inspectionId);
            if (signature != null)
                report.InspectionSignature = new ReportInspectionSignature { RefusesdToSign = signature.GetBool("RefusesdToSign"), Multimedium = Multimedium(signature.GetInt("MultimediumId")), Contact = Contact(signature.GetInt("ContactId")) };

            // The building tree: the root structure and every structure of its building or site,
            // elements left out, each under its parent, in Index order.
            var rootRow = Find("Structures", report.RootStructureId) ?? throw new InvalidOperationException($"Root structure {report.RootStructureId} of inspection {inspectionId} is unknown.");
            var root = Map<ReportStructure>(rootRow);
            report.BuildingReference = root.Reference;
            if (root.AddressId != null && Find("Addresses", root.AddressId) is JObject address) report.BuildingAddress = Map<Address>(address);
            var elementTypes = StructureBusinessRules.GetStructureElementTypes();
            var structures = new Dictionary<int, ReportStructure> { [root.Id.Value] = root };
            foreach (var structure in Rows("Structures").Select(Map<ReportStructure>)
                         .Where(s => s.Id != root.Id && (s.BuildingStructureId == root.Id || s.SiteStructureId == root.Id) && !elementTypes.Contains(s.Type))
                         .OrderBy(s => s.Index))
                structures[structure.Id.Value] = structure;
            foreach (var structure in structures.Values.Where(s => s != root).OrderBy(s => s.Index))
            {
                if (structure.ParentStructureId != null && structures.TryGetValue(structure.ParentStructureId.Value, out var parent))
                {
                    structure.Parent = parent;
                    parent.Children.Add(structure);
                }
            }
            report.Structures.Add(root);
            foreach (var structure in structures.Values)
            {
                structure.Multimedia.AddRange(Media("StructureMultimedia", "StructureId", structure.Id));
                structure.InspectionComment = Rows("StructureInspectionComments").FirstOrDefault(c => c.GetInt("InspectionId") == inspectionId && c.GetInt("StructureId") == structure.Id)?.GetString("Comment");
            }
            report.BuildingMultimedium = root.Multimedia.FirstOrDefault();

            // The checklist, and the check points on its nodes or on their structures.
            var checklistNodes = new Dictionary<int, ReportChecklistNode>();
            if (report.TemplateChecklistNodeId != null)
            {
                report.Checklist = ChecklistNode(report.TemplateChecklistNodeId.Value);
                foreach (var node in report.Checklist?.GetAllNodes(false) ?? new List<ReportChecklistNode>()) checklistNodes[node.Id] = node;
            }
            var checkPoints = new Dictionary<int, ReportInspectionCheckPoint>();
            foreach (var row in Rows("InspectionCheckPoints").Where(c => c.GetInt("InspectionId") == inspectionId).OrderBy(c => c.GetInt("Index")))
            {
                var checkPoint = Map<ReportInspectionCheckPoint>(row);
                checkPoint.Multimedia = Media("InspectionCheckPointMultimedia", "InspectionCheckPointId", checkPoint.Id);
                var template = _templates.Rows("TemplateCheckPoints").FirstOrDefault(t => t.Data.GetInt("Id") == checkPoint.TemplateCheckPointId);
                if (template == null) continue;
                checkPoint.TemplateCheckPoint = Map<TemplateCheckPoint>(template.Data);
                checkPoints[checkPoint.Id.Value] = checkPoint;
                if (checkPoint.TemplateChecklistNodeId != null && checklistNodes.TryGetValue(checkPoint.TemplateChecklistNodeId.Value, out var node))
                    node.CheckPoints.Add(checkPoint);
                else if (checkPoint.StructureId != null && structures.TryGetValue(checkPoint.StructureId.Value, out var structure))
                    structure.CheckPoints.Add(checkPoint);
            }

            // Issues of this inspection or linked to it go in the report; with the appendix, the
            // other open issues of the building go in it as well.
            var linked = Rows("InspectionIssues").Where(l => l.GetInt("InspectionId") == inspectionId).Select(l => l.GetInt("IssueId")).ToList();
            foreach (var row in Rows("Issues").Where(i => i.GetString("Status") != "Cancelled"))
            {
                var issue = Map<ReportDetailedIssue>(row);
                issue.IncludedInReport = issue.InspectionId == inspectionId || linked.Contains(issue.Id);
                var inBuilding = issue.BuildingStructureId == root.Id || issue.SiteStructureId == root.Id || (issue.StructureId != null && structures.ContainsKey(issue.StructureId.Value));
                if (!issue.IncludedInReport && !(report.IncludeIssuesAppendix && inBuilding && issue.Status != IssueStatus.Resolved)) continue;

                issue.Multimedia = Media("IssueMultimedia", "IssueId", issue.Id);
                var actionIds = Rows("MaintenanceIssueActions").Where(ia => ia.GetInt("IssueId") == issue.Id).Select(ia => ia.GetString("ActionId")).ToList();
                issue.Actions = Rows("MaintenanceActions").Where(a => actionIds.Contains(a.GetString("Id"))).Select(Map<ReportAction>).OrderByDescending(a => a.Urgency).ToList();
                if (issue.CreatedBy != null) issue.CreatedByFullName = FullNameOfLogin(issue.CreatedBy.Value);
                if (issue.TemplateCheckPointId != null)
                    issue.TemplateCheckPointLabel = _templates.Rows("TemplateCheckPoints").FirstOrDefault(t => t.Data.GetInt("Id") == issue.TemplateCheckPointId)?.Data.GetString("Label");
                if (issue.ElementStructureId != null) issue.ElementStructureLabel = Find("Structures", issue.ElementStructureId)?.GetString("Label");

                var structureId = issue.StructureId ?? issue.BuildingStructureId ?? issue.SiteStructureId;
                if (issue.InspectionCheckPointId != null && checkPoints.TryGetValue(issue.InspectionCheckPointId.Value, out var checkPoint))
                    checkPoint.Issues.Add(issue);
                else if (structureId != null && structures.TryGetValue(structureId.Value, out var structure))
                {
                    var onCheckPoint = structure.CheckPoints.FirstOrDefault(c => c.TemplateCheckPointId == issue.TemplateCheckPointId);
                    if (issue.TemplateCheckPointId != null && onCheckPoint != null) onCheckPoint.Issues.Add(issue);
                    else structure.Issues.Add(issue);
                }
            }

            // Meter readings of the inspection, for the report types that list them.
            if (InspectionBusinessRules.GetInspectionReportTypesWithEmptyMeterReadings().Contains(report.Type))
            {
                foreach (var row in Rows("MeterReadings").Where(r => r.GetInt("InspectionId") == inspectionId))
                {
                    var reading = Map<ReportMeterReading>(row);
                    var meter = Find("Meters", reading.MeterId);
                    if (meter == null) continue;
                    reading.Meter = Map<Meter>(meter);
                    reading.Multimedium = Media("MeterReadingMultimedia", "MeterReadingId", reading.Id).FirstOrDefault();
                    reading.PreviousMeterReading = Rows("MeterReadings").Select(Map<MeterReading>)
                        .Where(r => r.MeterId == reading.MeterId && r.Id != reading.Id && r.DateTime < reading.DateTime)
                        .OrderByDescending(r => r.DateTime).FirstOrDefault();
                    reading.ApartmentLabel = Find("Structures", reading.Meter.ApartmentStructureId)?.GetString("Label");
                    reading.LocationPath = Find("Structures", reading.Meter.LocationStructureId)?.GetString("Label");
                    report.MeterReadings.Add(reading);
                }
            }

            // Characteristics, which the intake report shows.
            if (report.Type == InspectionType.Intake)
            {
                foreach (var structure in structures.Values)
                    structure.Characteristics = Characteristics(structure.Id.Value);
            }

            var settings = _store.Rows("BusinessReportSettings").FirstOrDefault(s => s.BusinessId == _businessId && !s.IsDeleted);
            if (settings != null)
            {
                report.ReportSettings = Map<ReportBusinessReportSettings>(settings.Data);
                report.ReportSettings.Multimedia = Multimedium(report.ReportSettings.MultimediumId);
            }
            return report;
        }

        private ReportChecklistNode ChecklistNode(int id)
        {
            var row = _templates.Rows("TemplateChecklistNodes").FirstOrDefault(n => n.Data.GetInt("Id") == id && !n.IsDeleted);
            if (row == null) return null;
            var node = new ReportChecklistNode { Id = id, Label = row.Data.GetString("Label"), Type = Map<Milanor.Building.App.Model.Table.Template.ChecklistNode>(row.Data).Type };
            foreach (var child in _templates.Rows("TemplateChecklistNodes").Where(n => n.Data.GetInt("ParentId") == id && !n.IsDeleted).OrderBy(n => n.Data.GetInt("Index")))
                node.ChildNodes.Add(ChecklistNode(child.Data.GetInt("Id").Value));
            return node;
        }

        private List<ReportStructureCharacteristicCategory> Characteristics(int structureId)
        {
            var values = Rows("StructureCharacteristics").Where(c => c.GetInt("StructureId") == structureId).ToList();
            var result = new List<ReportStructureCharacteristicCategory>();
            foreach (var category in _templates.Rows("TemplateCharacteristicCategories").Where(c => !c.IsDeleted).OrderBy(c => c.Data.GetInt("Index")))
            {
                var characteristics = new List<ReportStructureCharacteristic>();
                foreach (var link in _templates.Rows("TemplateCharacteristicLinks").Where(l => !l.IsDeleted && l.Data.GetInt("TemplateCharacteristicCategoryId") == category.Data.GetInt("Id")).OrderBy(l => l.Data.GetInt("Index")))
                {
                    var characteristicId = link.Data.GetInt("TemplateCharacteristicId");
                    var value = values.FirstOrDefault(v => v.GetInt("TemplateCharacteristicId") == characteristicId);
                    if (value == null) continue;
                    var chosen = _templates.Rows("TemplateCharacteristicValues").FirstOrDefault(v => v.Data.GetInt("Id") == value.GetInt("TemplateCharacteristicValueId"));
                    var text = chosen == null || chosen.Data.GetBool("IsOther") ? value.GetString("Value") : chosen.Data.GetString("Label");
                    if (string.IsNullOrEmpty(text)) continue;
                    var label = _templates.Rows("TemplateCharacteristics").FirstOrDefault(c => c.Data.GetInt("Id") == characteristicId)?.Data.GetString("Label");
                    characteristics.Add(new ReportStructureCharacteristic { Label = label, ValueString = text });
                }
                if (characteristics.Any())
                    result.Add(new ReportStructureCharacteristicCategory { Label = category.Data.GetString("Label"), Characteristics = characteristics });
            }
            return result;
        }

        public static string Html(InspectionReport report, ReportType reportType) => new ReportHtmlGenerator().GenerateReportHtml(report, reportType);
    }
}
