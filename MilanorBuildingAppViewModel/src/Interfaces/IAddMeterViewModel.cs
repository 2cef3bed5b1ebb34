/*
 * Adds a meter of a given type to the structure identified by StructureId.
 */
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel.Interfaces
{
    public interface IAddMeterViewModel
    {
        int StructureId { get; }

        Task<Meter> AddMeterAsync(MeterType meterType);
    }
}
