using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Milanor.Building.Common.Validation
{
    /// <summary>
    /// Collects messages from one or more rules; only messages with IsValid false count as errors.
    /// </summary>
    public class ValidationResult
    {
        public string Title { get; set; }

        /// <summary>
        /// Returns <c>true</c> if there are no error messages.
        /// </summary>
        public bool IsValid => ValidationMessages == null || ValidationMessages?.Count(m => m.IsValid == false) == 0;

        /// <summary>
        /// All error messages stored here.
        /// </summary>
        public List<ValidationMessage> Errors => ValidationMessages?.FindAll(m => !m.IsValid) ?? new List<ValidationMessage>();

        /// <summary>
        /// List of messages of this validation.
        /// </summary>
        public List<ValidationMessage> ValidationMessages { get; private set; }

        /// <summary>
        /// Leaves Title and ValidationMessages null; the list is created by the first Add.
        /// </summary>
        public ValidationResult()
        {
        }

        /// <summary>
        /// Creates a result with an optional message, exception and title.
        /// </summary>
        public ValidationResult(string message = null, Exception ex = null, string title = null)
        {
            // Always sets a title, so this path never leaves Title null, unlike the parameterless
            // constructor.
            Title = title ?? DefaultTitle;
            ValidationMessages = new List<ValidationMessage>();

            // Passing no message and no exception gives an empty, valid result with an initialised
            // list.
            if (!(message is null) || !(ex is null))
                ValidationMessages.Add(new ValidationMessage(message, ex));
        }

        /// <summary>
        /// Add an error message to this validationResult
        /// </summary>
        /// <param name="message"></param>
        public void Add(string message)
        {
            if (ValidationMessages == null)
                ValidationMessages = new List<ValidationMessage>();

            ValidationMessages.Add(new ValidationMessage(message));
        }

        /// <summary>
        /// Add a validation message to this validationResult
        /// </summary>
        /// <param name="validationMessage"></param>
        public void Add(ValidationMessage validationMessage)
        {
            if (ValidationMessages == null)
                ValidationMessages = new List<ValidationMessage>();

            ValidationMessages.Add(validationMessage);
        }


        /// <summary>
        /// Add several validation messages to this validationResult
        /// </summary>
        /// <param name="validationMessages"></param>
        public void AddRange(List<ValidationMessage> validationMessages)
        {
            if (ValidationMessages == null)
                ValidationMessages = new List<ValidationMessage>();

            ValidationMessages.AddRange(validationMessages);
        }

        /// <summary>
        /// Returns a string representation of this validationResult.
        /// Returns all messages joined together
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Messages are appended with no separator, so "A is required" and "B is invalid" run
            // together.
            StringBuilder builder = new StringBuilder("");
            if (ValidationMessages != null)
            {
                foreach (ValidationMessage message in this.ValidationMessages)
                {
                    builder.Append(message);
                }
            }
            return builder.ToString();
        }

        const string DefaultTitle = "Error";
    }
}
