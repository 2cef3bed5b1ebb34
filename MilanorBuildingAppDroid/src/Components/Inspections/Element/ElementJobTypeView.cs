/*
 * A drop-down label view over the ActionType enum, used for an element's job type; it only
 * forwards the three standard Android view constructors to its base class.
 */
using Android.Content;
using Android.Util;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;


namespace Milanor.Building.App.Droid.Components.Inspections.Element
{
    public class ElementJobTypeView : DropDownEnumLabelView<ActionType>
    {
        public ElementJobTypeView(Context context) : base(context)
        {
            
        }
        /// <summary>
        /// Used when the view is inflated from layout XML, as for typeOfJobView in
        /// element_issue_view.
        /// </summary>
        public ElementJobTypeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            
        }
        public ElementJobTypeView(Context context, IAttributeSet attrs , int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            
        }
    }
}
