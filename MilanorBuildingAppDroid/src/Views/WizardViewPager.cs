/*
 * Wizard container: a horizontally scrollable row of numbered step badges above a pager whose
 * pages come from a WizardPagerAdapter subclass. Steps and the adapter can be set in either order;
 * each setter calls LoadWizardViewPager, which proceeds only once both exist and then resets to
 * the first page. WizardViewPager disables swiping, so pages change only through SelectStep,
 * called from a badge tap or by the caller, and only when the adapter's OnStepSelected returns
 * true. Step numbers are 1-based, while pager positions are 0-based.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.ViewPager.Widget;
using Android.Views;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Android.Widget;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Views
{
	public class WizardView : LinearLayout, View.IOnClickListener
	{
		public List<WizardStep> Steps
		{
			get => _steps;
			set
			{
				_steps = value;
				// The badge row is rebuilt before the pages, so both reflect the same list.
				LoadWizardStepsView();
				LoadWizardViewPager();
			}
		}
		
		private LinearLayout _wizardStepsLayout;
		private ViewPager _wizardViewPager;
		private WizardPagerAdapter _wizardPagerAdapter;
		private List<WizardStepView> _wizardStepViews;
		private HorizontalScrollView _scrollView;
		private List<WizardStep> _steps;

		public WizardView(Context context) : base(context)
		{
			Initialize();
		}

		public WizardView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public WizardView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
			Initialize();
		}
		
		void Initialize()
		{
			_wizardStepViews = new List<WizardStepView>();
			
			SetGravity(GravityFlags.CenterHorizontal);
			Orientation = Orientation.Vertical;
			LayoutParameters = new Android.Views.ViewGroup.LayoutParams(
				LayoutParams.MatchParent, LayoutParams.MatchParent);
			
			SetupWizardStepsView();
			SetupWizardViewPager();
		}

		private void SetupWizardStepsView()
		{
			_scrollView = new HorizontalScrollView(Context)
			{
				HorizontalScrollBarEnabled = false,
				LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.WrapContent,
					LayoutParams.WrapContent)
			};
			
			_wizardStepsLayout = new LinearLayout(Context)
			{
				LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.WrapContent,
					LayoutParams.WrapContent)
			};
			
			_wizardStepsLayout.SetGravity(GravityFlags.Center);
			_wizardStepsLayout.SetPadding(0, 0, 0, Context.Resources.PaddingMedium());

			_scrollView.AddView(_wizardStepsLayout);
			
			AddView(_scrollView);
		}

		private void SetupWizardViewPager()
		{
			// Weight 1 with a WrapContent height lets the pager fill the height left below the
			// step row.
			_wizardViewPager = new WizardViewPager(Context)
			{
				LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
					{Weight = 1}
			};
			AddView(_wizardViewPager);
		}

		public void SetWizardPagerAdapter(WizardPagerAdapter wizardPagerAdapter)
		{
			_wizardViewPager.Adapter = _wizardPagerAdapter = wizardPagerAdapter;
			LoadWizardViewPager();
		}
		
		private void LoadWizardStepsView()
		{
			_wizardStepsLayout.RemoveAllViews();
			
			for (var i = 0; i < Steps.Count; i++)
			{
				var step = Steps[i];

				var wizardStepView = new WizardStepView(Context)
				{
					Step = i + 1,
					Title = step.Title,
					Description = step.Description,
					Active = i == 0,
				};

				wizardStepView.SetPadding(
					Context.Resources.PaddingXLarge(), 
					Context.Resources.PaddingLarge(),
					Context.Resources.PaddingXLarge(), 
					Context.Resources.PaddingLarge());
				
				wizardStepView.SetOnClickListener(this);

				_wizardStepViews.Add(wizardStepView);
				
				_wizardStepsLayout.AddView(wizardStepView);

				// Dividers go only between badges: three steps give badge, divider, badge,
				// divider, badge.
				if (i < Steps.Count - 1 && Steps.Count > 1) _wizardStepsLayout.AddView(new WizardStepDividerView(Context));
			}
		}

		private void LoadWizardViewPager()
		{
			if(_wizardPagerAdapter is null || Steps is null) return;

			_wizardPagerAdapter.Steps = Steps;
			// Tells the adapter that step 1 is current before the refresh; the result is ignored
			// here.
			_wizardPagerAdapter.OnStepSelected(1);
			_wizardPagerAdapter.NotifyDataSetChanged();
			// false jumps to the first page without animation.
			_wizardViewPager.SetCurrentItem(0, false);
		}

		public void OnClick(View v)
		{
			if (v is WizardStepView view)
			{
				SelectStep(view.Step);
			}
		}

		public void SelectStep(int step)
		{
			// A false return leaves the badges, the scroll position and the page unchanged.
			if (_wizardPagerAdapter.OnStepSelected(step))
			{
				foreach (var wizardStepView in _wizardStepViews) wizardStepView.Active = wizardStepView.Step == step;
				// Scrolls so the chosen badge's left edge starts the row, or to 0 when no badge
				// has that number.
				_scrollView.SmoothScrollTo(_wizardStepViews.FirstOrDefault(v => v.Step == step)?.Left ?? 0,0);
				// Converts the 1-based step to a 0-based page and animates to it; step 3 shows
				// page 2.
				_wizardViewPager.SetCurrentItem(step - 1, true);
			}
		}

		public class WizardStep
		{
			public string Title { get; set; }
			public string Description { get; set; }
		}
	}

	internal class WizardViewPager : ViewPager
	{
		public WizardViewPager(Context context) : base(context)
		{
		}

		public WizardViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// Returning false from both methods means the pager neither handles nor intercepts
		/// touches, so users cannot swipe, while child views still receive theirs.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			return false;
		}
	}

	public abstract class WizardPagerAdapter : PagerAdapter
	{
		internal List<WizardView.WizardStep> Steps { get; set; }

		/// <summary>
		/// Null Steps yields zero pages.
		/// </summary>
		public sealed override int Count => Steps?.Count ?? 0;

		public sealed override bool IsViewFromObject(View view, Java.Lang.Object @object)
		{
			// The page's key object is the view itself, since InstantiateItem returns it.
			return view == (View)@object;
		}

		public sealed override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			// Subclasses receive the 1-based step number; position 0 asks for step 1.
			var view = GetView(container.Context, position + 1);
			container.AddView(view);
			return view;
		}
		
		/// <summary>
		/// The default accepts every step; subclasses override it to accept or refuse a selection.
		/// </summary>
		internal virtual bool OnStepSelected(int step)
		{
			return true;
		}

		public sealed override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			// Removes the same view that InstantiateItem added and returned as the key.
			container.RemoveView((View)@object);
		}

		/// <summary>
		/// Must return a view without a parent, because InstantiateItem adds it to the container
		/// and Android rejects a view that already has one.
		/// </summary>
		public abstract View GetView(Context context, int step);
	}
}
