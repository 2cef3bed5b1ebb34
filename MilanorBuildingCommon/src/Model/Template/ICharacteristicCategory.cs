/*
 * A template characteristic category with a label, an Active flag and an Index.
 */
namespace Milanor.Building.Common.Model.Template {
	public interface ICharacteristicCategory : IServerEntity {
		string Label { get; set; }
		bool Active { get; set; }
		int Index { get; set; }
	}
}
