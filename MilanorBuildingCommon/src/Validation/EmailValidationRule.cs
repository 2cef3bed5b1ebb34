/*
 * Checks one e-mail address, read through a delegate at each Validate call, against
 * Constants.EmailFormat, ignoring case. The result is stored in ValidationResult before the
 * optional Handler is notified, so the handler reads the new result.
 */
using System;
using System.Text.RegularExpressions;

namespace Milanor.Building.Common.Validation
{
    /// <summary>
    /// Validates a single e-mail address; an empty value passes unless the field is required.
    /// </summary>
    public class EmailValidationRule : IValidationRule
    {
        public ValidationResult ValidationResult { get; set; }
        public string Key { get; set; }

        public Func<string> Value { get; set; }

        protected bool Required { get; set; }

        /// <summary>
        /// Required defaults to true here, unlike the comma-separated rule, where it must be
        /// passed.
        /// </summary>
        public EmailValidationRule(string key, Func<string> val, bool required = true)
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
            else if (!string.IsNullOrEmpty(value))
            {
                // The value is not trimmed, so surrounding spaces reach the pattern unchanged,
                // unlike each entry in the comma-separated rule.
                if (!Regex.IsMatch(value, Constants.EmailFormat, RegexOptions.IgnoreCase))
                {
                    validationResult.Add(Key + " is invalid");
                }
            }

            ValidationResult = validationResult;
            Handler?.OnValidate(this, animated);
            return ValidationResult;
        }

        public IValidationRuleHandler Handler { get; set; }

    }
}
