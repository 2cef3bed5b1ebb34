/*
 * Exercises the validation rules. Each rule takes a field name, a delegate supplying the value,
 * and a required flag, and Validate(false) returns IsValid plus Errors whose messages begin with
 * the field name. ValidationRules runs every added rule and merges their errors in order.
 */
using System;
using Milanor.Building.Common.Validation;
using Xunit;

namespace MilanorBuilding.Tests
{
    public class ValidationTests
    {
        [Theory]
        [InlineData("", false)]
        [InlineData("Jansen", true)]
        public void RequiredFieldMustBeFilled(string value, bool expectedValid)
        {
            var rules = new ValidationRules();
            // The lambda is read only when Validate runs, so the rule sees the theory's current
            // value.
            rules.Add(new StringValidationRule("LastName", () => value, true));

            Assert.Equal(expectedValid, rules.Validate(false).IsValid);
        }

        [Theory]
        [InlineData("jan@example.nl", true, null)]
        [InlineData("jan@example", true, "Email is invalid")]
        [InlineData("", true, "Email is required")]
        [InlineData("", false, null)]
        public void EmailRule(string value, bool required, string expectedError)
        {
            var result = new EmailValidationRule("Email", () => value, required).Validate(false);

            // Mapping a valid result to null lets one column cover both outcomes, while
            // Assert.Single demands exactly one error.
            Assert.Equal(expectedError, result.IsValid ? null : Assert.Single(result.Errors).Message);
        }

        [Theory]
        [InlineData(false, null)]
        [InlineData(true, "Date is required")]
        public void EmptyDateWithAMinimum(bool required, string expectedError)
        {
            // An empty date never hits the minimum check: optional passes, required reports only
            // the missing value.
            var result = new DateTimeValidationRule("Date", () => null, required) { MinimumDateTime = new DateTime(2026, 1, 1) }.Validate(false);

            Assert.Equal(expectedError, result.IsValid ? null : Assert.Single(result.Errors).Message);
        }

        [Fact]
        public void EveryRuleRunsAndErrorsAreMerged()
        {
            var rules = new ValidationRules();
            rules.Add(new StringValidationRule("Password", () => null, true));
            rules.Add(new EmailValidationRule("Username", () => "not-an-address", true));

            var result = rules.Validate(false);

            Assert.Equal(new[] { "Password is required", "Username is invalid" }, result.Errors.ConvertAll(e => e.Message));
        }

        [Fact]
        public void SeparatedEmailsStopAtTheFirstBadAddress()
        {
            // The addresses are separated by semicolons here, and the lone error names only
            // "wrong".
            var result = new CommaSeperatedEmailValidationRule("Cc", () => "a@example.nl; wrong; also wrong", false).Validate(false);

            Assert.Equal("wrong is invalid", Assert.Single(result.Errors).Message);
        }
    }
}
