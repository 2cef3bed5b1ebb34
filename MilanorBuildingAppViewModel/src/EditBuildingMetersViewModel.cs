/*
 * Lists a building's meters for editing, optionally narrowed to one apartment, and creates new
 * meters and inspections for that building. Load must run before the other members, because it
 * records the building id and apartment id that AddMeterAsync, CreateNewInspection and
 * ShowGrouping read. It also filters the meter list and groups it by whether each meter belongs to
 * an apartment. New meters take their defaults from that loaded state. A new inspection is created
 * through the inspection service and then logged.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.Interfaces;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class EditBuildingMetersViewModel : BaseViewModel, IAddMeterViewModel
    {
        IMeterService _meterService;
        IAppProperties _appProperties;
        IInspectionService _inspectionService;
        IInspectionLogService _inspectionLogService;
        /// <summary>
        /// Set by Load. Null means the whole building is shown and new meters are created as
        /// communal.
        /// </summary>
        int? _apartmentStructureId;

        public List<MeterDetail> Meters { get; private set; }
        public Dictionary<string, List<MeterDetail>> MeterGroups { get; set; }

        public int StructureId { get; private set; }

        public EditBuildingMetersViewModel(IMeterService meterService,
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService,
            IAppProperties appProperties,
            IInspectionService inspectionService,
            IInspectionLogService inspectionLogService)
            : base(errorService, userStoreService)
        {
            _meterService = meterService;
            _appProperties = appProperties;
            _inspectionService = inspectionService;
            _inspectionLogService = inspectionLogService;
        }

        public async Task Load(int buildingStructureId, int? apartmentStructureId = null)
        {
            try
            {
                // Set before the background work so the error message below still carries the id
                // if loading fails.
                StructureId = buildingStructureId;
                await Task.Run(() =>
                {
                    Meters = _meterService.List(buildingStructureId);
                    _apartmentStructureId = apartmentStructureId;

                    // Meters with no apartment never equal a given apartment id, so an apartment
                    // view contains only that apartment's private meters.
                    if (apartmentStructureId.HasValue)
                        Meters = Meters.Where(m => m.Meter.ApartmentStructureId == apartmentStructureId).ToList();

                    // Each meter goes under the localized private or communal heading, and the
                    // headings are ordered as strings, so group order follows the translated text.
                    // A heading with no meters is absent from the dictionary.
                    MeterGroups = Meters.ToLookup(
                        m => m.Meter.ApartmentStructureId.HasValue ? Localization.PrivateMeters : Localization.CommunalMeters, 
                        m => m)
                    .OrderBy(e => e.Key)
                    .ToDictionary(m => m.Key, m => m.ToList());
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading edit building meters for buildingStructureId:'{StructureId}'");
            }
        }

        public async Task<Meter> AddMeterAsync(MeterType meterType)
        {
            try
            {
                // The label defaults to the translated meter type, and the location is copied from
                // the last loaded meter. With no meters loaded, or Meters still null, the location
                // stays null.
                Meter meter = new Meter() 
                {
                    Label = EnumTranslations.GetTranslation(meterType),
                    BuildingStructureId = StructureId,
                    Type = meterType,
                    ApartmentStructureId = _apartmentStructureId,
                    LocationStructureId = Meters?.LastOrDefault()?.Meter?.LocationStructureId ?? null
                };

                await _meterService.Add(meter);

                return meter;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed adding a meter of type:'{meterType}' to buildingStructureId:'{StructureId}'");
            }
        }


        public async Task<Inspection> CreateNewInspection(InspectionType inspectionType, int? templateChecklistId)
        {
            Inspection newInspection = new Inspection()
            {
                Type = inspectionType,
                RootStructureId = StructureId,
                DeviceToken = _appProperties.DeviceToken,
                ScheduledOn = DateTime.Now,
                ExecutorLoginId = CurrentLogin.Id,
                FlowStatus = InspectionFlowStatus.Pending,
                TemplateChecklistNodeId = templateChecklistId
            };

            await _inspectionService.CreateNewInspection(newInspection);
            // Reads Id after the create call, so that call must have assigned it before the
            // creation log entry is written.
            await _inspectionLogService.SaveUserLocation(newInspection.Id.Value, null, InspectionLogType.Undetermined, InspectionLogActionType.Created);

            return newInspection;
        }


        /// <summary>
        /// Grouping is offered only for the whole-building view, since an apartment view holds just
        /// that apartment's meters.
        /// </summary>
        public bool ShowGrouping()
        {
            return !_apartmentStructureId.HasValue;
        }
    }

}
