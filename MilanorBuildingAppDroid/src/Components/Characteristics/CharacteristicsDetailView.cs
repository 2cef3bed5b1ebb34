/*
 * A panel that sums up a structure's characteristics as text and opens an edit dialog when
 * clicked. Setting StructureId resolves the view model from the IoC container on first use,
 * initializes it for that id and rebuilds the text. The panel stays hidden until the view model
 * reports at least one characteristic. The title combines a stored title, or the default label,
 * with a filled/total count, and dismissing the edit dialog reloads everything.
 */
using Android.Content;
using Android.Util;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Characteristics
{
    public class CharacteristicsDetailView : PanelView, Android.Views.View.IOnClickListener, Android.Content.IDialogInterfaceOnDismissListener
    {
        private int _structureId;
        private string _title;
        private SelectableSplitLabelView _labelView;

        /// <summary>
        /// Created on the first load and reused for later loads.
        /// </summary>
        private CharacteristicsDetailViewModel ViewModel { get; set; }

        public int StructureId
        {
            get => _structureId;
            set
            {
                _structureId = value;
                // Every assignment starts a reload, even for the same id.
                LoadData();
            }
        }

        public override string Title
        {
            set
            {
                _title = value;
                // Stored first; base.Title is written only once the view model reports
                // characteristics, so until then the value is kept but not shown.
                LoadTitle();
            }
        }

        public CharacteristicsDetailView(Context context) : base(context)
        {
            Initialize();
        }

        public CharacteristicsDetailView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CharacteristicsDetailView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Hidden until LoadView finds at least one characteristic.
            Visibility = Android.Views.ViewStates.Gone;

            _labelView = new SelectableSplitLabelView(Context) { MaxLines = 15 };
            _labelView.SetOnClickListener(this);

            AddView(_labelView);
        }

        private async void LoadData()
        {
            try
            {
                if (ViewModel == null)
                    ViewModel = IocConfig.Resolve<CharacteristicsDetailViewModel>();
                // Errors from resolution or Init go to the exception helper, and the view keeps
                // its previous content.
                await ViewModel.Init(StructureId);

                LoadView();
            }
            catch (System.Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        private void LoadView()
        {
            Visibility = ViewModel.TotalCharacteristics > 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            LoadTitle();

            // Category "A" with x = 1 builds "A\n\tx: 1\n\n", which the trailing Trim turns into
            // "A\n\tx: 1".
            var text = "";

            foreach (var category in ViewModel.Data)
            {
                text += category.Key + "\n";

                foreach (var characteristicValue in category.Value)
                {
                    text += "\t" + characteristicValue.Key + ": " + characteristicValue.Value + "\n";
                }

                text += "\n";
            }

            _labelView.LeftText = $"{text.Trim()}";

            // With no categories the trimmed text is empty, so the empty-state text, formatted
            // with the total count, is shown instead.
            if (string.IsNullOrEmpty(_labelView.LeftText))
                _labelView.LeftText = string.Format(Localization.CharacteristicsEmptyState, ViewModel.TotalCharacteristics);
        }

        private void LoadTitle()
        {
            // The lifted comparison is false while there is no view model, so nothing is written
            // then.
            if (ViewModel?.TotalCharacteristics > 0)
            {
                // With no title set and 3 of 8 values filled, this gives the localized
                // characteristics label followed by "(3/8)".
                base.Title = $"{_title ?? Localization.Characteristics} ({ViewModel.CharacteristicValueCount}/{ViewModel.TotalCharacteristics})";
            }
        }

        public override void OnClick(Android.Views.View view)
        {
            // The keyboard is hidden before the dialog opens.
            Context.HideKeyboard();

            // The edit view gets the same structure id as this panel.
            var detailView = new CharacteristicsEditView(Context)
            {
                StructureId = StructureId,
                LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent)
            };

            detailView.SetPadding(Resources.PaddingLarge(), Resources.PaddingMedium(), Resources.PaddingSmall(), Resources.PaddingMedium());

            // The Done button has no listener, so it only closes the dialog, which in turn calls
            // OnDismiss.
            new AlertDialog.Builder(Context)
                .SetView(detailView)
                .SetPositiveButton(Localization.Done, (Android.Content.IDialogInterfaceOnClickListener)null)
                .SetOnDismissListener(this)
                .Show();
        }

        public void OnDismiss(Android.Content.IDialogInterface dialog)
        {
            // Reloads with the same StructureId so that the summary shows the edits.
            LoadData();
        }
    }
}
