/*
 * Mutable colour value with integer RGB channels and a float alpha. FromRgb fixes alpha at 1.0,
 * while FromArgb takes alpha as its first argument.
 */
namespace Milanor.Building.Common.Styling
{
    public class UniversalColor
    {
        #region Properties

        /// <summary>
        /// Channels are not range-checked; the palettes here pass values from 0 to 255.
        /// </summary>
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        /// <summary>
        /// Alpha uses a 0 to 1 scale in the palettes, unlike the integer channels.
        /// </summary>
        public float Alpha { get; set; }

        #endregion

        #region Public Methods

        public static UniversalColor FromArgb(float a, int r, int g, int b)
        {
            return new UniversalColor()
            {
                Alpha = a,
                Red = r,
                Green = g,
                Blue = b
            };
        }

        public static UniversalColor FromRgb(int r, int g, int b)
        {
            return new UniversalColor()
            {
                Alpha = 1.0f,
                Red = r,
                Green = g,
                Blue = b
            };
        }


        #endregion
    }
}
