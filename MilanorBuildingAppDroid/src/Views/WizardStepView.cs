/*
 * Two small views for a wizard's step strip: WizardStepDividerView is a 25 by 1 dp accent-coloured
 * line placed between steps, and WizardStepView inflates a numbered badge with a title and an
 * optional description. The WizardStepView properties push their values straight into the inflated
 * text views, and Active switches the number badge's background tint between white and grey.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Android.Content.Res;
using FrameLayout = Android.Widget.FrameLayout;

namespace Milanor.Building.App.Droid.Views
{
	internal class WizardStepDividerView : View
	{
		public WizardStepDividerView(Context context) : base(context)
		{
			Initialize();
		}

		public WizardStepDividerView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public WizardStepDividerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			SetBackgroundResource(Resource.Color.Accent);
			// Set here so a parent that adds the divider without its own params gets the fixed
			// size.
			LayoutParameters = new ViewGroup.LayoutParams(ScreenHelper.DpToPx(25), ScreenHelper.DpToPx(1));
		}
	}
	
	internal class WizardStepView : FrameLayout
	{
		private int _step;
		private bool _active;
		private TextView _stepView;
		private TextView _titleView;
		private TextView _descriptionView;

		/// <summary>
		/// ColorStateList uses the first entry that matches; since the first two sets cover enabled
		/// and not enabled, every state matches one of them.
		/// </summary>
		private static readonly int[][] States = new int[][]
		{
			new int[] {Android.Resource.Attribute.StateEnabled},
			new int[] {-Android.Resource.Attribute.StateEnabled},
			new int[] {-Android.Resource.Attribute.StateChecked},
			new int[] {Android.Resource.Attribute.StatePressed}
		};

		public string Title
		{
			get => _titleView.Text;
			set => _titleView.Text = value;
		}
		
		public string Description
		{
			get => _descriptionView.Text;
			set
			{
				_descriptionView.Text = value;
				// Null, empty or whitespace text hides the description with Gone, so it takes no
				// space in the badge.
				_descriptionView.Visibility = string.IsNullOrWhiteSpace(value) ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public int Step
		{
			get => _step;
			set
			{
				_step = value;
				_stepView.Text = value.ToString();
			}
		}
		
		public bool Active
		{
			get => _active;
			set
			{
				_active = value;
				var color = value ? Context.GetColorCompat(Resource.Color.White) : Context.GetColorCompat(Resource.Color.Grayscale_600);
				// Every state gets the same colour, so the tint does not change when pressed or
				// disabled.
				_stepView.BackgroundTintList = new ColorStateList(States, new[] {(int)color, (int)color, (int)color, (int)color});
			}
		}

		public WizardStepView(Context context) : base(context)
		{
			Initialize();
		}

		public WizardStepView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public WizardStepView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}
		
		private void Initialize()
		{
			Inflate(Context, Resource.Layout.wizard_step_view, this);
			_stepView = FindViewById<TextView>(Resource.Id.wizardStepView_step);
			_titleView = FindViewById<TextView>(Resource.Id.wizardStepView_title);
			_descriptionView = FindViewById<TextView>(Resource.Id.wizardStepView_descreption);

			// Running the setters with defaults gives a fresh view the number 0, the inactive grey
			// tint, an empty title and a hidden description.
			Step = 0;
			Active = false;
			Title = null;
			Description = null;
			
			LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Center};

			var outValue = new TypedValue();
			// The press feedback is drawn as a foreground so it overlays the inflated content;
			// resolveRefs true makes ResourceId the drawable id.
			Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackground, outValue, true);
			Foreground = Context.GetDrawableCompat(outValue.ResourceId);
		}
	}
}
