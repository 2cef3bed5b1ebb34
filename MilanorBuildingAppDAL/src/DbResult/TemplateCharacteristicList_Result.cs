/*
 * Holds one flat row of a characteristic query that carries category, characteristic and optional
 * value columns together, and turns it into the three model objects. AsCategory and
 * AsCharacteristic each return a new object whose child list starts empty, ready to be filled.
 * AsValue yields null when the row has no value.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL.DbResult
{
    internal class TemplateCharacteristicList_Result
    {
        public int TemplateCharacteristicId { get; set; }
        public string TemplateCharacteristicLabel { get; set; }
        public bool TemplateCharacteristicActive { get; set; }
        public int TemplateCharacteristicCategoryId { get; set; }
        public string TemplateCharacteristicCategoryLabel { get; set; }
        public bool TemplateCharacteristicCategoryActive { get; set; }
        /// <summary>
        /// Nullable, so a row can describe a characteristic that has no value; AsValue checks this.
        /// </summary>
        public int? TemplateCharacteristicValueId { get; set; }
        public string TemplateCharacteristicValueLabel { get; set; }
        public bool TemplateCharacteristicValueActive { get; set; }

        /// <summary>
        /// Builds a category with an empty characteristic list, so repeated calls give separate
        /// lists.
        /// </summary>
        public CharacteristicCategoryDetail AsCategory()
        {
            return new CharacteristicCategoryDetail()
            {
                TemplateCharacteristicCategoryActive = TemplateCharacteristicCategoryActive,
                TemplateCharacteristicCategoryId = TemplateCharacteristicCategoryId,
                Characteristics = new List<CharacteristicDetail>(),
                TemplateCharacteristicCategoryLabel = TemplateCharacteristicCategoryLabel
            };
        }

        /// <summary>
        /// Builds a characteristic with an empty value list.
        /// </summary>
        public CharacteristicDetail AsCharacteristic()
        {
            return new CharacteristicDetail()
            {
                TemplateCharacteristicActive = TemplateCharacteristicActive,
                TemplateCharacteristicId = TemplateCharacteristicId,
                TemplateValues = new List<CharacteristicValue>(),
                TemplateCharactericLabel = TemplateCharacteristicLabel
            };
        }

        public CharacteristicValue AsValue()
        {
            // A row without a value id yields null instead of a value whose id is missing.
            if (TemplateCharacteristicValueId == null)
            {
                return null;
            }
            var value = new CharacteristicValue()
            {
                Active = TemplateCharacteristicValueActive
            };
            ((AServerEntity)value).Id = TemplateCharacteristicValueId;
            value.Label = TemplateCharacteristicValueLabel;
            return value;
        }
    }
}
