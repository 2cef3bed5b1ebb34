/*
 * A RecyclerView that builds its own CheckPointListAdapter at construction and forwards handler,
 * event and inspection-id settings to it without storing them. Layout is a vertical list with
 * dividers.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Interfaces;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint
{
	public class CheckPointListView : RecyclerView
	{
		/// <summary>
		/// Assigning this does not call SetAdapter, so the view keeps showing its first adapter
		/// while later forwarded settings go to the new one.
		/// </summary>
		public CheckPointListAdapter Adapter { get; set; }

		public WeakReference<IIssueHandler> IssueHandler
		{
			set => Adapter.IssueViewHolderEventHandler = value;
		}

		public WeakReference<ICheckPointViewHolderEventHandler> CheckPointHandler
		{
			set => Adapter.CheckPointViewHolderEventHandler = value;
		}

		/// <summary>
		/// Subscriptions are held by the adapter, so they stay with whichever adapter was current
		/// when added.
		/// </summary>
		public event EventHandler<int> PrivateUnitSummaryCellClickedWeak
		{
			add => Adapter.PrivateUnitSummaryCellClickedWeak += value;
			remove => Adapter.PrivateUnitSummaryCellClickedWeak -= value;
		}

		public WeakReference<ISectionTitleDetailEventHandler> SectionTitleDetailEventHandler
		{
			set => Adapter.SectionTitleDetailEventHandler = value;
		}

		public int? InspectionId
		{
			set => Adapter.InspectionId = value;
		}
		
		public CheckPointListView(Context context) : base(context) { Initialize(); }
		public CheckPointListView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
		public CheckPointListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

		void Initialize()
		{
			SetAdapter(Adapter = new CheckPointListAdapter());
			// Lets the list take focus before its children do.
			DescendantFocusability = DescendantFocusability.BeforeDescendants;
			Focusable = true;
			SetLayoutManager(new LinearLayoutManager(Context));
			AddItemDecoration(new DividerItemDecoration(Context, LinearLayoutManager.Vertical));
			// With this off, the list does not pass nested-scroll events to a scrolling parent.
			NestedScrollingEnabled = false;
		}
	}
}
