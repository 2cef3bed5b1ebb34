/*
 * Feeds a list of intervention teams into a RecyclerView. Each row is an InterventionTeamView
 * built in code, with no layout file. Binding hands the team at that position to the view holder,
 * which passes it on to the view so the row redraws at once.
 */
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    class InterventionTeamAdapter : RecyclerView.Adapter
    {
        public IList<Milanor.Building.App.Model.Table.Maintenance.InterventionTeam> InterventionTeams { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var it = InterventionTeams[position];

            var viewHolder = (InterventionTeamViewHolder)holder;
            viewHolder.InterventionTeam = it;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new InterventionTeamViewHolder(parent.Context);
        }

        /// <summary>
        /// A null list counts as empty, so the list can be shown before InterventionTeams is
        /// assigned.
        /// </summary>
        public override int ItemCount => InterventionTeams?.Count ?? 0;
    }

    class InterventionTeamViewHolder :  RecyclerView.ViewHolder
    {
        public Milanor.Building.App.Model.Table.Maintenance.InterventionTeam InterventionTeam
        {
            get => ((InterventionTeamView)ItemView).InterventionTeam;
            // The cast holds because the constructor below gives each holder the
            // InterventionTeamView it creates as its ItemView.
            set => ((InterventionTeamView)ItemView).InterventionTeam = value;
        }

        public InterventionTeamViewHolder(Android.Content.Context context) : base(new InterventionTeamView(context)){}
    }
}
