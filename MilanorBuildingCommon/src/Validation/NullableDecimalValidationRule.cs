/*
 * Validates optional decimal text using the current culture's currency format. Null fails when
 * required, and non-empty text must parse.
 */
using System;
using System.Globalization;

namespace Milanor.Building.Common.Validation
{
    public class NullableDecimalValidationRule : IValidationRule
    {
        public NullableDecimalValidationRule(string key, Func<string> val, bool required)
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

            // Only null counts as missing, so an empty string passes even when Required is true.
            if (Required && value == null)
            {
                validationResult.Add(Key + " is required.");
            }

            // A null value skips this check, so at most one message is added. A whitespace-only
            // string reaches the parse and fails it.
            if (!string.IsNullOrEmpty(value))
            {
                // Currency style allows the culture's currency symbol, group separators, a decimal
                // point and parentheses. Under a culture using $ and commas, "$1,234.50" passes
                // and "12a" fails.
                if(!decimal.TryParse(value, NumberStyles.Currency, NumberFormatInfo.CurrentInfo, out decimal res))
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
