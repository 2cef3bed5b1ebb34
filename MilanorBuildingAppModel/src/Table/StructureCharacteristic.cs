/*
 * Stores a structure's value for a template characteristic: the characteristic and structure ids
 * are required, and the answer comes from a predefined value id, from free text, or both.
 */
using Milanor.Building.Common.Model;
using Milanor.Building.App.Model.Table.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class StructureCharacteristic : AClientServerEntity, IStructureCharacteristic
    {
        public StructureCharacteristic() : base() { }

        [ForeignKey(typeof(Characteristic))]
        public int TemplateCharacteristicId { get; set; }

        /// <summary>
        /// Nullable, so a row may carry only the free-text Value with no predefined choice.
        /// </summary>
        [ForeignKey(typeof(CharacteristicValue))]
        public int? TemplateCharacteristicValueId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int StructureId { get; set; }

        public string Value { get; set; }
    }
}
