/*
 * Lets the user draw annotations over a stored picture and attach a comment, then saves the
 * combined image. OnCreate loads the item through the view model using the id in the intent. It
 * then inflates the layout, sizes the picture to the screen width and lays a DrawingCanvasView
 * over it in the same container. Edit bar menu taps change the drawing mode, stroke color or
 * weight, undo, or open a comment dialog, and each change retints or swaps the matching menu
 * icons. Saving renders the whole container, picture plus strokes, to bytes for the view model and
 * closes with Ok; cancelling asks first and closes with Canceled.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using Xamarin.Essentials;
using AndroidColor = Android.Graphics.Color;
using AndroidBitmapFactory = Android.Graphics.BitmapFactory;
using AndroidBitmap = Android.Graphics.Bitmap;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using AppCompatActivity = AndroidX.AppCompat.App.AppCompatActivity;
using Colors = Android.Resource.Color;
using ScreenOrientation = Android.Content.PM.ScreenOrientation;
using Debug = System.Diagnostics.Debug;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    /// <summary>
    /// Declaring orientation and screen size changes keeps the activity alive on rotation, so the
    /// canvas and its strokes are not recreated and OnCreate runs once per launch.
    /// </summary>
    [Activity(
        Label = "AnnotateMultimediumActivity",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize 
    )]
    public class AnnotateMultimediumActivity : AppCompatActivity
    {
        /// <summary>
        /// Extra key shared by New and OnCreate; when the extra is missing, OnCreate reads back -1.
        /// </summary>
        private const string MultimediumIdParam = "MultimediumIdParam";
        private AnnotateMultimediumViewModel ViewModel { get; set; }

        /// <summary>
        /// Starting tool, color and weight, applied in OnCreate to both the canvas and the menu
        /// icons.
        /// </summary>
        private readonly DrawingMode _defaultDrawingMode = DrawingMode.Pencil;
        private readonly StrokeColor _defaultStrokeColor = StrokeColor.Dark;
        private readonly StrokeWeight _defaultStrokeWeight = StrokeWeight.Medium;

        private ImageView _originalImageView;
        private RelativeLayout _containerLayout;
        private LinearLayout _linearContainerLayout;
        private DrawingCanvasView _annotationsCanvasView;
        private EditBarLayout _editBarLayout;
        private TextView _dateTakenTextView;
        private TextView _commentTextView;

        /// <summary>
        /// In dp; converted to pixels only when a comment is present, otherwise the comment view
        /// gets height 0.
        /// </summary>
        private const int CommentTextFieldHeight = 50;

        /// <summary>
        /// Builds the launching intent with the item id stored under MultimediumIdParam.
        /// </summary>
        public static Intent New(Context context, int multimediumId)
        {
            var intent = new Intent(context, typeof(AnnotateMultimediumActivity));
            intent.PutExtra(MultimediumIdParam, multimediumId);
            return intent;
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var multimediumId = Intent.GetIntExtra(MultimediumIdParam, -1);
            // An existing view model is kept; otherwise one is resolved from the container.
            ViewModel = ViewModel ?? IocConfig.Resolve<AnnotateMultimediumViewModel>();

            try
            {
                // Data loads before the layout is set, so the views exist only after InitAsync
                // finishes; any failure from here on goes to ExceptionHelper and skips the rest of
                // the setup.
                await ViewModel.InitAsync(multimediumId);

                SetContentView(Resource.Layout.AnnotateMultimedium);
                // The action bar must be set up before SetupMenu, because the menu is inflated
                // into the edit bar that SetupActionBar finds.
                SetupActionBar();
                SetupMenu();

                _originalImageView = FindViewById<ImageView>(Resource.Id.image_view_multimedium_drawing);
                _containerLayout = FindViewById<RelativeLayout>(Resource.Id.relative_layout_multimedium_drawing);
                _linearContainerLayout = FindViewById<LinearLayout>(Resource.Id.linear_layout_multimedium_drawing_container);
                _dateTakenTextView = FindViewById<TextView>(Resource.Id.text_view_multimedium_drawing_date_taken);
                _commentTextView = FindViewById<TextView>(Resource.Id.text_view_multimedium_drawing_comment);

                ShowMultimediumImage();
                
                // Create annotations drawing canvas and setup initial settings.
                _annotationsCanvasView = new DrawingCanvasView(this)
                {
                    StrokeColor = _defaultStrokeColor,
                    StrokeWeight = _defaultStrokeWeight
                };
                // Added as the container's last child, so it is drawn above the picture.
                _containerLayout.AddView(_annotationsCanvasView);
                // These calls repeat the initial settings so the menu highlights and the color
                // icon match the canvas from the start.
                ChangeDrawingMode(_defaultDrawingMode);
                ChangeStrokeColor(_defaultStrokeColor);
                ChangeStrokeWeight(_defaultStrokeWeight);
                SetupDateTakenView();
                SetupCommentTextView();
                // Picks the add or existing-comment icon from the loaded comment, without
                // highlight.
                UpdateCommentMenuItemIcon(false);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        public override void OnBackPressed()
        {
            // Hides any open soft keyboard before the normal back handling closes the screen.
            this.HideKeyboard();
            base.OnBackPressed();
        }

        private void SetupActionBar ()
        {
            _editBarLayout = FindViewById<EditBarLayout>(Resource.Id.edit_bar_layout_multimedium_drawing);
            _editBarLayout.CancelClickedWeak += CancelClicked;
            _editBarLayout.SaveClickedWeak += SaveClicked;
            _editBarLayout.MenuItemClickedWeak += MenuItemClicked;
            // The edit bar's toolbar becomes the action bar, with its title hidden.
            SetSupportActionBar(_editBarLayout.Toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
        }

        private void SetupMenu()
        {
            MenuInflater.Inflate(Resource.Menu.annotate_multimedium_menu, _editBarLayout.Menu);
            SetupMenuItems(_editBarLayout.Menu);
        }

        /// <summary>
        /// Localizes each item, forces it onto the bar, and mutates its icon so that tinting one
        /// item does not change other items sharing the same drawable; nested sub-menus are walked
        /// recursively.
        /// </summary>
        private static void SetupMenuItems(IMenu menu)
        {
            foreach (var menuItem in menu.AsEnumerable())
            {
                menuItem.SetLocalizedTitle();
                menuItem.SetShowAsAction(ShowAsAction.Always);
                menuItem.Icon.Mutate();

                if (menuItem.SubMenu != null)
                {
                    SetupMenuItems(menuItem.SubMenu); // Recursive call for any nested sub-menus.
                }
            }
        }

        private void ShowMultimediumImage()
        {
            // Uses the stored local path only when the item has a file and the path is not blank;
            // otherwise the path stays empty.
            var annotatedFilePath = string.Empty;

            //If this image was previously annotated then display the annotated version in the background.
            if (ViewModel.Multimedium.HasFile)
            {
                if (!string.IsNullOrWhiteSpace(ViewModel.Multimedium.LocalFilePath))
                {
                    annotatedFilePath = ViewModel.Multimedium.LocalFilePath;
                }
            }

            InvalidateOptionsMenu();

            // The options supply the picture's width and height, which size the container below.
            var bitmapOptions = ImageHelper.GetBitmapOptions(annotatedFilePath);
            LoadBitmapImage(annotatedFilePath);
            
            // The container is the screen width less 10 dp and keeps the picture's aspect ratio:
            // with RawWidth 1080 and DpToPx(10) returning 30, the width is 1050, and a 4000×3000
            // picture gives factor 1.333 and height 787.
            var viewWidth = ScreenHelper.RawWidth - ScreenHelper.DpToPx(10);
            var factor = ((float)bitmapOptions.OutWidth) / ((float)bitmapOptions.OutHeight);
            var viewHeight = viewWidth / factor;

            // The container's existing layout parameters are changed in place.
            var layoutParams = (RelativeLayout.LayoutParams)_linearContainerLayout.LayoutParameters;
            layoutParams.Width = viewWidth;
            layoutParams.Height = (int)viewHeight;
        }

        // When the '✕' icon is tapped
        private void CancelClicked(object o, EventArgs eventArgs)
        {
            // Exit sets Canceled and leaves through OnBackPressed, which also hides the keyboard;
            // Stay only closes the dialog.
            new AlertDialog.Builder(this)
                .SetTitle(Localization.AnnotateMultimediumDiscardChangesTitle)
                .SetMessage(Localization.AnnotateMultimediumDiscardChangesMessage)
                .SetPositiveButton(Localization.AnnotateMultimediumDiscardChangesExitButton, (s, e) =>
                {
                    SetResult(Result.Canceled);
                    OnBackPressed();
                })
                .SetNegativeButton(Localization.AnnotateMultimediumDiscardChangesStayButton, (s, e) => { })
                .Show();
        }

        // When the '✓' icon is tapped
        private async void SaveClicked(object sender, EventArgs eventArgs)
        {
            // The update ends before the result is set, so the full screen reloads the annotated image.
            await CreateImageFromAnnotations();
            // Ok is set even if the update failed, because CreateImageFromAnnotations handles its
            // own exceptions.
            SetResult(Result.Ok);
            OnBackPressed();
        }

        /// <summary>
        /// Drawing mode, stroke color and stroke weight ids are tested first through the id
        /// extensions, then undo and comment; any other id is ignored.
        /// </summary>
        private void MenuItemClicked(object sender, IMenuItem menuItem)
        {
            var itemId = menuItem.ItemId;
            if (itemId.IsDrawingModeMenuItem())
            {
                ChangeDrawingMode(itemId.ToDrawingMode());
            }
            else if (itemId.IsStrokeColorMenuItem())
            {
                ChangeStrokeColor(itemId.ToStrokeColor());
            }
            else if (itemId.IsStrokeWeightMenuItem())
            {
                ChangeStrokeWeight(itemId.ToStrokeWeight());
            }
            else
            {
                switch (itemId)
                {
                    case Resource.Id.undo_multimedium_drawing_menu_item:
                        Undo();
                        break;
                    case Resource.Id.comment_multimedium_drawing_menu_item:
                        ShowCommentDialog();
                        break;
                }
            }
        }

        private void ChangeDrawingMode(DrawingMode drawingMode)
        {
            // The old mode's item is unhighlighted before the mode changes, so the highlight moves
            // from the old mode's item to the new one.
            UnhighlightMenuItem(_annotationsCanvasView.DrawingMode.ToMenuItemId());
            _annotationsCanvasView.DrawingMode = drawingMode;
            HighlightMenuItem(drawingMode.ToMenuItemId());
        }

        private void ChangeStrokeColor(StrokeColor color)
        {
            // Besides the canvas, the stroke color item's icon is swapped to the one for the
            // chosen color.
            _annotationsCanvasView.StrokeColor = color;
            SetMenuItemIcon(Resource.Id.stroke_color_multimedium_drawing_menu_item, color.ToIcon());
        }

        private void ChangeStrokeWeight(StrokeWeight strokeWeight)
        {
            // Only the canvas changes; no menu icon reflects the weight.
            _annotationsCanvasView.StrokeWeight = strokeWeight;
        }

        private void Undo()
        {
            // Reverts the canvas's last change and asks for the menu to be rebuilt.
            _annotationsCanvasView.Undo();
            InvalidateOptionsMenu();
        }

        private void ShowCommentDialog()
        {
            // The comment item stays highlighted while the dialog is open; both buttons end in
            // OnCommentDialogDismissed, which redraws the comment view and the icons.
            UpdateCommentMenuItemIcon(true);

            var multimedium = ViewModel.Multimedium;
            var dialog = new InputDialog(this);
            dialog.SetHint(Localization.AnnotateMultimediumCommentTitle);
            dialog.SetText(multimedium.Comment);
            dialog.SetNegativeButton(Localization.AnnotateMultimediumCommentDelete, (sender, args) =>
            {
                // Delete sets the comment to null, so the comment view collapses and the add icon
                // returns.
                ViewModel.Multimedium.Comment = null;
                OnCommentDialogDismissed();
            });
            dialog.SetPositiveButton(Localization.AnnotateMultimediumCommentSave, (sender, args) =>
            {
                // Trimmed, so a comment of only spaces becomes an empty string, which the icon and
                // the comment view both treat as no comment.
                var comment = dialog.Text?.Trim();
                ViewModel.Multimedium.Comment = comment;
                OnCommentDialogDismissed();
            });
            dialog.Show();
        }

        private void OnCommentDialogDismissed()
        {
            SetupCommentTextView();
            UpdateCommentMenuItemIcon(false);
            // Restores the tool highlight the dialog may have disturbed: eraser in Eraser mode,
            // pencil for any other mode.
            if (_annotationsCanvasView.DrawingMode == DrawingMode.Eraser)
            {
                HighlightMenuItem(Resource.Id.eraser_multimedium_drawing_menu_item);
                UnhighlightMenuItem(Resource.Id.pencil_multimedium_drawing_menu_item);
            }
            else
            {
                HighlightMenuItem(Resource.Id.pencil_multimedium_drawing_menu_item);
                UnhighlightMenuItem(Resource.Id.eraser_multimedium_drawing_menu_item);
            }
        }

        private void UpdateCommentMenuItemIcon(bool highlight)
        {
            const int menuItemId = Resource.Id.comment_multimedium_drawing_menu_item;
            // Shows the existing-comment icon for a non-empty comment and the add icon otherwise;
            // the tint then shows whether the dialog is open.
            SetMenuItemIcon(menuItemId, !string.IsNullOrEmpty(ViewModel.Multimedium.Comment) ? Resource.Drawable.ic_mode_comment : Resource.Drawable.ic_add_comment);
            if (highlight)
            {
                HighlightMenuItem(menuItemId);
            }
            else
            {
                UnhighlightMenuItem(menuItemId);
            }
        }

        private void SetupDateTakenView()
        {
            var dateTaken = ViewModel.Multimedium.DateTaken;
            // DateTime.MinValue means no date, which leaves the text null so HideIfEmpty can hide
            // the view.
            _dateTakenTextView.Text = dateTaken != DateTime.MinValue ? dateTaken.ToString("MM/dd/yyyy hh:mm") : null;
            _dateTakenTextView.HideIfEmpty();
        }

        private void SetupCommentTextView()
        {
            var comment = ViewModel.Multimedium.Comment;
            _commentTextView.Text = comment;
            var layoutParams = (RelativeLayout.LayoutParams)_commentTextView.LayoutParameters;
            // Collapsed to 0 for a null or empty comment, otherwise 50 dp in pixels; the params
            // are assigned back so the view takes the new height.
            layoutParams.Height = string.IsNullOrEmpty(comment) ? 0 : ScreenHelper.DpToPx(CommentTextFieldHeight);
            _commentTextView.LayoutParameters = layoutParams;
        }

        private void HighlightMenuItem(int menuItemId)
        {
            // Highlighted items use the edit bar color; unhighlighted ones are white.
            SetMenuItemTintColor(menuItemId, this.GetColorCompat(Resource.Color.edit_bar_default));
        }

        private void UnhighlightMenuItem(int menuItemId)
        {
            SetMenuItemTintColor(menuItemId, AndroidColor.White);
        }

        private void SetMenuItemTintColor(int menuItemId, Color color)
        {
            // Finds the item by id in the edit bar menu and tints its icon; the cast turns the
            // Color into the packed int that SetTint takes.
            _editBarLayout.Menu.FindItem(menuItemId).Icon.SetTint((int)color);
        }

        private void SetMenuItemIcon(int menuItemId, int iconResourceId)
        {
            _editBarLayout.Menu.FindItem(menuItemId).SetIcon(iconResourceId);
        }

        private async Task CreateImageFromAnnotations()
        {
            // Renders the container, the picture with the canvas drawn over it, into one bitmap so
            // that the saved image includes the strokes. The bytes go to the view model with zeros
            // for the other two values, and errors are handled here and not rethrown.
            var mergedBitmap = ImageHelper.GetBitmapFromView(_containerLayout);
            var mergedBytes = ImageHelper.BitmapToByteArray(mergedBitmap);
            try
            {
                await ViewModel.Update(new PictureData(mergedBytes, 0, 0));
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        private void LoadBitmapImage(string filePath)
        {
            // Decodes the file scaled against the raw screen size and shows it in the picture
            // view.
            using (var bitmap = ImageHelper.GetOptimizedBitmap(filePath, ScreenHelper.RawWidth, ScreenHelper.RawHeight))
            {
                _originalImageView.SetImageBitmap(bitmap);
            }
        }
    }
}
