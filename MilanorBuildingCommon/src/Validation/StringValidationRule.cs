/*
 * Checks only that the text read through the delegate is present when the rule is required. A rule
 * built with required false always returns a valid result, and the optional Handler is still
 * notified.
 */
using System;

namespace Milanor.Building.Common.Validation
{
    /// <summary>
    /// Required means not null or empty; whitespace-only text passes.
    /// </summary>
    public class StringValidationRule : IValidationRule
    {
        public ValidationResult ValidationResult { get; set; }
        public string Key { get; set; }

        public Func<string> Value { get; set; }

        protected bool Required { get; set; }

        public StringValidationRule(string key, Func<string> val, bool required = true)
        {
            Key = key;
            Required = required;
            Value = val;
        }

        public ValidationResult Validate(bool animated)
        {
            ValidationResult validationResult = new ValidationResult();
            var value = Value();
            if (Required && string.IsNullOrEmpty(value))
            {
                validationResult.Add(Key + " is required");
            }

            // Stored before the Handler call so that OnValidate can read this result from the rule
            // it receives.
            ValidationResult = validationResult;
            Handler?.OnValidate(this, animated);
            return ValidationResult;
        }

        public IValidationRuleHandler Handler { get; set; }
    }
}
