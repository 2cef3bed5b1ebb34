/*
 * A value belonging to a template characteristic, with its own label, Active flag and Index.
 */
namespace Milanor.Building.Common.Model.Template {
	public interface ICharacteristicValue : IServerEntity {
		string Label { get; set; }
		bool Active { get; set; }
		int TemplateCharacteristicId { get; set; }
		int Index { get; set; }
	}
}
