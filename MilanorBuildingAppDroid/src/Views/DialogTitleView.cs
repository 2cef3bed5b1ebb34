/*
 * Builds a horizontal dialog header in code: a bold label that fills the free width on the left
 * and a square close button on the right, both created in Initialize, which every constructor
 * calls. Callers set the title through Text, restyle it through the setter-only properties, and
 * attach dismiss behaviour with SetCloseActionListener, which forwards the listener to the close
 * button.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AlertDialog = Android.App.AlertDialog;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views
{
	public class DialogTitleView : LinearLayout
	{
		protected TextView TextLabel { get; private set; }
		public ImageButton CloseButton { get; private set; }
		
		public String Text {get => TextLabel.Text;
			set => TextLabel.Text = value;}

		private Color TextColor { set => TextLabel.SetTextColor(value); }
		/// <summary>
		/// The value is applied in raw pixels, not scaled sp, so callers must pass an already
		/// converted size.
		/// </summary>
		public int TextSize {set => TextLabel.SetTextSize(ComplexUnitType.Px, value);}
		public int TextColorResource { set => TextLabel.SetTextColor(Context.GetColorCompat(value));}
		public int BackgroundResource {set => SetBackgroundResource(value);}

		/// <summary>
		/// The two shorter constructors wrap the context in a ContextThemeWrapper with the theme id
		/// given as a literal, so child views created from Context inherit that theme; the
		/// three-argument constructor passes the context unwrapped.
		/// </summary>
		public DialogTitleView(Context context) : base(new ContextThemeWrapper(context, 16974411))
		{
			Initialize();
		}

		public DialogTitleView(Context context, IAttributeSet attrs) : base(new ContextThemeWrapper(context, 16974411), attrs)
		{
			Initialize();
		}

		public DialogTitleView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			Orientation = Orientation.Horizontal;
			SetGravity(GravityFlags.CenterVertical);

			// Layout params supplied by an inflating parent are kept; otherwise the header fills
			// the width and wraps its height.
			if (LayoutParameters == null)
				LayoutParameters = new MarginLayoutParams(ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.WrapContent);

			var marginSmall = Resources.DialogMargin();
			SetPadding(marginSmall, 0, 0, 0);
			
			// Width 0 with weight 1 gives the label all width left after the close button;
			// TableLayout.LayoutParams derives from LinearLayout.LayoutParams, so this
			// LinearLayout honours the weight.
			TextLabel = new TextView(Context) {
				LayoutParameters =
					new TableLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f)
			};
			TextLabel.SetTypeface(TextLabel.Typeface, TypefaceStyle.Bold);
			TextLabel.SetTextSize(ComplexUnitType.Px, Resources.TextLarge());

			// The button is square, icon size plus one margin on each side, and the equal padding
			// keeps the icon at its own size inside it; for example, icon 24 and margin 8 give a
			// 40 by 40 button with 8 padding.
			CloseButton = new ImageButton(Context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(Resources.IconSmall() + (marginSmall * 2),
					Resources.IconSmall() + (marginSmall * 2))
			};
			
			CloseButton.SetPadding(
				marginSmall,
				marginSmall,
				marginSmall, 
				marginSmall);
			CloseButton.SetImageResource(Resource.Drawable.close_white);
			CloseButton.SetBackgroundResource(Android.Resource.Color.Transparent);
			
			CloseButton.SetColorFilter(Context.GetColorCompat(Resource.Color.Background));
			AddView(TextLabel);
			AddView(CloseButton);
			BackgroundResource = Resource.Color.Accent;
			TextColor = Context.GetColorCompat(Resource.Color.Background);

			//Set rounded Edge to apear like the rest of the Ripple effect
			var outValue = new TypedValue();
			// Replaces the transparent background set above with the theme's borderless selectable
			// background so the press ripple shows; resolving with resolveRefs true makes
			// ResourceId point at the drawable itself.
			Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackgroundBorderless, outValue, true);
			CloseButton.SetBackgroundResource(outValue.ResourceId);
		}

		public void SetCloseActionListener(View.IOnClickListener onClickListener)
		{
			CloseButton.SetOnClickListener(onClickListener);
		}
	}
}
