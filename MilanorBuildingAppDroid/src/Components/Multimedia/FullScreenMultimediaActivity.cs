/*
 * A full-screen, swipeable viewer for the pictures and videos of an issue, a structure, an
 * inspection check point, or a single multimedium. OnCreate reads these ids from the intent
 * extras, and ReloadItems asks the view model for the matching list and hands it to the pager
 * adapter. The options menu, which only appears when the screen is enabled, offers annotate,
 * remove and rotate actions for the current page. Page changes and successful annotations rebuild
 * the menu, so the rotate item's visibility follows the item shown. After a rotation or annotation
 * the items are reloaded, and removing the last item, or any failure to load, closes the screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    /// <summary>
    /// Orientation and screen-size changes are handled in place, so they do not recreate the
    /// activity or reload the items.
    /// </summary>
    [Activity(Label = "FullScreenMultimediaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class FullScreenMultimediaActivity : AppCompatActivity, ViewPager.IOnPageChangeListener
    {
        const int DefaultValue = -1;
        const string StructureIdParam = nameof(StructureIdParam);
        const string IssueIdParam = nameof(IssueIdParam);
        const string InspectionCheckPointIdParam = nameof(InspectionCheckPointIdParam);
        const string SelectedMultimediumIdParam = nameof(SelectedMultimediumIdParam);
        const string EnabledParam = nameof(EnabledParam);

        int? _structureId;
        int? _issueId;
        int? _inspectionCheckPointId;
        int? _selectedMultimediumId;
        bool _enabled;

        ViewPager _multimediaViewPager;
        MultimediaViewPagerAdapter _multimediaViewPagerAdapter;

        public FullScreenMultimediaViewModel ViewModel { get; private set; }

        /// <summary>
        /// Only the ids that are not null matter. ReloadItems uses them in a fixed order of
        /// precedence, and enabled controls whether any menu actions show.
        /// </summary>
        public static Intent New(Context context, int? structureId = null, int? issueId = null, int? inspectionCheckPointId = null, int? selectedMultimediumId = null, bool enabled = true)
        {
            var intent = new Intent(context, typeof(FullScreenMultimediaActivity));
            intent.PutExtra(StructureIdParam, structureId);
            intent.PutExtra(IssueIdParam, issueId);
            intent.PutExtra(InspectionCheckPointIdParam, inspectionCheckPointId);
            intent.PutExtra(SelectedMultimediumIdParam, selectedMultimediumId);
            intent.PutExtra(EnabledParam, enabled);
            return intent;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.fullscreen_multimedia_menu, menu);

            // Every item is hidden when the screen is not enabled. Shown items always sit in the
            // action bar with tinted icons.
            for (var i = 0; i < menu.Size(); i++)
            {
                var item = menu.GetItem(i);
                item.SetVisible(_enabled);

                var icon = item.Icon;
                item.SetShowAsAction(ShowAsAction.Always);
                icon.SetTint(this.GetColorCompat(Resource.Color.rippleColor));
            }

            // Rotate is shown only for an item that is not yet on the server and has no
            // annotation. The menu may be built before the items have loaded, so this check is
            // skipped then.
            if (_multimediaViewPager?.CurrentItem >= 0 && _multimediaViewPagerAdapter?.Items?.Any() == true)
            {
                var multimedium = _multimediaViewPagerAdapter.Items[_multimediaViewPager.CurrentItem];

                if (multimedium != null)
                    menu.FindItem(Resource.Id.rotateImageStoreButton)
                        ?.SetVisible(!multimedium.ExistsOnServer && !multimedium.WithAnnotation && _enabled);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:

                    // The toolbar's home button acts as the back button.
                    OnBackPressed();
                    break;

                case Resource.Id.annotateMultimediumMenuItem:

                    AnnotateMultimedium();
                    break;

                case Resource.Id.removeMultimediumMenuItem:

                    RemoveMultimedium();
                    break;

                case Resource.Id.rotateImageStoreButton:

                    RotatePicture();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A successful annotation changes the item, so the list is reloaded and the menu
            // rebuilt, since the rotate rule depends on WithAnnotation.
            if (requestCode == RequestCode.AnnotateMultimediumCode && resultCode == Result.Ok)
            {
                await ReloadItems();
                InvalidateOptionsMenu();
            }
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _structureId = Intent.GetNullableIntExtra(StructureIdParam, null);
            _issueId = Intent.GetNullableIntExtra(IssueIdParam, null);
            _inspectionCheckPointId = Intent.GetNullableIntExtra(InspectionCheckPointIdParam, null);
            _selectedMultimediumId = Intent.GetNullableIntExtra(SelectedMultimediumIdParam, null);
            // A missing extra means the screen is not enabled.
            _enabled = Intent.GetBooleanExtra(EnabledParam, false);

            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<FullScreenMultimediaViewModel>();

            SetContentView(Resource.Layout.activity_multimedia);

            _multimediaViewPager = FindViewById<ViewPager>(Resource.Id.multimediaViewPager);
            _multimediaViewPagerAdapter = new MultimediaViewPagerAdapter(this);
            _multimediaViewPager.Adapter = _multimediaViewPagerAdapter;
            _multimediaViewPager.AddOnPageChangeListener(this);

            // The pager only receives items once the view model has loaded them. The menu and page
            // selection below wait for this.
            await ReloadItems();

            // This is the index of the requested item, and it is null only when the list itself is
            // null.
            var selectedIndex = ViewModel.Multimedia?.FindIndex(e => e.Id == _selectedMultimediumId);
            if (ViewModel.Multimedia?.Any() == true)
                _multimediaViewPager.SetCurrentItem(selectedIndex ?? 0, true);

            AddActionBarIfNeeded();
        }

        private void AnnotateMultimedium()
        {
            var multimedium = _multimediaViewPagerAdapter.Items.ElementAtOrDefault(_multimediaViewPager.CurrentItem);
            if (multimedium == null) return;
            StartActivityForResult(AnnotateMultimediumActivity.New(this, multimedium.Id.Value), RequestCode.AnnotateMultimediumCode);
        }

        private void AddActionBarIfNeeded()
        {
            BackBar backbar = FindViewById<BackBar>(Resource.Id.backbar);
            // The BackBar's toolbar becomes the action bar that hosts the options menu, with its
            // title hidden.
            SetSupportActionBar(backbar.Toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
        }

        private async void RotatePicture()
        {
            var multimedium = _multimediaViewPagerAdapter.Items.ElementAtOrDefault(_multimediaViewPager.CurrentItem);

            // Only items with a local file can be rotated.
            if (multimedium?.LocalFilePath == null) return;

            PictureData pictureData = null;

            try
            {
                // The file is decoded, rotated by 90 and encoded on a worker thread so the UI
                // thread is not blocked.
                await Task.Run(() =>
                {
                    // Create rotated image.
                    using (var bitmap = ImageHelper.GetBitmapFromFile(multimedium.LocalFilePath))
                    {
                        var mutableBitmap = ImageHelper.RotateImage(bitmap, 90);

                        var byteArray = ImageHelper.BitmapToByteArray(mutableBitmap);
                        var pictureDimensionSize = mutableBitmap.Width;

                        pictureData = new PictureData(byteArray, pictureDimensionSize, pictureDimensionSize);
                    }
                });
            }
            catch (Exception ex)
            {
                // A failure is reported and nothing is saved.
                ExceptionHelper.HandleException(ex, ViewModel, this);
                return;
            }

            if (pictureData != null)
                UpdateMultimedium(multimedium, pictureData);
        }

        /// <summary>
        /// Without picture data only the item is updated; with it, the new image data is saved too.
        /// Either way the list is reloaded afterwards.
        /// </summary>
        private async void UpdateMultimedium(Multimedium multimedium, PictureData pictureData = null)
        {
            try
            {
                if (pictureData == null)
                    await ViewModel.UpdateMultimedium(multimedium);
                else
                    await ViewModel.UpdateMultimedium(multimedium, pictureData);

                await ReloadItems();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, ViewModel, this);
            }
        }

        private async Task ReloadItems()
        {
            try
            {
                // The source is chosen by precedence: issue, then structure, then inspection check
                // point, and last a lone multimedium. The selected id is passed along in the first
                // three cases.
                if (_issueId != null)
                    await ViewModel.InitFromIssue(_issueId.Value, _selectedMultimediumId);
                else if (_structureId != null)
                    await ViewModel.InitFromStructure(_structureId.Value, _selectedMultimediumId);
                else if (_inspectionCheckPointId != null)
                    await ViewModel.InitFromInspectionCheckPoint(_inspectionCheckPointId.Value, _selectedMultimediumId);
                else if (_selectedMultimediumId != null)
                    await ViewModel.InitFromMultimedium(_selectedMultimediumId.Value);
                else
                    throw new Exception($"{nameof(FullScreenMultimediaActivity)} requires an Issue Id, a Structure Id or a multimedium id");

                _multimediaViewPagerAdapter.Items = ViewModel.Multimedia;
            }
            catch (Exception ex)
            {
                // Any load failure, including the case with no id at all, is reported and closes
                // the screen.
                ExceptionHelper.HandleException(ex, ViewModel, this);
                Finish();
            }
        }

        private async void RemoveMultimedium()
        {
            if (_multimediaViewPagerAdapter.Items?.Any() != true) return;

            var item = _multimediaViewPagerAdapter.Items.ElementAtOrDefault(_multimediaViewPager.CurrentItem);
            if (item == null) return;

            // The item leaves the pager before the view model removes it; once the last item is
            // removed the screen closes, so the screen below reloads without it.
            _multimediaViewPagerAdapter.Items.Remove(item);
            _multimediaViewPagerAdapter.NotifyDataSetChanged();
            try
            {
                // If the view model fails, the error is reported but the item stays out of the
                // pager.
                await ViewModel.RemoveMultimedium(item);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, ViewModel, this);
            }

            if (_multimediaViewPagerAdapter.Items?.Any() != true)
                Finish();
        }

        public void OnPageScrollStateChanged(int state)
        {

        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {

        }

        /// <summary>
        /// The menu is rebuilt so that rotate visibility matches the newly shown item.
        /// </summary>
        public void OnPageSelected(int position)
        {
            InvalidateOptionsMenu();
        }
    }
}
