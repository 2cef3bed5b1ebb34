/*
 * A template characteristic with a label and an Active flag, based on IServerEntity.
 */
namespace Milanor.Building.Common.Model.Template {
	public interface ICharacteristic : IServerEntity {
		string Label { get; set; }
		bool Active { get; set; }
	}
}
