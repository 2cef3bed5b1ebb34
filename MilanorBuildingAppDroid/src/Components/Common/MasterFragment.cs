using System;
using AndroidX.Fragment.App;

namespace Milanor.Building.App.Droid.Components.Common
{
    /// <summary>
    /// The master pane of a SplitViewActivity; it asks the split view, through SplitViewHandler,
    /// to show the detail of what was picked.
    /// </summary>
    public abstract class MasterFragment : Fragment
    {
        /// <summary>
        /// Held weakly so the fragment does not keep the activity alive; the split view sets it
        /// when it adds the fragment.
        /// </summary>
        public WeakReference<ISplitViewHandler> SplitViewHandler { get; set; }

        /// <summary>
        /// The hosting split view; null while the fragment is detached.
        /// </summary>
        public SplitViewActivity BaseActivity => Activity as SplitViewActivity;
    }
}
