/*
 * Links a structure to a template characteristic, with an optional template value id and a
 * free-text Value.
 */
namespace Milanor.Building.Common.Model {
	public interface IStructureCharacteristic : IClientServerEntity {
		int TemplateCharacteristicId { get; set; }
		int? TemplateCharacteristicValueId { get; set; }
		int StructureId { get; set; }
		string Value { get; set; }
	}
}
