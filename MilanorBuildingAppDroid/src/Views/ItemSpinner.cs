/*
 * Spinner with no background or padding that works only as a dropdown list and reports each picked
 * value to DropDownHandler. It listens to its own selection events. _skipSelection swallows the
 * first event after construction or after Items changes, so filling the list does not count as a
 * user choice.
 */
using Android.Content;
using Android.Views;
using Android.Util;
using Android.Widget;
using System.Collections.Generic;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class ItemSpinner<T> : Spinner, AdapterView.IOnItemSelectedListener
    {
        private bool _skipSelection;

        private List<ListItem<T>> _items;

        public List<ListItem<T>> Items
        {
            get => _items;
            set
            {
                _items = value;
                Adapter = new ItemAdapter<T>(Context, Items);
                _skipSelection = true;
                // This two-argument overload is the base Spinner one, not the override below.
                SetSelection(0, false);
            }
        }

        public System.WeakReference<IDropDownHandler<T>> DropDownHandler { get; set; }

        public ItemSpinner(Context context) : base(context)
        {
            Initialize();
        }

        public ItemSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ItemSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        /// <summary>
        /// Does not call the base Spinner implementation; it passes the position straight to the
        /// current listener, with a null parent and an id of -1.
        /// </summary>
        public override void SetSelection(int position)
        {
            OnItemSelectedListener?.OnItemSelected(null, SelectedView, position, -1);
        }

        void Initialize()
        {
            // basically reset the spinner to an empty state
            Background = null;
            SetPadding(0, 0, 0, 0);
            _skipSelection = true;

            // hook up event so that our IOnItemSelectedListener gets called
            OnItemSelectedListener = this;
        }

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            if (_skipSelection == false)
            {
                // position indexes Items directly, so it must lie within the list; the handler is
                // held weakly and is skipped once collected.
                DropDownHandler?.TryGetTarget()?.OnValueSelected(Items[position].Value, this);
            }
            _skipSelection = false;
        }

        public void OnNothingSelected(AdapterView parent)
        {
            // nothing to do
        }
    }
}
