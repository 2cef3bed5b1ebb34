/*
 * StructureSelection pairs a structure id with its label. StructureSelectorLabelView is a text
 * field that acts as a button, opening a StructureSelectorDialog on tap and showing the chosen
 * structure's label. Load must run before any click, since it records the building, pick types and
 * root and creates the dialog. The dialog reports its choice back through OnItemSelect, which
 * updates the selection and text and passes the node on to StructureHandler.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using static System.String;

namespace Milanor.Building.App.Droid.Components.Structures
{
	public class StructureSelection
	{
		public StructureSelection(int id, string label)
		{
			Id = id;
			Label = label;
		}

		public int Id { get; private set; }
		public string Label { get; private set; }
	}

	public class StructureSelectorLabelView : CenteredTextInputEditText, View.IOnClickListener, IStructureSelectorHandler
	{
		public int? SelectedStructureId { get; set; }
		public StructureSelection SelectedStructure { get; set; }
		public AndroidX.Fragment.App.FragmentManager FragmentManager { get; set; }
		public WeakReference<IStructureSelectorHandler> StructureHandler { get; set; }

		public StructureSelectorDialog Dialog { get; private set; }
		private int _buildingStructureId;
		private int? _rootStructureId;
		private List<StructureType> _pickTypes;

		public StructureSelectorLabelView(Context context) : base(context) { Initialize(); }
		public StructureSelectorLabelView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public StructureSelectorLabelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        /// <summary>
        /// Set-only property. True puts a chevron at the end edge, and false passes 0, which
        /// removes it.
        /// </summary>
        public bool ShowIcon { set => SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, value ? Resource.Drawable.ic_chevron_right_black_24dp : 0, 0); }

		public void Load(int buildingStructureId, List<StructureType> pickTypes, int? rootStructureId = null, StructureSelection defaultSelection = null)
		{
			_buildingStructureId = buildingStructureId;
			_pickTypes = pickTypes;
			_rootStructureId = rootStructureId;

			// A default selection fills id, label and text before the dialog is made. The last
			// dialog argument tells whether the text is still empty.
			if (defaultSelection != null)
			{
				SelectedStructure = defaultSelection;
				SelectedStructureId = defaultSelection?.Id;
				Text = defaultSelection?.Label;
			}

			Dialog = new StructureSelectorDialog(_buildingStructureId, _pickTypes, _rootStructureId, new WeakReference<IStructureSelectorHandler>(this), IsNullOrEmpty(Text));
		}

		/// <summary>
		/// Not focusable or long-clickable, so a tap raises a click instead of opening the
		/// keyboard.
		/// </summary>
		private void Initialize()
		{
			SetMaxLines(1);
			InputType = Android.Text.InputTypes.ClassText;
			Focusable = false;
			FocusableInTouchMode = false;
			LongClickable = false;
			SetOnClickListener(this);
		}

		public void OnClick(View v)
		{
			// Falls back to the hosting activity's support fragment manager when none was
			// assigned.
			if (FragmentManager == null && this.Activity() != null) FragmentManager = this.Activity()?.SupportFragmentManager;
			Dialog.Show(FragmentManager, "dialog");
		}

		public void OnItemSelect(TreeNode value)
		{
			// A null node clears the selection and the text.
			SelectedStructure = value == null ? null : new StructureSelection(value.Id.Value, value.Label);

			SelectedStructureId = value?.Id;
			Text = value?.Label;

			StructureHandler?.TryGetTarget()?.OnItemSelect(value);
		}
	}
}
