/*
 * Declares reading a structure's characteristics grouped by category together with their
 * templates, and setting a characteristic either to a chosen template value or to free text.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IStructureCharacteristicService
    {
        List<CharacteristicCategoryDetail> GetCharacteristicsWithTemplates(int structureId);
        Task SetValue(int structureId, CharacteristicDetail characteristic, CharacteristicValue selectedValue);
        Task SetValue(int structureId, CharacteristicDetail characteristic, string value);
    }
}
