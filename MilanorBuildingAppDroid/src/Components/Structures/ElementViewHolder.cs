/*
 * Shows one structure element as a clickable RecyclerView row. The holder hands each bound
 * Structure to its ElementView, which puts the element's label in the left text. Tapping the row
 * opens an input dialog prefilled with that label, and tapping the delete icon asks for
 * confirmation. Each confirmed action is sent, with the element's Id, to the IElementHandler
 * behind the weak reference; if no handler is set or its target is gone, the confirmed action does
 * nothing.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common.Extensions;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Droid.Components.Structures
{
    internal class ElementViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// This is the same object the base holder keeps as ItemView, stored with its own type so
        /// the setters below can reach it without casts.
        /// </summary>
        private readonly ElementView _elementView;

        /// <summary>
        /// Write-only: setting it rebinds the row at once through LoadView.
        /// </summary>
        public Structure Element
        {
            set => LoadView(value);
        }

        /// <summary>
        /// Forwarded to the view, which reads it only when a dialog is confirmed.
        /// </summary>
        public WeakReference<Interfaces.IElementHandler> ElementHandler
        {
            set => _elementView.ElementHandler = value;
        }

        public ElementViewHolder(ElementView itemView) : base(itemView)
        {
            _elementView = itemView;
        }

        /// <summary>
        /// The view's Element setter refreshes the label, so this one assignment is the whole bind.
        /// </summary>
        public void LoadView(Structure element)
        {
            _elementView.Element = element;
        }
    }

    class ElementView : Views.SplitLabelView, View.IOnClickListener
    {
        private Views.IconView _deleteBtn;

        private Structure _element;

        /// <summary>
        /// The setter redraws immediately, and LoadView reads Label, so the value must not be null.
        /// </summary>
        public Structure Element
        {
            get => _element;
            set
            {
                _element = value;
                LoadView();
            }
        }

        /// <summary>
        /// A weak reference, so a row does not keep its handler alive; each use goes through
        /// TryGetTarget with null checks.
        /// </summary>
        public WeakReference<Interfaces.IElementHandler> ElementHandler { get; set; }

        public ElementView(Android.Content.Context context) : base(context)
        {
            Initialize();
        }

        public ElementView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ElementView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// All three constructors run this. Clicks on the row itself and on the delete icon both go
        /// to OnClick on this object.
        /// </summary>
        private void Initialize()
        {
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            SetOnClickListener(this);


            // The delete icon is sized from the small text dimension, so it matches the row's text
            // size.
            AddView(_deleteBtn = new Views.IconView(Context)
            {
                IconWeight = Resources.GetDimensionPixelSize(Resource.Dimension.TextSizeSmall),
                IconResource = Resource.Drawable.ic_delete,
        });
            _deleteBtn.SetOnClickListener(this);
        }

        private void LoadView() => LeftText = Element.Label;

        /// <summary>
        /// The two click sources are told apart by reference: the row itself means edit and the
        /// delete icon means delete.
        /// </summary>
        public void OnClick(View v)
        {
            if (v == this)
            {
                var dialog = new Views.InputDialog(Context);

                dialog.SetHint(Milanor.Building.Common.Translations.Localization.Element)
                    .SetText(Element.Label)
                    .SetSingleLine()
                    .SetPositiveButton(Milanor.Building.Common.Translations.Localization.OK, (sender, args) =>
                    {
                        // The new label is read from the dialog only when OK is pressed. Id.Value
                        // requires the element to already have an Id.
                        ElementHandler?.TryGetTarget()?.EditElement(Element.Id.Value, dialog.Text);
                    })
                    .SetNegativeButton(Milanor.Building.Common.Translations.Localization.Cancel, (Android.Content.IDialogInterfaceOnClickListener)null)
                    .Show();
            }
            else if (v == _deleteBtn)
            {
                new AndroidX.AppCompat.App.AlertDialog.Builder(Context)
                    .SetTitle(string.Format(Milanor.Building.Common.Translations.Localization.DeleteItem, Milanor.Building.Common.Translations.Localization.Element))
                    .SetMessage(Milanor.Building.Common.Translations.Localization.AreYouSure)
                    .SetPositiveButton(Milanor.Building.Common.Translations.Localization.Yes, (sender, args) =>
                        {
                            // Runs only after Yes. Like the edit path, this requires the element
                            // to have an Id.
                            ElementHandler?.TryGetTarget()?.DeleteElement(Element.Id.Value);
                        }
                    )
                    .SetNegativeButton(Milanor.Building.Common.Translations.Localization.No, (sender, args) => { })
                    .Show();
            }
        }
    }
}
