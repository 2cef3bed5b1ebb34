/*
 * Stored as names by sqlite-net; Normal 0, Medium 1, Urgent 2.
 */
using SQLite;
namespace Milanor.Common.Enums
{
    [StoreAsText]
    public enum UrgencyType
    {
        Normal,
        Medium,
        Urgent,
    }
}
