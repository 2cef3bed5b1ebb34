/*
 * Builds the report model for one inspection by reading the inspection, its building structure
 * tree, checklist template, checkpoints, issues, media, contacts and, optionally, meter readings
 * from the injected services and the database. GetInspectionReport first maps the structure tree
 * and the checklist into report nodes and indexes them by id in dictionaries. It then uses those
 * dictionaries to attach checkpoints, issues, media and comments to the right node, so structures
 * and checklist nodes must be indexed before checkpoints, and checkpoints before issues. A second
 * phase, run only when meter readings are requested, adds readings, business report settings and
 * the element grouping or characteristics that depend on the inspection type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL.DbResult;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Maintenance;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.Model.Template;
using Milanor.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Common.Culture;

namespace Milanor.Building.App.DAL
{
    /// <summary>
    /// Assembles inspection reports. Database access and exception handling come from BaseService,
    /// and every other lookup goes through the services held in the fields below.
    /// </summary>
    internal class InspectionReportService : BaseService, IInspectionReportService
    {

        /// <summary>
        /// The service dependencies are read-only after construction. Each is called synchronously
        /// inside the report-building tasks, except the meter service, which is awaited.
        /// </summary>
        private readonly IInspectionService _inspectionService;
        private readonly IStructureService _structureService;
        private readonly IMultimediumService _multimediumService;
        private readonly IActionService _actionService;
        private readonly IMeterService _meterService;
        private readonly IStructureInspectionCommentService _structureInspectionCommentService;
        private readonly IAddressService _addressService;
        private readonly IInspectionSignatureService _inspectionSignatureService;
        private readonly IIssueService _issueService;
        private readonly IContactService _contactService;
        private readonly IStructureContactService _structureContactService;
        private readonly IBusinessService _businessService;
        private readonly ITemplateCheckPointService _templateCheckPointService;
        private readonly ITemplateChecklistService _templateChecklistService;
        private readonly IStructureCharacteristicService _structureCharacteristicService;

        /// <summary>
        /// Stores each injected service. The database and error service are passed to BaseService,
        /// which exposes Database and HandleException to this class.
        /// </summary>
        public InspectionReportService(IInspectionService inspectionService, IStructureService structureService, IMultimediumService multimediumService, IStructureInspectionCommentService structureInspectionCommentService, IInspectionSignatureService inspectionSignatureService, IActionService actionService, IMeterService meterService, IAddressService addressService, IIssueService issueService, IContactService contactService, IStructureContactService structureContactService, IBuildingDatabase database, IErrorService errorService, IBusinessService businessService, ITemplateChecklistService templateChecklistService, ITemplateCheckPointService templateCheckPointService, IStructureCharacteristicService structureCharacteristicService) : base(database, errorService)
        {
            _templateChecklistService = templateChecklistService;
            _inspectionService = inspectionService;
            _structureService = structureService;
            _multimediumService = multimediumService;
            _actionService = actionService;
            _meterService = meterService;
            _structureInspectionCommentService = structureInspectionCommentService;
            _addressService = addressService;
            _inspectionSignatureService = inspectionSignatureService;
            _issueService = issueService;
            _contactService = contactService;
            _structureContactService = structureContactService;
            _businessService = businessService;
            _templateCheckPointService = templateCheckPointService;
            _structureCharacteristicService = structureCharacteristicService;
        }

        /// <summary>
        /// Returns a fully linked report tree for inspectionId. includeIssuesAppendix also asks the
        /// issue service for related inspections' issues. includeMeterReadings gates the whole
        /// second phase: meter readings, report settings, Pedb element grouping and Audit
        /// characteristics.
        /// </summary>
        public async Task<Common.Model.Report.InspectionReport> GetInspectionReport(int inspectionId, bool includeMeterReadings = true, bool includeIssuesAppendix = false)
        {
            try
            {
                Common.Model.Report.InspectionReport inspectionReport = null;
                // The synchronous service and table calls run on a pool thread and fill the
                // captured inspectionReport local, which is read after the await.
                await Task.Run(() =>
                {
                    var inspection = _inspectionService.Get(inspectionId);
                    inspectionReport = BuildingAutoMapper.Map<Common.Model.Report.InspectionReport>(inspection);
                    // The watermark depends on the current login's product, not on the inspection
                    // type.
                    if (Database.CurrentLogin.CheckBusinessProduct(BuildingProductType.Pedb))
                        inspectionReport.IncludeWatermark = true;
                    inspectionReport.IncludeIssuesAppendix = includeIssuesAppendix;
                    // These three dictionaries map ids to report nodes and are shared by every
                    // later step. Structures are filled by Map while walking the tree, checklist
                    // nodes come from the checklist, and checkpoints are added as they are
                    // created.
                    Dictionary<int, Common.Model.Report.ReportStructure> reportStrucureDictionary = new Dictionary<int, Common.Model.Report.ReportStructure>();
                    Dictionary<int, ReportInspectionCheckPoint> reportInspectionCheckPointDictionary = new Dictionary<int, ReportInspectionCheckPoint>();
                    Dictionary<int, ReportChecklistNode> reportChecklistNodeDictionary = new Dictionary<int, ReportChecklistNode>();
                    //InspectionExecutor
                    inspectionReport.ExecutorContact = Database.Table<Contact>().SingleOrDefault(c => c.LoginId == inspection.ExecutorLoginId);
                    //StructureContacts : Technician, Admin, Manager (or Concierge)
                    inspectionReport.InspectionContacts = _structureContactService.ListByStructure(inspectionReport.RootStructureId).Select(sc => new KeyValuePair<StructureContactType?, IContact>(sc.StructureContact.Type, sc.Contact)).ToList();
                    //Last InspectionSignature details
                    var inspectionSignatureDetail = _inspectionSignatureService
                        .SignaturesByInspection(inspectionId)
                        .FirstOrDefault();
                    // Only the first signature returned by SignaturesByInspection is used. When
                    // there is none, InspectionSignature keeps whatever the mapper produced.
                    if (inspectionSignatureDetail != null)
                        inspectionReport.InspectionSignature = new ReportInspectionSignature
                        {
                            RefusesdToSign = inspectionSignatureDetail.InspectionSignature.RefusesdToSign,
                            Multimedium = inspectionSignatureDetail.InspectionSignature.Multimedium,
                            Contact = inspectionSignatureDetail.Contact
                        };
                    var rootBusinessStructure = _structureService.Get(inspection.RootStructureId);
                    // AddressId.Value throws InvalidOperationException if the root structure has
                    // no address. That exception is then routed through HandleException.
                    inspectionReport.BuildingAddress = _addressService.Get(rootBusinessStructure.AddressId.Value);
                    inspectionReport.BuildingReference = rootBusinessStructure.Reference;
                    // Each top-level tree node is mapped recursively, which also registers it and
                    // all its descendants in reportStrucureDictionary.
                    var inspectionStructureTree = _structureService.GetBuildingTree(inspection.RootStructureId);
                    foreach (var treeNode in inspectionStructureTree)
                    {
                        var inspectionReportStructure = Map(treeNode as StructureTreeNode, ref reportStrucureDictionary);
                        inspectionReport.Structures.Add(inspectionReportStructure);
                    }

                    // Reassigns Parent from ParentStructureId over the flattened list. This also
                    // covers top-level structures. A structure whose parent id is not in the list
                    // gets null, and duplicate ids would make SingleOrDefault throw.
                    var reportStructures = inspectionReport.GetReportStructuresFlatList();
                    foreach (var inspectionReportStructure in reportStructures)
                    {
                        inspectionReportStructure.Parent = reportStructures.SingleOrDefault(s => s.Id == inspectionReportStructure.ParentStructureId);
                    }

                    // Every medium under the root structure must belong to a structure in the
                    // mapped tree. One that doesn't aborts the whole report with an exception.
                    var structureMultimedias = _multimediumService.FullListByRootStructure(inspection.RootStructureId);
                    foreach (var multimedium in structureMultimedias)
                    {
                        if (reportStrucureDictionary.ContainsKey(multimedium.StructureId))
                        {
                            reportStrucureDictionary[multimedium.StructureId].Multimedia.Add(multimedium);
                        }
                        else
                            throw new Exception($"Can't find structure with structureId:'{multimedium.StructureId}'");
                    }
                    // Prefers the single CurrentBusinessStructure node and falls back to the
                    // Building node. If there is no current business structure, Single throws
                    // unless exactly one Building exists.
                    var currentBusinessStructure = reportStrucureDictionary.Values.SingleOrDefault(s => s.Type == StructureType.CurrentBusinessStructure) ?? reportStrucureDictionary.Values.Single(s => s.Type == StructureType.Building);
                    // The first medium of that structure serves as the building picture, or null
                    // when it has none.
                    inspectionReport.BuildingMultimedium = currentBusinessStructure?.Multimedia?.FirstOrDefault();
                    // Comments for structures outside the tree are skipped. If several comments
                    // share a structure, the last one processed overwrites the others.
                    var structureInspectionComments = _structureInspectionCommentService.ListByInspection(inspectionId);
                    foreach (var structureInspectionComment in structureInspectionComments)
                    {
                        if (reportStrucureDictionary.ContainsKey(structureInspectionComment.StructureId))
                        {
                            reportStrucureDictionary[structureInspectionComment.StructureId].InspectionComment = structureInspectionComment.Comment;
                        }
                    }
                    // Without a template checklist node, the node dictionary stays empty, and
                    // every checkpoint must then resolve to a structure.
                    if (inspection.TemplateChecklistNodeId != null)
                    {
                        var rootTemplateChecklistNode = _templateChecklistService.Get(inspection.TemplateChecklistNodeId.Value);
                        inspectionReport.Checklist = Map(rootTemplateChecklistNode);
                        // Indexes the mapped checklist nodes by id so checkpoints can be attached
                        // to them. GetAllNodes(false) decides which nodes are included.
                        reportChecklistNodeDictionary = inspectionReport.Checklist.GetAllNodes(false)
                            .ToDictionary(c => c.Id, c => c);
                    }

                    // Soft-deleted checkpoints are excluded from the report.
                    List<InspectionCheckPoint> inspectionCheckPoints = Database.Table<InspectionCheckPoint>().Where(ic => ic.InspectionId == inspectionId && false == ic.IsDeleted).ToList();
                    // Loads all non-deleted template checkpoints keyed by id. A checkpoint whose
                    // template checkpoint is deleted or missing makes the indexer below throw
                    // KeyNotFoundException.
                    Dictionary<int, Milanor.Building.App.Model.Table.Template.CheckPoint> templateCheckPoints = Database.Table<Milanor.Building.App.Model.Table.Template.CheckPoint>().Where(tc => false == tc.IsDeleted).ToDictionary(tc => tc.Id.Value, tc => tc);
                    // Ordering by Index keeps checkpoints in index order within each node or
                    // structure they are appended to.
                    foreach (var inspectionCheckPoint in inspectionCheckPoints.OrderBy(ic => ic.Index))
                    {
                        var reportInspectionCheckPoint = BuildingAutoMapper.Map<ReportInspectionCheckPoint>(inspectionCheckPoint);
                        reportInspectionCheckPoint.Multimedia = _multimediumService.ListByInspectionCheckPoint(reportInspectionCheckPoint.Id.Value).ToList<IMultimedium>();
                        reportInspectionCheckPoint.TemplateCheckPoint =
                            templateCheckPoints[reportInspectionCheckPoint.TemplateCheckPointId];
                        // Dictionary.Add throws if two checkpoints share an id.
                        reportInspectionCheckPointDictionary.Add(reportInspectionCheckPoint.Id.Value, reportInspectionCheckPoint);
                        // A checklist node takes priority over a structure. A checkpoint with both
                        // ids lands only under its checklist node, and one matching neither aborts
                        // the report.
                        if (reportInspectionCheckPoint.TemplateChecklistNodeId != null && reportChecklistNodeDictionary != null && reportChecklistNodeDictionary.ContainsKey(reportInspectionCheckPoint.TemplateChecklistNodeId.Value))
                        {
                            reportChecklistNodeDictionary[reportInspectionCheckPoint.TemplateChecklistNodeId.Value].CheckPoints.Add(reportInspectionCheckPoint);
                        }
                        else if (reportInspectionCheckPoint.StructureId != null && reportStrucureDictionary.ContainsKey(reportInspectionCheckPoint.StructureId.Value))
                        {
                            reportStrucureDictionary[reportInspectionCheckPoint.StructureId.Value].CheckPoints.Add(reportInspectionCheckPoint);
                        }
                        else
                            throw new MilanorBuildingException($"Unable to link inspectionCheckPoint with id:'{inspectionCheckPoint?.Id}' to structureId:'{inspectionCheckPoint?.StructureId}' or checklistNodeId:'{inspectionCheckPoint?.TemplateChecklistNodeId}'");
                    }
                    var inspectionIssues = _issueService.List(inspectionId: inspectionId, includeRelatedInspectionIssues: includeIssuesAppendix);
                    foreach (var issue in inspectionIssues)
                    {
                        var reportIssue = BuildingAutoMapper.Map<Common.Model.Report.ReportDetailedIssue>(issue);
                        reportIssue.IncludedInReport = issue.IncludedInReport;
                        reportIssue.Multimedia = _multimediumService.ListByIssue(reportIssue.Id.Value).ToList<IMultimedium>();
                        // Actions are sorted by descending Urgency before mapping, so the most
                        // urgent come first in the report.
                        var actions = _actionService.ListByIssue(reportIssue.Id.Value).OrderByDescending(a => a.Urgency).ToList<IAction>();
                        reportIssue.Actions = BuildingAutoMapper.Map<List<ReportAction>>(actions);
                        // An issue with a checkpoint id goes through checkpoint matching only if
                        // any checkpoints exist. With an empty checkpoint dictionary it falls
                        // through to the structure branch below.
                        if (reportIssue.InspectionCheckPointId != null && reportInspectionCheckPointDictionary.Any())
                        {
                            if (reportInspectionCheckPointDictionary.ContainsKey(reportIssue.InspectionCheckPointId.Value))
                            {
                                reportInspectionCheckPointDictionary[reportIssue.InspectionCheckPointId.Value].Issues.Add(reportIssue);
                            }
                            else
                            {
                                // The fallback matches a checkpoint on the structure, checklist
                                // node and template checkpoint triple. SingleOrDefault throws if
                                // more than one checkpoint matches.
                                var reportChekPoint = reportInspectionCheckPointDictionary.Values.SingleOrDefault(icp => icp.StructureId == reportIssue.StructureId && icp.TemplateChecklistNodeId == reportIssue.TemplateChecklistNodeId && icp.TemplateCheckPointId == reportIssue.TemplateCheckPointId);
                                if (reportChekPoint != null)
                                {
                                    reportChekPoint.Issues.Add(reportIssue);
                                }
                                else
                                {
                                    // Only issues with both a checklist node and a building
                                    // structure in the tree get this last placement. Any other
                                    // unmatched issue is not attached to any node.
                                    if (reportIssue.TemplateChecklistNodeId != null && reportIssue.BuildingStructureId != null && reportStrucureDictionary.ContainsKey(reportIssue.BuildingStructureId.Value))
                                    {
                                        reportStrucureDictionary[reportIssue.BuildingStructureId.Value].Issues.Add(reportIssue);
                                    }
                                }
                            }
                        }
                        //StructureId or CurrentBusinessStructureId or SiteId
                        else
                        {
                            // Structure ids are tried in order: StructureId, then
                            // BuildingStructureId, then SiteStructureId. For example, StructureId
                            // null and BuildingStructureId 12 picks structure 12, even if a site
                            // id is also set.
                            var reportIssueStructureId = reportIssue.StructureId ?? reportIssue.BuildingStructureId ?? reportIssue.SiteStructureId;

                            if (reportIssueStructureId != null && reportStrucureDictionary.ContainsKey(reportIssueStructureId.Value))
                            {
                                var structure = reportStrucureDictionary[reportIssueStructureId.Value];
                                // If that structure already holds a checkpoint for the same
                                // template checkpoint, the issue goes under the first such
                                // checkpoint. Otherwise it is listed directly on the structure.
                                if (reportIssue.TemplateCheckPointId != null && structure.CheckPoints.Any(c => c.TemplateCheckPointId == reportIssue.TemplateCheckPointId))
                                {
                                    var checkpoint = structure.CheckPoints.First(c => c.TemplateCheckPointId == reportIssue.TemplateCheckPointId);
                                    checkpoint.Issues.Add(reportIssue);
                                }
                                else
                                    reportStrucureDictionary[reportIssueStructureId.Value].Issues.Add(reportIssue);
                            }
                        }

                        // The element label is fetched only for issues tied to a checkpoint that
                        // also name an element structure. It costs one structure lookup per issue.
                        if (IsIssueAttachedToACheckpoint(reportIssue))
                        {
                            if (issue.ElementStructureId != null)
                            {
                                reportIssue.ElementStructureLabel = _structureService.Get(issue.ElementStructureId.Value).Label;
                            }
                        }
                    }
                    //Get the template checkpoint's structure information (mainly for application)
                    foreach (var reportStructure in reportStrucureDictionary)
                    {

                        // Issues listed directly on a structure get both the creator's full name
                        // and the template checkpoint label. Both are looked up per issue, and
                        // FullName is skipped when no contact is found.
                        foreach (var issue in reportStructure.Value.Issues)
                        {
                            if (issue.CreatedBy != null)
                            {
                                issue.CreatedByFullName = _contactService.GetByLoginId(issue.CreatedBy.Value)?.FullName();
                            }
                            if (issue.TemplateCheckPointId != null)
                            {
                                issue.TemplateCheckPointLabel = _templateCheckPointService.Get(issue.TemplateCheckPointId.Value).Label;
                            }

                        }
                        // Issues under a structure's checkpoints get only the creator name.
                        // Checkpoints attached to checklist nodes are not visited by this loop.
                        foreach (var checkpoint in reportStructure.Value.CheckPoints)
                        {
                            foreach (var issue in checkpoint.Issues)
                            {
                                if (issue.CreatedBy != null)
                                {
                                    issue.CreatedByFullName = _contactService.GetByLoginId(issue.CreatedBy.Value)?.FullName();
                                }
                            }
                        }
                    }

                }).ConfigureAwait(false);

                if (includeMeterReadings)
                {
                    // Readings are awaited before the second synchronous phase runs.
                    var meterReadings = await _meterService.ListByInspection(inspectionId).ConfigureAwait(false);
                    await Task.Run(() =>
                    {
                        foreach (var meterReadingDetail in meterReadings)
                        {
                            var reportMeterReading = BuildingAutoMapper.Map<Common.Model.Report.ReportMeterReading>(meterReadingDetail.MeterReading);
                            reportMeterReading.Multimedium = meterReadingDetail.MeterReadingMultimedium;
                            reportMeterReading.PreviousMeterReading = meterReadingDetail.PreviousMeterReading;
                            reportMeterReading.Meter = meterReadingDetail.MeterDetail.Meter;
                            reportMeterReading.ApartmentLabel = meterReadingDetail.MeterDetail.PrivateUnitLabel;
                            reportMeterReading.LocationPath = meterReadingDetail.MeterDetail.LocationPath;
                            // A reading is kept only when the report type is in the business
                            // rule's list. For other types the readings are mapped and then
                            // discarded.
                            if (InspectionBusinessRules.GetInspectionReportTypesWithEmptyMeterReadings().Contains(inspectionReport.Type))
                                inspectionReport.MeterReadings.Add(reportMeterReading);


                        }
                        //BusinessReportSettings
                        var businessReportSettings = _businessService.GetBusinessReportSettings();
                        // When no business settings exist, ReportSettings is left unset.
                        if (businessReportSettings != null)
                        {
                            var reportBusinessReportSettings = new ReportBusinessReportSettings
                            {
                                PaperType = businessReportSettings.PaperType,
                                FontFamily = businessReportSettings.FontFamily,
                                TableBackgroundColor = businessReportSettings.TableBackgroundColor,
                                Id = businessReportSettings.Id,
                                MultimediumId = businessReportSettings.MultimediumId,
                                SubTableFontColor = businessReportSettings.SubTableFontColor,
                                IsDeleted = businessReportSettings.IsDeleted,
                                FontColor = businessReportSettings.FontColor,
                                SubTableBackgroundColor = businessReportSettings.SubTableBackgroundColor,
                                TableFontColor = businessReportSettings.TableFontColor
                            };

                            // The settings' medium is loaded only when an id is present.
                            if (reportBusinessReportSettings.MultimediumId != null)
                                reportBusinessReportSettings.Multimedia =
                                    _multimediumService.Get(reportBusinessReportSettings.MultimediumId.Value, false);
                            inspectionReport.ReportSettings = reportBusinessReportSettings;
                        }

                        // This runs after all issues are attached, because the Pedb grouping moves
                        // issues that the first phase placed.
                        AddElementsAndCharacteristicsToTheReport(inspectionReport);
                    });
                }

                return inspectionReport;
            }
            catch (Exception ex)
            {
                // An exception from either phase is passed to HandleException with a message
                // naming the inspection id, and the returned exception is thrown.
                throw HandleException(ex, $"Failed retrieving InspectionReport for inspectionId:'{inspectionId}'");
            }
        }

        /// <summary>
        /// True when the issue carries either an inspection checkpoint id or a template checkpoint
        /// id.
        /// </summary>
        private bool IsIssueAttachedToACheckpoint(ReportDetailedIssue reportIssue)
        {
            return reportIssue.InspectionCheckPointId != null || reportIssue.TemplateCheckPointId != null;
        }
        #region Mapping
        /// <summary>
        /// Recursively copies id, label and type of a template checklist node and its children,
        /// ordered by Index. Checkpoints are not set here; they are attached afterwards through the
        /// node dictionary.
        /// </summary>
        private Common.Model.Report.ReportChecklistNode Map(TemplateChecklistNodeDetail template)
        {
            var reportChecklistNode = new Common.Model.Report.ReportChecklistNode();
            reportChecklistNode.Id = template.Id.Value;
            reportChecklistNode.Label = template.Label;
            reportChecklistNode.Type = template.Type;
            foreach (var templateChild in template.ChildNodes.OrderBy(e => e.Index))
            {
                var reportChildChecklistNode = Map(templateChild);
                reportChecklistNode.ChildNodes.Add(reportChildChecklistNode);
            }
            return reportChecklistNode;
        }

        /// <summary>
        /// Applies type-specific shaping to every structure in the flattened tree. Pedb reports
        /// move checkpoint issues to their structure and group them by element. Audit reports
        /// attach structure characteristics. Other types are left unchanged.
        /// </summary>
        private void AddElementsAndCharacteristicsToTheReport(Common.Model.Report.InspectionReport inspectionReport)
        {
            var reportStructures = inspectionReport.GetReportStructuresFlatList();
            foreach (var reportStructure in reportStructures)
            {
                if (inspectionReport.Type == InspectionType.Pedb)
                {
                    foreach (var checkpoint in reportStructure.CheckPoints.Where(c => c.Issues.Any()))
                    {
                        foreach (var issue in checkpoint.Issues)
                        {
                            // Issues are copied to the structure with their template checkpoint
                            // label but stay in checkpoint.Issues as well.
                            issue.TemplateCheckPointLabel = checkpoint.TemplateCheckPoint.Label;
                        }
                        reportStructure.Issues.AddRange(checkpoint.Issues);
                    }
                    //Group elements
                    var issuesGroupByElements =
                        reportStructure.Issues.Where(i => i.ElementStructureId.HasValue).GroupBy(i => i.ElementStructureId);
                    foreach (var groupByElement in issuesGroupByElements)
                    {
                        // GroupBy buffers its source when the loop starts, so removing grouped
                        // issues from reportStructure.Issues inside the loop does not disturb the
                        // enumeration. After this step each grouped issue appears only under its
                        // element panel.
                        reportStructure.Issues.RemoveAll(i => groupByElement.Contains(i));
                        // groupByElement.Key.Value is safe because the Where above keeps only
                        // issues whose ElementStructureId has a value.
                        var structure = _structureService.Get(groupByElement.Key.Value);
                        var panel = new ReportInspectionElement
                        {
                            Id = structure.Id,
                            Element = structure.Label
                        };
                        panel.Issues.AddRange(groupByElement.ToList());
                        reportStructure.Elements.Add(panel);
                    }
                }
                //Get the structure characteristics
                else if (inspectionReport.Type == InspectionType.Audit)
                {
                    reportStructure.Characteristics = GetCharacteristicsForStructure(reportStructure.Id.Value);
                    // Only the root structure of the inspection also gets its parent's
                    // characteristics, and only when it has a parent.
                    if (reportStructure.Id == inspectionReport.RootStructureId && reportStructure.ParentStructureId != null)
                        reportStructure.ParentCharacteristics = GetCharacteristicsForStructure(reportStructure.ParentStructureId.Value);
                }
            }
        }

        /// <summary>
        /// Returns one category per template category that has at least one characteristic with a
        /// value. Categories whose characteristics are all empty are skipped, and each value is
        /// rendered through GetValueAsString.
        /// </summary>
        private List<ReportStructureCharacteristicCategory> GetCharacteristicsForStructure(int structureId)
        {
            var structureCharacteristics = new List<ReportStructureCharacteristicCategory>();
            var structureCharacteristicsWithDetails =
                _structureCharacteristicService.GetCharacteristicsWithTemplates(structureId);
            foreach (var characteristicCategory in structureCharacteristicsWithDetails)
            {
                var characteristics = (from characteristic in characteristicCategory.Characteristics where characteristic.HasValue select characteristic)
                    .ToList();
                if(characteristics.Any())
                    structureCharacteristics.Add(new ReportStructureCharacteristicCategory{Label = characteristicCategory.TemplateCharacteristicCategoryLabel, Characteristics = characteristics.Select(c => new ReportStructureCharacteristic{Label = c.TemplateCharactericLabel, ValueString = c.GetValueAsString() }).ToList()});
            }
            return structureCharacteristics;
        }

        /// <summary>
        /// Maps a tree node and its descendants depth first, setting each child's Parent to its
        /// mapped parent. Children are registered in the dictionary before their parent, and Add
        /// throws if an id appears twice in the tree.
        /// </summary>
        private static Common.Model.Report.ReportStructure Map(StructureTreeNode structureTreeNode, ref Dictionary<int, Common.Model.Report.ReportStructure> reportStrucureDictionary)
        {
            var reportStructure = BuildingAutoMapper.Map<Common.Model.Report.ReportStructure>(structureTreeNode);
            foreach (var childNode in structureTreeNode.Children)
            {
                var reportChildStructure = Map(childNode as StructureTreeNode, ref reportStrucureDictionary);
                reportChildStructure.Parent = reportStructure;
                reportStructure.Children.Add(reportChildStructure);
            }
            reportStrucureDictionary.Add(reportStructure.Id.Value, reportStructure);
            return reportStructure;
        }
        #endregion Mapping
    }
}
