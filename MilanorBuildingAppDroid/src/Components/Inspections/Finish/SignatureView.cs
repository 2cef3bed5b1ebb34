using System;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using BumpTech.GlideLib;
using BumpTech.GlideLib.Load.Engines;
using BumpTech.GlideLib.Requests;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    /// <summary>
    /// Signature of one contact on an inspection: name, e-mail, and the stored signature or a pad to
    /// sign on. Save stores what was drawn; Clear removes the stored signature through the handler,
    /// or wipes the pad.
    /// </summary>
    public class SignatureView : LinearLayout, View.IOnClickListener
    {
        private readonly WeakReference<IClearSignatureHandler> _handler;
        private InspectionSignatureViewModel _viewModel;

        private TextView _nameView;
        private EditText _emailView;
        private ImageView _signatureImageView;
        private DrawingCanvasView _signaturePad;
        private Button _clearButton;
        private Button _saveButton;

        private Multimedium _signature;
        private Contact _contact;
        private bool _isSigned;

        /// <summary>
        /// When true, the e-mail address can be corrected here; it is written to the contact, which
        /// is the one the report is sent to.
        /// </summary>
        public bool CanEditEmail
        {
            get => _emailView.Enabled;
            set => _emailView.Enabled = value;
        }

        /// <summary>
        /// The stored signature picture, or null when the contact has not signed yet.
        /// </summary>
        public Multimedium Signature
        {
            get => _signature;
            set
            {
                _signature = value;
                _isSigned = value != null;
                LoadView();
            }
        }

        public Contact Contact
        {
            get => _contact;
            set
            {
                _contact = value;
                _nameView.Text = value?.FullName();
                _emailView.Text = value?.Email;
            }
        }

        public Milanor.Building.App.Model.Table.Inspection Inspection { get; set; }

        public SignatureView(Context context, WeakReference<IClearSignatureHandler> handler) : base(context)
        {
            _handler = handler;
            Initialize();
        }

        private void Initialize()
        {
            _viewModel = IocConfig.Resolve<InspectionSignatureViewModel>();

            Orientation = Orientation.Vertical;
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            AddView(_nameView = new TextView(Context));
            AddView(_emailView = new EditText(Context)
            {
                Hint = Localization.Email,
                InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress
            });
            _emailView.TextChanged += OnEmailChanged;

            var signatureHeight = Resources.GetDimensionPixelSize(Resource.Dimension.min_media_height) * 2;
            AddView(_signatureImageView = new ImageView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, signatureHeight)
            });
            AddView(_signaturePad = new DrawingCanvasView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, signatureHeight),
                TransparentBackground = false
            });
            _signaturePad.SetBackgroundResource(Resource.Color.white);

            var buttons = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
            buttons.SetGravity(GravityFlags.End);
            buttons.AddView(_clearButton = new Button(Context) { Text = Localization.Clear });
            buttons.AddView(_saveButton = new Button(Context) { Text = Localization.Save });
            AddView(buttons);

            _clearButton.SetOnClickListener(this);
            _saveButton.SetOnClickListener(this);

            LoadView();
        }

        /// <summary>
        /// A stored signature is shown as a picture; without one the pad takes its place. After a
        /// save the pad stays as drawn until the screen loads the stored signature.
        /// </summary>
        private void LoadView()
        {
            _signatureImageView.Visibility = _signature != null ? ViewStates.Visible : ViewStates.Gone;
            _signaturePad.Visibility = _signature == null ? ViewStates.Visible : ViewStates.Gone;
            _signaturePad.Enabled = !_isSigned;
            _saveButton.Visibility = _isSigned ? ViewStates.Gone : ViewStates.Visible;
            _clearButton.Visibility = _isSigned && _signature == null ? ViewStates.Gone : ViewStates.Visible;

            if (!string.IsNullOrEmpty(_signature?.LocalFilePath))
            {
                Glide.With(Context)
                    .Load(_signature.LocalFilePath)
                    .Apply(RequestOptions.SkipMemoryCacheOf(true))
                    .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None))
                    .Into(_signatureImageView);
            }
        }

        private void OnEmailChanged(object sender, TextChangedEventArgs e)
        {
            if (_contact != null && CanEditEmail)
                _contact.Email = _emailView.Text;
        }

        public void OnClick(View v)
        {
            if (v == _clearButton)
            {
                if (_signature != null && _contact?.Id != null)
                {
                    _handler?.TryGetTarget()?.ClearSignature(_contact.Id.Value);
                    Signature = null;
                }
                else
                {
                    _signaturePad.ClearAll();
                }
            }
            else if (v == _saveButton)
            {
                Sign();
            }
        }

        /// <summary>
        /// An empty pad is not stored; the pad is taken as a picture of what is on screen.
        /// </summary>
        private async void Sign()
        {
            if (!_signaturePad.IsSomethingDrawn || _contact?.Id == null || Inspection?.Id == null)
                return;

            try
            {
                var bitmap = ImageHelper.GetBitmapFromView(_signaturePad);
                int width = bitmap.Width, height = bitmap.Height;
                // BitmapToByteArray recycles the bitmap, so its size is read first.
                var pictureData = new PictureData(ImageHelper.BitmapToByteArray(bitmap), width, height);

                await _viewModel.Load(Inspection.Id.Value, _contact.Id.Value);
                await _viewModel.Sign(pictureData);

                _isSigned = true;
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }
    }
}
