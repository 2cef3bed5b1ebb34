/*
 * Feeds a RecyclerView with a flat list of meters, optionally interleaved with group titles.
 * Either setter replaces the backing list: Meters holds only MeterDetail items, while MeterGroups
 * writes each key string followed by that key's meters. GetItemViewType picks a view type from
 * each item's runtime type, OnCreateViewHolder builds the matching holder, and OnBindViewHolder
 * casts the holder back by the same test, so these three must stay in step.
 */
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.Droid.Components.Meters;

internal class MetersAdapter : RecyclerView.Adapter
{
    /// <summary>
    /// Mixed list of MeterDetail items and string group titles; null until a setter runs, which
    /// ItemCount reports as zero items.
    /// </summary>
    private List<object> _objects;

    private const int MeterViewType = 0;
    private const int MeterGroupViewType = 1;

    /// <summary>
    /// The same WeakReference instance is handed to every MeterView when it is created, so views
    /// created before this is set do not get it.
    /// </summary>
    public System.WeakReference<IMeterHandler> Handler { get; set; }

    public List<MeterDetail> Meters
    {
        set
        {
            // Rebuilds rather than appends, so each setter discards whatever the other one set;
            // for example, setting groups and then Meters = [m3] leaves only m3.
            _objects = new List<object>();
            _objects.AddRange(value);
        }
    }

    public Dictionary<string, List<MeterDetail>> MeterGroups
    {
        set
        {
            _objects = new List<object>();
            foreach (var keyValuePair in value)
            {
                // Example: {"Hall": [m1, m2], "Roof": [m3]} flattens to "Hall", m1, m2, "Roof", m3
                // at positions 0 to 4, in the dictionary's enumeration order.
                _objects.Add(keyValuePair.Key);
                _objects.AddRange(keyValuePair.Value);
            }
        }
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        var itemAtPosition = _objects[position];

        if (itemAtPosition is MeterDetail meter)
        {
            // The cast holds because GetItemViewType returned MeterViewType for this same
            // position.
            var meterViewHolder = (MeterViewHolder)holder;
            meterViewHolder.MeterView.MeterDetail = meter;
        }
        else if (itemAtPosition is string groupName)
        {
            var meterGroupViewHolder = (MeterGroupViewHolder)holder;
            meterGroupViewHolder.View.Text = groupName;
        }
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        if (viewType == MeterViewType)
        {
            return new MeterViewHolder(new MeterView(parent.Context) { MeterHandler = Handler });
        }

        if (viewType == MeterGroupViewType)
        {
            return new MeterGroupViewHolder(new TitleView(parent.Context)
            {
                LayoutParameters = new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent)
                {
                    TopMargin = parent.Context.Resources.MarginMedium(),
                }
            });
        }

        // Reached only for a view type other than the two constants above.
        throw new System.Exception("Unknown Item Type at MetersAdapter.");
    }

    public override int GetItemViewType(int position)
    {
        var itemAtPosition = _objects[position];

        if (itemAtPosition is MeterDetail)
        {
            return MeterViewType;
        }

        if (itemAtPosition is string)
        {
            return MeterGroupViewType;
        }

        throw new System.Exception("Unknown Item Type at MetersAdapter.");
    }

    /// <summary>
    /// Null-safe, so the list shows empty before either setter has run.
    /// </summary>
    public override int ItemCount => _objects?.Count ?? 0;
}

internal class MeterViewHolder : RecyclerView.ViewHolder
{
    public MeterView MeterView { get; }

    public MeterViewHolder(MeterView itemView) : base(itemView)
    {
        MeterView = itemView;
    }
}
