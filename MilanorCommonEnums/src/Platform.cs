/*
 * Two values: Android is 0 and Apple is 1, by declaration order.
 */
namespace Milanor.Common.Enums
{
    public enum Platform
    {
        Android,
        Apple,
    }
}
