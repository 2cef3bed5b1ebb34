/*
 * Holds a list of rules, runs them together and merges their error messages into one result. Get
 * finds a rule by its key, and the collection can be enumerated directly.
 */
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.Common.Validation
{
    public class ValidationRules : IEnumerable<IValidationRule>
    {
        public ValidationRules()
        {
            Rules = new List<IValidationRule>();
        }

        /// <summary>
        /// Method for validating rules
        /// </summary>
        /// <param name="animated">without animation for server side</param>
        /// <returns></returns>
        public ValidationResult Validate(bool animated)
        {
            // Starts with no messages, so the result stays valid when no rule fails.
            ValidationResult validationResult = new ValidationResult();
            // Every rule runs, with no stop at the first failure, so each rule's handler is
            // notified and each keeps its own ValidationResult. Each rule must return a non-null
            // result.
            foreach (var rule in Rules)
            {
                var result = rule.Validate(animated);
                if (!result.IsValid)
                {
                    // Only error messages are copied, so messages marked valid in a rule's result
                    // are dropped.
                    validationResult.AddRange(result.Errors);
                }
            }

            return validationResult;
        }

        public IValidationRule Get(string key)
        {
            // When keys repeat, the first added rule wins; an unknown key gives null.
            return Rules.FirstOrDefault(rule => rule.Key == key);
        }

        /// <summary>
        /// Adds validationrule
        /// </summary>
        /// <param name="rule"></param>
        public void Add(IValidationRule rule)
        {
            Rules.Add(rule);
        }

        /// <summary>
        /// Replacing this list changes what Validate, Get and enumeration see.
        /// </summary>
        public List<IValidationRule> Rules { get; set; }

        public IEnumerator<IValidationRule> GetEnumerator() => Rules.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

}
