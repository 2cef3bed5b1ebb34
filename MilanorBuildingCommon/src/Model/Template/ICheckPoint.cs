/*
 * A template check point with a label, a reference and an Active flag. It also names the kind of
 * value it takes and its issue category.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model.Template {
	public interface ICheckPoint : IServerEntity {
		string Label { get; set; }
		CheckPointValueType ValueType { get; set; }
		IssueCategoryType CategoryType { get; set; }
		string Reference { get; set; }
		bool Active { get; set; }
	}
}
