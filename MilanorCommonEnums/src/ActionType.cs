/*
 * Values are stored in SQLite as their name text, not as numbers.
 */
using SQLite;
namespace Milanor.Common.Enums
{
    [StoreAsText]
    public enum ActionType
    {
        AvisoDeMantenimiento,
    }
}
