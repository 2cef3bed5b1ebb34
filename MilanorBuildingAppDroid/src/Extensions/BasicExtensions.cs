/*
 * Collects small helpers used across the Android app: nullable int extras and bundle arguments,
 * resource lookups that differ by API level, finding the hosting activity from a view, fragment
 * display and validation, keyboard control, and view sizing. The nullable int pairs rely on -1 as
 * the "absent" marker on the reading side, while the writing side simply skips null.
 * ToggleKeyboard and Activity share GetActivityFromContext, which unwraps ContextWrapper layers to
 * find a FragmentActivity.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Common;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class BasicExtensions
    {
        /// <summary>
        /// A null value writes no extra at all, so GetNullableIntExtra later finds nothing and
        /// returns its default.
        /// </summary>
        public static void PutExtra(this Intent intent, string name, int? value)
        {
            if (value.HasValue)
                intent.PutExtra(name, value.Value);
        }

        /// <summary>
        /// An absent key reads as -1 and maps to defaultValue; a stored -1 maps to defaultValue in
        /// the same way.
        /// </summary>
        public static int? GetNullableIntExtra(this Intent intent, string name, int? defaultValue = null)
            => intent.GetIntExtra(name, -1) is var value && value == -1 ? defaultValue : value;

        public static void PutNullableInt(this Bundle arguments, string key, int? value)
        {
            if (value.HasValue)
                arguments.PutInt(key, value.Value);
        }

        public static int? GetNullableInt(this Bundle arguments, string key, int? defaultValue = default)
            => arguments.GetInt(key, -1) is var value && value == -1 ? defaultValue : value;

        /// <summary>
        /// Looks up a generated Resource.Drawable field by the lowercased path, e.g. "Ic_Site"
        /// finds ic_site; an unknown name yields defaultRes.
        /// </summary>
        public static int GetDrawableResourceId(this string path, int defaultRes = Resource.Drawable.ic_misc_noImage)
            => (int?)typeof(Resource.Drawable).GetField(path.ToLower())?.GetValue(null) ?? defaultRes;

        /// <summary>
        /// Android 6.0 (API 23) and later take the theme-aware overloads; older versions use the
        /// overloads without a theme.
        /// </summary>
        public static Android.Graphics.Color GetColorCompat(this Context context, int resId)
            => Build.VERSION.SdkInt >= BuildVersionCodes.M
                ? context.Resources.GetColor(resId, context.Theme)
                : context.Resources.GetColor(resId);

        public static Drawable GetDrawableCompat(this Context context, int resId)
            => Build.VERSION.SdkInt >= BuildVersionCodes.M
                ? context.Resources.GetDrawable(resId, context.Theme)
                : ContextCompat.GetDrawable(context, resId);

        public static FragmentActivity Activity(this View view)
            => GetActivityFromContext(view.Context);

        /// <summary>
        /// Walks down the BaseContext chain, e.g. a ContextThemeWrapper around an activity: the
        /// wrapper is not a FragmentActivity, so the loop steps to its base and returns the
        /// activity. Returns null once a context is not a ContextWrapper.
        /// </summary>
        private static FragmentActivity GetActivityFromContext(Context context)
        {
            while (context is ContextWrapper wrapper)
            {
                if (context is FragmentActivity fa)
                    return fa;
                context = wrapper.BaseContext;
            }
            return null;
        }

        /// <summary>
        /// Without layoutId, the container id is taken from a fragment already added under the same
        /// tag, and an exception is thrown when none is found. The back stack entry, when added,
        /// has no name.
        /// </summary>
        public static void DisplayFragment(this FragmentManager fragmentManager, Fragment fragment, int? layoutId = null, string tag = null, bool addToBackStack = false)
        {
            if (layoutId == null)
            {
                Fragment foundFragment = fragmentManager.FindFragmentByTag(tag);
                if (foundFragment != null)
                {
                    layoutId = foundFragment.Id;
                }
                else
                {
                    throw new Exception($"Cannot display fragment, invalid layout id or tag. Layout id: {layoutId}, Tag: {tag}");
                }
            }
            var transaction = fragmentManager.BeginTransaction()
                .Replace(layoutId.Value, fragment, tag)
                .SetTransition(FragmentTransaction.TransitFragmentFade);
            if (addToBackStack)
                transaction.AddToBackStack(null);
            transaction.Commit();
        }

        /// <summary>
        /// Returns true when the back stack is empty or when the fragment found by the top entry's
        /// name does not implement IValidationComponent; otherwise the result of its Validate.
        /// </summary>
        public static async Task<bool> ValidateFragments(this AppCompatActivity activity)
        {
            FragmentManager fm = activity.SupportFragmentManager;
            if (fm.BackStackEntryCount > 0)
            {
                Fragment fragment = fm.FindFragmentByTag(fm.GetBackStackEntryAt(fm.BackStackEntryCount - 1).Name);
                if (fragment is IValidationComponent vc)
                {
                    if (vc != null && !await vc.Validate())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static void HideIfEmpty(this TextView textView)
            => textView.Visibility = string.IsNullOrWhiteSpace(textView.Text) ? ViewStates.Gone : ViewStates.Visible;

        /// <summary>
        /// Replaces all existing input filters; a null length becomes a limit of 99999 characters.
        /// </summary>
        public static void SetMaxLength(this TextView textView, int? length = null)
            => textView.SetFilters(new[] { new Android.Text.InputFilterLengthFilter(length ?? 99999) });

        /// <summary>
        /// Runs the action on the object and hands the object on, so it can be set up inside an
        /// expression.
        /// </summary>
        public static T Also<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }

        public static void HideKeyboard(this Context context, View view = null)
            => ToggleKeyboard(false, context, view);

        public static void ShowKeyboard(this Context context, View view = null)
            => ToggleKeyboard(true, context, view);

        /// <summary>
        /// With no view given, the activity's focused view is used; when nothing has focus, nothing
        /// happens.
        /// </summary>
        private static void ToggleKeyboard(bool display, Context context, View view = null)
        {
            if (view == null)
                view = GetActivityFromContext(context).CurrentFocus;
            if (view != null)
            {
                var imm = (Android.Views.InputMethods.InputMethodManager)context.GetSystemService(Context.InputMethodService);
                if (display)
                {
                    view.RequestFocus();
                    // The toggle runs only when no input method is taking text, so an open
                    // keyboard is not toggled closed.
                    if (!imm.IsAcceptingText)
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, 0);
                }
                else
                {
                    imm.HideSoftInputFromWindow(view.WindowToken, 0);
                    view.ClearFocus();
                }
            }
        }

        public static void SetMargins(this View view, int? left = null, int? top = null, int? right = null, int? bottom = null)
        {
            // A view with no layout parameters gets MATCH_PARENT width and WRAP_CONTENT height;
            // existing parameters must be MarginLayoutParams or the cast throws.
            if (view.LayoutParameters == null)
                view.LayoutParameters = new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            ViewGroup.MarginLayoutParams layoutParams = (ViewGroup.MarginLayoutParams)view.LayoutParameters;
            // Each null argument keeps that side's current margin.
            layoutParams.SetMargins(left ?? layoutParams.LeftMargin, top ?? layoutParams.TopMargin, right ?? layoutParams.RightMargin, bottom ?? layoutParams.BottomMargin);
        }

        /// <summary>
        /// Each null argument keeps that side's current padding.
        /// </summary>
        public static void SetPadding(this View view, int? left = null, int? top = null, int? right = null, int? bottom = null)
            => view.SetPadding(left ?? view.PaddingLeft, top ?? view.PaddingTop, right ?? view.PaddingRight, bottom ?? view.PaddingBottom);
    }
}
