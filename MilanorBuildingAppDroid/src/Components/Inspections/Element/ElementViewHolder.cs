/*
 * Shows one inspection element row: its label, a media count and add-media icon, the job types
 * already on it, and a more menu. The Element setter redraws the row, so Issue and IssueMultimedia
 * must be set first. Adding or removing a job is handed straight to the owning
 * ElementGroupListAdapter through the weak Handler. Media and create-issue requests are raised as
 * weak events, and opening an existing issue goes to IssueHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using ActionType = Milanor.Common.Enums.ActionType;
using Color = Android.Graphics.Color;

namespace Milanor.Building.App.Droid.Components.Inspections.Element
{
    class ElementViewHolder : RecyclerView.ViewHolder, View.IOnClickListener, PopupMenu.IOnMenuItemClickListener, IDropDownHandler<ActionType>, IListItemHandler<string>, IIssueHandler
    {
        private Context _context;
        private ConstraintLayout _container;
        private readonly TextView _labelView;
        private readonly ImageButton _moreButton;
        private DropDownEnumLabelView<ActionType> _typeOfJobView;
        private IconView _multimediaIcon;
        public Milanor.Building.App.Model.Table.Issue Issue { get; set; }
        public List<Milanor.Building.App.Model.Table.Multimedium> IssueMultimedia { get; set; }
        private InspectionElementsDetailViewModel.InspectionElement _element;
        /// <summary>
        /// Setting it redraws at once through LoadView, which reads its structure and actions, so
        /// it must not be null.
        /// </summary>
        public InspectionElementsDetailViewModel.InspectionElement Element
        {
            get => _element;
            set
            {
                _element = value;
                LoadView();
            }
        }

        /// <summary>
        /// Payload is (issue id or -1, element structure id), raised from OnClick.
        /// </summary>
        private readonly WeakEventManager<Tuple<int?, int>> _addMultimediaWeakEventManager = new WeakEventManager<Tuple<int?, int>>();
        public WeakReference<IDirectIssueHandler> IssueHandler { get; set; }
        private readonly WeakEventManager<Guid> _removeActionClickedWeakEventManager = new WeakEventManager<Guid>();
        private readonly WeakEventManager<Milanor.Building.App.Model.Table.Structure> _createIssueWeakEventManager = new WeakEventManager<Milanor.Building.App.Model.Table.Structure>();

        public event EventHandler<Tuple<int?, int>> AddMultimediaWeak  
        {
            add => _addMultimediaWeakEventManager.AddEventHandler(value);
            remove => _addMultimediaWeakEventManager.RemoveEventHandler(value);
        }

        public event EventHandler<Guid> RemoveActionClickedWeak
        {
            add => _removeActionClickedWeakEventManager.AddEventHandler(value);
            remove => _removeActionClickedWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<Milanor.Building.App.Model.Table.Structure> CreateIssueWeak
        {
            add => _createIssueWeakEventManager.AddEventHandler(value);
            remove => _createIssueWeakEventManager.RemoveEventHandler(value);
        }
        private TextView _multimediaCount;

        /// <summary>
        /// OnValueSelected and OnItemSelect cast the target to ElementGroupListAdapter, so those
        /// casts throw if it is another IElementItemHandler.
        /// </summary>
        public WeakReference<IElementItemHandler> Handler
        {
            get;
            set;
        }

        /// <summary>
        /// Inflated without attaching to the parent, since RecyclerView adds the row itself.
        /// </summary>
        public ElementViewHolder(ViewGroup parent) : base(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.element_issue_view, parent, false))
        {
            _context = parent.Context;
            _container = ItemView.FindViewById<ConstraintLayout>(Resource.Id.container);
            _labelView = ItemView.FindViewById<TextView>(Resource.Id.label);
            _typeOfJobView = ItemView.FindViewById<ElementJobTypeView>(Resource.Id.typeOfJobView);
            _multimediaCount = ItemView.FindViewById<TextView>(Resource.Id.multimediaCount);
            _multimediaIcon = ItemView.FindViewById<IconView>(Resource.Id.multimediaIcon);
            _moreButton = ItemView.FindViewById<ImageButton>(Resource.Id.moreButton);
            _typeOfJobView.IsSelectable = false;
            _typeOfJobView.ShowBackground = false;
            _typeOfJobView.ShowIcons = true;
            _typeOfJobView.Hint = Localization.Job;
            _typeOfJobView.HintAnimationEnabled = false;
            _multimediaIcon.Visibility = ViewStates.Visible;
            _multimediaIcon.SetOnClickListener(this);
            _moreButton.SetOnClickListener(this);
            // Starts empty so LoadView can count media before the adapter assigns its own list.
            IssueMultimedia = new List<Milanor.Building.App.Model.Table.Multimedium>();
        }

        private void LoadView()
        {
            _labelView.Text = Element.ElementStructure.Label;
            // Shows no text rather than 0 when there is no media.
            _multimediaCount.Text = IssueMultimedia.Count > 0 ? IssueMultimedia.Count.ToString() : String.Empty;

            // Adding media is disabled from six items on. Example: 3 items give grey text at full
            // opacity, 6 give white at full opacity, and 7 give white at 0.2 alpha.
            _multimediaIcon.Enabled = IssueMultimedia.Count < 6;           
            var color = _multimediaIcon.Enabled ? Resource.Color.grey : Resource.Color.white;
            _multimediaCount.SetTextColor(_context.GetColorCompat(color));
            _multimediaCount.Alpha =
                (_multimediaIcon.Enabled || IssueMultimedia.Count == 6) ? 1.0f : 0.2f;
            // Shows the type of every action already on the element and routes new picks back to
            // OnValueSelected.
            _typeOfJobView.SelectedActionItems = Element.IssueActions.Select(x => x.Action.Type).ToList();
            _typeOfJobView.DropDownHandler = new WeakReference<IDropDownHandler<ActionType>>(this);
            _typeOfJobView.Reload();
        }

        public void OnClick(View v)
        {
            if (v == _moreButton)
            {
                // The first item has no Value, so OnItemSelect gets null for it and opens or
                // creates the issue; each later item carries an action id as text and deletes that
                // job.
                var listItems = new List<ListItem<string>>()
                {
                    new ListItem<string>()
                    {
                        Label = Localization.ViewIssueAndJob
                    }
                };

                for (int i = 0; i < _element.IssueActions.Count; i++)
                {
                    listItems.Add(new ListItem<string>()
                    {
                        Label = $"{Localization.DeleteJob}: {EnumTranslations.GetTranslation(_element.IssueActions[i].Action.Type)}",
                        Value = _element.IssueActions[i].Action.Id.ToString()
                    });
                }
                // The cast requires the row's context to be an AppCompatActivity.
                new ListViewPopupDialog<string>(listItems, new WeakReference<IListItemHandler<string>>(this))
                    .SetShowIcons(false)
                    .SetDismissOnSelect(true)
                    .SetIsSearchable(false)
                    .SetTitle(_element.ElementStructure.Label)
                    .Show(((AppCompatActivity)_context).SupportFragmentManager, "dialog");
            }
            else if (v == _multimediaIcon)
            {
                // -1 is sent when the element has no issue yet.
                int? issueId = Issue != null ? Issue.Id : -1;
                _addMultimediaWeakEventManager.RaiseEvent(this, new Tuple<int?, int>(issueId, Element.ElementStructure.Id.Value), nameof(AddMultimediaWeak));
            }
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Menu item ids are read directly as ActionType values.
            ActionType actionType = (ActionType) item.ItemId;

            Handler?.TryGetTarget()?.OnSelectActionType(Element, actionType);
            return true;
        }

        /// <summary>
        /// The returned task is not awaited, so this returns before the new action and its row
        /// exist.
        /// </summary>
        public void OnValueSelected(ActionType value, View view)
        {
            ((ElementGroupListAdapter)Handler?.TryGetTarget())?.AddAction(this, value);
        }

        /// <summary>
        /// A non-null value is an action id from the more menu; Guid.Parse throws on any other
        /// text.
        /// </summary>
        public void OnItemSelect(string value)
        {
            if (value != null)
            {
                ((ElementGroupListAdapter)Handler?.TryGetTarget())?.RemoveObject(this, Guid.Parse(value));
            }
            else 
            {
                //ISSUE EXISTS
                if (Issue != null)
                {
                    // false marks the issue as an existing one rather than newly created.
                    SelectIssue(Issue.Id.Value, false);
                }
                else
                {
                    // With no issue yet, listeners are asked to create one for this element's
                    // structure.
                    _createIssueWeakEventManager.RaiseEvent(this, Element.ElementStructure, nameof(CreateIssueWeak));
                }                
            }
        }
        

        public void SelectIssue(int issueId, bool isNew)
        {
            (IssueHandler?.TryGetTarget())?.SelectDirectIssue(issueId, isNew);
        }

        /// <summary>
        /// Lets the adapter redraw this row after it changes Element.IssueActions.
        /// </summary>
        public void RefreshContent()
        {
            LoadView();
        }
    }
}
