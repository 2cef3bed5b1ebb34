/*
 * Shows and edits the characteristics of one structure as a vertical list. Each constructor builds
 * the adapter and layout manager first, so data can arrive later. Setting StructureId loads the
 * data: it fetches an edit view model from the IoC container, initializes it for that id, then
 * hands its categories to the adapter and redraws. Edits from list rows come back through the
 * handler interface and go to the view model.
 */
using System;

using Android.Content;
using Android.Util;

namespace Milanor.Building.App.Droid.Components.Characteristics
{
    #region

    using AndroidX.RecyclerView.Widget;

    using Milanor.Building.App.Model;
    using Milanor.Building.App.Model.Table.Template;
    using Milanor.Building.App.ViewModel;

    using Helpers;

    using static ViewModel.IocConfig;

    #endregion

    public class CharacteristicsEditView : RecyclerView, ICharacteristicEditHandler
    {
        private int _structureId;

        private CharacteristicsAdapter _adapter;
        private EditCharacteristicsViewModel ViewModel { get; set; }

        public int StructureId
        {
            get => _structureId;
            // Every assignment reloads, even when the id is unchanged.
            set
            {
                _structureId = value;
                LoadData();
            }
        }

        public CharacteristicsEditView(Context context) : base(context) => Initialize();

        public CharacteristicsEditView(Context context, IAttributeSet attrs) : base(context, attrs) => Initialize();

        public CharacteristicsEditView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Initialize();

        private void Initialize()
        {
            // The adapter holds this view only through a weak reference, so it does not keep the
            // view alive.
            this._adapter = new CharacteristicsAdapter
            {
                Handler = new WeakReference<ICharacteristicEditHandler>(this)
            };
            SetAdapter(this._adapter);
            SetLayoutManager(new LinearLayoutManager(this.Context));
        }

        private async void LoadData()
        {
            try
            {
                // The view model is resolved on the first load only and reused by later loads.
                if (this.ViewModel == null)
                    this.ViewModel = Resolve<EditCharacteristicsViewModel>();
                await this.ViewModel.Init(this.StructureId);
                this.LoadView();
            }
            catch (Exception e)
            {
                // Failures from resolving or Init go to the shared exception helper, which gets
                // the view model and context.
                e.HandleException(this.ViewModel, this.Context);
            }
        }

        private async void LoadView()
        {
            await this._adapter.SetCharacteristicCategories(this.ViewModel.CharacteristicCategories);
            // The whole list is redrawn after the categories are replaced.
            this._adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// This overload only updates the view model and does not redraw the list.
        /// </summary>
        public async void SetValue(CharacteristicDetail characteristic, CharacteristicValue value) => await this.ViewModel.SetValue(characteristic, value);

        public async void SetValue(CharacteristicDetail characteristic, String value)
        {
            await this.ViewModel.SetValue(characteristic, value);
            // The list is redrawn after the string value is stored.
            this._adapter.NotifyDataSetChanged();
        }
    }
}
