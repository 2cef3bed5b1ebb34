/*
 * Counts for an inspection's checkpoints: all of them, the mandatory ones and the selected ones.
 */
namespace Milanor.Building.App.Model
{
    public class InspectionCheckPointsSummary
    {
        #region Public properties

        public int AllCheckPointsCount { get; set; }
        public int MandatoryCheckPointsCount { get; set; }
        public int SelectedCheckPointsCount { get; set; }

        #endregion
    }
}
