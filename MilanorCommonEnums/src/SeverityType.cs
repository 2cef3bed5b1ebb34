/*
 * Stored as names by sqlite-net; values run Debug 0 through Critical 7.
 */
using SQLite;
namespace Milanor.Common.Enums
{
    [StoreAsText]
    public enum SeverityType
    {
        Debug,
        Info,
        Notice,
        Low,
        LittleProblem,
        Warning,
        Error,
        Critical,
    }
}
