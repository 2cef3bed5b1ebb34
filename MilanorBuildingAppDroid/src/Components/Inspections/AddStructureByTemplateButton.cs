/*
 * A button-style icon view showing a small vertical-dots icon that also carries an optional
 * structure type and a list of template items. Other code sets and reads these values. Each
 * constructor runs Initialize, so the icon is set however the view is built.
 */
using Android.Content;
using Android.Content.PM;
using Android.Util;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    class AddStructureByTemplateButton : IconView
    {
        public StructureType? AddChildOfType { get; set; }

        public List<ListItem<int>> StructureTemplates { get; set; }

        public AddStructureByTemplateButton(Context context) : base(context)
        {
            Initialize();
        }

        public AddStructureByTemplateButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public AddStructureByTemplateButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        void Initialize()
        {
            IconResource = Resource.Drawable.ic_dots_vertical;
            // The icon size is read in pixels from the small icon dimension, so it scales with
            // screen density.
            IconWeight = Resources.GetDimensionPixelSize(Resource.Dimension.icon_size_small);
        }
    }
}
