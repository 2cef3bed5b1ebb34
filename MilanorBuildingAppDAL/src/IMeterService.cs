/*
 * Declares meter upkeep and readings: adding, updating, deleting and reading meters, listing them
 * by building or private unit, updating a reading, and listing readings per inspection or per
 * apartment in an inspection.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IMeterService
    {
        Task Add(Meter meter);
        void Update(Meter meter);
        void Delete(int meterId);
        List<MeterDetail> List(int rootStructureId);
        List<Meter> ListByPrivateUnit(int structureId);
        Meter Get(int meterId);
        void UpdateMeterReading(MeterReading meterReading);
        Task<List<MeterReadingDetail>> ListByApartment(int inspectionId, int apartmentStructureId);
        Task<List<MeterReadingDetail>> ListByInspection(int inspectionId);
        /// <summary>
        /// Takes both meter and inspection ids, so the earlier reading is found relative to that
        /// inspection.
        /// </summary>
        MeterReading GetPreviousMeterReading(int meterId, int inspectionId);
    }
}
