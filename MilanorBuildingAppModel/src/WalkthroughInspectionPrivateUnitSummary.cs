/*
 * Holds display text for one private unit in a walkthrough inspection: its label, contact name and
 * phone, occupant type, and the From and To values as strings.
 */
namespace Milanor.Building.App.Model
{
    public class WalkthroughInspectionPrivateUnitSummary
    {
        public int PrivateUnitStructureId { get; set; }
        public string PrivateUnitLabel { get; set; }
        public string ContactName { get; set; }
        public string ContactTelephone { get; set; }
        public string OccupantType { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        
    }
}
