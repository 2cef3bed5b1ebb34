/*
 * Inflates a layout holding an icon and a label into a clickable frame and exposes setters for the
 * image and text. The theme's selectable-item background is drawn as the frame's foreground for
 * touch feedback.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class IconOptionView : FrameLayout
    {
        public ImageView IconView { get; private set; }
        public TextView LabelView { get; private set; }

        public int IconResource
        {
            set => IconView.SetImageResource(value);
        }

        public string LabelText
        {
            set => LabelView.Text = value;
        }

        public IconOptionView(Context context) : base(context) => Initialize();

        public IconOptionView(Context context, IAttributeSet attrs) : base(context, attrs) => Initialize();

        public IconOptionView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) => Initialize();

        void Initialize()
        {
            // Inflating into this view attaches the layout's children, so the icon and label
            // lookups below find them.
            Inflate(Context, Resource.Layout.icon_option_view, this);
            IconView = FindViewById<ImageView>(Resource.Id.icon);
            LabelView = FindViewById<TextView>(Resource.Id.label);

            this.Clickable = true;
            var outValue = new TypedValue();
            // Resolving with references followed yields a resource id that the foreground drawable
            // is loaded from.
            Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackground, outValue, true);
            this.Foreground = Context.GetDrawableCompat(outValue.ResourceId);
        }
    }
}
