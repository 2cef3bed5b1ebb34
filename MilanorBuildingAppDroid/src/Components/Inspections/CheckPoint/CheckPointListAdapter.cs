/*
 * Feeds an AndroidX RecyclerView from one flat list of row objects built from inspection data. The
 * rows can be issue groups by structure, category, checkpoint or element, report checklist trees,
 * private unit summaries, or template checklist trees with collapsible cluster headers. Each Set
 * method builds the new rows on a worker thread, then replaces _rowData and forgets the level-1
 * header holders bound so far. GetItemViewType maps each row's runtime type to a view type
 * constant, OnCreateViewHolder builds the matching holder and hands it the handlers held here, and
 * OnBindViewHolder casts the holder and loads the row into it. Collapse, expand and checkpoint
 * value selections come back from the holders through the two handler interfaces, then edit
 * _rowData in place and raise range notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.Model;
using Milanor.Building.App.Droid.Components.Inspections.Walkthrough.Summary;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.Model.Template;
using Milanor.Building.Common.Translations;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using IStructure = Milanor.Building.Common.Model.IStructure;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint
{
    /// <summary>
    /// Implements the cluster header collapse/expand callback and the checkpoint value selection
    /// callback. Holders get these through WeakReference wrappers around this adapter.
    /// </summary>
    public class CheckPointListAdapter : RecyclerView.Adapter, ICheckPointClusterHeaderViewHolderCollapsedExpandedEventHandler, ICheckPointViewHolderValueSelectedEventHandler
    {
        /// <summary>
        /// View type identifiers returned by GetItemViewType and switched on in OnCreateViewHolder.
        /// Every row type maps to one of them, and the values only need to differ from each other.
        /// </summary>
        private const int TitleViewHolderType = 1000;
        private const int WalkthroughInspectionPrivateUnitSummaryViewHolderType = 1001;
        private const int IssuesGroupViewHolderType = 1002;
        private const int CheckPointViewHolderType = 1003;
        private const int IssueViewHolderType = 1004;
        private const int CheckPointClusterHeaderViewHolderType = 1005;
        private const int InspectionSummarySectionHeaderViewHolderType = 1006;
        
        /// <summary>
        /// Copied into each IssueViewHolder when it is created, so it should be set before the list
        /// first creates issue rows.
        /// </summary>
        public int? InspectionId { get; set; }
        /// <summary>
        /// Like the other handler properties, this reference is given to holders when they are
        /// created. Assigning a new one later leaves holders that already exist with the earlier
        /// reference.
        /// </summary>
        public WeakReference<IIssueHandler>? IssueViewHolderEventHandler { get; set; }
        public WeakReference<ICheckPointViewHolderEventHandler>? CheckPointViewHolderEventHandler { get; set; }
        public WeakReference<ISectionTitleDetailEventHandler>? SectionTitleDetailEventHandler { get; set; }

        /// <summary>
        /// The flat row model. Each entry's runtime type decides its view type and how it is bound,
        /// and its index is its adapter position.
        /// </summary>
        private readonly List<object> _rowData = new List<object>();
        /// <summary>
        /// Level-1 cluster header holders, added as they are bound so that checkpoint selections
        /// can refresh their counts directly. Every Set method clears this list when it replaces
        /// the rows.
        /// </summary>
        private readonly List<CheckPointClusterHeaderViewHolder> _headers = new List<CheckPointClusterHeaderViewHolder>();
        /// <summary>
        /// Checklist node ids the user has collapsed. The Set methods do not clear it, so collapse
        /// state carries over when the checklist rows are rebuilt.
        /// </summary>
        private readonly HashSet<int> _collapsedNodeIds = new HashSet<int>();
        /// <summary>
        /// Node ids recorded when their direct parent cluster header is found evaluated after a
        /// checkpoint value selection.
        /// </summary>
        private readonly HashSet<int> _completedNodeIds = new HashSet<int>();
        /// <summary>
        /// Holds the handlers of PrivateUnitSummaryCellClickedWeak.
        /// </summary>
        private readonly WeakEventManager<int> _privateUnitSummaryCellClickedWeakEventManager = new WeakEventManager<int>();
        /// <summary>
        /// Checkpoints keyed by checklist node id, set by SetChecklistCheckPointsAsync. It is null
        /// until that method has run, and ExpandCheckListNodeRecursive dereferences it, so
        /// expanding needs that call first.
        /// </summary>
        private Dictionary<int, List<InspectionCheckPointDetail>> _groupedInspectionCheckPoints;
        
        public CheckPointListAdapter()
        {
        }

        /// <summary>
        /// Raised with the summary id when a walkthrough private unit summary cell is clicked. The
        /// weak event manager keeps the handlers, and the adapter is passed as the sender.
        /// </summary>
        public event EventHandler<int> PrivateUnitSummaryCellClickedWeak
        {
            add => _privateUnitSummaryCellClickedWeakEventManager.AddEventHandler(value);
            remove => _privateUnitSummaryCellClickedWeakEventManager.RemoveEventHandler(value);
        }
        
        public async Task SetInspectionStructureCheckPoints(List<IssuesByStructure> structureGroups)
        {
            // The rows are built on a worker thread and swapped in once it finishes. The caller must call a Notify method
            // afterward, on the UI thread.
            var rows = await Task.Run(() =>
            {
                var newRows = new List<object>();
                
                // Row order for each structure: the structure title row, then each category,
                // checkpoint and element group row followed directly by its issues, then the
                // report checklist rows. Issue rows therefore always follow their group header.
                foreach (var structureGroup in structureGroups)
                {
                    newRows.Add(structureGroup);
                    foreach (var issuesByCategory in structureGroup.IssuesByCategories)
                    {
                        newRows.Add(issuesByCategory);
                        newRows.AddRange(issuesByCategory.Issues);
                    }
                    foreach (var issuesByCheckPoint in structureGroup.IssuesByCheckPoints)
                    {
                        newRows.Add(issuesByCheckPoint);
                        newRows.AddRange(issuesByCheckPoint.Issues);
                    }
                    foreach (var issuesByElement in structureGroup.IssuesByElements)
                    {
                        newRows.Add(issuesByElement);
                        newRows.AddRange(issuesByElement.Issues);
                        
                    }
                    // ConvertChecklist returns an empty list for a null checklist or one without
                    // issues, so such structures add no checklist rows.
                    newRows.AddRange(ConvertChecklist(structureGroup.Checklist));
                }
                return newRows;
            });
            // The old rows are replaced only after the worker finishes, so _rowData is never
            // changed off the calling context.
            _rowData.Clear();
            _headers.Clear();
            _rowData.AddRange(rows);
        }

        /// <summary>
        /// Flattens a report checklist tree, depth first, into section title rows, template
        /// checkpoint rows and issue rows, keeping only branches that have issues. The node passed
        /// in gets no title of its own: its children are level 1, and labels join ancestors with "
        /// &gt; ". Example: child "Floor 1" with a child "Kitchen" whose checkpoint has issues
        /// yields a title "Floor 1 &gt; Kitchen" at level 2, then that checkpoint's
        /// TemplateCheckPoint, then its issues.
        /// </summary>
        private List<object> ConvertChecklist(ReportChecklistNode checklistNode, string label = null, int level = 0)
        {
            var rows = new List<object>();

            // A null node and a node without issues both return an empty list, which also ends the
            // recursion.
            if (checklistNode?.HasIssues() != true)
                return rows;
            
            foreach (var childNode in checklistNode.ChildNodes)
            {
                var childNodeLevel = level + 1;
                var childNodeLabel = label == null ? childNode.Label : label + " > " + childNode.Label;
                
                // A title is emitted only when the child's own checkpoints have issues. A child
                // whose issues are all deeper gets no title, but its descendants still get titles
                // carrying the full path.
                if (childNode.CheckPoints.Any(cp => cp.HasIssues()))
                {
                    rows.Add(GetReportSectionTitleForNode(childNodeLabel, childNodeLevel));
                    foreach (var childNodeCheckPoint in childNode.CheckPoints)
                    {
                        if (childNodeCheckPoint.HasIssues())
                        {
                            rows.Add(childNodeCheckPoint.TemplateCheckPoint);
                            rows.AddRange(childNodeCheckPoint.Issues);
                        }
                    }
                }
                // Recursion runs for every child whether or not it got a title, so labels and
                // levels keep building down the tree.
                rows.AddRange(ConvertChecklist(childNode, childNodeLabel, childNodeLevel));
            }

            return rows;
        }

        /// <summary>
        /// Each category key becomes a title row followed by its checkpoints and their issues.
        /// These items carry a null parent node id, so no cluster header is found for them when a
        /// value is selected.
        /// </summary>
        public async Task SetInspectionCheckPointGroups(Dictionary<IssueCategoryType, List<InspectionCheckPointDetail>> checkPointGroups)
        {
            var rows = await Task.Run(() =>
            {
               var newRows = new List<object>();
               
               foreach (var group in checkPointGroups)
               {
                   newRows.Add(group.Key);
                   var checkPointClusterItemsToAdd = new List<CheckPointClusterItemViewHolderData>();
                   AddCheckPoints(null, group.Value, checkPointClusterItemsToAdd);
                   newRows.AddRange(checkPointClusterItemsToAdd);
               }
               return newRows;
            });
            _rowData.Clear();
            _headers.Clear();
            _rowData.AddRange(rows);
        }

        /// <summary>
        /// A flat list in which each checkpoint is followed by its issues, with no header rows.
        /// </summary>
        public async Task SetInspectionCheckPoints(List<InspectionCheckPointDetail> checkpoints)
        {
            var rows = await Task.Run(() =>
            {
                var checkPointClusterItemsToAdd = new List<CheckPointClusterItemViewHolderData>();
                AddCheckPoints(null, checkpoints, checkPointClusterItemsToAdd);
                return checkPointClusterItemsToAdd;
            });
            _rowData.Clear();
            _headers.Clear();
            _rowData.AddRange(rows);
        }
        
        /// <summary>
        /// One row per summary, bound to the walkthrough summary view, whose clicks raise
        /// PrivateUnitSummaryCellClickedWeak.
        /// </summary>
        public async Task SetWalkthroughInspectionSummariesAsync(List<WalkthroughInspectionPrivateUnitSummary> walkthroughInspectionPrivateUnitSummaries)
        {
            var rows = await Task.Run(() =>
            {
                var newRows = new List<object>();
                
                foreach (var privateUnitSummary in walkthroughInspectionPrivateUnitSummaries)
                {
                    newRows.Add(privateUnitSummary);
                }
                return newRows;
            });
            _rowData.Clear();
            _headers.Clear();
            _rowData.AddRange(rows);
        }
        
        /// <summary>
        /// Each summary becomes a title row showing its private unit label, followed by its
        /// checkpoints and their issues.
        /// </summary>
        public async Task SetAuditInspectionSummariesAsync(List<AuditInspectionPrivateUnitSummary> auditInspectionPrivateUnitSummaries)
        {
            var rows = await Task.Run(() =>
            {
                var newRows = new List<object>();

                foreach (var privateUnitSummary in auditInspectionPrivateUnitSummaries)
                {
                    newRows.Add(privateUnitSummary);

                    var checkPointClusterItemsToAdd = new List<CheckPointClusterItemViewHolderData>();

                    AddCheckPoints(null, privateUnitSummary.InspectionCheckPoints, checkPointClusterItemsToAdd);
                
                    newRows.AddRange(checkPointClusterItemsToAdd);
                }
                return newRows;
            });
            _rowData.Clear();
            _headers.Clear();
            _rowData.AddRange(rows);
        }

        /// <summary>
        /// Builds the collapsible checklist rows from the template tree, attaching checkpoints from
        /// the grouped dictionary and leaving out the contents of nodes listed in
        /// _collapsedNodeIds.
        /// </summary>
        public async Task SetChecklistCheckPointsAsync(TemplateChecklistNodeDetail templateChecklist, Dictionary<int, List<InspectionCheckPointDetail>> groupedInspectionCheckPoints)
        {
            var rows = await Task.Run(() =>
            {
                // Kept on the field rather than only passed down, because expanding and count
                // refreshes on later calls read it again.
                _groupedInspectionCheckPoints = groupedInspectionCheckPoints;
                
                var checkPointClusterItemsToAdd = new List<CheckPointClusterItemViewHolderData>();
                ExpandCheckListNodeRecursive(templateChecklist, 0, checkPointClusterItemsToAdd);
                return checkPointClusterItemsToAdd;
            });
            _rowData.Clear();
            _headers.Clear();
            _rowData.AddRange(rows);
        }

        /// <summary>
        /// Appends the node's own checkpoints first, each followed by its issues and tagged with
        /// this node's id as parent. Then, for each child in ascending Index order, it appends a
        /// header tagged with this node's id and, unless that child is collapsed, the child's
        /// contents. Example: root R with child A holding checkpoint C with one issue gives [header
        /// A, C, issue]; with A collapsed, only [header A]. Node ids must be non-null or .Value
        /// throws.
        /// </summary>
        private void ExpandCheckListNodeRecursive(TemplateChecklistNodeDetail checklistNode, int level, List<CheckPointClusterItemViewHolderData> clusterItemsToAdd)
        {
            if (_groupedInspectionCheckPoints.ContainsKey(checklistNode.Id!.Value))
            {
                AddCheckPoints(checklistNode.Id, _groupedInspectionCheckPoints[checklistNode.Id!.Value], clusterItemsToAdd);
            }
           
            foreach (var childNode in checklistNode.ChildNodes.OrderBy(e => e.Index))
            {
                // Top-level children of the root come out at level 1, the only level whose bound
                // holders get count refreshes.
                var childNodeLevel = level + 1;
                var childNodeClusterHeader = GetClusterHeaderDataForNode(checklistNode.Id, childNode, childNode.Label,
                    childNodeLevel, childNode.Comment, childNode.Multimedia);
                
                // Counts are filled in before the collapse check, so a collapsed header still
                // shows its figures.
                UpdateClusterHeaderCellDataStatistics(childNode, childNodeClusterHeader);
                clusterItemsToAdd.Add(childNodeClusterHeader);
                
                if (!_collapsedNodeIds.Contains(childNode.Id!.Value))
                {
                    ExpandCheckListNodeRecursive(childNode, childNodeLevel, clusterItemsToAdd);
                }
            }
        }

        /// <summary>
        /// Copies the filled-in and total counts from GetCheckPointStatistics into the header data.
        /// HandleCheckPointRowValueSelected calls this again to refresh level-1 headers after a
        /// value changes.
        /// </summary>
        private void UpdateClusterHeaderCellDataStatistics(TemplateChecklistNodeDetail checklistNode, CheckPointClusterHeaderViewHolderData checkPointClusterHeaderCellData)
        {
            var (filledInCheckPointCount, totalCheckPointCount) = checklistNode.GetCheckPointStatistics(_groupedInspectionCheckPoints);
            checkPointClusterHeaderCellData.FilledInCheckPointCount = filledInCheckPointCount;
            checkPointClusterHeaderCellData.TotalCheckPointCount = totalCheckPointCount;
        }

        /// <summary>
        /// The parent id lets collapse and selection find this header as a child of its parent
        /// node. IsCollapsed is read from the stored set, so a rebuilt header shows the state the
        /// user left it in.
        /// </summary>
        private CheckPointClusterHeaderViewHolderData GetClusterHeaderDataForNode(int? parentCheckListNodeId, TemplateChecklistNodeDetail checkListNode, string nodeLabel, int nodeLevel, string? comment = null, List<Multimedium>? multimedia = null)
        {
            return new CheckPointClusterHeaderViewHolderData(parentCheckListNodeId, nodeLevel)
            {
                CheckListNode = checkListNode,
                NodeLevel = nodeLevel,
                Title = nodeLabel,
                Comment = comment,
                Multimedia = multimedia,
                IsCollapsed = _collapsedNodeIds.Contains(checkListNode.Id!.Value)
            };
        }
        
        /// <summary>
        /// Level 1 gets the light grey background and the level-1 margin, indent and text size. Any
        /// deeper level gets dark medium grey and the level-2 dimensions.
        /// </summary>
        private InspectionSummarySectionHeaderData GetReportSectionTitleForNode(string nodeLabel, int nodeLevel, string? comment = null, List<Multimedium>? multimedia = null)
        {
            return new InspectionSummarySectionHeaderData
            {
                Title = nodeLabel,
                Comment = comment,
                Multimedia = multimedia,
                BackgroundColorResource = nodeLevel > 1 ? Resource.Color.customColorDarkMediumGrey : Resource.Color.customColorLightGrey,
                MarginTop = nodeLevel > 1 ? Resource.Dimension.inspectionSummarySectionHeaderLevel2MarginTop : Resource.Dimension.inspectionSummarySectionHeaderLevel1MarginTop,
                Indent = nodeLevel > 1 ? Resource.Dimension.inspectionSummarySectionHeaderLevel2Indent : Resource.Dimension.inspectionSummarySectionHeaderLevel1Indent,
                TextSize = nodeLevel > 1 ? Resource.Dimension.inspectionSummarySectionHeaderLevel2TextSize : Resource.Dimension.inspectionSummarySectionHeaderTextSize,
            };
        }
        
        /// <summary>
        /// Each checkpoint row is followed directly by one row per issue, all tagged with the same
        /// parent node id. Collapsing uses this tag to find the rows that belong under a node.
        /// </summary>
        private static void AddCheckPoints(int? parentCheckListNodeId, IEnumerable<InspectionCheckPointDetail> checkPoints, List<CheckPointClusterItemViewHolderData> clusterItemsToAdd)
        {
            foreach (var checkPoint in checkPoints)
            {
                clusterItemsToAdd.Add(new CheckPointViewHolderData(parentCheckListNodeId, checkPoint));
                clusterItemsToAdd.AddRange(checkPoint.Issues.Select(issue => new CheckPointIssueViewHolderData(parentCheckListNodeId, issue)));
            }
        }

        /// <summary>
        /// Each case casts the holder to the type GetItemViewType chose for the same row type. The
        /// two switches must stay in step, or the cast throws InvalidCastException.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (_rowData[position])
            {
                case IssueCategoryType issueCategoryType:
                    var titleViewHolder = (TitleViewHolder)holder;
                    titleViewHolder.TitleView.Text = EnumTranslations.GetTranslation(issueCategoryType);
                    titleViewHolder.TitleView.SetBackgroundResource(Resource.Color.customColorLightGrey);
                    break;
                
                case IssuesByStructure structureGroup:
                    var structureTitleViewHolder = (TitleViewHolder)holder;
                    structureTitleViewHolder.TitleView.Text = structureGroup.StructurePath;
                    structureTitleViewHolder.TitleView.SetBackgroundResource(Resource.Color.customColorLightGrey);
                    break;
                
                case IStructure structure:
                    var structureViewHolder = (TitleViewHolder)holder;
                    structureViewHolder.TitleView.Text = structure.Label;
                    structureViewHolder.TitleView.SetBackgroundResource(Resource.Color.customColorLightGrey);
                    break;
                
                case CheckPointClusterHeaderViewHolderData checkPointClusterHeaderCellData:
                    var clusterHeaderViewHolder = (CheckPointClusterHeaderViewHolder)holder;
                    clusterHeaderViewHolder.Load(checkPointClusterHeaderCellData);
                    // Only level-1 header holders are recorded, since those are the ones
                    // HandleCheckPointRowValueSelected refreshes.
                    if (checkPointClusterHeaderCellData.NodeLevel == 1)
                    {
                        _headers.Add(clusterHeaderViewHolder);
                    }
                    break;

                case CheckPointViewHolderData checkPointViewHolderData:
                    var checkPointViewHolder = (CheckPointViewHolder)holder;
                    checkPointViewHolder.Load(checkPointViewHolderData);
                    break;

                case InspectionSummarySectionHeaderData inspectionSummarySectionHeaderData:
                    var inspectionSummarySectionHeaderViewHolder = (InspectionSummarySectionHeaderViewHolder)holder;
                    inspectionSummarySectionHeaderViewHolder.Load(inspectionSummarySectionHeaderData);
                    break;

                case IssuesByCategory issuesByCategory:
                    var issuesGroupViewHolderByCategory = (IssuesGroupViewHolder)holder;
                    issuesGroupViewHolderByCategory.Title.Text = EnumTranslations.GetTranslation(issuesByCategory.Category);
                    break;

                case IssuesByCheckPoint issuesByCheckPoint:
                    var issuesGroupViewHolderByCheckPoint = (IssuesGroupViewHolder)holder;
                    issuesGroupViewHolderByCheckPoint.Title.Text = issuesByCheckPoint.CheckPoint.Label;
                    break;

                case ICheckPoint checkPoint:
                    var issuesGroupViewHolderByReportCheckPoint = (IssuesGroupViewHolder)holder;
                    issuesGroupViewHolderByReportCheckPoint.Title.Text = checkPoint.Label;
                    break;
                
                case IssuesByElement issuesByElement:
                    var issuesGroupViewHolderByElement = (IssuesGroupViewHolder)holder;
                    // A null Element leaves the title text null.
                    issuesGroupViewHolderByElement.Title.Text = issuesByElement.Element?.Label;
                    break;
                
                case WalkthroughInspectionPrivateUnitSummary walkthroughInspectionPrivateUnitSummary:
                    var walkthroughInspectionPrivateUnitSummaryViewHolder = (WalkthroughInspectionPrivateUnitSummaryViewHolder)holder;
                    walkthroughInspectionPrivateUnitSummaryViewHolder.WalkthroughInspectionPrivateUnitSummary = walkthroughInspectionPrivateUnitSummary;
                    break;
                
                case AuditInspectionPrivateUnitSummary auditInspectionPrivateUnitSummary:
                    var privateUnitSummaryTitleViewHolder = (TitleViewHolder)holder;
                    privateUnitSummaryTitleViewHolder.TitleView.Text = auditInspectionPrivateUnitSummary.PrivateUnitStructure?.Label;
                    privateUnitSummaryTitleViewHolder.TitleView.SetBackgroundResource(Resource.Color.customColorLightGrey);
                    break;
                
                case IIssue issue:
                    var issueViewHolderData = (IssueViewHolder)holder;
                    issueViewHolderData.Issue = issue;
                    break;
                
                case CheckPointIssueViewHolderData checkPointIssueViewHolderData:
                    var checkPointIssueViewHolder = (IssueViewHolder)holder;
                    checkPointIssueViewHolder.Issue = checkPointIssueViewHolderData.Issue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the holder for a view type and passes it the handlers it reports to. An unknown
        /// type throws.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case TitleViewHolderType:
                    return new TitleViewHolder(parent);
                case InspectionSummarySectionHeaderViewHolderType:
                    return new InspectionSummarySectionHeaderViewHolder(parent)
                    {
                        SectionTitleDetailEventHandler = SectionTitleDetailEventHandler
                    };
                case CheckPointClusterHeaderViewHolderType:
                    return new CheckPointClusterHeaderViewHolder(parent)
                    {
                        SectionTitleDetailEventHandler = SectionTitleDetailEventHandler,
                        CheckPointClusterHeaderViewHolderCollapsedExpandedEventHandler = new WeakReference<ICheckPointClusterHeaderViewHolderCollapsedExpandedEventHandler>(this)
                    };
                case WalkthroughInspectionPrivateUnitSummaryViewHolderType:
                    var unitSummaryCell = new WalkthroughInspectionPrivateUnitSummaryView(parent.Context);
                    var walkthroughInspectionPrivateUnitSummaryViewHolder = new WalkthroughInspectionPrivateUnitSummaryViewHolder(unitSummaryCell);
                    // Re-raises the holder's click through the weak event manager, with the
                    // adapter as the sender and the holder's id unchanged.
                    walkthroughInspectionPrivateUnitSummaryViewHolder.ClickedWeak += (s, id) =>
                        _privateUnitSummaryCellClickedWeakEventManager.RaiseEvent(this, id, nameof(PrivateUnitSummaryCellClickedWeak));
                    return walkthroughInspectionPrivateUnitSummaryViewHolder;
                case IssuesGroupViewHolderType:
                    return new IssuesGroupViewHolder(parent);
                case CheckPointViewHolderType:
                    return new CheckPointViewHolder(new CheckPointView(parent.Context))
                    {
                        CheckPointViewHolderEventHandler = CheckPointViewHolderEventHandler,
                        CheckPointViewHolderValueSelectedEventHandler = new WeakReference<ICheckPointViewHolderValueSelectedEventHandler>(this)
                    };
                case IssueViewHolderType:
                    return new IssueViewHolder(parent)
                    {
                        IssueViewHolderEventHandler = IssueViewHolderEventHandler,
                        InspectionId = InspectionId
                    };
                default:
                    throw new Exception("Unknown View Type at CheckPointGroupAdapter.");
            }
        }

        /// <summary>
        /// Several row types share the title and issues-group holders. A row of any type not listed
        /// here throws.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            switch (_rowData[position])
            {
                case IssueCategoryType:
                case IStructure:
                case IssuesByStructure:
                case AuditInspectionPrivateUnitSummary:
                    return TitleViewHolderType;
                
                case CheckPointClusterHeaderViewHolderData:
                    return CheckPointClusterHeaderViewHolderType;
                
                case CheckPointViewHolderData:
                    return CheckPointViewHolderType;
                
                case InspectionSummarySectionHeaderData:
                    return InspectionSummarySectionHeaderViewHolderType;

                case WalkthroughInspectionPrivateUnitSummary:
                    return WalkthroughInspectionPrivateUnitSummaryViewHolderType;

                case IssuesByCategory:
                case IssuesByCheckPoint:
                case IssuesByElement:
                case ICheckPoint:
                    return IssuesGroupViewHolderType;
                
                case IIssue:
                case CheckPointIssueViewHolderData:
                    return IssueViewHolderType;
                default:
                    throw new Exception("Unknown Item Type at CheckPointGroupAdapter.");
            }
        }

        public override int ItemCount => _rowData?.Count ?? 0;
        
        /// <summary>
        /// This only notifies the view: the row with this id must already be in _rowData. The
        /// position is the first row implementing IClientServerEntity whose Id equals itemId.
        /// </summary>
        public void NotifyAdded(int itemId)
        {
            NotifyItemInserted(FindItemIndex(itemId));
        }

        /// <summary>
        /// Returns -1 when no row matches.
        /// </summary>
        private int FindItemIndex(int? itemId)
        {
            return _rowData?.FindIndex(o => o is IClientServerEntity ice && ice.Id == itemId) ?? -1;
        }
        
        /// <summary>
        /// Marks the header collapsed, records its node id and removes the rows beneath it. All
        /// cluster item rows are copied into a keep list, CollapseChecklistNodeRecursive strips
        /// those under the node, and the difference is what gets removed. Removal is one span
        /// starting at the lowest index and sized by the count, so it relies on those rows sitting
        /// together right after the header, as ExpandCheckListNodeRecursive lays them out. Example:
        /// header at 4 with three rows at 5 to 7 removes range (5, 3).
        /// </summary>
        private void CollapseCluster(CheckPointClusterHeaderViewHolderData? checkPointClusterHeaderViewHolderData)
        {
            // A null header, or one without a node, changes nothing.
            if (checkPointClusterHeaderViewHolderData?.CheckListNode == null) 
                return;

            checkPointClusterHeaderViewHolderData.IsCollapsed = true;
                    
            var checkListNode = checkPointClusterHeaderViewHolderData.CheckListNode;
            _collapsedNodeIds.Add(checkListNode.Id!.Value);
            
            var checkPointClusterItemsToRemove = _rowData.OfType<CheckPointClusterItemViewHolderData>().ToList();
                    
            CollapseChecklistNodeRecursive(checkListNode, checkPointClusterItemsToRemove);
                    
            // IndexOf finds the first equal entry, so each removed item is expected to appear only
            // once in _rowData.
            var indicesToRemove = _rowData.OfType<CheckPointClusterItemViewHolderData>().Except(checkPointClusterItemsToRemove).Select(x => _rowData.IndexOf(x)).OrderBy(idx => idx).ToArray();

            // A node with nothing shown beneath it only updates the stored state and the header
            // data.
            if (!indicesToRemove.Any())
                return;
                    
            _rowData.RemoveRange(indicesToRemove.First(), indicesToRemove.Length);
            NotifyItemRangeRemoved(indicesToRemove.First(), indicesToRemove.Length);
        }

        /// <summary>
        /// Rebuilds the node's contents from the template and the grouped checkpoints, starting
        /// from the header's own level so children come out one level deeper. It inserts them right
        /// after the header and notifies that range. Nested nodes still in _collapsedNodeIds come
        /// back as headers only.
        /// </summary>
        private void ExpandCluster(CheckPointClusterHeaderViewHolderData? checkPointClusterHeaderViewHolderData)
        {
            if (checkPointClusterHeaderViewHolderData.CheckListNode == null) 
                return;
            
            checkPointClusterHeaderViewHolderData.IsCollapsed = false;
            
            var checkListNode = checkPointClusterHeaderViewHolderData.CheckListNode;
            _collapsedNodeIds.Remove(checkListNode.Id!.Value);
                    
            var checkPointClusterItemsToAdd = new List<CheckPointClusterItemViewHolderData>();
            // Needs _groupedInspectionCheckPoints, which SetChecklistCheckPointsAsync sets.
            ExpandCheckListNodeRecursive(checkListNode, checkPointClusterHeaderViewHolderData.NodeLevel, checkPointClusterItemsToAdd);

            if (!checkPointClusterItemsToAdd.Any())
                return;
            
            var idx = _rowData.IndexOf(checkPointClusterHeaderViewHolderData) + 1;
            _rowData.InsertRange(idx, checkPointClusterItemsToAdd);
            NotifyItemRangeInserted(idx, checkPointClusterItemsToAdd.Count);
        }

        /// <summary>
        /// Removes from clusterItemsToKeep every item whose parent id is this node's id: its
        /// checkpoints, their issues and its child headers. For each item removed it recurses into
        /// all child nodes, so descendants are stripped too. When the call ends, the list holds
        /// only the rows to keep.
        /// </summary>
        private static void CollapseChecklistNodeRecursive(TemplateChecklistNodeDetail checklistNode, List<CheckPointClusterItemViewHolderData> clusterItemsToKeep)
        {
            // ToList takes a snapshot of the matches so the list can be changed inside the loop.
            // The recursion into children repeats once per matched item, but later passes find
            // nothing left to remove.
            foreach (var checklistNodeAnswerViewHolderCellData in clusterItemsToKeep.Where(x => x.ParentChecklistNodeId == checklistNode.Id).ToList())
            {
                clusterItemsToKeep.Remove(checklistNodeAnswerViewHolderCellData);
                
                foreach (var childChecklistNode in checklistNode.ChildNodes)
                {
                    CollapseChecklistNodeRecursive(childChecklistNode, clusterItemsToKeep);
                }
            }
        }
        
        /// <summary>
        /// A node id with no matching header row gives null, which CollapseCluster ignores.
        /// </summary>
        public void OnCollapsedExpanded(bool collapsed, int clusterHeaderChecklistNodeId)
        {
            var checkPointClusterHeaderViewHolderData = _rowData.OfType<CheckPointClusterHeaderViewHolderData>().FirstOrDefault(x => x.CheckListNode!.Id == clusterHeaderChecklistNodeId);
            
            if (collapsed)
            {
                CollapseCluster(checkPointClusterHeaderViewHolderData);
            }
            else
            {
                ExpandCluster(checkPointClusterHeaderViewHolderData);
            }
        }

        /// <summary>
        /// Finds the header whose node id equals the item's parent id. Items added with a null
        /// parent, and the root's own checkpoints, have no such header and return null.
        /// SingleOrDefault throws if two headers share a node id.
        /// </summary>
        private CheckPointClusterHeaderViewHolderData? FindParentClusterHeader(CheckPointClusterItemViewHolderData checkPointClusterItemCellData)
        {
            return _rowData.OfType<CheckPointClusterHeaderViewHolderData>().SingleOrDefault(x => x.CheckListNode!.Id == checkPointClusterItemCellData.ParentChecklistNodeId);
        }
        
        /// <summary>
        /// Collapses the header, then climbs through parent headers and collapses each one while it
        /// is evaluated. It stops at the first ancestor that is not evaluated or has no header.
        /// </summary>
        private void CollapseClusterAndEvaluatedAncestorClusters(CheckPointClusterHeaderViewHolderData checkPointClusterHeaderCellData)
        {
            CollapseCluster(checkPointClusterHeaderCellData);
            
            var ancestorClusterHeader = FindParentClusterHeader(checkPointClusterHeaderCellData);
            
            while (ancestorClusterHeader != null && ancestorClusterHeader.IsEvaluated)
            {
                CollapseCluster(ancestorClusterHeader);
                ancestorClusterHeader = FindParentClusterHeader(ancestorClusterHeader);
            }
        }

        /// <summary>
        /// Called by CheckPointViewHolder through the weak reference set in OnCreateViewHolder.
        /// </summary>
        public void OnCheckPointValueSelected(CheckPointViewHolderData checkPointViewHolderData)
        {
            HandleCheckPointRowValueSelected(checkPointViewHolderData);
        }

        /// <summary>
        /// Walks from the selected row's header up to the top. Only level-1 headers have their
        /// counts recomputed, and only once some holders have been bound; the new counts go to the
        /// first bound holder whose data has the same Title. Rows without a header do nothing.
        /// </summary>
        private void HandleCheckPointRowValueSelected(CheckPointClusterItemViewHolderData checkPointClusterItemViewHolderData)
        {
            var parentClusterHeader = FindParentClusterHeader(checkPointClusterItemViewHolderData);
            if (parentClusterHeader == null) return;
            
            var ancestorClusterHeader = parentClusterHeader;
            
            while (ancestorClusterHeader != null)
            {
                if (ancestorClusterHeader.NodeLevel == 1 && _headers.Count > 0)
                {
                    UpdateClusterHeaderCellDataStatistics(ancestorClusterHeader.CheckListNode!, ancestorClusterHeader);
                    
                    _headers.FirstOrDefault(n => n.Data.Title == ancestorClusterHeader.Title)?.UpdateValues(ancestorClusterHeader.TotalCheckPointCount, ancestorClusterHeader.FilledInCheckPointCount);
                }
                ancestorClusterHeader = FindParentClusterHeader(ancestorClusterHeader);
            }
            
            // Then, if the direct parent header is evaluated, its node id is recorded as
            // completed.
            if (parentClusterHeader is {IsEvaluated: true} && !_completedNodeIds.Contains(parentClusterHeader.CheckListNode!.Id!.Value))
            {
                _completedNodeIds.Add(parentClusterHeader.CheckListNode!.Id!.Value);
            }
            
        }
    }
}
