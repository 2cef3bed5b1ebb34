using SQLite;
namespace Milanor.Common.Enums
{
    /// <summary>
    /// The result code of a server call and the kind of an error. The success names are one
    /// value (0), so a missing Code, which stays None, also counts as success; the server may
    /// send any of them.
    /// </summary>
    [StoreAsText]
    public enum ErrorType
    {
        None = 0,
        NoError = 0,
        Ok = 0,
        Success = 0,
        LoggedIn = 0,
        Unknown,
        Undefined,
        Default,
        Information,
        Technical,
        Validation,
        Database,
        Cast,
        Invalid,
        InvalidArgument,
        AssertionFailed,
        NotFound,
        NotAllowedToChange,
        UnexpectedError,
        UnhandlledException,
        UnspecifiedErrorOccurred,
        Connection,
        ConnectionFailed,
        ConnectivityError,
        NoConnection,
        NoNetworkConnection,
        DeviceIsOffline,
        SERVER_COMMUNICATION_EXCEPTION,
        ServerSwitched,
        SyncMultimedium,
        GetLastReservedIdInRangeError,
        InvalidCredentials,
        InvalidPassword,
        InvalidUsername,
        UsernameAlreadyExists,
        AccountNotActive,
        AccountNotActivated,
        AccountNotActivatedInService,
        NoBuildingForUserFound,
        UpdateRequired,
    }
}
