namespace Milanor.Common.Enums
{
    public enum GenderType
    {
    }
}
