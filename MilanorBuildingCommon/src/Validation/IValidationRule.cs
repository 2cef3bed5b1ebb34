/*
 * A keyed rule whose Validate(animate) returns a ValidationResult. The rule also stores a
 * ValidationResult property and an attached handler.
 */
namespace Milanor.Building.Common.Validation {
	public interface IValidationRule {
		ValidationResult ValidationResult { get; set; }
		string Key { get; set; }
		ValidationResult Validate(bool animate);
		IValidationRuleHandler Handler { get; set; }
	}
}
