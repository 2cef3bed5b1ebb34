/*
 * Shows one intervention team as a split-label row that fills the width and fits its height to the
 * content, with the team's label as the left text. Assigning a team refreshes that text straight
 * away.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Xamarin.Essentials;
using SplitLabelView = Milanor.Building.App.Droid.Views.SplitLabelView;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    class InterventionTeamView : SplitLabelView
    {
        private InterventionTeam _interventionTeam;
        public InterventionTeam InterventionTeam
        {
            get => _interventionTeam;
            set {
                _interventionTeam = value;
                // Every assignment, including rebinding a recycled row to another team, rewrites
                // the left text immediately.
                LoadView();
            }
        }

        public InterventionTeamView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            // These parameters are set in code because the view is created without a layout file.
            // MatchParent width fills the list, and WrapContent height fits the text.
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        private void LoadView()
        {
            LeftText = InterventionTeam.Label;
        }
    }

}
