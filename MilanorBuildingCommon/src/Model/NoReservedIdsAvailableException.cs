/*
 * Exception subtype with no added behavior, so an unset type and severity are taken from a wrapped
 * MilanorBuildingException by the base constructor.
 */
using System;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
    public class NoReservedIdsAvailableException : MilanorBuildingException
    {
        public NoReservedIdsAvailableException(string message, Exception innerException = null, ErrorType? type = null, SeverityType? severity = null)
            : base(message, innerException, type, severity)
        { }
    }
}
