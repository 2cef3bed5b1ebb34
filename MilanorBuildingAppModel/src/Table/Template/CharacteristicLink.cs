/*
 * Attaches a template characteristic to a category and, through optional targets, to a structure
 * type, a specific template structure or the root structure; Index holds its position.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateCharacteristicLink")]
    public class CharacteristicLink : AServerEntity, ICharacteristicLink
    {
        public CharacteristicLink() : base() { }

        [ForeignKey(typeof(Characteristic))]
        public int TemplateCharacteristicId { get; set; }

        /// <summary>
        /// The target fields are all nullable, so a link can leave any of them unset; the code does
        /// not show how they combine.
        /// </summary>
        public StructureType? StructureType { get; set; }
        
        /// <summary>
        /// Optional reference to one template structure, unlike the required characteristic and
        /// category ids.
        /// </summary>
        [ForeignKey(typeof(Structure))]
        public int? TemplateStructureId { get; set; }
        
        public bool? OnRootStructure { get; set; }

        [ForeignKey(typeof(CharacteristicCategory))]
        public int TemplateCharacteristicCategoryId { get; set; }

        public bool Active { get; set; }

        public int Index { get; set; }
    }
}
