/*
 * Returns a label for a contact's role: the translated type when it is set and not Other,
 * otherwise the free-text Function, which may be null or empty.
 */
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
    public static class StructureContactExtensions
    {
        public static string GetTypeOrFunction(this IStructureContact structureContact)
        {
            if (structureContact.Type != null && structureContact.Type != StructureContactType.Other)
            {
                return EnumTranslations.GetTranslation(structureContact.Type.Value);
            }
            else
            {
                return structureContact.Function;
            }
        }
    }
}
