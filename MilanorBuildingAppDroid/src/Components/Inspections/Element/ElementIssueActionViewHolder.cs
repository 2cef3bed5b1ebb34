/*
 * Builds one job row in code: a horizontal layout with a label that takes the free width and a
 * square urgency button. Setting IssueAction redraws the row from the job summary. A tap on the
 * button flips the job's urgency in place on that same Action object, redraws the row, and raises
 * UpdateActionUrgencynWeakEventManager with the job so a listener can store the change. Nothing is
 * stored from here.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;

namespace Milanor.Building.App.Droid.Components.Inspections.Element
{
    /// <summary>
    /// Row for one job of an element: its type and an urgency button. A tap on the button switches
    /// the job between medium and normal urgency and reports the changed job.
    /// </summary>
    class ElementIssueActionViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private readonly TextView _labelView;
        private readonly ImageButton _urgencyButton;
        private IssueActionSummary _issueAction;
        /// <summary>
        /// Keeps listeners weakly; the public event below only adds handlers to it and removes
        /// them.
        /// </summary>
        private readonly WeakEventManager<Action> _updateActionUrgencynWeakEventManager = new WeakEventManager<Action>();

        public int ElementStructureId { get; set; }

        public IssueActionSummary IssueAction
        {
            get => _issueAction;
            set
            {
                _issueAction = value;
                LoadView();
            }
        }

        public event EventHandler<Action> UpdateActionUrgencynWeakEventManager
        {
            add => _updateActionUrgencynWeakEventManager.AddEventHandler(value);
            remove => _updateActionUrgencynWeakEventManager.RemoveEventHandler(value);
        }

        /// <summary>
        /// The item view is created in the base call before this body runs, so it is cast back from
        /// ItemView to finish its layout.
        /// </summary>
        public ElementIssueActionViewHolder(ViewGroup parent) : base(new LinearLayout(parent.Context) { Orientation = Orientation.Horizontal })
        {
            var context = parent.Context;
            var layout = (LinearLayout)ItemView;
            layout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layout.SetGravity(GravityFlags.CenterVertical);
            layout.SetPadding(context.Resources.PaddingXLarge(), context.Resources.PaddingSmall(), context.Resources.PaddingLarge(), context.Resources.PaddingSmall());

            // Width 0 with weight 1 gives the label all the width the button leaves, which pushes
            // the button to the right end.
            layout.AddView(_labelView = new TextView(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f)
            });

            // Both sides use the delete icon's width dimension, so the button is square.
            var iconSize = context.Resources.GetDimensionPixelSize(Resource.Dimension.IconDeleteWidth);
            layout.AddView(_urgencyButton = new ImageButton(context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(iconSize, iconSize)
            });
            _urgencyButton.SetImageResource(Resource.Drawable.ExclamationIcon);
            _urgencyButton.SetScaleType(ImageView.ScaleType.FitXy);
            // A transparent background removes the default button frame, so only the tinted icon
            // shows.
            _urgencyButton.SetBackgroundColor(Color.Transparent);
            _urgencyButton.SetOnClickListener(this);
        }

        private void LoadView()
        {
            var action = _issueAction?.Action;
            // A summary without a job leaves the row as it was drawn before.
            if (action == null) return;

            // For a job type translated as Repair and a team labelled Roof, the label reads
            // "Repair - Roof". With no team or an empty team label it stays "Repair".
            var label = EnumTranslations.GetTranslation(action.Type);
            if (!string.IsNullOrEmpty(_issueAction.InterventionTeam?.Label))
                label += $" - {_issueAction.InterventionTeam.Label}";
            _labelView.Text = label;

            // Only Medium counts as urgent. Every other urgency is drawn in the calm colour and
            // described as not urgent.
            var isMedium = action.Urgency == UrgencyType.Medium;
            _urgencyButton.SetColorFilter(ItemView.Context.GetColorCompat(isMedium ? Resource.Color.urgentRed : Resource.Color.calmRed));
            _urgencyButton.ContentDescription = isMedium ? Localization.Urgent : Localization.NotUrgent;
        }

        public void OnClick(View v)
        {
            var action = _issueAction?.Action;
            // Only the urgency button is handled, and only when a job is loaded.
            if (v != _urgencyButton || action == null) return;

            // Medium becomes Normal and any other urgency becomes Medium. The Action object is
            // changed directly, so everything holding the same object sees the new value at once.
            action.Urgency = action.Urgency == UrgencyType.Medium ? UrgencyType.Normal : UrgencyType.Medium;
            LoadView();
            // Raised after redrawing, with the job already changed.
            _updateActionUrgencynWeakEventManager.RaiseEvent(this, action, nameof(UpdateActionUrgencynWeakEventManager));
        }
    }
}
