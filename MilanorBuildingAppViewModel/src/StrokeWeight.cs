/*
 * Named weights. The later names are aliases: ExtraSmall is Fine (5), Small and SMALL are Thin
 * (8), Medium is Normal, Large is Thick, and ExtraLarge is Heavy.
 */
namespace Milanor.Building.App.ViewModel
{
    public enum StrokeWeight
    {
        Finest = 3,
        Fine = 5,
        Thin = 8,
        Normal = 11,
        Thick = 14,
        Heavy = 17,
        ExtraSmall = Fine,
        Small = Thin,
        SMALL = Small,
        Medium = Normal,
        Large = Thick,
        ExtraLarge = Heavy,
    }
}
