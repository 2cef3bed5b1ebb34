/*
 * A vertical RecyclerView that shows a list of intervention teams through its own adapter, with a
 * divider between rows; callers only assign the list.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table.Maintenance;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public class InterventionTeamListView : RecyclerView
    {
        private InterventionTeamAdapter _adapter;

        /// <summary>
        /// Write-only: replaces the adapter's list and asks for a full redraw, so no per-item
        /// change events are sent.
        /// </summary>
        public IList<InterventionTeam> InterventionTeams { set { _adapter.InterventionTeams = value; _adapter.NotifyDataSetChanged(); } }

        public InterventionTeamListView(Context context) : base(context)
        {
            Initialize();
        }

        public InterventionTeamListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public InterventionTeamListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Every constructor runs this, so _adapter is set before the setter above can use it.
            SetAdapter(_adapter = new InterventionTeamAdapter());
            SetLayoutManager(new LinearLayoutManager(Context));
            AddItemDecoration(new DividerListItemDecoration(Context, LinearLayoutManager.Vertical, false));
        }
    }
}
