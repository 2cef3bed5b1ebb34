/*
 * Builds an alert dialog from an inflated layout that shows a title, an optional description and
 * question, and a hint icon above a list of options drawn by OptionAdapter. The adapter is created
 * in Initialize, so Options and Handler, which only forward to it, can be set at any point after
 * construction. Handler should be set before Show, because view holders take it when they are
 * created. Tapping the title row or the icon toggles the description, but only when it has text.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Views
{
    public class MultiOptionDialog<T> : AlertDialog.Builder, View.IOnClickListener
    {
        private OptionAdapter<T> _adapter;
        private TextView _title;
        private ImageView _icon;
        private TextView _description;
        private TextView _question;

        public WeakReference<IOptionHandler<T>> Handler
        {
            set
            {
                if (_adapter != null)
                {
                    _adapter.Handler = value;
                }
            }
        }

        public List<Option<T>> Options
        {
            set
            {
                if (_adapter != null)
                {
                    _adapter.Options = value;
                    _adapter.NotifyDataSetChanged();
                }
            }
        }

        public MultiOptionDialog(Context context) : base(context)
        {
            Initialize();
        }

        public MultiOptionDialog(Context context, int themeResId) : base(context, themeResId)
        {
            Initialize();
        }

        private void Initialize()
        {
            var view = LayoutInflater.From(Context).Inflate(Resource.Layout.dialog_multi_option, null);
            var optionsLayout = view.FindViewById<ViewGroup>(Resource.Id.layoutOptions);
            // LayoutTransition is null unless the layout enables one, so the inflated options
            // layout must supply it. Appearing changes animate, while disappearing ones are shown
            // without animation.
            var transition = optionsLayout.LayoutTransition;
            transition.EnableTransitionType(LayoutTransitionType.ChangeAppearing);
            transition.DisableTransitionType(LayoutTransitionType.Disappearing);
            transition.DisableTransitionType(LayoutTransitionType.ChangeDisappearing);
            _title = view.FindViewById<TextView>(Resource.Id.textTitle);
            _description = view.FindViewById<TextView>(Resource.Id.textDescription);
            _question = view.FindViewById<TextView>(Resource.Id.textQuestion);
            _icon = view.FindViewById<ImageView>(Resource.Id.iconImage);
            var titleLayout = view.FindViewById(Resource.Id.layoutTitle);
            var recyclerOptions = view.FindViewById<RecyclerView>(Resource.Id.recyclerOptions);
            titleLayout.SetOnClickListener(this);
            _icon.SetOnClickListener(this);
            recyclerOptions.SetLayoutManager(new LinearLayoutManager(Context));
            recyclerOptions.SetAdapter(_adapter = new OptionAdapter<T>());
            SetView(view);
        }

        public MultiOptionDialog<T> SetTitle(string title)
        {
            _title.Text = title;
            return this;
        }

        public MultiOptionDialog<T> SetMessage(string message)
        {
            _description.Text = message;
            _description.Visibility = ViewStates.Visible;
            return this;
        }

        public MultiOptionDialog<T> SetQuestion(string question)
        {
            _question.Text = question;
            _question.Visibility = ViewStates.Visible;
            return this;
        }

        public MultiOptionDialog<T> SetHint(string message)
        {
            // Sets the description text but not its visibility, so the text stays as the layout
            // shows it until the title or icon is tapped.
            _icon.Visibility = ViewStates.Visible;
            _description.Text = message;
            return this;
        }

        public void OnClick(View v)
        {
            // With no description text there is nothing to reveal, so taps are ignored.
            if (string.IsNullOrEmpty(_description.Text)) return;
            _description.Visibility = _description.Visibility == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
        }

        public override AlertDialog Show()
        {
            // Window attributes are adjusted only after base.Show has created the dialog and its
            // window.
            var dialog = base.Show();

            if (Context.Resources.IsTabletMode())
            {
                var attribs = new WindowManagerLayoutParams();
                attribs.CopyFrom(dialog.Window.Attributes);
                // On tablets the width is forced to 675 pixels. The attributes are copied, edited
                // and reassigned so that the window applies the change.
                attribs.Width = 675;
                dialog.Window.Attributes = attribs;
            }

            return dialog;
        }
    }
}
