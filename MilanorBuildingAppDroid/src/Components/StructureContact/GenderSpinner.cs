/*
 * A dropdown of GenderType values. All behavior comes from the generic enum label dropdown base,
 * and the three constructors only pass their arguments to the matching base constructors.
 */
using Android.Content;
using Android.Widget;
using Android.Util;
using Milanor.Building.App.Droid.Views;
using Milanor.Common.Enums;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public class GenderSpinner : DropDownDefaultValueEnumLabelView<GenderType>
    {
        public GenderSpinner(Context context) : base(context)
        {
        }

        public GenderSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public GenderSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }
}
