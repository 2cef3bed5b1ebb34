/*
 * Lists stroke colours; BLACK and Dark carry the same value as Black.
 */
namespace Milanor.Building.App.ViewModel
{
    public enum StrokeColor
    {
        Black,
        White,
        Yellow,
        Orange,
        Red,
        Green,
        Blue,
        Cyan,
        Purple,
        BLACK = Black,
        Dark = Black,
    }
}
