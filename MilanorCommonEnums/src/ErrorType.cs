using SQLite;
namespace Milanor.Common.Enums
{
    /// <summary>
    /// The result code of a server call and the kind of an error. The success names are one
    /// value (0), so a missing Code, which stays None, also counts as success; the server may
    /// send any of them. So are the names of a wrong login, of an account not yet activated and
    /// of a lost connection, each set one value, named by its first name.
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
        ConnectionFailed = Connection,
        ConnectivityError = Connection,
        NoConnection = Connection,
        NoNetworkConnection = Connection,
        DeviceIsOffline = Connection,
        SERVER_COMMUNICATION_EXCEPTION = Connection,
        ServerSwitched,
        SyncMultimedium,
        GetLastReservedIdInRangeError,
        InvalidCredentials,
        InvalidPassword = InvalidCredentials,
        InvalidUsername = InvalidCredentials,
        UsernameAlreadyExists,
        AccountNotActive,
        AccountNotActivated = AccountNotActive,
        AccountNotActivatedInService = AccountNotActive,
        NoBuildingForUserFound,
        UpdateRequired,
    }
}
