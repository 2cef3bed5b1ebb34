/*
 * Extends a template checkpoint with the inspection types it is available for and those for which
 * it is mandatory.
 */
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using System.Collections.Generic;

namespace Milanor.Building.App.Model
{
    public class CheckPointTemplateDetail : CheckPoint
    {
        public List<InspectionType> AvailableForInspectionTypes { get; private set; }
        public List<InspectionType> MandatoryInspectionTypes { get; private set; }

        /// <summary>
        /// Both lists are created here and their setters are private, so callers add to them rather
        /// than replace them.
        /// </summary>
        public CheckPointTemplateDetail()
        {
            AvailableForInspectionTypes = new List<InspectionType>();
            MandatoryInspectionTypes = new List<InspectionType>();
        }
    }
}
