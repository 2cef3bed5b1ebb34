/*
 * Holds the characteristic categories that the structure template hands to the characteristics
 * partial.
 */
using System.Collections.Generic;

using Milanor.Building.Common.Model.Report;

namespace Milanor.Building.Common.ReportGenerator.ViewModel
{
    public class CharacteristicsViewModel
    {
        public List<ReportStructureCharacteristicCategory> CharacteristicCategories { get; set; }
    }
}
