/*
 * Holds the display data for one checkpoint cluster header row: the checklist node, title,
 * comment, media, collapse state, depth and progress counts. The constructor chooses the styling
 * resource ids once from its level argument, and those getters have no setters, so later changes
 * to NodeLevel do not restyle the header.
 */
using System.Collections.Generic;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData
{
    public class CheckPointClusterHeaderViewHolderData : CheckPointClusterItemViewHolderData
    {
        public TemplateChecklistNodeDetail CheckListNode { get; set; }
        public string Title { get; set; }
        public string Comment { get; set; }
        public List<Multimedium> Multimedia { get; set; }
        public bool IsCollapsed { get; set; }
        public int NodeLevel { get; set; }
        /// <summary>
        /// Compared with TotalCheckPointCount by IsEvaluated; for example, 3 filled of 5 total
        /// gives false, and 5 of 5 gives true.
        /// </summary>
        public int FilledInCheckPointCount { get; set; }
        public int TotalCheckPointCount { get; set; }
        /// <summary>
        /// Also true when both counts are zero.
        /// </summary>
        public bool IsEvaluated => FilledInCheckPointCount == TotalCheckPointCount;
        /// <summary>
        /// Holds an Android dimension resource id, not a pixel size, so it must be resolved through
        /// resources before use.
        /// </summary>
        public int? TextSize { get; }
        /// <summary>
        /// Holds a colour resource id, not a colour value.
        /// </summary>
        public int BackgroundColorResource { get; }
        public int? MarginTop { get; }
        public int? MarginBottom { get; }
        public int Indent { get; }
        
        public int Height { get; }

        /// <summary>
        /// Level 1 gets the larger top-level styling; every other level, including 0, gets the
        /// nested styling.
        /// </summary>
        public CheckPointClusterHeaderViewHolderData(int? parentCheckListNodeId, int nodeLevel) : base(parentCheckListNodeId)
        {
            if (nodeLevel == 1)
            {
                BackgroundColorResource = Resource.Color.colorPrimaryDark;
                MarginTop = Resource.Dimension.large;
                MarginBottom = Resource.Dimension.BottomMarginPlus;
                Indent = Resource.Dimension.Padding;
                TextSize = Resource.Dimension.text_size_huge;
                Height = Resource.Dimension.height_huge;
            }
            else
            {
                BackgroundColorResource = Resource.Color.lightDarkBlack;
                MarginTop = Resource.Dimension.TopMarginPlus;
                MarginBottom = Resource.Dimension.small;
                Indent = Resource.Dimension.Padding;
                TextSize = Resource.Dimension.text_size_large;
                Height = Resource.Dimension.height_large;
            }
        }
    }
}
