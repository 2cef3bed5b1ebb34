/*
 * Hosts a StructureEditFragment for one structure id, with a toolbar that carries a delete action.
 * New stores the handler in a static property and puts the id in the intent. OnCreate reads both
 * and passes them to the fragment, and OnDestroy clears the handler. Because the handler is
 * static, one slot is shared by every instance, and the latest New call decides what it holds.
 * Back navigation and deletion are both handed to the fragment.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Milanor.Building.App.Droid.Views;
using System;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Structures
{
    //Activity to keep the fragment after the screen is rotated
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class StructureEditActivity : AppCompatActivity, Toolbar.IOnMenuItemClickListener
    {
        #region Constants

        /// <summary>
        /// This is the intent extra key under which New stores the structure id and OnCreate reads
        /// it back.
        /// </summary>
        private const string StructureIdParam = "StructureIdParam";
        /// <summary>
        /// OnMenuItemClick matches this id to find the delete action.
        /// </summary>
        private const int ToolBarMenuDeleteId = 1;

        #endregion

        #region Variables

        private int _structureId;
        private StructureEditFragment _structureFragment;

        #endregion

        #region Properties

        public BackBar Toolbar { get; private set; }
        /// <summary>
        /// The handler reaches OnCreate through this static slot, not through the intent, so it is
        /// shared by all instances.
        /// </summary>
        public static WeakReference<IStructureHandler> Handler { get; set; }

        #endregion

        #region Functions

        public static Intent New(Context context, int structureId, WeakReference<IStructureHandler> handler = null)
        {
            Handler = handler;
            var intent = new Intent(context, typeof(StructureEditActivity));
            intent.PutExtra(StructureIdParam, structureId);
            return intent;
        }

        #endregion

        #region Activity

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The id is -1 when the intent has no such extra, for example if the activity was
            // started without New.
            _structureId = Intent.GetIntExtra(StructureIdParam, -1);
            SetContentView(Resource.Layout.fragment_structure_edit);
            Toolbar = FindViewById<BackBar>(Resource.Id.structure_edit_toolbar);
            // The label fills the DeleteItem format with the CommonArea text.
            Toolbar.AddMenuItem(ToolBarMenuDeleteId,
                string.Format(Localization.DeleteItem, Localization.CommonArea), Resource.Drawable.trash);
            Toolbar.SetOnMenuItemClickListener(this);
            var container = FindViewById<ViewGroup>(Resource.Id.structure_container);

            // With BeforeDescendants and focus enabled in touch mode, the container can take focus
            // ahead of its child input fields.
            container.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            container.FocusableInTouchMode = true;
            container.Focusable = true;

            // The assignment inside the call keeps a reference to the fragment, which
            // OnBackPressed and OnMenuItemClick use. Replace leaves only this fragment in the
            // container.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.structure_container,
                    _structureFragment = StructureEditFragment.New(_structureId, Handler)).Commit();
        }

        public override void OnBackPressed()
        {
            // When there is no fragment, the ?? makes this true and back proceeds. When IsValid
            // returns false, the back press is swallowed.
            if (_structureFragment?.IsValid() ?? true)
                base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            // Clearing the static slot stops it from holding the handler after this activity is
            // gone.
            Handler = null;
            base.OnDestroy();
        }

        #endregion

        #region IMenuItemClickListener

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Delete is handed to the fragment, and the click counts as consumed. Any other id
                // returns false.
                case ToolBarMenuDeleteId:
                    _structureFragment?.DeleteStructure();
                    return true;
            }
            return false;
        }

        #endregion
    }
}
