/*
 * Holds mutable settings for a summary section header. The background defaults to the dark primary
 * colour, and the nullable sizes are dimension resource ids, not pixels; null makes the holder use
 * its fallback.
 */
using System.Collections.Generic;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData
{
    public class InspectionSummarySectionHeaderData
    {
        public InspectionSummarySectionHeaderData()
        {
            BackgroundColorResource = Resource.Color.colorPrimaryDark;
        }
        public string Title { get; set; }
        public string Comment { get; set; }
        public List<Multimedium> Multimedia { get; set; }
        public int? TextSize { get; set; }
        public int BackgroundColorResource { get; set; }
        public int? MarginTop { get; set; }
        public int? MarginBottom { get; set; }
        public int? Indent { get; set; }
    }
}
