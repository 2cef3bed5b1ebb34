/*
 * Shows a vertical list of issues. Every constructor runs Initialize, which creates the adapter,
 * so Issues and IssueHandler can be used right after construction, and both forward to that
 * adapter.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using AndroidX.CardView.Widget;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Model;
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using View = Android.Views.View;
using AndroidX.ConstraintLayout.Widget;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public class IssueListView : RecyclerView
    {
        IssueListAdapter _adapter;

        public List<IIssue> Issues
        {
            get => _adapter.Issues;
            set
            {
                _adapter.Issues = value;
                // Replacing the list rebinds every row at once, since no per-item change is
                // reported.
                _adapter.NotifyDataSetChanged();
            }
        }


        public IIssueHandler IssueHandler
        {
            // The adapter gets only a weak reference, so this view does not keep the handler
            // alive; a handler with no other owner may be collected.
            set { _adapter.Handler = new WeakReference<IIssueHandler>(value); }
        }

        public IssueListView(Context context) : base(context)
        {
            Initialize();
        }
        public IssueListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        public IssueListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            SetAdapter(_adapter = new IssueListAdapter());
            // With Focusable set, the list itself takes focus before any of its rows.
            DescendantFocusability = DescendantFocusability.BeforeDescendants;
            Focusable = true;
            SetLayoutManager(new LinearLayoutManager(Context));
            AddItemDecoration(new DividerListItemDecoration(Context, DividerItemDecoration.Vertical, false));
            // When placed inside a scrolling parent, this list does not take part in nested
            // scrolling with it.
            NestedScrollingEnabled = false;
        }
    }
}
