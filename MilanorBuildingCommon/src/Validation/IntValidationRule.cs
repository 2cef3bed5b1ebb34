/*
 * Validates text as an integer: blank text fails only when required, and non-blank text must parse
 * as an int.
 */
using System;

namespace Milanor.Building.Common.Validation
{
    public class IntValidationRule : IValidationRule
    {
        public IntValidationRule(string key, Func<string> val, bool required)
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

            // Whitespace-only text counts as empty and skips parsing.
            if (!string.IsNullOrWhiteSpace(value))
            {
                // int.TryParse allows surrounding whitespace and a sign, so " -5 " passes. "1.5"
                // and "3000000000", which overflows int, both fail with the number message.
                if (!int.TryParse(value, out var res))
                {
                    validationResult.Add(Key + " must be a number.");
                }
            }
            else if (Required && string.IsNullOrWhiteSpace(value))
            {
                validationResult.Add(Key + " is required.");
            }

            ValidationResult = validationResult;
            Handler?.OnValidate(this, animated);
            return ValidationResult;
        }

        public IValidationRuleHandler Handler { get; set; }
    }
}
