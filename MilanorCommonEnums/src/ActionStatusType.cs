/*
 * Statuses an action can hold, persisted through SQLite by member name.
 */
using SQLite;
namespace Milanor.Common.Enums
{
    /// <summary>
    /// Stored as names, so renaming a member breaks existing rows, while reordering does not.
    /// </summary>
    [StoreAsText]
    public enum ActionStatusType
    {
        Open,
        Sent,
        Accepted,
        Executing,
        Finished,
        Cancelled,
        Declined,
        /// <summary>
        /// Obsolete only warns at compile time, and rows holding this name still load.
        /// </summary>
        [System.Obsolete]
        Received,
        [System.Obsolete]
        Assigned,
        [System.Obsolete]
        Executed,
        Blocked,
        Cancel,
        Closed,
        Completed,
        CompletedUncertifiedByTenant,
        CompletedWithIssue,
        Created,
        Done,
        InProgress,
        NotStarted,
        Paused,
        ReadyForApproval,
        ReadyForConfirmation,
        Refused,
        Rejected,
        Signed,
        ToBePlanned,
        ToDo,
    }
}
