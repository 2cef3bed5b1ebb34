/*
 * Flattens a dictionary of structure groups into one list of RecyclerView rows: each group key,
 * then each of its elements, then one row per issue action of that element. Each row's runtime
 * type picks its view type. OnCreateViewHolder forwards each new holder's events to the adapter's
 * own weak events, so outside listeners subscribe only to the adapter. Adding or removing a job
 * edits both the element's IssueActions and the flat list, then notifies the RecyclerView of that
 * one row. SetElementGroups must finish before rows are bound, since _objects stays null until
 * then and ItemCount is zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;
using Multimedium = Milanor.Building.App.Model.Table.Multimedium;


namespace Milanor.Building.App.Droid.Components.Inspections.Element
{
    class ElementGroupListAdapter: RecyclerView.Adapter, IElementItemHandler
    {
        /// <summary>
        /// View type ids returned by GetItemViewType and switched on in OnCreateViewHolder; each
        /// matches one row class held in _objects.
        /// </summary>
        private const int ElementGroupViewType = 0;
        private const int ElementViewType = 1;
        private const int ElementIssueActionViewType = 2;
        private readonly WeakEventManager<int> _editElementGroupClickedWeakEventManager = new WeakEventManager<int>();
        /// <summary>
        /// The payload is (issue id, element structure id) as raised by ElementViewHolder, where
        /// the issue id is -1 when the element has no issue yet.
        /// </summary>
        private readonly WeakEventManager<Tuple<int?, int>> _addMultimediaWeakEventManager = new WeakEventManager<Tuple<int?, int>>();
        private readonly WeakEventManager<Guid> _removeActionClickedWeakEventManager = new WeakEventManager<Guid>();
        private readonly WeakEventManager<Milanor.Building.App.Model.Table.Structure> _createIssueWeakEventManager = new WeakEventManager<Milanor.Building.App.Model.Table.Structure>();
        private readonly WeakEventManager<Milanor.Building.App.Model.Table.Maintenance.Action> _updateActionUrgencynWeakEventManager = new WeakEventManager<Milanor.Building.App.Model.Table.Maintenance.Action>();

        /// <summary>
        /// Zero until SetElementGroups has run, because _objects starts null.
        /// </summary>
        public override int ItemCount => _objects?.Count ?? 0;
        public bool CanEditElementGroups { get; set; }
        public List<Multimedium> Multimedia { get; set; }
        /// <summary>
        /// AddAction only acts when this target is an ElementGroupListComponent.
        /// </summary>
        public WeakReference<IElementItemHandler> ElementHandler { get; set; }
        public WeakReference<IElementActionHandler> ElementActionHandler { get; set; }
        /// <summary>
        /// Handed to every element view holder when it is bound.
        /// </summary>
        public WeakReference<IDirectIssueHandler> IssueHandler { get; set; }

        /// <summary>
        /// Flat row list in display order: IStructure group headers, InspectionElement rows and
        /// ElementIssueActionSummary rows.
        /// </summary>
        private List<object> _objects;

        public event EventHandler<int> EditElementGroupClickedWeak
        {
            add => _editElementGroupClickedWeakEventManager.AddEventHandler(value);
            remove => _editElementGroupClickedWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<Tuple<int?, int>> AddMultimediaClickedWeak
        {
            add => _addMultimediaWeakEventManager.AddEventHandler(value);
            remove => _addMultimediaWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<Guid> RemoveActionClickedWeakEventManager
        {
            add => _removeActionClickedWeakEventManager.AddEventHandler(value);
            remove => _removeActionClickedWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<Milanor.Building.App.Model.Table.Structure> CreateIssueWeakEventManager
        {
            add => _createIssueWeakEventManager.AddEventHandler(value);
            remove => _createIssueWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<Milanor.Building.App.Model.Table.Maintenance.Action> UpdateActionUrgencynWeakEventManager
        {
            add => _updateActionUrgencynWeakEventManager.AddEventHandler(value);
            remove => _updateActionUrgencynWeakEventManager.RemoveEventHandler(value);
        }

        /// <summary>
        /// A null dictionary yields an empty list. Example: one group whose first element has two
        /// actions and whose second has none gives the rows header, element1, action, action,
        /// element2.
        /// </summary>
        public async Task SetElementGroups(Dictionary<Milanor.Building.App.Model.Table.Structure, List<InspectionElementsDetailViewModel.InspectionElement>> elementsGroups)
        {
            // The list is built on a background thread and only then assigned to _objects, so
            // binding never reads a half-built list.
            var objects = await Task.Run(() =>
            {
                var list = new List<object>();
                if (elementsGroups == null) return list;
                foreach (var group in elementsGroups)
                {
                    list.Add(group.Key);
                    foreach (var element in group.Value)
                    {
                        list.Add(element);
                        // Requires every element structure to have an id, since Value throws on a
                        // null one; each action row keeps that id so its holder knows which
                        // element it belongs to.
                        list.AddRange(element.IssueActions.Select(ia => new ElementIssueActionSummary() { ElementStructureId = element.ElementStructure.Id.Value, IssueAction = ia }));
                    }
                }
                return list;
            });
            _objects = objects;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _objects[position];

            switch (item)
            {
                // Each holder cast relies on GetItemViewType having created the matching holder
                // type for this position.
                case object _ when item is IStructure structure:
                    var viewHolder = (ElementGroupHeaderViewHolder)holder;
                    viewHolder.ElementGroup = structure;

                    // Full width and wrapped height; the first header gets no top margin so the
                    // list starts flush, while later headers are spaced by the medium margin.
                    viewHolder.ItemView.LayoutParameters = new ViewGroup.MarginLayoutParams(-1, -2)
                    {
                        TopMargin = position == 0 ? 0 : viewHolder.ItemView.Context.Resources.MarginMedium()
                    };
                    break;
                case object _ when item is InspectionElementsDetailViewModel.InspectionElement element:
                    var viewHolder2 = (ElementViewHolder)holder;
                    // Issue and IssueMultimedia are set before Element because the Element setter
                    // calls LoadView, which reads IssueMultimedia.
                    viewHolder2.Issue = element.Issue;
                    viewHolder2.IssueMultimedia = element.IssueMultimedia;
                    viewHolder2.IssueHandler = IssueHandler;
                    viewHolder2.Element = element;
                    break;
                case object _ when item is ElementIssueActionSummary elementIssueSummary:
                    var viewHolder3 = (ElementIssueActionViewHolder)holder;
                    viewHolder3.IssueAction = elementIssueSummary.IssueAction;
                    viewHolder3.ElementStructureId = elementIssueSummary.ElementStructureId;
                    break;

                default:
                    break;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case ElementGroupViewType:
                    var holder = new ElementGroupHeaderViewHolder(parent);
                    // Header edit clicks are re-raised from the adapter with the same id.
                    holder.EditClickedWeak += (s, id) => _editElementGroupClickedWeakEventManager.RaiseEvent(this, id, nameof(EditElementGroupClickedWeak));
                    return holder;
                case ElementViewType:

                    var viewHolder = new ElementViewHolder(parent);
                    // The holder calls back into this adapter through a weak reference, reaching
                    // AddAction and RemoveObject.
                    viewHolder.Handler = new WeakReference<IElementItemHandler>(this);
                    viewHolder.AddMultimediaWeak += (s, tuple) =>
                    {
                        _addMultimediaWeakEventManager.RaiseEvent(this, tuple, nameof(AddMultimediaClickedWeak));
                    };
                    viewHolder.RemoveActionClickedWeak += (s, guid) =>
                    {
                        // Removes the job from the element and its row from _objects, then raises
                        // the adapter event.
                        RemoveObject(viewHolder, guid);
                    };
                    
                    // The element's structure is passed on so a listener can create an issue for
                    // it.
                    viewHolder.CreateIssueWeak += (s, elementStructure) =>
                    {
                        _createIssueWeakEventManager.RaiseEvent(this, elementStructure, nameof(CreateIssueWeakEventManager));
                    };

                    return viewHolder;
                case ElementIssueActionViewType:
                    var ia = new ElementIssueActionViewHolder(parent);
                    ia.UpdateActionUrgencynWeakEventManager += (s, e) =>
                    {
                        _updateActionUrgencynWeakEventManager.RaiseEvent(this, e, nameof(UpdateActionUrgencynWeakEventManager));
                    };
                    return ia;
                default:
                    // Only the three view type constants above are ever returned by
                    // GetItemViewType.
                    throw new Exception("Unknown View Type at ElementsAdapter.");
            }
        }

        /// <summary>
        /// The type tests run in the same order as in OnBindViewHolder; any other object in
        /// _objects throws.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            switch (_objects[position])
            {
                case object _ when _objects[position] is IStructure:
                    return ElementGroupViewType;
                case object _ when _objects[position] is InspectionElementsDetailViewModel.InspectionElement:
                    return ElementViewType;
                case object _ when _objects[position] is ElementIssueActionSummary:
                    return ElementIssueActionViewType;
                default:
                    throw new Exception("Unknown View Type at ElementsAdapter.");
            }
        }

        /// <summary>
        /// Asks the owning component for the new action, attaches the component's current issue if
        /// the element has none, records the action on the element, and inserts its row directly
        /// after the element's existing action rows. Example: an element at index 4 with one action
        /// at index 5; after the add, Count is 2, so the new row goes to index 6.
        /// </summary>
        public async Task AddAction(ElementViewHolder viewHolder, ActionType type)
        {
            var owner = ElementHandler?.TryGetTarget();

            if (owner is ElementGroupListComponent elementList)
            {
                var action = await elementList.OnSelectActionType(viewHolder.Element, type);
                var issue = elementList.GetCurrentIssue();

                // An element without an issue takes the component's current issue, and the summary
                // below then needs that issue to have an id.
                if (viewHolder.Element.Issue == null)
                {
                    viewHolder.Element.Issue = issue;
                }

                var actionSummary = new IssueActionSummary()
                {
                    IssueId = viewHolder.Element.Issue.Id.Value,
                    Action = action
                };

                viewHolder.Element.IssueActions.Add(actionSummary);

                AddObject(new ElementIssueActionSummary()
                {
                    ElementStructureId = viewHolder.Element.ElementStructure.Id.Value,
                    IssueAction = actionSummary
                }, position: _objects.IndexOf(viewHolder.Element) + viewHolder.Element.IssueActions.Count);

                // Redraws the element row so its job type view shows the new action type.
                viewHolder.RefreshContent();
            }
        }

        /// <summary>
        /// Finds the action row by action id, drops every matching action from the element, then
        /// removes the row. The index is read before removal so NotifyItemRemoved reports the row's
        /// old position.
        /// </summary>
        public void RemoveObject(ElementViewHolder viewHolder, Guid id)
        {
            var removeObject = _objects.Where(x => x.GetType() == typeof(ElementIssueActionSummary) && (x as ElementIssueActionSummary).IssueAction.Action.Id == id).FirstOrDefault();
            int position = _objects.IndexOf(removeObject);
            viewHolder.Element.IssueActions.RemoveAll(x => x.Action.Id == id);
            viewHolder.RefreshContent();
            _objects.Remove(removeObject);
            // Listeners hear of the removal before the RecyclerView is told the row is gone.
            _removeActionClickedWeakEventManager.RaiseEvent(this, id, nameof(RemoveActionClickedWeakEventManager));
            NotifyItemRemoved(position);
        }

        /// <summary>
        /// The position must lie between 0 and the current row count, or List.Insert throws.
        /// </summary>
        public void AddObject(ElementIssueActionSummary newAction, int position)
        {
            _objects.Insert(position, newAction);
            NotifyItemInserted(position); 
        }

        /// <summary>
        /// IElementItemHandler member that returns a null task here; actions are created in
        /// AddAction through the owning component instead.
        /// </summary>
        public Task<Action> OnSelectActionType(InspectionElementsDetailViewModel.InspectionElement element, ActionType actionType)
        {
            return null;
        }

        public void OnNewElementSelected(int elementStructureId)
        {

        }

    }
    
}
