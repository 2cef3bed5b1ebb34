/*
 * Shows a two-tab list of inspections, to do and completed, and routes each tap to the action that
 * fits the inspection's flow status. The view model is resolved on the first load, and its list is
 * bound through InspectionAdapter into InspectionViewHolder rows, which report taps back by id
 * through a weak handler. SelectInspection stores the tapped item in _selectedInspection. Every
 * later callback reads that field: the report popup, the option dialogs, opening and cancelling.
 * Opening an inspection first asks for fine location permission if it is not yet granted, then
 * checks the device token before starting the activity that matches the inspection type.
 * _completedInspections remembers which tab was loaded last, so resume and edit callbacks reload
 * the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Buildings;
using Milanor.Building.App.Droid.Components.Inspections;
using Milanor.Building.App.Droid.Components.Inspections.Finish;
using Milanor.Building.App.Droid.Components.Inspections.Inspection;
using Milanor.Building.App.Droid.Components.Meters;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Tabs;

namespace Milanor.Building.App.Droid.Components
{
    /// <summary>
    /// The fragment is its own listener for tab changes, row taps, option choices, the add button,
    /// the edit dialog and the empty-state action, so all of these flows end up in methods of this
    /// one instance.
    /// </summary>
    public class InspectionsFragment : AndroidX.Fragment.App.Fragment, TabLayout.IOnTabSelectedListener, IInspectionHandler, IOptionHandler<InspectionOpenOptionType>, View.IOnClickListener, IInspectionEditHandler, IEmptyStateHandler, IListItemHandler<ReportType>
    {
        TabLayout _tabLayout;
        InspectionAdapter _adapter;
        FloatingActionButton _addButton;

        /// <summary>
        /// There is one empty-state view per tab; ManageNoItemsDescription shows at most one of
        /// them at a time.
        /// </summary>
        EmptyStateView _noTodoItemsDescription;
        EmptyStateView _noDoneItemsDescription;

        /// <summary>
        /// Holds the last option dialog shown. OnOptionSelected and CancelInspection dismiss it, so
        /// both expect ShowInProgressOptions or ShowPlannedOptions to have run first.
        /// </summary>
        AlertDialog _dialog;
        /// <summary>
        /// True when the completed list was requested last; LoadData sets it, and OnResume and
        /// OnInspectionUpdated reuse it to reload the same tab.
        /// </summary>
        bool _completedInspections;
        /// <summary>
        /// These values serve both as tab tags and as tab positions: ManageNoItemsDescription
        /// compares them to SelectedTabPosition, so they must match the order in which OnCreateView
        /// adds the tabs.
        /// </summary>
        const int TabBarTodoId = 0;
        const int TabBarDoneId = 1;
        public InspectionListViewModel ViewModel { get; private set; }

        /// <summary>
        /// Set in SelectInspection from ViewModel.Inspections. OnItemSelect, the option dialogs,
        /// OpenInspection and CancelInspection all read it, and CancelInspection looks it up again
        /// in the adapter's list.
        /// </summary>
        Model.InspectionDetail _selectedInspection;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.view_inspections_tab, container, false);

            RecyclerView recycler = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
            recycler.SetLayoutManager(new LinearLayoutManager(Context));
            // ViewModel can still be null here because it is resolved in LoadData; the adapter
            // then reports zero items until LoadView assigns the list.
            _adapter = new InspectionAdapter()
            {
                Inspections = ViewModel?.Inspections,
                Handler = new WeakReference<IInspectionHandler>(this)
            };
            recycler.SetAdapter(_adapter);

            _addButton = view.FindViewById<FloatingActionButton>(Resource.Id.newButton);
            // Stays hidden until LoadView learns from the view model whether creating is allowed.
            _addButton.Visibility = ViewStates.Gone;
            _addButton.SetOnClickListener(this);

            _noTodoItemsDescription = view.FindViewById<EmptyStateView>(Resource.Id.emptyToState);
            _noTodoItemsDescription.Visibility = ViewStates.Gone;
            _noTodoItemsDescription.ImageResource = Resource.Drawable.illus_7;
            _noTodoItemsDescription.SetDescription(Localization.NoToDoInspections, "+");
            // Only the to-do empty state gets a handler, whose primary action opens the create
            // dialog; the completed empty state has no action.
            _noTodoItemsDescription.EmptyStateHandler = new WeakReference<IEmptyStateHandler>(this);

            _noDoneItemsDescription = view.FindViewById<EmptyStateView>(Resource.Id.noDoneItemsTextView);
            _noDoneItemsDescription.Visibility = ViewStates.Gone;
            _noDoneItemsDescription.ImageResource = Resource.Drawable.illus_7;
            _noDoneItemsDescription.SetDescription(Localization.NoFinishedInspections, null);


            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            // The listener is registered before the tabs are added. Adding the first tab to an
            // empty TabLayout selects it, which raises OnTabSelected and loads the to-do list.
            _tabLayout.AddOnTabSelectedListener(this);

            TabLayout.Tab todoTab = _tabLayout.NewTab();
            todoTab.SetText(Localization.ToDo);
            // The tag is stored as a boxed int, and OnTabSelected casts it back to int.
            todoTab.SetTag(TabBarTodoId);

            TabLayout.Tab doneTab = _tabLayout.NewTab();
            doneTab.SetText(Localization.Completed);
            doneTab.SetTag(TabBarDoneId);

            _tabLayout.AddTab(todoTab);
            _tabLayout.AddTab(doneTab);

            return view;
        }


        public override void OnResume()
        {
            base.OnResume();

            // Reloads whichever tab was loaded last, so coming back from an inspection or report
            // activity shows fresh data.
            LoadData(_completedInspections);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and any failure is handled inside. A tab
        /// switch and a resume can start overlapping loads.
        /// </summary>
        private async void LoadData(bool completedInspections)
        {
            // Resolved lazily on the first load, which comes from OnResume or from the initial tab
            // selection.
            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<InspectionListViewModel>();

            // The tab is recorded before the await, so a resume during a slow load reloads the tab
            // the user asked for most recently.
            _completedInspections = completedInspections;

            try
            {
                await ViewModel.LoadInspections(completedInspections);

                // Runs after the await, back on the calling UI context, so it can touch views
                // directly.
                LoadView();
            }
            catch (Exception e)
            {
                // Failures are passed to ExceptionHelper, and the adapter keeps its previous
                // contents.
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        private void LoadView()
        {
            // Guards against a load that finishes before OnCreateView has created the adapter and
            // views.
            if (_adapter == null)
                return;

            // The adapter gets the view model's own list object, so the removal in
            // CancelInspection changes ViewModel.Inspections as well.
            _adapter.Inspections = ViewModel.Inspections;
            _adapter.NotifyDataSetChanged();

            //actions
            _addButton.Visibility = ViewModel.CanCreateInpection ? ViewStates.Visible : ViewStates.Gone;
            ManageNoItemsDescription(ViewModel.Inspections.Count);
        }

        /// <summary>
        /// With zero items it shows the message for the selected tab position; for example, 0 items
        /// with position 1 shows the no-finished text. Any other count hides both messages. A
        /// position matching neither id, such as -1 when no tab is selected, leaves visibility
        /// unchanged.
        /// </summary>
        void ManageNoItemsDescription(int itemsNumber)
        {
            if (itemsNumber == 0)
            {
                switch (_tabLayout.SelectedTabPosition)
                {
                    case (TabBarTodoId):
                        _noDoneItemsDescription.Visibility = ViewStates.Gone;
                        _noTodoItemsDescription.Visibility = ViewStates.Visible;
                        break;
                    case (TabBarDoneId):
                        _noTodoItemsDescription.Visibility = ViewStates.Gone;
                        _noDoneItemsDescription.Visibility = ViewStates.Visible;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                _noTodoItemsDescription.Visibility = ViewStates.Gone;
                _noDoneItemsDescription.Visibility = ViewStates.Gone;
            }
        }


        void CreateNewInspectionAction()
        {
            // A null id opens the dialog in create mode; OnOptionSelected passes an id to edit.
            // The result comes back through OnInspectionUpdated.
            var dialog = InspectionEditDialog.New(null, new WeakReference<IInspectionEditHandler>(this));
            dialog.Show(FragmentManager, "dialog");
        }

        public void OnTabReselected(TabLayout.Tab tab)
        {
        }

        public void OnTabSelected(TabLayout.Tab tab)
        {
            // Unboxes the tag set in OnCreateView, so a tab without an int tag would throw here.
            switch ((int)tab.Tag)
            {
                case TabBarTodoId:
                    LoadData(false);
                    break;
                case TabBarDoneId:
                    LoadData(true);
                    break;
                default:
                    break;
            }
        }

        public void OnTabUnselected(TabLayout.Tab tab)
        {
        }




        public void SelectInspection(int inspectionId)
        {
            // First throws if no item has this id, for example when a reload replaced the list
            // between binding a row and tapping it.
            _selectedInspection = ViewModel.Inspections.First(i => i.Inspection.Id == inspectionId);

            switch (_selectedInspection.Inspection.FlowStatus)
            {
                case InspectionFlowStatus.Completed:
                    List<ReportType> availableReports = ViewModel.GetAvailableReportsFor(inspectionId);

                    // A null list makes the comparison false, so a null list and an empty list
                    // both end in the toast below.
                    if (availableReports?.Count > 0)
                    {
                        // With exactly one report available the popup is skipped and that report
                        // opens at once.
                        if (availableReports.Count == 1)
                        {
                            OnItemSelect(availableReports.First());
                            return;
                        }

                        // The popup's choice returns through OnItemSelect, which reads
                        // _selectedInspection set above.
                        EnumPopupDialog<ReportType> dialog = new EnumPopupDialog<ReportType>(availableReports, new WeakReference<IListItemHandler<ReportType>>(this));
                        dialog
                            .SetDismissOnSelect(true)
                            .Show(FragmentManager, "dialog");
                    }
                    else
                        Toast.MakeText(Context, Localization.ReportsForInspectionSoonAvailable, ToastLength.Short).Show();

                    break;

                case InspectionFlowStatus.InProgress:
                    ShowInProgressOptions();
                    break;

                case InspectionFlowStatus.Scheduled:
                    ShowPlannedOptions();
                    break;

                // Taps on ReadyToSubmit inspections, or on any status not listed, do nothing.
                case InspectionFlowStatus.ReadyToSubmit:
                default:
                    break;
            }

        }

        public void OnItemSelect(ReportType value)
        {
            // Opens the chosen report type for the selected inspection; Id.Value requires a
            // non-null id, as the row binding does too.
            StartActivity(InspectionReportPreviewActivity.New(Context, _selectedInspection.Inspection.Id.Value, completeInspection: true, value, isPreview: false));
        }

        private void ShowInProgressOptions()
        {
            List<Option<InspectionOpenOptionType>> options = new List<Option<InspectionOpenOptionType>>();
            options.Add(new Option<InspectionOpenOptionType>()
            {
                Value = InspectionOpenOptionType.ContinueInspection,
                Title = Localization.ContinueBuildingInspectionOption,
                Description = string.Format(Localization.ContinueBuildingInspectionDescription,
                        EnumTranslations.GetTranslation(_selectedInspection.Inspection.Type),
                        _selectedInspection.Inspection.StartedOn?.ToString("g") ?? ""
                    )
            });
            options.Add(new Option<InspectionOpenOptionType>()
            {
                Value = InspectionOpenOptionType.CancelInspection,
                Title = Localization.CancelInspectionOption,
                Description = string.Format(Localization.CancelInspectionActionDescription,
                        EnumTranslations.GetTranslation(_selectedInspection.Inspection.Type)
                    )
            });

            // Stored in _dialog so that the option handler and CancelInspection can dismiss it
            // once a choice is made.
            _dialog = new MultiOptionDialog<InspectionOpenOptionType>(new ContextThemeWrapper(Context, Android.Resource.Style.ThemeMaterialLightDialog))
            {
                Handler = new WeakReference<IOptionHandler<InspectionOpenOptionType>>(this),
                Options = options
            }
                        .SetTitle(EnumTranslations.GetTranslation(_selectedInspection.Inspection.Type))
                        .SetQuestion(Localization.GenericPopoverQuestion)
                        .Show();
        }

        private void ShowPlannedOptions()
        {
            List<Option<InspectionOpenOptionType>> options = new List<Option<InspectionOpenOptionType>>();

            InspectionType type = _selectedInspection.Inspection.Type;

            options.Add(new Option<InspectionOpenOptionType>()
            {
                Value = InspectionOpenOptionType.StartPlannedInspection,
                Title = Localization.StartPlannedBuildingInspectionOption,
                Description = string.Format(Localization.StartPlannedBuildingInspectionDescription,
                            EnumTranslations.GetTranslation(type)
                        )
            });

            options.Add(new Option<InspectionOpenOptionType>()
            {
                Value = InspectionOpenOptionType.EditInspection,
                Title = Localization.EditInspection,
                Description = string.Format(Localization.EditInspectionDescription,
                        EnumTranslations.GetTranslation(_selectedInspection.Inspection.Type)
                    )
            });

            // Meter readings get their own cancel title, while the description uses the shared
            // cancel text with the translated type.
            options.Add(new Option<InspectionOpenOptionType>()
            {
                Value = InspectionOpenOptionType.CancelInspection,
                Title = type == InspectionType.MeterReading ?
                            Localization.CancelMeterReadingOption :
                            Localization.CancelInspectionOption,
                Description = string.Format(Localization.CancelInspectionActionDescription,
                            EnumTranslations.GetTranslation(type)
                        )
            });

            _dialog = new MultiOptionDialog<InspectionOpenOptionType>(new ContextThemeWrapper(Context, Android.Resource.Style.ThemeMaterialLightDialog))
            {
                Handler = new WeakReference<IOptionHandler<InspectionOpenOptionType>>(this),
                Options = options
            }
                        .SetTitle(EnumTranslations.GetTranslation(type))
                        .SetQuestion(Localization.GenericPopoverQuestion)
                        .Show();
        }

        public void OnOptionSelected(InspectionOpenOptionType value)
        {
            switch (value)
            {
                case InspectionOpenOptionType.StartPlannedInspection:
                case InspectionOpenOptionType.ContinueInspection:
                    // The option dialog is closed before TryToOpenInspection, which may show the
                    // permission prompt or start an activity.
                    _dialog.Dismiss();

                    TryToOpenInspection();
                    break;
                case InspectionOpenOptionType.EditInspection:
                    _dialog.Dismiss();

                    var dialog = InspectionEditDialog.New(_selectedInspection.Inspection.Id, new WeakReference<IInspectionEditHandler>(this));
                    dialog.Show(FragmentManager, "dialog");
                    break;
                case InspectionOpenOptionType.CancelInspection:
                    // Cancel asks for confirmation first and leaves the option dialog open; Yes
                    // runs CancelInspection, which dismisses it, while No leaves it showing.
                    new AlertDialog.Builder(Context, Resource.Style.AlertDialogStyle)
                        .SetTitle(Localization.CancelInspectionOption)
                        .SetMessage(Localization.AreYouSure)
                        .SetPositiveButton(Localization.Yes, (sender, args) =>
                        {
                            CancelInspection(_selectedInspection.Inspection.Id.Value);
                        })
                        .SetNegativeButton(Localization.No, (IDialogInterfaceOnClickListener)null)
                        .Show();
                    break;
                default:
                    break;
            }

        }

        private void TryToOpenInspection()
        {
            // If fine location is not granted it is requested with code 0;
            // OnRequestPermissionsResult then continues to OpenInspection, whatever grantResults
            // contains.
            if (ContextCompat.CheckSelfPermission(this.Context, Android.Manifest.Permission.AccessFineLocation) !=
                Android.Content.PM.Permission.Granted)
            {
                this.RequestPermissions(permissions: new string[] { Android.Manifest.Permission.AccessFineLocation }, requestCode: 0);
            }
            else
            {
                OpenInspection();
            }
        }

        private void OpenInspection()
        {
            // Opening only goes ahead when the view model reports that this device's token matches
            // the inspection's; otherwise an alert with a single OK button is shown.
            bool sameDevice = ViewModel.IsCurrentDeviceTokenMatchInspectionDeviceToken(_selectedInspection.Inspection.Id.Value);
            if (sameDevice)
            {
                Intent intent;

                // Checklist types are checked before the type switch, so they always open the
                // checklist activity, whatever their type.
                if (ChecklistBusinessRules.IsChecklistInspection(_selectedInspection.Inspection.Type))
                {
                    intent = ChecklistInspectionActivity.New(Context, _selectedInspection.Inspection.Id.Value);
                }
                else
                {

                    switch (_selectedInspection.Inspection.Type)
                    {
                        case InspectionType.MeterReading:
                            intent = MetersDetailActivity.New(Context, _selectedInspection.Inspection.Id.Value);
                            break;
                        case InspectionType.Intake:
                            intent = IntakeInspectionActivity.New(Context, _selectedInspection.Inspection.Id.Value);
                            break;
                        // Types that are not checklists, meter readings or intakes open in the
                        // split-view activity.
                        default:
                            intent = InspectionSplitViewActivity.New(Context, _selectedInspection.Inspection.Id.Value);
                            break;
                    }
                }
                StartActivity(intent);
            }
            else
            {
                new AlertDialog.Builder(Context)
                    .SetTitle(Localization.DeviceTokensDontMatch)
                    .SetPositiveButton(Localization.OK, (sender, args) =>
                    {
                    })
                    .Show();
            };
        }


        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Code 0 is the one TryToOpenInspection uses; other codes pass straight to the base
            // handler.
            if (requestCode == 0)
            {
                OpenInspection();
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private async void CancelInspection(int inspectionId)
        {
            try
            {
                // Dismisses the option dialog that is still open behind the confirmation alert.
                _dialog.Dismiss();

                await ViewModel.CancelInspection(inspectionId);
                // The row is removed locally rather than by reloading. If the item is not in the
                // list, IndexOf gives -1 and RemoveAt throws, which ends in the catch below.
                int index = _adapter.Inspections.IndexOf(_selectedInspection);
                _adapter.Inspections.RemoveAt(index);

                // Only the removed row is updated, and the empty state is recomputed from the
                // shrunken list so that the last cancellation shows the message.
                _adapter.NotifyItemRemoved(index);
                ManageNoItemsDescription(_adapter.Inspections.Count);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }

        }



        /// <summary>
        /// Callback from the edit dialog: the list reloads only when an id comes back, and it
        /// reloads the tab loaded last.
        /// </summary>
        public void OnInspectionUpdated(int? inspectionId)
        {
            if (inspectionId.HasValue)
                LoadData(_completedInspections);
        }

        public void OnClick(View v)
        {
            // The fragment is also the click listener for the add button, so clicks are filtered
            // by view.
            if (v == _addButton)
            {
                CreateNewInspectionAction();
            }
        }



        public void EmptyStateHandlerPrimaryAction()
        {
            CreateNewInspectionAction();
        }
    }

    /// <summary>
    /// The list is assigned from outside and mutated by the fragment, and this adapter is told
    /// about changes through its notify calls.
    /// </summary>
    class InspectionAdapter : RecyclerView.Adapter
    {
        public List<Model.InspectionDetail> Inspections { get; set; }

        public WeakReference<IInspectionHandler> Handler { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Indexes the shared list directly; ItemCount is zero while Inspections is null, so no
            // bind happens without a list.
            Model.InspectionDetail inspection = Inspections[position];

            // Every holder comes from OnCreateViewHolder, which only creates InspectionViewHolder.
            var viewHolder = holder as InspectionViewHolder;
            viewHolder.Inspection = inspection;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each new holder copies the adapter's current handler, so changing Handler later does
            // not reach holders that already exist.
            return new InspectionViewHolder(parent) { Handler = Handler };
        }

        public override int ItemCount => Inspections?.Count ?? 0;
    }

    class InspectionViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        /// <summary>
        /// Only the id is kept, so a tap reports the last bound id and the fragment resolves it
        /// against its current list.
        /// </summary>
        int _inspectionId;

        readonly ImageView _typeIcon;
        readonly TextView _statusView;
        readonly TextView _dateView;
        readonly TextView _addressView;
        readonly TextView _typeView;
        readonly TextView _buildingView;

        /// <summary>
        /// Write-only: assigning an item rebinds every view in the row at once.
        /// </summary>
        public Model.InspectionDetail Inspection { set => LoadView(value); }

        public WeakReference<IInspectionHandler> Handler { get; set; }

        public InspectionViewHolder(ViewGroup parent) : base(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.view_inspection_item, parent, false))
        {
            _typeIcon = ItemView.FindViewById<ImageView>(Resource.Id.typeIcon);
            _statusView = ItemView.FindViewById<TextView>(Resource.Id.status);
            _dateView = ItemView.FindViewById<TextView>(Resource.Id.dateView);
            _addressView = ItemView.FindViewById<TextView>(Resource.Id.addressView);
            _typeView = ItemView.FindViewById<TextView>(Resource.Id.typeView);
            _buildingView = ItemView.FindViewById<TextView>(Resource.Id.buildingView);

            ItemView.SetOnClickListener(this);
        }

        void LoadView(Model.InspectionDetail inspection)
        {
            // Value requires a non-null id; an item without one throws while being bound.
            _inspectionId = inspection.Inspection.Id.Value;
            _typeIcon.SetImageResource(inspection.Inspection.Type.GetDrawableResource());

            _statusView.Text = EnumTranslations.GetTranslation<InspectionFlowStatus>(inspection.Inspection.FlowStatus);
            // Shows the execution date if set, else the start date, else the scheduled date; if
            // all three are null the text is null.
            _dateView.Text = (inspection.Inspection.ExecutedOn ?? inspection.Inspection.StartedOn ?? inspection.Inspection.ScheduledOn)?.ToShortDateString();
            _typeView.Text = inspection.Label;
            // BuildingAddress may be null; the address and building texts are then null.
            _addressView.Text = inspection.BuildingAddress?.FormatToMultiline(false);
            _addressView.HideIfEmpty();
            _buildingView.Text = inspection.BuildingAddress?.Label;
            _buildingView.HideIfEmpty();
        }

        public void OnClick(View v)
        {
            // Forwards the tap by id; if the handler or its target is gone, nothing happens.
            Handler?.TryGetTarget()?.SelectInspection(_inspectionId);
        }
    }
}
