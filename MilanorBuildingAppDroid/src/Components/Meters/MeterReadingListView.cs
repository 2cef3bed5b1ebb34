/*
 * Shows meter reading details as a vertical list, passing every setting straight through to a
 * MeterDetailAdapter it creates itself. Each constructor calls Initialize, which installs the
 * layout manager, the adapter and a divider decoration. The write-only properties therefore work
 * only after construction. Grouped data goes to the adapter asynchronously through
 * SetMeterReadingGroups.
 */
using Android.Content;
using Android.Util;
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.Droid.Views;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Components.Meters
{
    public class MeterReadingListView : RecyclerView
    {
        #region Properties

        /// <summary>
        /// Assigned inside the SetAdapter call in Initialize; every property setter uses it without
        /// a null check.
        /// </summary>
        private MeterDetailAdapter _adapter;

        public bool AllowMeterReadingIcon
        {
            set => _adapter.AllowMeterReadingIcon = value;
        }

        /// Handler who manages the fetching of Meters.
        public WeakReference<IMeterHandler> MeterHandler
        {
            set => _adapter.MeterHandler = value;
        }

        /// Handler who manages the fetching of MeterReadings.
        public WeakReference<IMeterReadingHandler> MeterReadingHandler
        {
            set => _adapter.MeterReadingHandler = value;
        }

        public List<Model.MeterReadingDetail> Meters
        {
            set => _adapter.Meters = value;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Callers must await this to know the adapter has applied the groups.
        /// </summary>
        public async Task SetMeterReadingGroups(Dictionary<ItemKey, List<Model.MeterReadingDetail>> meterDictionary)
        {
            await _adapter.SetMeterReadingGroups(meterDictionary);
        }

        public MeterReadingListView(Context context) : base(context)
        {
            Initialize();
        }

        public MeterReadingListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MeterReadingListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        #region Initialization

        private void Initialize()
        {
            SetLayoutManager(new LinearLayoutManager(Context));
            SetAdapter(_adapter = new MeterDetailAdapter());
            // Dividers are vertical to match the LinearLayoutManager's default vertical
            // orientation.
            AddItemDecoration(new DividerListItemDecoration(Context, LinearLayoutManager.Vertical, false));
        }

        #endregion

        #region Methods

        /// <summary>
        /// The null-conditional call makes this do nothing, rather than throw, if the adapter is
        /// unset.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            _adapter?.NotifyDataSetChanged();
        }

        #endregion
    }
}
