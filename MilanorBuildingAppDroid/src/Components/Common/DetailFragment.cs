using System;
using AndroidX.Fragment.App;

namespace Milanor.Building.App.Droid.Components.Common
{
    /// <summary>
    /// A detail page of a SplitViewActivity, or the whole page of a single-screen activity.
    /// </summary>
    public abstract class DetailFragment : Fragment
    {
        private string _title;

        public WeakReference<ISplitViewHandler> SplitViewHandler { get; set; }

        /// <summary>
        /// The hosting split view; null when the fragment is hosted by another activity or
        /// detached.
        /// </summary>
        public SplitViewActivity BaseActivity => Activity as SplitViewActivity;

        /// <summary>
        /// The title of the shown detail; inside a split view it becomes the back bar title.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                if (BaseActivity != null)
                    BaseActivity.BackBarTitle = value;
            }
        }
    }
}
