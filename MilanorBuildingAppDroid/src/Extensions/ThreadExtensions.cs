/*
 * Runs an action on a thread-pool thread, or on the UI thread of a fragment's activity, which does
 * nothing while the fragment has no activity.
 */
using Android.App;
using System.Threading;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class ThreadExtensions
    {
        public static void RunOnBackgroundThread(this Activity activity, System.Action action)
        {
            ThreadPool.QueueUserWorkItem((state) => action());
        }

        public static void RunOnUiThread(this AndroidX.Fragment.App.Fragment fragment, System.Action action)
        {
            fragment.Activity?.RunOnUiThread(action);
        }
    }
}
