/*
 * Checks text holding e-mail addresses separated by semicolons against the shared
 * Constants.EmailFormat pattern, ignoring case, and reads the text through a delegate at each
 * Validate call. Validate stores its result in ValidationResult before the optional Handler is
 * notified, so the handler reads the new result.
 */
using System;
using System.Text.RegularExpressions;

namespace Milanor.Building.Common.Validation
{
    /// <summary>
    /// Validates a semicolon-separated list of e-mail addresses; blank entries between separators
    /// are ignored.
    /// </summary>
    public class CommaSeperatedEmailValidationRule : IValidationRule
    {
        public string Key { get; set; }
        public ValidationResult ValidationResult { get; set; }

        public Func<string> Value { get; set; }

        protected bool Required { get; set; }

        public CommaSeperatedEmailValidationRule(string key, Func<string> val, bool required)
        {
            Key = key;
            Required = required;
            Value = val;
        }

        public ValidationResult Validate(bool animate)
        {
            ValidationResult validationResult = new ValidationResult();
            var value = Value();
            if (Required && string.IsNullOrEmpty(value))
            {
                validationResult.Add(Key + " is required");
            }
            else
            {
                string[] emails = (value ?? string.Empty).Split(';');
                foreach(var e in emails)
                {
                    var email = e.Trim();
                    if(!string.IsNullOrEmpty(email))
                    {
                        if (!Regex.IsMatch(email, Constants.EmailFormat, RegexOptions.IgnoreCase))
                        {
                            // The message names the trimmed address rather than Key, unlike the
                            // required message.
                            validationResult.Add(email + " is invalid");
                            // Stops at the first bad address, so at most one "is invalid" message
                            // is added.
                            break;
                        }
                    }

                }
             
            }

            ValidationResult = validationResult;
            Handler?.OnValidate(this, animate);
            return ValidationResult;
        }

        public IValidationRuleHandler Handler { get; set; }
    }
}
