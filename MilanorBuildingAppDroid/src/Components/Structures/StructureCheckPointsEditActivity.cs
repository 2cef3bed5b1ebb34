/*
 * Hosts the checkpoint editor as a full-screen activity. It reads the structure id, and an
 * optional inspection id, from its intent. It shows the shared container layout with a back bar
 * titled Checkpoints, and places StructureCheckPointsEditDialogFragment into the content area.
 * ToolBar is public so that hosted code can set a subtitle on it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Inspections;
using Milanor.Building.App.Droid.Components.Logbook;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel.Building;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Google.Android.Material.Tabs;

namespace Milanor.Building.App.Droid.Components.Structures
{
    [Activity(WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Uimode | Android.Content.PM.ConfigChanges.Orientation)]
    public class StructureCheckPointsEditActivity : AppCompatActivity
    {
        private int _structureId;
        private int? _inspectionId;

        private const string StructureIdParam = "StructureIdParam";
        private const string InspectionIdParam = "InspectionIdParam";
        public BackBar ToolBar { get; private set; }

        /// <summary>
        /// The inspection id is optional and is passed through as a nullable extra, which OnCreate
        /// reads back with GetNullableIntExtra.
        /// </summary>
        public static Intent New(Context context, int structureId, int? inspectionId = null)
        {
            var intent = new Intent(context, typeof(StructureCheckPointsEditActivity));
            intent.PutExtra(StructureIdParam, structureId);
            intent.PutExtra(InspectionIdParam, inspectionId);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Defaults to -1 when the structure id extra is missing.
            _structureId = Intent.GetIntExtra(StructureIdParam, -1);
            _inspectionId = Intent.GetNullableIntExtra(InspectionIdParam);

            SetContentView(Resource.Layout.activity_container);

            ToolBar = FindViewById<BackBar>(Resource.Id.back_bar);
            ToolBar.Title = Localization.Checkpoints;

            // Replace, not Add, so this container never holds more than one copy of the editor
            // fragment.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.content, StructureCheckPointsEditDialogFragment.New(_structureId, _inspectionId))
                .Commit();
        }
    }
}
