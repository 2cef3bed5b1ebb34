/*
 * Gives each inspection detail screen a shared frame: a title with a finished checkbox, a
 * scrolling body supplied by a subclass, and a hidden layer that hosts a multimedia fragment used
 * for QR scanning. The sealed OnCreateView builds this frame, inserts the subclass view and starts
 * Initialize. Initialize runs the subclass's LoadData, fills the title and checkbox from the view
 * model, then calls the subclass's LoadView. Ticking the checkbox marks the view model finished
 * and reports the structure id to the weakly held handler.
 */
using Android.Views;
using Android.Widget;
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.Inspections
{
	/// <summary>
	/// Subclasses provide ViewModel, the body view, LoadData and LoadView; the base fixes the order
	/// in which they are called.
	/// </summary>
	public abstract class InspectionDetailFragment<T> : DetailFragment, IInspectionDetailFragment, CompoundButton.IOnCheckedChangeListener where T : InspectionDetailViewModel
	{
		public abstract T ViewModel { get; protected set; }

		public WeakReference<InspectionDetailHandler> Handler { get; set; }

		private InspectionDetailTitleView _inspectionDetailTitleView;

		private MultimediaFragment _multimediaFragment;

		private FrameLayout _qrContainer;

		public abstract View OnCreateView(LayoutInflater inflater, ViewGroup container);

		/// <summary>
		/// Sealed so that every subclass gets the same frame; the body comes from the two-argument
		/// OnCreateView.
		/// </summary>
		public sealed override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Both containers get generated ids, which the fragment transaction below needs in
			// order to find its container.
			var rootView = new FrameLayout(Context) { Id = View.GenerateViewId(), LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };

			var qrContainer = new FrameLayout(Context) { Id = View.GenerateViewId(), LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent), Visibility = ViewStates.Gone };

			var nestedScrollViewLinearLayout = new LinearLayout(Context) { Orientation = Orientation.Vertical, LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };

			rootView.AddView(nestedScrollViewLinearLayout);
			// Added after the content, so when shown the QR layer is drawn over the scrolling
			// body.
			rootView.AddView(qrContainer);

			_inspectionDetailTitleView = new InspectionDetailTitleView(Context);
			_inspectionDetailTitleView.OnOpenQrScanner += OpenQrCodeScanner;

			_multimediaFragment = MultimediaFragment.New(enabled: true);
			// The multimedia fragment is attached to the hidden layer at once so that
			// OpenQrCodeScanner can use it without a further transaction.
			ChildFragmentManager.BeginTransaction().Replace(qrContainer.Id, _multimediaFragment).Commit();

			nestedScrollViewLinearLayout.AddView(_inspectionDetailTitleView);

			var view = inflater.Inflate(Resource.Layout.NestedScrollView, container, false);
			nestedScrollViewLinearLayout.AddView(view);

			var nestedScrollViewLinearLayout1 = view.FindViewById<LinearLayout>(Resource.Id.nestedScrollViewLinearLayout);
			nestedScrollViewLinearLayout1.LayoutTransition.EnableTransitionType(LayoutTransitionType.Changing);
			// The subclass body goes inside the inflated scroll layout, whose size changes are
			// animated like its additions and removals.
			nestedScrollViewLinearLayout1.AddView(OnCreateView(inflater, container));

			// Runs asynchronously; the view is returned before data is loaded.
			Initialize();

			return rootView;
		}

		private void OpenQrCodeScanner(object sender, EventArgs e)
		{
			_multimediaFragment.ShowQRCamera();
		}

		private async void Initialize()
		{
			try
			{
				await LoadData();
				LoadDetailView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		protected abstract Task LoadData();

		private void LoadDetailView()
		{
			// After the await in Initialize the fragment may no longer be attached, or the
			// subclass may not have set a view model.
			if (Context == null || ViewModel == null)
			{
				return;
			}

			if (_inspectionDetailTitleView != null)
			{
				_inspectionDetailTitleView.TitleTextView.Text = ViewModel.Title;

				if (ViewModel.ShouldDisplayCheckbox())
				{
					// Checked is set before the listener is registered, so the initial value does
					// not call MarkAsFinished.
					_inspectionDetailTitleView.CheckBox.Checked = ViewModel.IsMarkedAsFinished();
					_inspectionDetailTitleView.CheckBox.SetOnCheckedChangeListener(this);
					_inspectionDetailTitleView.CheckBox.Visibility = ViewStates.Visible;
				}
				else
				{
					// Invisible rather than Gone keeps the checkbox's space in the title layout.
					_inspectionDetailTitleView.CheckBox.Visibility = ViewStates.Invisible;
				}
			}

			LoadView();
		}

		protected abstract void LoadView();

		/// <summary>
		/// Updates the view model first, then notifies the handler only if its target is still
		/// alive.
		/// </summary>
		public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
		{
			ViewModel.MarkAsFinished(isChecked);
			Handler?.TryGetTarget()?.OnCheckClicked(ViewModel.StructureId);
		}
	}
}
