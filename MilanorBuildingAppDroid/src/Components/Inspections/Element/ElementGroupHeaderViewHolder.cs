using System;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections.Element
{
    /// <summary>
    /// Section row naming an element group. A tap on the row asks to edit the group's elements.
    /// </summary>
    class ElementGroupHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private readonly TitleView _titleView;
        private IStructure _elementGroup;
        private readonly WeakEventManager<int> _editClickedWeakEventManager = new WeakEventManager<int>();

        public IStructure ElementGroup
        {
            get => _elementGroup;
            set
            {
                _elementGroup = value;
                _titleView.Text = value?.Label;
            }
        }

        /// <summary>
        /// Raised with the structure id of the element group.
        /// </summary>
        public event EventHandler<int> EditClickedWeak
        {
            add => _editClickedWeakEventManager.AddEventHandler(value);
            remove => _editClickedWeakEventManager.RemoveEventHandler(value);
        }

        public ElementGroupHeaderViewHolder(ViewGroup parent) : base(GetView(parent.Context))
        {
            _titleView = (TitleView)ItemView;
            _titleView.SetOnClickListener(this);
        }

        private static View GetView(Context context)
        {
            var titleView = new TitleView(context);
            titleView.SetAction(Localization.EditElements);
            return titleView;
        }

        public void OnClick(View v)
        {
            // A group without an id is not stored yet, so there is nothing to edit.
            if (_elementGroup?.Id == null) return;

            _editClickedWeakEventManager.RaiseEvent(this, _elementGroup.Id.Value, nameof(EditClickedWeak));
        }
    }
}
