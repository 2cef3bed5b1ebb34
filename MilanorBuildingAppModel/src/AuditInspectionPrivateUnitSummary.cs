/*
 * Groups a private unit's structure with the inspection checkpoint details recorded for it.
 */
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;

namespace Milanor.Building.App.Model
{
    public class AuditInspectionPrivateUnitSummary
    {
        public Structure PrivateUnitStructure { get; set; }
        public List<InspectionCheckPointDetail> InspectionCheckPoints { get; set; }
    }
}
