/*
 * Groups a template characteristic category's id, label, active flag and position index with the
 * characteristic details listed under it.
 */
using System.Collections.Generic;

namespace Milanor.Building.App.Model
{
    public class CharacteristicCategoryDetail
    {
        public int? TemplateCharacteristicCategoryId { get; set; }
        public string TemplateCharacteristicCategoryLabel { get; set; }
        public bool TemplateCharacteristicCategoryActive { get; set; }
        public int TemplateCharacteristicCategoryIndex { get; set; }
        public List<CharacteristicDetail> Characteristics { get; set; }
    }
}
