/*
 * Shows one checkpoint with two checkboxes, the first bound to Visible and the second to
 * Mandatory, and reports user changes to a weakly held handler. Assigning CheckPoint reloads the
 * row, which is how recycled holders are rebound. The row keeps the rule that mandatory implies
 * visible. Every change made by code runs with the listeners detached, so it is not echoed back as
 * a user edit.
 */
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Extensions;
using System;

namespace Milanor.Building.App.Droid.Components.Structures
{
    class StructureCheckPointViewHolder : StructureCheckPointGroupViewHolder, CompoundButton.IOnCheckedChangeListener
    {
        #region Variables

        private EditStructureCheckpointItem _checkPoint;

        #endregion

        #region Properties

        public EditStructureCheckpointItem CheckPoint
        {
            get => _checkPoint;
            set
            {
                _checkPoint = value;
                // The adapter sets this on every bind, so reloading here refreshes a recycled row
                // with the new item's values.
                LoadView();
            }
        }

        public WeakReference<IStructureCheckPointHandler> Handler { get; set; }

        #endregion

        #region Constructor

        public StructureCheckPointViewHolder(View itemView) : base(itemView)
        {
            Label.Visibility = ViewStates.Visible;
            CheckBox1.Visibility = ViewStates.Visible;
            CheckBox2.Visibility = ViewStates.Visible;
            // TextMedium gives a pixel value, so the unit is Px. The left padding indents
            // checkpoint labels under their category title.
            Label.SetTextSize(Android.Util.ComplexUnitType.Px, itemView.Resources.TextMedium());
            Label.SetPadding(itemView.Resources.GetDimensionPixelSize(Resource.Dimension.core_margin), 0, 0, 0);
            // The listeners are attached for the holder's whole life. LoadView and
            // OnCheckedChanged only detach them briefly around changes made by code.
            EnableCheckedListener();
        }

        #endregion

        #region Functions

        private void LoadView()
        {
            // Setting Checked from data while the listeners are attached would fire
            // OnCheckedChanged and push the loaded values to the handler as if the user had
            // changed them.
            DisableCheckedListener();
            Label.Text = CheckPoint.TemplateLabel;
            CheckBox1.Checked = CheckPoint.Visible;
            CheckBox2.Checked = CheckPoint.Mandatory;
            EnableCheckedListener();
        }

        private void EnableCheckedListener()
        {
            CheckBox1.SetOnCheckedChangeListener(this);
            CheckBox2.SetOnCheckedChangeListener(this);
        }

        private void DisableCheckedListener()
        {
            CheckBox1.SetOnCheckedChangeListener(null);
            CheckBox2.SetOnCheckedChangeListener(null);
        }

        #endregion

        #region IOnCheckedChangeListener

        public void OnCheckedChanged(CompoundButton v, bool isChecked)
        {
            if (v == CheckBox1)
            {
                // Clearing Visible also clears Mandatory without a callback. The handler is told
                // only SetVisible(false) for this change.
                if (!isChecked)
                {
                    DisableCheckedListener();
                    CheckBox2.Checked = false;
                    EnableCheckedListener();
                }
                // The ?. chain skips the call when no handler is set or no target comes back.
                Handler?.TryGetTarget()?.SetVisible(isChecked, CheckPoint);
            }
            else if (v == CheckBox2)
            {
                // Checking Mandatory forces Visible on without a callback. The handler is told
                // only SetMandatory(true).
                if (isChecked)
                {
                    DisableCheckedListener();
                    CheckBox1.Checked = true;
                    EnableCheckedListener();
                }
                Handler?.TryGetTarget()?.SetMandatory(isChecked, CheckPoint);
            }
        }

        #endregion
    }
}
