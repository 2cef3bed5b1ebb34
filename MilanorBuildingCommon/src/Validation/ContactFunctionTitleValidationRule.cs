/*
 * Requires a contact's Function text whenever its Type is Other; any other type always passes, and
 * the handler is notified afterwards.
 */
using Milanor.Building.Common.Model;
using System;

namespace Milanor.Building.Common.Validation
{
    public class ContactFunctionTitleValidationRule : IValidationRule
    {
        /// <summary>
        /// Called on every Validate, so the current contact is read each time; it must not return
        /// null, since Type is read straight away.
        /// </summary>
        private readonly Func<IStructureContact> _value;

        public ContactFunctionTitleValidationRule(string key, Func<IStructureContact> value)
        {
            Key = key;
            _value = value;
        }

        public ValidationResult ValidationResult { get; set; }

        public string Key { get; set; }

        public IValidationRuleHandler Handler { get; set; }

        public ValidationResult Validate(bool animate)
        {
            IStructureContact structureContact = _value();
            // The parameterless result has no messages, so it counts as valid unless replaced
            // below.
            ValidationResult = new ValidationResult();

            if (structureContact.Type == Enums.StructureContactType.Other)
            {
                if (string.IsNullOrWhiteSpace(structureContact.Function))
                {
                    ValidationResult = new ValidationResult("Title must be filled in while 'Other' type is selected");
                }
            }

            // Runs after ValidationResult is set, so the handler can read the new outcome through
            // this rule.
            Handler?.OnValidate(this, animate);
            return ValidationResult;
        }
    }
}
