/*
 * A short-lived fragment with no view that receives activity and permission results for a
 * MultimediumView and forwards them through a weak handler. After handling an activity result, it
 * removes itself from the activity's fragment manager.
 */
using System;
using AndroidX.Fragment.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Extensions;
using Uri = Android.Net.Uri;

namespace Milanor.Building.App.Droid.Components.Multimedia;

internal class AuxiliaryMultimediumFragment : Fragment
{
    public WeakReference<IMultimediumAuxiliaryHandler> Handler;

    public override void OnActivityResult(int requestCode, int resultCode, Intent data)
    {
        if (requestCode == MultimediaHelper.ShowFullScreenMultimediaCode)
        {
            if (Handler is null)
            {
                // This early return also skips the base call and the self-removal at the end.
                return;
            }

            Handler.TryGetTarget()?.OnImageUpdated();
        }
        else if (resultCode != 0 && requestCode == MultimediaHelper.PickImageRequestCode)
        {
            Uri uri = data.Data;

            if (Handler is null)
            {
                return;
            }

            Handler.TryGetTarget()?.SetImage(uri);
        }

        base.OnActivityResult(requestCode, resultCode, data);
        Activity?.SupportFragmentManager?.BeginTransaction().Remove(this).Commit();
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
    {
        // Request code 0 matches the storage request that MultimediumView.OpenLibrary issues on
        // this fragment, and only the first grant result is checked. The picker is then launched
        // from this fragment, so its result returns to OnActivityResult here.
        if (requestCode == 0 && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
        {
            MultimediaHelper.TryToPickPhotoFromGallery(this);
        }

        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }
}
