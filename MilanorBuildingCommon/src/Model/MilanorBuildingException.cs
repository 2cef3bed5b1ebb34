using System;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
    /// <summary>
    /// Main exception class for the Milanor Building App. This allows quick and easy wrapping of any other exception, improving error logging and tracking
    /// </summary>
    public class MilanorBuildingException : Exception
    {
        /// <summary>
        /// The stored message always starts with "MilanorBuildingException: ", so wrapping one of
        /// these again repeats that prefix.
        /// </summary>
        public MilanorBuildingException(string message, Exception innerException = null, ErrorType? errorType = null, SeverityType? severityType = null)
            : base("MilanorBuildingException: " + message, innerException)
        {
            // Without an inner exception of this type or explicit arguments, Severity stays Low
            // and Type stays Unknown.
            Severity = SeverityType.Low;
            Type = ErrorType.Unknown;

            // An inner exception of this type passes on its Type, Severity, HelpUrl and UIMessage.
            // Explicit type and severity arguments are applied after this, so they still win.
            if (innerException is MilanorBuildingException exception)
            {
                Type = exception.Type;
                Severity = exception.Severity;
                HelpUrl = exception.HelpUrl;
                UIMessage = exception.UIMessage;
            }
            if (errorType != null) Type = errorType.Value;
            if (severityType != null) Severity = severityType.Value;
        }

        public int? ErrorId { get; set; }

        public ErrorType Type { get; set; }

        public SeverityType Severity { get; set; }

        public string HelpUrl { get; set; }

        public string UIMessage { get; set; }
    }
}
