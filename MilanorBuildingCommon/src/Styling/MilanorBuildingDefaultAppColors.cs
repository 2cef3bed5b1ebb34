/*
 * Supplies one IAppStyles palette. Every colour property is expression-bodied, so each read builds
 * a new UniversalColor from fixed values; because UniversalColor is mutable, changing a returned
 * instance never alters the palette. Opaque colours come from FromRgb, and translucent ones from
 * FromArgb with an alpha from 0 to 1 first. Line widths derive from the screen scale given to the
 * constructor, which is the only state the class holds.
 */
namespace Milanor.Building.Common.Styling
{
    public class MilanorBuildingDefaultAppColors : IAppStyles
    {
        #region Private Properties

        /// <summary>
        /// Private base blue behind both PanelTitleBackground and EditableText, so editing it
        /// changes both at once.
        /// </summary>
        private UniversalColor DefaultBlueColor => UniversalColor.FromRgb(19,60,100);

        #endregion

        #region Public Properties

        public UniversalColor DefaultTintColor => UniversalColor.FromRgb(250,166,26);

        public UniversalColor PanelTitleBackground => DefaultBlueColor;

        public UniversalColor PanelTitleColor => UniversalColor.FromRgb(6,20,95);

        /// <summary>
        /// Same channels as DefaultTintColor at 65% opacity.
        /// </summary>
        public UniversalColor DefaultTintColorTransparent => UniversalColor.FromArgb(0.65f, 250, 166, 26);

        public UniversalColor DefaultText => UniversalColor.FromRgb(0,0,0);

        public UniversalColor LightText => UniversalColor.FromRgb(211, 211, 211);

        public UniversalColor WhiteText => UniversalColor.FromRgb(255, 255, 255);

        public UniversalColor DarkText => UniversalColor.FromRgb(169, 169, 169);

        public UniversalColor EditableText => DefaultBlueColor;
        
        /// <summary>
        /// Follows DefaultTintColor by reading its channels, so a changed tint carries over here at
        /// 40% opacity.
        /// </summary>
        public UniversalColor SelectedTreeNodeBackgroundColor => UniversalColor.FromArgb(0.4f,DefaultTintColor.Red,DefaultTintColor.Green,DefaultTintColor.Blue);

        /// <summary>
        /// Black at 20% opacity; BlackTransparent and SearchBarBackgroundColor are black at 40% and
        /// 12%.
        /// </summary>
        public UniversalColor UnitTreeNodesBackgroundColor => UniversalColor.FromArgb(0.2f,0,0,0);

        public UniversalColor PositiveCheckPointValueColor => UniversalColor.FromRgb(91,196,49);

        public UniversalColor NegativeCheckPointValueColor => UniversalColor.FromRgb(209,65,21);
        public UniversalColor BlackTransparent => UniversalColor.FromArgb(0.4f,0,0,0);

        public UniversalColor SeparatorColor => UniversalColor.FromRgb(200,199,204);

        public UniversalColor CellSeparatorColor => UniversalColor.FromRgb(234, 234, 234);

        public UniversalColor BackgroundColor => UniversalColor.FromRgb(70, 116, 109);

        public UniversalColor SectionTitleTextColor => UniversalColor.FromRgb(116, 116, 116);

        public UniversalColor PlaceholderTextColor => UniversalColor.FromRgb(127, 127, 131);

        public UniversalColor MainCollectionItemBackground => UniversalColor.FromArgb(0.6f, 0, 20, 35);

        public UniversalColor FormBackgroundColor => UniversalColor.FromRgb(234, 234, 230);

        public UniversalColor DisabledColor => UniversalColor.FromRgb(128, 128, 128);

        public UniversalColor PrimaryNavigationBarColor => UniversalColor.FromRgb(19, 36, 62); 

        public UniversalColor SecondaryNavigationBarColor => UniversalColor.FromRgb(0, 0, 0);

        public UniversalColor SecondaryToolBarColor => UniversalColor.FromRgb(19, 53, 94);

        /// <summary>
        /// Example: at ScreenScale 2, thin is 0.5, thick is 1.0 and the cell separator is 0.4. A
        /// scale of 0 yields infinity, because float division does not throw.
        /// </summary>
        public float ThinLineWidth => 1f / ScreenScale;
        public float ThickLineWidth => 2f / ScreenScale;
        public float CellSeparatorLineWidth => 0.8f / ScreenScale;

        /// <summary>
        /// Assigned once in the constructor and read-only after.
        /// </summary>
        public float ScreenScale { get; }

        public UniversalColor LightGradient => UniversalColor.FromRgb(13, 87, 158);

        public UniversalColor DarkGradient => UniversalColor.FromRgb(20, 40, 65);

        public UniversalColor DefaultPanelBackgroundColor => UniversalColor.FromRgb(244, 244, 244);

        public UniversalColor SearchBarBackgroundColor => UniversalColor.FromArgb(0.12f, 0, 0, 0);

        /// <summary>
        /// White at 60% opacity.
        /// </summary>
        public UniversalColor SearchBarTintColor => UniversalColor.FromArgb(0.6f, 255, 255, 255);

        public MilanorBuildingDefaultAppColors(float screenScale)
        {
            ScreenScale = screenScale;
        }


        #endregion
    }
}
