namespace Milanor.Common.Enums
{
    public enum UrgencyType
    {
        Normal,
        Medium,
        Urgent,
    }
}
