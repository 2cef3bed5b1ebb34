using System;
using Android.Content;
using Android.Util;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    /// <summary>
    /// Header of a list of issues: the group title with an add icon. A tap on the row or the icon
    /// asks the handler to start a new issue in the group.
    /// </summary>
    public class IssueGroupView : ButtonRowView
    {
        public WeakReference<IIssueGroupHandler> IssueGroupHandler { get; set; }

        public string Title
        {
            get => Text;
            set => Text = value;
        }

        public IssueGroupView(Context context) : base(context)
        {
            Initialize();
        }

        public IssueGroupView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            IconResource = Resource.Drawable.ic_add_24dp;
            ContentDescription = Localization.AddNewIssue;
            Click += OnRowClick;
        }

        private void OnRowClick(object sender, EventArgs e)
        {
            IssueGroupHandler?.TryGetTarget()?.AddIssue();
        }
    }
}
