/*
 * A characteristic counts as set when it references a template value or has non-empty free text.
 */
namespace Milanor.Building.Common.Model
{
    public static class StructureCharacteristicExtensions
    {
        public static bool HasValue(this IStructureCharacteristic characteristic)
        {
            return characteristic.TemplateCharacteristicValueId != null ||
                   !string.IsNullOrEmpty(characteristic.Value);
        }
    }
}
