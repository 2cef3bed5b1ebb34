/*
 * Builds a spinner over nullable values of struct T, shown through a HintSpinnerAdapter that
 * carries a hint and text colour. By default it lists every value of enum T with translated
 * labels. Setting ListItems, or Items which maps plain values, rebuilds the adapter and resets the
 * selection. A selection is reported to the weakly held ValueHandler only once the spinner has
 * been touched, so selections set from code before any touch go unreported. TextColorResource
 * tints the background and the selected text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using AndroidX.AppCompat.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class ValueSpinner<T> : Spinner, AdapterView.IOnItemSelectedListener, View.IOnTouchListener where T : struct
    {
        private bool _userInteracted;
        
        private List<ListItem<T?>> _listItems;
        public virtual List<ListItem<T?>> ListItems
        {
            get => _listItems;
            set
            {
                // The selection is reset before the list is replaced.
                SelectedValue = null;
                _listItems = new List<ListItem<T?>>();
                if (value == null)
                {
                    // A null list disables the spinner and yields an empty adapter. Otherwise the
                    // items are copied into a new list, so later changes to the caller's list are
                    // not seen.
                    Enabled = false;
                }
                else
                {
                    Enabled = true;
                    _listItems.AddRange(value);
                }
                // A new adapter is built on each assignment, so the current hint is passed along.
                Adapter = new HintSpinnerAdapter<T?>(Context, _listItems) {Hint = _hint};
            }
        }

        public List<T> Items
        {
            // Each value gets its translated label; assigning null throws from Select.
            set => ListItems = value.Select(v => new ListItem<T?>(){Label = EnumTranslations.GetTranslation(v), Value = v}).ToList();
        }
        
        private string _hint;
        public string Hint
        {
            get => _hint;
            set
            {
                _hint = value;
                // Only an existing HintSpinnerAdapter is updated; otherwise the hint takes effect
                // when the next adapter is built.
                if (Adapter is HintSpinnerAdapter<T?> adapter) adapter.Hint = value;
            } 
        }
        
        private int? _textColorResource;
        public int? TextColorResource
        {
            get => _textColorResource;
            set
            {
                _textColorResource = value;
                if (Adapter is HintSpinnerAdapter<T?> adapter) adapter.TextColorResource = value;

                // SrcIn recolours the background drawable with the chosen colour; null removes the
                // filter.
                if (value != null)
                    Background.SetColorFilter(Context.GetColorCompat(value.Value), PorterDuff.Mode.SrcIn);
                else
                    Background.ClearColorFilter();
            }
        }

        public WeakReference<IValueSelectionHandler<T>> ValueHandler { get; set; }

        public ValueSpinner(Context context) : base(context)
        {
            Initialize();
        }

        public ValueSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ValueSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            SelectedValue = null;
            // Enum.GetValues throws ArgumentException if T is not an enum type.
            ListItems = Enum.GetValues(typeof(T)).Cast<T>().Select(v => new ListItem<T?>() {Label = EnumTranslations.GetTranslation(v), Value = v}).ToList();
            OnItemSelectedListener = this;
            SetOnTouchListener(this);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Returning false lets the spinner handle the touch as usual. The flag is never reset,
            // so every selection after the first touch is reported.
            _userInteracted = true;
            return false;
        }

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            // The adapter position is used directly as an index into ListItems.
            if (_userInteracted)
                ValueHandler?.TryGetTarget()?.OnValueSelected(ListItems[position].Value);

            if (TextColorResource != null)
                ((TextView) ((ViewGroup) parent).GetChildAt(0)).SetTextColor(Context.GetColorCompat(TextColorResource.Value));
        }

        public void OnNothingSelected(AdapterView parent)
        {
            return;
        }

        public virtual T? SelectedValue
        {
            // SelectedItemPosition is -1 when nothing is selected, which maps to null.
            get { return SelectedItemPosition < 0 ? null : ListItems[SelectedItemPosition].Value; }
            set
            {
                if (value == null)
                    SetSelection(0);
                else
                    SetSelection(ListItems?.FindIndex(i => i.Value.Equals(value)) ?? 0);
            }
        }
    }
}
