/*
 * Checks a runtime permission, and requests it when it is missing, through the AndroidX compat
 * helpers.
 */
using Android;
using Android.Content;
using Android.Content.PM;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using System;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Helpers
{
    public class PermissionsHelper
    {
        /// <summary>
        /// Requests only a permission that isn't granted yet, with request code 0. The method
        /// returns once the request is made, and the user's answer arrives later through the
        /// activity.
        /// </summary>
        public async Task RequestPermission(Android.App.Activity activity, string permission)
        {
            if (!HasPermission(activity, permission))
                ActivityCompat.RequestPermissions(activity,
                                                  new String[] { permission },
                                                  0);
        }

        public bool HasPermission(Context context, string permission)
        {
            return ContextCompat.CheckSelfPermission(context, permission) == Permission.Granted;
        }

    }
}
