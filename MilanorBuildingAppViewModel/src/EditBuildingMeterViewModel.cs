/*
 * Loads one meter and the context needed to edit it, then saves or deletes it through the meter
 * service. Init must run first: on a background thread it fetches the meter, its private-unit
 * label, its location path and the building summary, plus the previous reading and its media when
 * an inspection id is given. After that load, SetPermissions decides which fields the view may
 * edit. Save and Delete then act on the Meter instance that Init filled and the view changed. Each
 * public method rethrows whatever HandleException returns for a failure.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class EditBuildingMeterViewModel : BaseViewModel
    {
        IMeterService _meterService;
        IMultimediumService _multimediumService;
        IStructureService _structureService;
        IBuildingService _buildingService;

        public Meter Meter { get; private set; }
        public string MeterPrivateUnitLabel { get; private set; }
        public string LocationLabel { get; private set; }
        public MeterReading PreviousMeterReading { get; private set; }
        public Multimedium PreviousMeterReadingMultimedium { get; set; }
        public BuildingSummary BuildingSummary { get; set; }

        public bool ShowPreviousMeterReading { get; private set; }
        public bool IsLabelEditable { get; private set; }
        public bool IsCodeEditable { get; private set; }
        public bool IsReferenceEditable { get; private set; }
        public bool IsLocationEditable { get; private set; }
        public bool IsPrivateUnitEditable { get; private set; }
        public bool IsProviderEditable { get; private set; }
        public bool IsCommentEditable { get; private set; }
        public bool IsDeletable { get; private set; }

        public EditBuildingMeterViewModel(IMeterService meterService,
            IMultimediumService multimediumService, 
            IStructureService structureService,
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService,
            IBuildingService buildingService)
            : base(errorService, userStoreService)
        {
            _meterService = meterService;
            _multimediumService = multimediumService;
            _structureService = structureService;
            _buildingService = buildingService;
        }

        /// <summary>
        /// Runs the service calls through Task.Run and sets permissions only after they finish. The
        /// inspectionId both turns on the previous-reading lookup and switches the permission mode.
        /// </summary>
        public async Task Init(int meterId, int? inspectionId = null)
        {
            try
            {
                await Task.Run(() =>
                {
                    Meter = _meterService.Get(meterId);

                    // Each optional structure link is looked up only when present, so a communal
                    // meter leaves MeterPrivateUnitLabel null. The ?. also leaves it null when the
                    // structure lookup returns nothing.
                    if (Meter.ApartmentStructureId.HasValue)
                        MeterPrivateUnitLabel = _structureService.Get(Meter.ApartmentStructureId.Value)?.Label;

                    // The location is shown as the full structure path joined with " / " rather
                    // than as a single label.
                    if (Meter.LocationStructureId.HasValue)
                        LocationLabel = _structureService.GetStructurePath(Meter.LocationStructureId.Value, " / ");

                    if (inspectionId.HasValue)
                    {
                        PreviousMeterReading = _meterService.GetPreviousMeterReading(meterId, inspectionId.Value);
                        // SingleOrDefault yields null when the reading has no media and throws
                        // when it has more than one; that exception lands in the catch below.
                        if (PreviousMeterReading != null)
                            PreviousMeterReadingMultimedium = _multimediumService.ListByMeterReading(PreviousMeterReading.Id.Value).SingleOrDefault();
                    }

                    BuildingSummary = _buildingService.Get(Meter.BuildingStructureId);
                });

                SetPermissions(inspectionId.HasValue);
            }
            catch (Exception ex)
            {
                // Wraps any load failure, including one raised inside Task.Run, with the meter id
                // for context.
                throw HandleException(ex, $"Failed loading edit building meter with meterId:'{meterId}'");
            }
        }

        public void Save()
        {
            try
            {
                // Persists the Meter object as it was edited in place, so Save expects Init to
                // have set it.
                _meterService.Update(Meter);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed updating meter with id:'{Meter?.Id}'");
            }
        }

        public void Delete()
        {
            try
            {
                _meterService.Delete(Meter.Id.Value);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed deleting meter with id:'{Meter?.Id}'");
            }
        }

        /// <summary>
        /// During an inspection, only code, reference, provider and comment stay editable, the
        /// previous reading is shown and deletion is blocked. Outside an inspection, every field is
        /// editable, the previous reading is hidden and the meter can be deleted.
        /// </summary>
        private void SetPermissions(bool duringInspection)
        {
            if (duringInspection)
            {
                IsLabelEditable = false;
                IsLocationEditable = false;
                IsPrivateUnitEditable = false;

                IsCodeEditable = true;
                IsReferenceEditable = true;
                IsProviderEditable = true;
                IsCommentEditable = true;
                ShowPreviousMeterReading = true;

                IsDeletable = false;
            }
            else
            {
                IsLabelEditable = true;
                IsLocationEditable = true;
                IsPrivateUnitEditable = true;

                IsCodeEditable = true;
                IsReferenceEditable = true;
                IsProviderEditable = true;
                IsCommentEditable = true;
                ShowPreviousMeterReading = false;

                IsDeletable = true;
            }
        }
    }
}
