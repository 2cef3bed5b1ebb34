/*
 * Binds a summary section header, a TitleView row, to its data object. Load applies title,
 * background, margins, indent and text size. It makes the row clickable and shows the info icon
 * only when a comment or multimedia exists, and a click then opens a dialog with those details,
 * passing the weakly held handler on to the dialog's view.
 */
using System;
using System.Linq;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders
{
    internal class InspectionSummarySectionHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private readonly TitleView _title;
        private InspectionSummarySectionHeaderData _sectionHeaderData;

        public WeakReference<ISectionTitleDetailEventHandler> SectionTitleDetailEventHandler { get; set; }

        public InspectionSummarySectionHeaderViewHolder(ViewGroup parent) : base(new TitleView(parent.Context))
        {
            _title = (TitleView)ItemView;
            _title.SetOnClickListener(this);
        }

        public void Load(InspectionSummarySectionHeaderData data)
        {
            _sectionHeaderData = data;
            var hasAdditionalData = !string.IsNullOrWhiteSpace(data.Comment)
                                     || data.Multimedia?.Any() == true;
            // Without extra data the row is not clickable, and the icon resource is set to 0
            // instead of the info icon.
            _title.Clickable = hasAdditionalData;
            _title.ActionIcon.IconResource = hasAdditionalData ? Resource.Mipmap.Info_icon : 0;
            _title.Text = data.Title;
            _title.SetBackgroundResource(data.BackgroundColorResource);
            _title.SetMargins(null, GetResourcePixelSize(data.MarginTop), null, GetResourcePixelSize(data.MarginBottom));
            // Unlike the cluster header, the indent is not scaled by level. With no Indent, the
            // current left padding stays, and on a recycled holder that is whatever the previous
            // Load set.
            _title.SetPadding(
                GetResourcePixelSize(data.Indent) ?? _title.PaddingLeft,
                _title.PaddingTop,
                _title.PaddingRight,
                _title.PaddingBottom);
            _title.SetTextSize(GetResourcePixelSize(data.TextSize) ?? ItemView.Context.Resources.TextMedium());
        }

        private int? GetResourcePixelSize(int? resId)
        {
            return resId == null ? default(int?) : ItemView.Context.Resources.GetDimensionPixelSize(resId.Value);
        }

        /// <summary>
        /// Reads the data from the latest Load; the listener is attached once in the constructor,
        /// and Clickable, set in Load, decides whether taps arrive.
        /// </summary>
        public void OnClick(View v)
        {
            new AlertDialog.Builder(ItemView.Context)
                .SetView(new SectionTitleDetailsView(ItemView.Context)
                {
                    Comment = _sectionHeaderData.Comment,
                    Multimedia = _sectionHeaderData.Multimedia,
                    SectionTitleDetailHandler = SectionTitleDetailEventHandler
                })
                .Show();
        }
    }
}
