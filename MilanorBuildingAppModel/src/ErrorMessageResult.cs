/*
 * Turns an error code into a result that holds both the code and its localized message.
 * InitializeMessageFromErrorCode builds the result by calling the static lookup. The lookup maps a
 * fixed set of codes to localized strings and gives null for NoError.
 */
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Model
{
    public class ErrorMessageResult
    {
        public ErrorType Code { get; set; }

        public string LocalizedMessage { get; set; }
        
        public static ErrorMessageResult InitializeMessageFromErrorCode(ErrorType errorCode)
        {
            return new ErrorMessageResult
            {
                Code = errorCode,
                LocalizedMessage = GetLocalizedErrorMessageForErrorCode(errorCode)
            };
        }

        public static string GetLocalizedErrorMessageForErrorCode(ErrorType errorType)
        {
            switch (errorType)
            {
                // NoError has no message, so LocalizedMessage is null rather than empty for it.
                case ErrorType.NoError: return null;
                case ErrorType.UsernameAlreadyExists: return Localization.UsernameAlreadyExists;
                case ErrorType.InvalidCredentials: return Localization.InvalidCredentials;
                case ErrorType.AccountNotActive: return Localization.AccountNotActive;
                case ErrorType.NoBuildingForUserFound: return Localization.NoBuildingLoginMessage;
                case ErrorType.UpdateRequired: return Localization.UpdateApp;
                case ErrorType.DeviceIsOffline: return Localization.NoConnectionMessage;
                // Any code not listed above gets the generic unknown-error text instead of null.
                default: return Localization.UnknownErrorOccurredMessage;
            }
        }
    }
}
