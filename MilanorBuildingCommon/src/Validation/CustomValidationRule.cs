/*
 * Wraps any value getter and check function as a rule, storing the function's result and notifying
 * the handler.
 */
using System;

namespace Milanor.Building.Common.Validation
{
    public class CustomValidationRule<T> : IValidationRule
    {
        public Func<T> GetValue { get; set; }

        public Func<T, ValidationResult> ValidateFunction { get; set; }

        public ValidationResult ValidationResult { get; set; }

        public string Key { get; set; }

        public CustomValidationRule(string key, Func<T> value, Func<T, ValidationResult> validate)
        {
            Key = key;
            GetValue = value;
            ValidateFunction = validate;
        }

        public ValidationResult Validate(bool animate)
        {
            // The getter is called fresh each time. The returned result is stored unchanged;
            // ValidationRules.Validate reads its IsValid, so the function must not return null.
            var result = ValidateFunction(GetValue());
            ValidationResult = result;
            Handler?.OnValidate(this, animate);
            return ValidationResult;
        }

        public IValidationRuleHandler Handler { get; set; }
    }
}
