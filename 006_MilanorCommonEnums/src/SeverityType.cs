namespace Milanor.Common.Enums
{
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
