/*
 * Turns the sensor's device angle into Portrait, Landscape or ReverseLandscape. OrientationChanged
 * is raised only when that bucket changes, not on every sensor reading.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Milanor.Building.App.Droid.Helpers
{
    public class MilanorOrientationEventListener : OrientationEventListener
    {
        /// <summary>
        /// Starts at Portrait, so a first reading in portrait raises no event.
        /// </summary>
        private ScreenOrientation _previousOrientation = ScreenOrientation.Portrait;

        public event EventHandler<ScreenOrientation>? OrientationChanged;

        public MilanorOrientationEventListener(Context context)
            : base(context)
        {
        }

        public override void OnOrientationChanged(int orientation)
        {
            if (orientation == OrientationUnknown)
                return;

            var newOrientation = ScreenOrientation.Portrait;

            // The Landscape and ReverseLandscape ranges are open. The borders 45, 135, 225 and 315
            // count as Portrait, as does upside-down near 180; for example, 90 gives Landscape and
            // 270 gives ReverseLandscape.
            if (orientation > 45 && orientation < 135)
                newOrientation = ScreenOrientation.Landscape;
            else if (orientation >= 135 && orientation < 225)
                newOrientation = ScreenOrientation.Portrait;
            else if (orientation >= 225 && orientation < 315)
                newOrientation = ScreenOrientation.ReverseLandscape;
            else if (orientation >= 315 && orientation <= 360)
                newOrientation = ScreenOrientation.Portrait;
            else if (orientation >= 0 && orientation <= 45)
                newOrientation = ScreenOrientation.Portrait;

            if (newOrientation != _previousOrientation)
                OnOrientationChanged(newOrientation);

            // Updated after every known reading, so the next comparison is made against the latest
            // bucket.
            _previousOrientation = newOrientation;
        }

        private void OnOrientationChanged(ScreenOrientation e)
        {
            OrientationChanged?.Invoke(this, e);
        }
    }
}
