using System;

namespace Milanor.Building.Common.Validation
{
    /// <summary>
    /// One entry in a ValidationResult; IsValid false marks it as an error.
    /// </summary>
    public class ValidationMessage
    {
        /// <summary>
        /// The <c>Exception</c> associated with this validation.
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// Information related to this validation.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// <c>false</c> when this message counts as a validation error.
        /// </summary>
        public bool IsValid { get; }
        /// <summary>
        /// Constructs message with validation message.
        /// </summary>
        /// <param name="message">Message with context information on why the validation fails.</param>
        public ValidationMessage(string message)
        {
            Message = message;
            IsValid = false;
        }

        /// <summary>
        /// With only a string argument, the single-parameter constructor is picked, not this one.
        /// </summary>
        public ValidationMessage(string message, bool isValid = false)
        {
            Message = message;
            IsValid = isValid;
        }

        /// <summary>
        /// Callers passing just a string do not reach this overload, so it applies only when an
        /// exception or named arguments are used.
        /// </summary>
        public ValidationMessage(string message = null, Exception ex = null)
        {
            IsValid = false;
            Exception = ex;
            Message = message;
        }

        /// <summary>
        /// Returns the message passed to this validation.
        /// </summary>
        /// <returns></returns>
        public override string ToString() => Message;
    }
}
