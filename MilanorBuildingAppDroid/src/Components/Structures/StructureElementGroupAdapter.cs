/*
 * Shows structure elements grouped under their parent group, with one panel per group and an
 * add-element button on each. The outer adapter turns each dictionary key into a
 * StructureElementGroupView. Each group view holds its own RecyclerView and
 * StructureElementAdapter for that group's elements. The weak IElementHandler reference goes from
 * the outer adapter to each group view and from there to its element rows. Adding an element opens
 * an input dialog and calls AddElement with the group's id and the typed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Extensions;
using Object = Java.Lang.Object;

using View = Android.Views.View;

namespace Milanor.Building.App.Droid.Components.Structures
{
    internal class StructureElementGroupAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Maps each group to its elements; a row's position picks a key in the dictionary's key
        /// order.
        /// </summary>
        public Dictionary<Structure, List<Structure>> ElementGroups { get; set; }

        public WeakReference<IElementHandler> ElementHandler { get; set; }

        public override int ItemCount => ElementGroups?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // With exactly one group, the group title is left blank, so the list reads as a single
            // flat list.
            var isDefault = ElementGroups.Keys.Count == 1;

            var elementGroup = ElementGroups.Keys.ElementAt(position);
            var elements = ElementGroups[elementGroup];

            var vh = (StructureElementGroupViewHolder)holder;

            vh.ElementGroupView.ElementGroup = elementGroup;
            vh.ElementGroupView.SetTitle(isDefault ? string.Empty : elementGroup.Label);
            vh.ElementGroupView.Elements = elements;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new StructureElementGroupViewHolder(new StructureElementGroupView(parent.Context))
                {ElementHandler = ElementHandler};
        }
    }

    internal class StructureElementGroupView : PanelView
    {
        private StructureElementAdapter _adapter;
        private ButtonRowView _addBtn;

        private Structure _elementGroup;
        private WeakReference<IElementHandler> _elementHandler;

        /// <summary>
        /// Must be set before the add button is used, because OnClick reads its Id.Value.
        /// </summary>
        public Structure ElementGroup
        {
            get => _elementGroup;
            set => _elementGroup = value;
        }

        public WeakReference<IElementHandler> ElementHandler
        {
            get => _elementHandler;
            // Also updates the inner adapter, but only ElementViewHolders created after this call
            // get the new reference.
            set
            {
                _elementHandler = value;
                _adapter.ElementHandler = value;
            }
        }

        /// <summary>
        /// Write-only; replaces the inner adapter's list and redraws it fully.
        /// </summary>
        public List<Structure> Elements
        {
            set
            {
                if (_adapter != null)
                {
                    _adapter.Elements = value;
                    _adapter.NotifyDataSetChanged();
                }
            }
        }

        public StructureElementGroupView(Context context) : base(context)
        {
            Initialize();
        }

        public StructureElementGroupView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public StructureElementGroupView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor calls this, so the inner adapter exists before ElementHandler or
        /// Elements are set.
        /// </summary>
        private void Initialize()
        {
            var rv = new RecyclerView(Context);
            rv.SetAdapter(_adapter = new StructureElementAdapter());
            rv.SetLayoutManager(new LinearLayoutManager(Context));
            rv.AddItemDecoration(new DividerListItemDecoration(Context, LinearLayoutManager.Vertical, true));

            AddView(rv);
            AddView(_addBtn = new ButtonRowView(Context) { Text = string.Format(Localization.AddItem, Localization.Element), IconResource = Resource.Drawable.action_add });
            _addBtn.SetOnClickListener(this);
        }

        /// <summary>
        /// On the add button, opens a one-line input dialog. OK sends the typed text for this group
        /// through the handler, if it is still alive. Cancel has no listener and only closes the
        /// dialog. The base handler runs for every click, including the add button.
        /// </summary>
        public override void OnClick(View view)
        {
            if (view == _addBtn)
            {
                var dialog = new InputDialog(Context);
                dialog.SetHint(Localization.Element)
                    .SetSingleLine()
                    .SetPositiveButton(Localization.OK,
                        (sender, args) =>
                        {
                            ElementHandler?.TryGetTarget()?.AddElement(_elementGroup.Id.Value, dialog.Text);
                        })
                    .SetNegativeButton(Localization.Cancel, (IDialogInterfaceOnClickListener) null)
                    .Show();
            }

            base.OnClick(view);
        }

        /// <summary>
        /// The outer adapter passes an empty string here when only one group exists.
        /// </summary>
        public void SetTitle(string title)
        {
            Title = title;
        }
    }

    internal class StructureElementAdapter : RecyclerView.Adapter
    {
        public List<Structure> Elements { get; set; }

        public WeakReference<IElementHandler> ElementHandler { get; set; }

        /// <summary>
        /// A null list counts as zero rows.
        /// </summary>
        public override int ItemCount => Elements?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var element = Elements[position];
            var vh = (ElementViewHolder)holder;

            vh.Element = element;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Copies the handler reference as it is at creation time into each new element row.
            return new ElementViewHolder(new ElementView(parent.Context)) { ElementHandler = ElementHandler };
        }
    }
}
