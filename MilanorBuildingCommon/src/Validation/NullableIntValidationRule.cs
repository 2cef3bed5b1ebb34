/*
 * Validates optional integer text: null fails when required, and non-empty text must parse as an
 * int.
 */
using System;

namespace Milanor.Building.Common.Validation
{
    public class NullableIntValidationRule : IValidationRule
    {
        public NullableIntValidationRule(string key, Func<string> val, bool required)
        {
            Key = key;
            Required = required;
            Value = val;
        }

        public Func<string> Value { get; set; }

        public bool Required { get; set; }

        public ValidationResult ValidationResult { get; set; }

        public string Key { get; set; }

        public ValidationResult Validate(bool animated)
        {
            ValidationResult validationResult = new ValidationResult();
            var value = Value();

            // Only null counts as missing, so an empty string passes even when required.
            if (Required && value == null)
            {
                validationResult.Add(Key + " is required.");
            }

            if (!string.IsNullOrEmpty(value))
            {
                // Allows surrounding whitespace and a sign. "1.5", "abc" and the overflowing
                // "3000000000" all add the invalid message.
                if (!int.TryParse(value, out var res))
                {
                    validationResult.Add(Key + " is invalid.");
                }
            }

            ValidationResult = validationResult;
            Handler?.OnValidate(this, animated);
            return ValidationResult;
        }

        public IValidationRuleHandler Handler { get; set; }
    }
}
