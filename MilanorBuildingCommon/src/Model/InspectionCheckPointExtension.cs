/*
 * A checkpoint counts as filled when either its value or its date-time value is set.
 */
namespace Milanor.Building.Common.Model
{
    public static class InspectionCheckPointExtension
    {
        public static bool HasValue(this IInspectionCheckPoint checkPoint)
        {
            return checkPoint.Value.HasValue || checkPoint.DateTimeValue.HasValue;
        }
    }
}
