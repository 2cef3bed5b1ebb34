/*
 * Spinner variant that opens a searchable popup list when tapped, instead of its own dropdown.
 * PerformClick builds the popup from the inherited ListItems minus the valueless placeholder row
 * and passes it a weak reference to this view as handler. The popup reports the choice back
 * through OnItemSelect, which writes SelectedValue.
 */
using Android.Content;
using Android.Util;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common;
using System.Linq;

namespace Milanor.Building.App.Droid.Views
{
    public class DefaultValuePopupSpinner<T> : DefaultValueSpinner<T> , IListItemHandler<T?>
        where T : struct
    {
        public FragmentManager FragmentManager { get; set; }

        public DefaultValuePopupSpinner(Context context) : base(context)
        {
            Initialize();
        }

        public DefaultValuePopupSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DefaultValuePopupSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public override bool PerformClick()
        {
            // Resolved on the first click from the hosting activity, unless a caller has already
            // assigned one.
            FragmentManager ??= this.Activity()?.SupportFragmentManager;
            new ListViewPopupDialog<T?>(ListItems.Where(listItem => listItem.Value.HasValue).ToList(), new System.WeakReference<IListItemHandler<T?>>(this))
                .SetIsSearchable(true)
                .SetDismissOnSelect(true)
                .Show(FragmentManager, "dialog");
            // Returning true without calling the base PerformClick keeps the native dropdown from
            // opening.
            return true;
        }

        public void OnItemSelect(T? value)
        {
            SelectedValue = value;
        }
    }
}
