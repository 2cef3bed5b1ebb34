/*
 * Checks a nullable date against up to four independent conditions: required, minimum, maximum and
 * minimum age. Each failing condition adds its own message to one result, so several can be
 * reported together. An unset bound is skipped, and a missing value fails only the required check.
 */
using Milanor.Building.Common.Helpers;
using System;

namespace Milanor.Building.Common.Validation
{
    public class DateTimeValidationRule : IValidationRule
    {
        public ValidationResult ValidationResult { get; set; }
        public string Key { get; set; }
        public bool Required { get; set; }

        public Func<DateTime?> Value { get; set; }

        public DateTime? MinimumDateTime { get; set; }

        public DateTime? MaximumDateTime { get; set; }

        /// <summary>
        /// Null disables the age check.
        /// </summary>
        public int? MinimumAge { get; set; } = null;

        public DateTimeValidationRule(string key, Func<DateTime?> val, bool required)
        {
            Key = key;
            Required = required;
            Value = val;
        }

        public ValidationResult Validate(bool animated)
        {
            ValidationResult validationResult = new ValidationResult();
            DateTime? value = Value();
            // No early return; a required but missing value still runs the checks below, which all
            // skip a missing value.
            if (Required && !value.HasValue)
            {
                validationResult.Add(Key + " is required");
            }

            if (MinimumDateTime != null)
            {
                // A missing value passes the minimum check; presence is checked by Required.
                if (value.HasValue && MinimumDateTime.Value > value.Value)
                {
                    validationResult.Add(Key + " Minimumdate is not met");
                }
            }

            if (MaximumDateTime != null)
            {
                // A missing value passes the maximum check, like the minimum check above.
                if (value.HasValue && MaximumDateTime.Value < value.Value)
                {
                    validationResult.Add(Key + " Maximumdate is not met");
                }
            }

            if(MinimumAge != null)
            {
                // The age comes from DateTimeHelper.GetAge. With MinimumAge 18, an age of 17 adds
                // the message and an age of 18 passes.
                if (value.HasValue && MinimumAge.Value > DateTimeHelper.GetAge(value.Value))
                {
                    validationResult.Add(Key + " MinimumAge is not met");
                }
            }

            ValidationResult = validationResult;
            Handler?.OnValidate(this, animated);
            return ValidationResult;
        }

        public IValidationRuleHandler Handler { get; set; }
    }
}
