namespace Milanor.Common.Enums
{
    public enum ActionType
    {
        AvisoDeMantenimiento,
    }
}
