using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

// Disabling warnings that would require distributed lib to have target framework specific inclusions
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
#pragma warning disable CS1573 // Parameter has no matching param tag in the XML comment (but other parameters do)
#pragma warning disable CS8625

namespace SQLite
{
    /// <summary>
    /// The kind of row change reported when a table changes.
    /// </summary>
    public enum NotifyTableChangedAction
    {
        Insert,
        Update,
        Delete
    }
}
