/*
 * Places a template characteristic in a category, with Active and Index. It has three nullable
 * targets: a structure type, a template structure id and an on-root-structure flag.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model.Template {
	public interface ICharacteristicLink : IServerEntity {
		int TemplateCharacteristicId { get; set; }
		StructureType? StructureType { get; set; }
		int? TemplateStructureId { get; set; }
		bool? OnRootStructure { get; set; }
		int TemplateCharacteristicCategoryId { get; set; }
		bool Active { get; set; }
		int Index { get; set; }
	}
}
