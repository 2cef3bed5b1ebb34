/*
 * Checks only that a value was chosen: null fails when required, and any non-null object passes,
 * whatever its value.
 */
using System;

namespace Milanor.Building.Common.Validation
{
    public class EnumValidationRule : IValidationRule
    {
        /// <summary>
        /// Required defaults to true here. This wins over the property's false initializer, which
        /// runs before the constructor body.
        /// </summary>
        public EnumValidationRule(string key, Func<object> val, bool required = true)
        {
            Key = key;
            Required = required;
            Value = val;
        }

        public Func<object> Value { get; set; }

        public bool Required { get; set; } = false;

        public ValidationResult ValidationResult { get; set; }

        public string Key { get; set; }

        public ValidationResult Validate(bool animated)
        {
            ValidationResult validationResult = new ValidationResult();
            var value = Value();
            // Only null counts as missing, so a zero or undefined enum value passes.
            if (value == null && Required)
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
