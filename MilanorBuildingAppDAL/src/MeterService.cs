/*
 * Reads and writes meters and their readings in the building database, and each public method
 * rethrows any failure as the exception HandleException builds, with a message naming the ids
 * involved. Meter lists for a building or site come from one SQL query that joins each meter to
 * its structure. Each meter is then given a private unit label and a location path from the
 * structure service. The inspection lists go further: for each meter they find or create the
 * reading of that inspection, then attach the newest reading from any other inspection and the
 * reading's multimedium. Listing readings for an inspection can therefore write new empty readings
 * to the database.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.DAL
{
    internal class MeterService : BaseService, IMeterService
    {
        /// <summary>
        /// Supplies the private unit labels and location paths added to each meter detail.
        /// </summary>
        private readonly IStructureService _structureService;
        /// <summary>
        /// Used only to find the multimedium attached to a meter reading.
        /// </summary>
        private readonly IMultimediumService _multimediumService;

        /// <summary>
        /// Selects meters whose structure has a building or site id equal to the single argument,
        /// so one root id selects a building or a whole site; ?1 appears twice but binds the same
        /// value. For root 7, a meter on a structure with BuildingStructureId 7, or with
        /// SiteStructureId 7, is returned; meters flagged deleted are not.
        /// </summary>
        private const string MetersByBuildingOrSiteQuery = "SELECT m.* FROM Meter m JOIN Structure s on m.BuildingStructureId = s.Id WHERE (s.BuildingStructureId = ?1 OR s.SiteStructureId = ?1) AND m.IsDeleted = 0";

        public MeterService(IMultimediumService multimediumService, IBuildingDatabase database, IErrorService errorService, IStructureService structureService) : base(database, errorService)
        {
            _structureService = structureService;
            _multimediumService = multimediumService;
        }

        public async Task Add(Meter meter)
        {
            try
            {
                await Database.InsertAsync(meter);
            }
            catch (Exception e)
            {
                // HandleException builds the exception that is thrown, so callers see the wrapped
                // error rather than the database's own; every public method here follows the same
                // pattern.
                throw HandleException(e, "Error adding meter");
            }
        }

        public void Update(Meter meter)
        {
            try
            {
                Database.Update(meter);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error updating issue, with Id:'{meter?.Id}'");
            }
        }

        public void Delete(int meterId)
        {
            try
            {
                Database.Delete<Meter>(meterId);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error deleting meter, with Id:'{meterId}'");
            }
        }

        public List<MeterDetail> List(int rootStructureId)
        {
            try
            {
                var meterList = Database.Query<Meter>(MetersByBuildingOrSiteQuery, rootStructureId).ToList();
                var meterDetailList = new List<MeterDetail>();
                foreach (var meter in meterList)
                {
                    var meterDetail = new MeterDetail()
                    {
                        Meter = meter
                    };

                    // Each meter costs up to two structure-service calls, one for the apartment
                    // label and one for the location path; a meter with neither keeps both fields
                    // unset.
                    if (meter.ApartmentStructureId.HasValue) meterDetail.PrivateUnitLabel = _structureService.Get(meter.ApartmentStructureId.Value).Label;
                    // This path is built without the root label, unlike the one in the inspection
                    // detail list.
                    if (meter.LocationStructureId.HasValue) meterDetail.LocationPath = _structureService.GetStructurePath(meter.LocationStructureId.Value);

                    meterDetailList.Add(meterDetail);
                }

                return meterDetailList;
            }
            catch (Exception  e)
            {
                throw HandleException(e, $"Error retrieving a list meters, with rootStructureId:'{rootStructureId}'");
            }
        }

        public List<Meter> ListByPrivateUnit(int structureId)
        {
            try
            {
                // Matches on the apartment structure only, unlike List, which starts from a
                // building or site root; deleted meters are left out.
                var meterList = Database.Table<Meter>().Where(m => m.IsDeleted == false && m.ApartmentStructureId == structureId).ToList();
                return meterList;
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error retrieving a list meters, with structureId:'{structureId}'");
            }
        }

        public Meter Get(int meterId)
        {
            try
            {
                return Database.Get<Meter>(meterId);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error retrieving meter, with id:'{meterId}'");
            }
        }

        public void UpdateMeterReading(MeterReading meterReading)
        {
            try
            {
                Database.Update(meterReading);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error updating meterreading, with id:'{meterReading?.Id}'");
            }
        }

        public async Task<List<MeterReadingDetail>> ListByApartment(int inspectionId, int apartmentStructureId)
        {
            try
            {
                // The table query runs on a thread-pool thread, and ConfigureAwait(false) lets the
                // rest of the method continue off the caller's context.
                var meters = await Task.Run(() => Database.Table<Meter>().Where(m => m.IsDeleted == false && m.ApartmentStructureId == apartmentStructureId).ToList()).ConfigureAwait(false);
                return await MeterReadingDetailListForMeters(meters, inspectionId);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error retrieving meterreading details by apartment apartmentStructureId:'{apartmentStructureId}' and inspectionId:'{inspectionId}'");
            }
        }

        public async Task<List<MeterReadingDetail>> ListByInspection(int inspectionId)
        {
            // Declared outside the try so the error message can name the root id once it is
            // loaded; it stays null there if loading the inspection fails.
            int? rootStructureId = null;
            try
            {
                rootStructureId = await Task.Run(() => { return Database.Get<Inspection>(inspectionId).RootStructureId; }).ConfigureAwait(false);
                // The inspection's root id, which may be a building or a site, drives the same
                // query as List.
                var meters = Database.Query<Meter>(MetersByBuildingOrSiteQuery, rootStructureId).ToList();

                return await MeterReadingDetailListForMeters(meters, inspectionId);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error retrieving meterreading details by rootStructureId:'{rootStructureId}' and inspectionId:'{inspectionId}'");
            }
        }

        public MeterReading GetPreviousMeterReading(int meterId, int inspectionId)
        {
            try
            {
                // Returns the reading with the newest DateTime among the meter's non-deleted
                // readings from any other inspection, or null if there is none; the detail list
                // below repeats this query inline.
                var lastMeterReading = Database.Table<MeterReading>().Where(m => m.IsDeleted == false && m.MeterId == meterId && m.InspectionId != inspectionId).OrderByDescending(m => m.DateTime).FirstOrDefault();
                return lastMeterReading;
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error retrieving previous meterreading by meterId:'{meterId}' and inspectionId:'{inspectionId}'");
            }
        }

        /// <summary>
        /// Builds the meter reading details of the given meters for an inspection.
        /// A meter without a reading for the inspection gets a new, empty reading.
        /// </summary>
        private async Task<List<MeterReadingDetail>> MeterReadingDetailListForMeters(List<Meter> meters, int inspectionId)
        {
            // Meters are handled one after another, each awaited before the next, so the result
            // keeps the order of the meters and the list is never added to concurrently.
            var meterReadingDetailList = new List<MeterReadingDetail>();
            foreach (var meter in meters)
            {
                // Only one reading per meter and inspection is used: the first non-deleted match.
                var meterReading = await Task.Run(() => Database.Table<MeterReading>().FirstOrDefault(m => m.MeterId == meter.Id.Value && m.InspectionId == inspectionId && m.IsDeleted == false)).ConfigureAwait(false);
                if (meterReading == null)
                {
                    meterReading = new MeterReading()
                    {
                        InspectionId = inspectionId,
                        MeterId = meter.Id.Value
                    };
                    // The new reading's Id is read below with Id.Value, so this insert must assign
                    // it; the row stays in the database after the list is returned.
                    await Database.InsertAsync(meterReading).ConfigureAwait(false);
                }
                await Task.Run(() =>
                {
                    // PreviousMeterReading is the same reading GetPreviousMeterReading would
                    // return for this meter and inspection.
                    var meterReadingDetail = new MeterReadingDetail()
                    {
                        MeterDetail = new MeterDetail() { Meter = meter },
                        MeterReading = meterReading,
                        PreviousMeterReading = Database.Table<MeterReading>().Where(m => m.IsDeleted == false && m.MeterId == meter.Id.Value && m.InspectionId != inspectionId).OrderByDescending(m => m.DateTime).FirstOrDefault()
                    };
                    // SingleOrDefault gives null when the reading has no multimedium and throws if
                    // it has more than one, which ends the whole list call with that exception.
                    meterReadingDetail.MeterReadingMultimedium = _multimediumService.ListByMeterReading(meterReading.Id.Value).SingleOrDefault();

                    if (meterReadingDetail.MeterDetail.Meter.ApartmentStructureId.HasValue)
                    {
                        // Here a missing structure gives a null label rather than an exception.
                        meterReadingDetail.MeterDetail.PrivateUnitLabel = _structureService.Get(meterReadingDetail.MeterDetail.Meter.ApartmentStructureId.Value)?.Label;
                    }
                    if (meterReadingDetail.MeterDetail.Meter.LocationStructureId.HasValue)
                    {
                        // The location path here includes the root label, unlike the one built in
                        // List.
                        meterReadingDetail.MeterDetail.LocationPath = _structureService.GetStructurePath(meterReadingDetail.MeterDetail.Meter.LocationStructureId, withRootLabel: true);
                    }
                    meterReadingDetailList.Add(meterReadingDetail);
                });
            }
            return meterReadingDetailList;
        }
    }
}
