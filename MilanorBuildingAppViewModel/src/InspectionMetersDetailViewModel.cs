/*
 * Drives the meters view of an inspection. Load fetches the inspection, initialises the location
 * service, marks the inspection in progress unless it is locked, and lists its meter readings into
 * Meters. SortMetersBy then regroups Meters into MetersDictionary by location, private unit or
 * meter type. The setters find a reading in Meters by its id, change it in memory and persist it
 * through the meter or multimedium service, so Load must have run first. Errors in the setters are
 * passed to HandleException without being rethrown, while Load, CancelInspection and AddMeterAsync
 * rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.Interfaces;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Service;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel
{
    public class InspectionMetersDetailViewModel : InspectionDetailViewModel, IMeterReadingViewModel, IAddMeterViewModel
    {
        /// <summary>
        /// Chooses which grouping SortMetersBy builds into MetersDictionary.
        /// </summary>
        public enum MetersSortingType
        {
            Location,
            PrivateUnit,
            Type
        }

        private readonly IMultimediumService _multimediumService;
        private readonly IMeterService _meterService;
        private readonly IInspectionService _inspectionService;
        private readonly ILocationService _locationService;
        private readonly IAppProperties _appProperties;
        private readonly IInspectionLogService _inspectionLogService;
        private readonly IProductsService _productsService;

        public InspectionMetersDetailViewModel(
            IMultimediumService multimediumService,
            IMeterService meterService,
            IErrorService errorService,
            IInspectionStructureService inspectionStructureService,
            IReadOnlyUserStoreService userStoreService,
            IInspectionService inspectionService,
            ILocationService locationService,
            IAppProperties appProperties,
            IInspectionLogService inspectionLogService,
            IProductsService productsService, IStructureService structureService)
            : base(errorService, userStoreService, inspectionStructureService, structureService)
        {
            _multimediumService = multimediumService;
            _meterService = meterService;
            _inspectionService = inspectionService;
            _appProperties = appProperties;
            _inspectionLogService = inspectionLogService;
            _locationService = locationService;
            _productsService = productsService;
            Title = Localization.Meters;
        }

        public Inspection Inspection { get; private set; }
        public List<MeterReadingDetail> Meters { get; private set; }
        /// <summary>
        /// Built only by SortMetersBy; it stays null until that method is called with Meters
        /// loaded.
        /// </summary>
        public Dictionary<ItemKey, List<MeterReadingDetail>> MetersDictionary { get; private set; }

        public override int InspectionId => Inspection.Id.Value;
        /// <summary>
        /// The inspection's root structure serves as the structure here, and StructureType is
        /// reported as Undefined.
        /// </summary>
        public override int StructureId => Inspection.RootStructureId;
        public override InspectionType InspectionType => Inspection.Type;
        public override StructureType StructureType => StructureType.Undefined;

        public async Task Load(int inspectionId)
        {
            try
            {
                await Task.Run(() =>
                {
                    Inspection = _inspectionService.Get(inspectionId);
                    _locationService.InitializeIfNeeded();
                });

                // A locked inspection keeps its current status; any other is set in progress
                // before the meters are listed.
                if (Inspection.FlowStatus != InspectionFlowStatus.Locked)
                {
                    await _inspectionService.SetInProgress(inspectionId);
                }

                // Awaited directly after the status change, not inside the background block.
                Meters = await _meterService.ListByInspection(inspectionId);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed initalising Inspection apartmentdetailviewmodel with inspectionId:'{inspectionId}'");
            }
        }

        public void SortMetersBy(MetersSortingType type)
        {
            // With no loaded meters, nothing is built and MetersDictionary keeps its previous
            // value.
            if (Meters == null)
            {
                return;
            }

            switch (type)
            {
                case MetersSortingType.Location:
                    MetersDictionary = GetSortedMetersByLocation();
                    break;
                case MetersSortingType.PrivateUnit:
                    MetersDictionary = GetSortedMetersByApartment();
                    break;
                case MetersSortingType.Type:
                    MetersDictionary = GetSortedMetersByType();
                    break;
                // Any other value leaves MetersDictionary unchanged.
                default:
                    break;
            }
        }

        public async Task SetMeterValue(int meterReadingId, string value)
        {
            try
            {
                await Task.Run(() =>
                {
                    // Single throws if no reading or more than one reading has this id. That
                    // exception is caught below and handled without a rethrow, so the caller sees
                    // no failure.
                    var meter = Meters.Single(m => m.MeterReading.Id == meterReadingId).MeterReading;
                    meter.Value = value;
                    // The reading time is stamped with the current UTC time only when none is set
                    // yet; later value changes keep the existing time.
                    if (!meter.DateTime.HasValue)
                    {
                        meter.DateTime = DateTime.UtcNow;
                    }
                    _meterService.UpdateMeterReading(meter);
                });
            }
            catch (Exception ex)
            {
                HandleException(ex, $"Failed setting meterReadingValue value:'{value}', meterReadingId:'{meterReadingId}', inspectionId:'{Inspection?.Id}'");
            }
        }

        public async Task SetMeterDateTime(int meterReadingId, DateTime? dateTime)
        {
            try
            {
                await Task.Run(() =>
                {
                    var meter = Meters.Single(m => m.MeterReading.Id == meterReadingId);
                    // A null dateTime clears the time, and a later SetMeterValue then stamps it
                    // again with UTC now.
                    meter.MeterReading.DateTime = dateTime;
                    _meterService.UpdateMeterReading(meter.MeterReading);
                });
            }
            catch (Exception ex)
            {
                HandleException(ex, $"Failed setting meterReadingValue dateTime:'{dateTime}', meterReadingId:'{meterReadingId}', inspectionId:'{Inspection?.Id}'");
            }
        }

        public async Task SetMeterReadingMultimedium(int meterReadingId, PictureData pictureData)
        {
            try
            {
                // The reading is looked up on the caller's thread, before the background deletion
                // starts.
                var meterDetails = Meters.Single(m => m.MeterReading.Id == meterReadingId);
                await Task.Run(() =>
                {
                    // Any existing picture is deleted first, so a reading holds at most one
                    // multimedium. Passing null therefore only deletes.
                    if (meterDetails.MeterReadingMultimedium != null)
                    {
                        _multimediumService.Delete(meterDetails.MeterReadingMultimedium.Id.Value);
                        meterDetails.MeterReadingMultimedium = null;
                    }
                });
                if (pictureData != null)
                {
                    // DateTaken uses local time, unlike the UTC stamp that SetMeterValue puts on
                    // readings.
                    var multimedium = new Multimedium { DateTaken = DateTime.Now, Type = Milanor.Common.Enums.MultimediumType.Bitmap };
                    await _multimediumService.InsertFor<MeterReading>(multimedium, pictureData, meterReadingId);
                    // Assigned only after the insert completes. If the insert throws, the old
                    // picture is already deleted and the reading is left without one.
                    meterDetails.MeterReadingMultimedium = multimedium;
                }
                else
                {
                    meterDetails.MeterReadingMultimedium = null;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, $"Failed setting/deleting meterreading multimedium to meterReadingId:'{meterReadingId}', inspectionId:'{Inspection?.Id}'");
            }
        }

        public async Task DeleteMeterReadingMultimedium(int meterReadingId)
        {
            // Deletion reuses the setter's null path, so it has the same no-rethrow error
            // handling.
            await SetMeterReadingMultimedium(meterReadingId, null);
        }

        private Dictionary<ItemKey, List<MeterReadingDetail>> GetSortedMetersByApartment()
        {
            // Readings with a private unit are grouped by unit id, and each group is labelled with
            // its first member's PrivateUnitLabel. For example, readings on units 5, 5 and 7 give
            // two entries holding 2 and 1 readings.
            var meterDictionary = Meters.Where(m => m.MeterDetail.Meter.ApartmentStructureId.HasValue).GroupBy(m => m.MeterDetail.Meter.ApartmentStructureId).ToDictionary(m => new ItemKey { Label = m.First().MeterDetail.PrivateUnitLabel }, m => m.ToList());

            // Readings without a unit are collected under a single Unknown entry, which is added
            // only when at least one such reading exists.
            var unknownList = Meters.Where(m => !m.MeterDetail.Meter.ApartmentStructureId.HasValue).ToList();
            if (unknownList.Any())
            {
                meterDictionary.Add(new ItemKey { Label = Localization.Unknown }, unknownList);
            }
            return meterDictionary;
        }

        private Dictionary<ItemKey, List<MeterReadingDetail>> GetSortedMetersByLocation()
        {
            // Same scheme as the unit grouping, keyed on location id and labelled with the first
            // reading's LocationPath.
            var meterDictionary = Meters.Where(m => m.MeterDetail.Meter.LocationStructureId.HasValue).GroupBy(m => m.MeterDetail.Meter.LocationStructureId).ToDictionary(m => new ItemKey { Label = m.First().MeterDetail.LocationPath }, m => m.ToList());

            // Readings without a location go to an Unknown entry only when there is at least one.
            var unknownList = Meters.Where(m => !m.MeterDetail.Meter.LocationStructureId.HasValue).ToList();
            if (unknownList.Any())
            {
                meterDictionary.Add(new ItemKey { Label = Localization.Unknown }, unknownList);
            }
            return meterDictionary;
        }

        private Dictionary<ItemKey, List<MeterReadingDetail>> GetSortedMetersByType()
        {
            // Every reading has a type, so this grouping has no Unknown entry; labels are the
            // translated type names.
            return Meters.GroupBy(m => m.MeterDetail.Meter.Type)
                .ToDictionary(m => new ItemKey { Label = m.First().MeterDetail.Meter.Type.GetTranslation() }, m => m.ToList());
        }

        /// <summary>
        /// Logs the cancellation, clears the inspection logs, then cancels, in that order; failures
        /// are logged and rethrown.
        /// </summary>
        public async Task CancelInspection()
        {
            try
            {
                // Needs a loaded Inspection. A null Inspection throws here and is reported with an
                // empty id in the message.
                await _inspectionLogService.SaveUserLocation(Inspection.Id.Value, null, InspectionLogType.InspectionCancelled, InspectionLogActionType.InspectionEnd).ConfigureAwait(false);
                await Task.Run(() =>
                {
                    _inspectionLogService.DeleteInspectionLogsForInspection(Inspection.Id.Value);
                });
                // Cancellation is awaited as its own asynchronous call after the log-deletion task
                // has finished.
                await _inspectionService.CancelInspection(Inspection.Id.Value);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed cancelling Inspection with inspectionId:'{Inspection?.Id}'");
            }
        }

        public bool AskedCameraPermission
        {
            // Reads and writes the flag on IAppProperties directly, so any other user of those
            // properties shares the value.
            get => _appProperties.AskedCameraPermission;
            set => _appProperties.AskedCameraPermission = value;
        }

        public bool DoesUserHaveAccessToPixometer()
        {
            // Whether the meter reading tool is available depends only on the products service's
            // answer.
            return _productsService.HasAccessToPixometer();
        }

        public async Task<Meter> AddMeterAsync(MeterType meterType)
        {
            try
            {
                // The new meter is attached to the inspection's root structure and labelled with
                // its translated type. It takes its location from the last loaded reading's meter,
                // or none when Meters is null or empty. This method does not add the meter to
                // Meters.
                var meter = new Meter { Label = meterType.GetTranslation(), BuildingStructureId = StructureId, Type = meterType, LocationStructureId = Meters?.LastOrDefault()?.MeterDetail.Meter?.LocationStructureId };
                await _meterService.Add(meter);
                return meter;
            }
            catch (Exception ex)
            {
                // Unlike the setters, a failure here is rethrown, so the caller gets no meter
                // back.
                throw HandleException(ex, $"Failed adding a meter of type:'{meterType}' to buildingStructureId:'{StructureId}'");
            }
        }
    }
}
