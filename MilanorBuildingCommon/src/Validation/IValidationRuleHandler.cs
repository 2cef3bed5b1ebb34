/*
 * Receives the rule and its animate flag through OnValidate.
 */
namespace Milanor.Building.Common.Validation {
	public interface IValidationRuleHandler {
		void OnValidate(IValidationRule rule, bool animate);
	}
}
