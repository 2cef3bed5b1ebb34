/*
 * Binds BuildingSummary rows to item_building views in a RecyclerView. The list and a weak handler
 * reference are set from outside, and OnBindViewHolder passes the handler to each holder.
 * GetScrollTextForItem supplies the letter a FastScrollView shows while dragging.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using BumpTech.GlideLib;
using BumpTech.GlideLib.Load.Engines;
using BumpTech.GlideLib.Requests;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using System;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Components
{
    internal class BuildingsAdapter : RecyclerView.Adapter, Views.FastScrollView.IScrollTextHandler
    {
        public List<BuildingSummary> Buildings { get; set; }
        public WeakReference<IBuildingHandler> Handler { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = (BuildingViewHolder)holder;
            var item = Buildings[position];
            vh.StructureId = item.StructureId;
            // Invisible rather than Gone keeps the badge's space, so rows line up whether or not a
            // site has linked buildings.
            vh.CountView.Visibility = item.Type == StructureType.Site && item.LinkedBuildings > 0 ? ViewStates.Visible : ViewStates.Invisible;
            vh.CountView.Text = item.LinkedBuildings?.ToString();
            // Memory and disk caching are both turned off, so each bind reads the local file again
            // and a file replaced at the same path shows its new content.
            if (item.Multimedium != null && item.Multimedium.HasFile)
                ((RequestBuilder)Glide.With(vh.ItemView.Context)
                        .Load(item.Multimedium.LocalFilePath)
                        .Apply(RequestOptions.SkipMemoryCacheOf(true))
                        .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None)))
                    .Into(vh.Image);
            else
                vh.Image.SetImageResource(item.Type == StructureType.Site ? Resource.Drawable.ic_site : Resource.Drawable.ic_building);
            vh.Title.Text = item.Label;
            vh.Title.HideIfEmpty();
            vh.Reference.Text = item.Reference;
            vh.Reference.HideIfEmpty();
            vh.SubTitle.Text = item.Address.Format();
            vh.SubTitle.HideIfEmpty();
            if (item.LastInspectionDetail?.Inspection != null)
            {
                // Gives two lines, e.g. "Last inspection: <type>" then the short date in the
                // current culture's format, "by", and the executor's full name, which is blank
                // when no executor contact is set.
                vh.Description.Text = $"{Localization.LastInspection}: {item.LastInspectionDetail.Inspection.Type.GetTranslation()}\n{item.LastInspectionDetail?.Inspection.ExecutedOn:d} {Localization.By} {item.LastInspectionDetail.ExecutorContact?.FullName()}";
            }
            else
            {
                vh.Description.Text = null;
            }
            // Reads the text just set, so the icon hides together with an empty description.
            vh.DescriptionIcon.Visibility = string.IsNullOrWhiteSpace(vh.Description.Text) ? ViewStates.Gone : ViewStates.Visible;
            vh.Handler = Handler;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_building, parent, false);
            return new BuildingViewHolder(itemView);
        }

        /// <summary>
        /// Reports zero rows until Buildings is assigned.
        /// </summary>
        public override int ItemCount => Buildings?.Count ?? 0;

        /// <summary>
        /// Returns the first character of the address label, or an empty string when that label is
        /// empty.
        /// </summary>
        public string GetScrollTextForItem(int position)
        {
            var building = Buildings[position];
            return building.Address.Label.Length > 0
                ? building.Address.Label[0].ToString()
                : "";
        }
    }
}
