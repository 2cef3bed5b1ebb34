/*
 * Shows a structure's label and formatted address, with a "more" button. Setting Structure or
 * Address updates the matching text at once, and the address line goes through HideIfEmpty after
 * every change. The more button opens a popup menu with Edit, plus Delete when AllowDelete is
 * true. The chosen item is forwarded to the IStructureInfoHandler behind the weak reference.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public class StructureInfoView : FrameLayout, View.IOnClickListener, PopupMenu.IOnMenuItemClickListener
    {
        private TextView _labelView;

        private TextView _addressView;

        private ImageButton _btnMore;

        private Structure _structure;

        private Address _address;

        public Structure Structure
        {
            get => _structure;
            set
            {
                _structure = value;
                LoadStructureView();
            }
        }

        public Address Address
        {
            get => _address;
            set
            {
                _address = value;
                LoadAddressView();
            }
        }

        public bool AllowDelete { get; set; }

        public WeakReference<IStructureInfoHandler> StructureInfoHandler { get; set; }

        public StructureInfoView(Context context) : base(context)
        {
            Initialize();
        }

        public StructureInfoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public StructureInfoView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Inflating with this view as the root attaches the layout's children to this frame,
            // so the FindViewById calls below find them directly.
            Inflate(Context, Resource.Layout.view_structure_info, this);

            _labelView = FindViewById<TextView>(Resource.Id.structure_info_label);
            _addressView = FindViewById<TextView>(Resource.Id.structure_info_address);
            _btnMore = FindViewById<ImageButton>(Resource.Id.btnMore);

            _btnMore.SetOnClickListener(this);
        }

        private void LoadStructureView()
        {
            // Reads Label directly, so Structure must not be set to null.
            _labelView.Text = Structure.Label;
        }

        private void LoadAddressView()
        {
            // A null Address gives null text, and HideIfEmpty then decides whether the line is
            // visible.
            _addressView.Text = Address?.Format();
            _addressView.HideIfEmpty();
        }

        public void OnClick(View v)
        {
            if (v == _btnMore)
            {
                var menu = new PopupMenu(v.Context, v);
                menu.Menu.Add(0, 0, 0, Milanor.Building.Common.Translations.Localization.Edit);
                // AllowDelete is read each time the menu opens, so changing it affects the next
                // menu. Item ids 0 and 1 are the values OnMenuItemClick switches on.
                if(AllowDelete) menu.Menu.Add(0, 1, 0, Milanor.Building.Common.Translations.Localization.Delete);
                menu.SetOnMenuItemClickListener(this);
                menu.Show();
            }
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Neither the weak reference nor its target is checked for null, so
            // StructureInfoHandler must be set and still alive before a menu item is chosen.
            if (item.ItemId == 0) StructureInfoHandler.TryGetTarget().EditStructure();
            if (item.ItemId == 1) StructureInfoHandler.TryGetTarget().DeleteStructure();
            // Returning true marks the menu click as handled for every item.
            return true;
        }
    }
}
