/*
 * A platform-neutral set of read-only style values. It gives UniversalColor values for
 * backgrounds, text, tints, separators, tree nodes, check point values, navigation and tool bars,
 * gradients, panels and search bars, plus three float line widths.
 */
namespace Milanor.Building.Common.Styling {
	public interface IAppStyles {
		UniversalColor BackgroundColor { get; }
		UniversalColor BlackTransparent { get; }
		UniversalColor DarkText { get; }
		UniversalColor EditableText { get; }
		UniversalColor DefaultText { get; }
		UniversalColor WhiteText { get; }
		UniversalColor DefaultTintColor { get; }
		/// <summary>
		/// Transparent variants are declared only for black and the default tint; the other colors
		/// have no alpha counterpart here.
		/// </summary>
		UniversalColor DefaultTintColorTransparent { get; }
		UniversalColor DisabledColor { get; }
		UniversalColor MainCollectionItemBackground { get; }
		UniversalColor FormBackgroundColor { get; }
		UniversalColor LightText { get; }
		UniversalColor PanelTitleBackground { get; }
		UniversalColor PlaceholderTextColor { get; }
		UniversalColor SectionTitleTextColor { get; }
		UniversalColor SelectedTreeNodeBackgroundColor { get; }
		UniversalColor SeparatorColor { get; }
		UniversalColor CellSeparatorColor { get; }
		UniversalColor UnitTreeNodesBackgroundColor { get; }
		/// <summary>
		/// The positive and negative check point value colors form a pair for showing the two kinds
		/// of outcome.
		/// </summary>
		UniversalColor PositiveCheckPointValueColor { get; }
		UniversalColor NegativeCheckPointValueColor { get; }
		UniversalColor PrimaryNavigationBarColor { get; }
		UniversalColor SecondaryNavigationBarColor { get; }
		UniversalColor SecondaryToolBarColor { get; }
		/// <summary>
		/// The three widths are floats with no unit fixed here, so the implementing class sets
		/// their scale.
		/// </summary>
		float ThinLineWidth { get; }
		float ThickLineWidth { get; }
		float CellSeparatorLineWidth { get; }
		/// <summary>
		/// LightGradient and DarkGradient are single colors, so any gradient has to be built from
		/// the pair.
		/// </summary>
		UniversalColor LightGradient { get; }
		UniversalColor DarkGradient { get; }
		UniversalColor DefaultPanelBackgroundColor { get; }
		UniversalColor PanelTitleColor { get; }
		UniversalColor SearchBarBackgroundColor { get; }
		UniversalColor SearchBarTintColor { get; }
	}
}
