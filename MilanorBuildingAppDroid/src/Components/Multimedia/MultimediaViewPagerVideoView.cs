/*
 * Shows one video page in a pager, with its play button, date and comment. The constructor
 * inflates the layout and wires the click and completion listeners. LoadMultimediumView points the
 * player at the item's local file. The play button toggles between playing and paused. Tapping the
 * video brings the button back and starts playback when it is paused. When playback ends, the play
 * icon is restored.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Model.Table;
using AlertDialog = Android.App.AlertDialog;


namespace Milanor.Building.App.Droid.Components.Multimedia
{
    public class MultimediaViewPagerVideoView : MultimediaViewPagerItemView, View.IOnClickListener, MediaPlayer.IOnCompletionListener
    {
        public VideoView MultimediumVideoView { get; private set; }
        public ImageView PlayView { get; set; }

        public MultimediaViewPagerVideoView(Context context) : base(context)
        {
            Initialize();
        }

        #region Private Methods

        private void Initialize()
        {
            Inflate(Context, Resource.Layout.MultimediaViewPagerVideoView, this);
            MultimediumVideoView = FindViewById<VideoView>(Resource.Id.MultimediumVideoView);
            PlayView = FindViewById<ImageView>(Resource.Id.PlayView);
            DateTakenTextView = FindViewById<TextView>(Resource.Id.DateTakenTextView);
            CommentTextView = FindViewById<TextView>(Resource.Id.CommentTextView);

            PlayView.SetOnClickListener(this);
            MultimediumVideoView.SetOnClickListener(this);
            MultimediumVideoView.SetOnCompletionListener(this);
        }

        protected override void LoadMultimediumView(Multimedium multimedium)
        {
            // Items without a local file leave the player empty.
            if (multimedium.HasFile && !string.IsNullOrEmpty(multimedium.LocalFilePath))
            {
                MultimediumVideoView.SetVideoPath(multimedium.LocalFilePath);
                // Seeks to 1 ms after the path is set; nothing plays until the play button is
                // tapped.
                MultimediumVideoView.SeekTo(1);
            }
        }

        #endregion

        #region Event handlers

        public void OnClick(View v)
        {
            if (v == PlayView)
            {
                if (MultimediumVideoView.IsPlaying)
                {
                    MultimediumVideoView.Pause();
                    PlayView.SetImageResource(Resource.Drawable.icon_play);
                }
                else
                {
                    MultimediumVideoView.Start();
                    PlayView.SetImageResource(Resource.Drawable.icon_pause);
                    // During playback the button shows the pause icon but stays hidden until the
                    // video itself is tapped.
                    PlayView.Visibility = ViewStates.Invisible;
                }
            }
            else if (v == MultimediumVideoView)
            {
                PlayView.Visibility = ViewStates.Visible;

                // Goes through the play button's own handler, so starting playback follows a
                // single path.
                if (!MultimediumVideoView.IsPlaying)
                    PlayView.PerformClick();
            }
        }

        public void OnCompletion(MediaPlayer mp)
        {
            PlayView.SetImageResource(Resource.Drawable.icon_play);
            PlayView.Visibility = ViewStates.Visible;
        }

        #endregion
    }
}
