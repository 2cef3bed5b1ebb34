/*
 * Feeds a RecyclerView a flat list that mixes group titles and meter reading details, and picks a
 * holder type for each row from the runtime type of its entry. The Meters setter and
 * SetMeterReadingGroups each replace the whole list. Grouped input is flattened on a worker thread
 * into each key's label followed by that group's details. Detail holders get the adapter's weak
 * handler references when they are created and the icon flag each time they are bound. Neither way
 * of setting the list notifies the RecyclerView that the data changed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;

namespace Milanor.Building.App.Droid.Components.Meters
{
    class MeterDetailAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The two view type values only need to differ. GetItemViewType returns them and
        /// OnCreateViewHolder matches on them.
        /// </summary>
        const int MeterViewType = 0;
        const int MeterGroupViewType = 2;

        /// <summary>
        /// Holds strings (group titles) and MeterReadingDetail entries in display order. It stays
        /// null until one of the setters runs, and ItemCount treats null as an empty list.
        /// </summary>
        List<object> _objects;

        public WeakReference<IMeterHandler> MeterHandler { get; set; }
        public WeakReference<IMeterReadingHandler> MeterReadingHandler { get; set; }
        public bool AllowMeterReadingIcon { get; set; }

        /// <summary>
        /// Write-only. It copies the given details into a new list with no titles, so every row
        /// uses the meter layout. A null value makes AddRange throw.
        /// </summary>
        public List<MeterReadingDetail> Meters
        {
            set
            {
                _objects = new List<object>();
                _objects.AddRange(value);
            }
        }

        /// <summary>
        /// Builds the flattened list off the calling thread and swaps it in only after the await,
        /// so the previous list stays in use meanwhile. Keys A (two details) and B (one detail)
        /// give [A.Label, d1, d2, B.Label, d3], in the dictionary's key enumeration order.
        /// </summary>
        public async Task SetMeterReadingGroups(Dictionary<ItemKey, List<MeterReadingDetail>> meterDictionary)
        {
            var objects = await Task.Run(() =>
            {
                var list = new List<object>();
                foreach (var key in meterDictionary.Keys)
                {
                    list.Add(key.Label);
                    list.AddRange(meterDictionary[key]);
                }
                return list;
            });
            _objects = objects;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var obj = _objects[position];

            // Either child view may be missing from the inflated layout, so each one is
            // null-checked before it is filled.
            if (obj is MeterReadingDetail data)
            {
                var vh = (MeterDetailViewHolder)holder;

                if (vh.MeterView != null)
                {
                    vh.MeterView.MeterDetail = data.MeterDetail;
                }

                if (vh.MeterReadingView != null)
                {
                    vh.MeterReadingView.MeterReading = data.MeterReading;
                    vh.MeterReadingView.Multimedium = data.MeterReadingMultimedium;
                    vh.MeterReadingView.AllowMeterReadingIcon = AllowMeterReadingIcon;
                }
            }
            else if (obj is string name)
            {
                // The cast holds because GetItemViewType maps string entries to
                // MeterGroupViewType.
                var vh = (MeterGroupViewHolder)holder;
                vh.View.Text = name;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Handlers are passed to the holder once, when it is created. Replacing the adapter's
            // handler properties later does not reach holders that already exist.
            if (viewType == MeterViewType) return new MeterDetailViewHolder(parent)
            {
                MeterHandler = MeterHandler,
                MeterReadingHandler = MeterReadingHandler
            };
            if (viewType == MeterGroupViewType) return new MeterGroupViewHolder(new TitleView(parent.Context));

            // Reached only for a view type other than the two constants.
            throw new Exception("Unknown View Type at MetersAdapter.");
        }

        public override int GetItemViewType(int position)
        {
            // An entry that is neither a string nor a detail falls back to the meter type, and
            // OnBindViewHolder then leaves that row unbound.
            if (_objects[position] is string) return MeterGroupViewType;
            if (_objects[position] is MeterReadingDetail) return MeterViewType;

            return MeterViewType;
        }

        public override int ItemCount => _objects?.Count ?? 0;
    }

    /// <summary>
    /// Wraps the inflated item_meter_detail layout and exposes its meter and reading child views.
    /// Its write-only handler properties pass values straight through to those views.
    /// </summary>
    class MeterDetailViewHolder : RecyclerView.ViewHolder
    {
        public MeterView MeterView { get; }
        public MeterReadingView MeterReadingView { get; }

        public WeakReference<IMeterHandler> MeterHandler { set => MeterView.MeterHandler = value; }
        public WeakReference<IMeterReadingHandler> MeterReadingHandler { set => MeterReadingView.MeterReadingHandler = value; }

        public MeterDetailViewHolder(ViewGroup parent) : base(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_meter_detail, parent, false))
        {
            MeterView = ItemView.FindViewById<MeterView>(Resource.Id.meterView);
            MeterReadingView = ItemView.FindViewById<MeterReadingView>(Resource.Id.MeterReadingView);
        }
    }

    /// <summary>
    /// Uses the TitleView itself as the item view for group title rows.
    /// </summary>
    class MeterGroupViewHolder : RecyclerView.ViewHolder
    {
        public TitleView View { get; }

        public MeterGroupViewHolder(TitleView itemView) : base(itemView)
        {
            View = itemView;
        }
    }
}
