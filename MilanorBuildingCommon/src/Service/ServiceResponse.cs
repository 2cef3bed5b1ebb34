/*
 * Common result for service calls, holding an error code, ids and messages. When an exception is
 * given, these fields are filled from it.
 */
using System;
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Service
{
    public class ServiceResponse : BaseResponse
    {
        public ServiceResponse() : base()
        {
            // Overrides the property initializer, so an empty response reports no error.
            Code = ErrorType.None;
        }

        public ServiceResponse(Exception e, string additionalInfo = null)
        {
            // Fill assigns Code again right after, from the exception or the same fallback.
            Code = ErrorType.UnspecifiedErrorOccurred;
            Fill(e, additionalInfo);
        }
        /// <summary>
        /// This initializer runs before either constructor body, so it is always replaced: by None
        /// in the empty constructor, or by Fill's result in the exception constructor.
        /// </summary>
        public ErrorType Code { get; set; } = ErrorType.UnspecifiedErrorOccurred;
        public int? Id { get; set; }
        public string Message { get; set; }
        public string UIMessage { get; set; }
        public string HelpUrl { get; set; }
        public int? ServerErrorId { get; set; }

		/// <summary>
		/// Only MilanorBuildingException supplies Type, ErrorId and UIMessage; other exceptions
		/// leave these fields null and fall back to UnspecifiedErrorOccurred. A null e throws.
		/// </summary>
		public void Fill(Exception e, string additionalInfo)
		{
			var bleException = e as MilanorBuildingException;
			Code = bleException?.Type ?? ErrorType.UnspecifiedErrorOccurred;
			ServerErrorId = bleException?.ErrorId;
			// Example: additionalInfo null and e.Message "Timeout" concatenate to " Timeout",
			// which Trim turns into "Timeout".
			Message = (additionalInfo+ " " + e.Message).Trim();
			// Id and ServerErrorId both take the same ErrorId value.
			Id = bleException?.ErrorId;
			UIMessage = bleException?.UIMessage;
		}
    }
}
