/*
 * Backs the inspection list. LoadInspections fills Inspections on a background thread.
 * CancelInspection records the cancellation, then clears that inspection's logs and cancels it.
 * The remaining members answer report, permission and device questions for a given inspection id.
 * Failures in loading, cancelling and report lookup go through the base class's HandleException,
 * and its result is thrown to the caller.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class InspectionListViewModel : BaseViewModel
    {
        private readonly IInspectionService _inspectionService;
        private readonly IInspectionLogService _inspectionLogService;
        private readonly IAppProperties _appProperties;

        /// <summary>
        /// Null until LoadInspections completes; each call replaces the whole list.
        /// </summary>
        public List<InspectionDetail> Inspections { get; private set; }

        public InspectionListViewModel(IInspectionService inspectionService,
                                       IErrorService errorService,
                                       IReadOnlyUserStoreService userStoreService,
                                       IInspectionLogService inspectionLogService,
                                       IAppProperties appProperties)
            : base(errorService, userStoreService)
        {
            _inspectionService = inspectionService;
            _inspectionLogService = inspectionLogService;
            _appProperties = appProperties;
        }

        public async Task LoadInspections(bool completedInspections)
        {
            try
            {
                await Task.Run(() =>
                {
                    Inspections = _inspectionService.List(completedInspections, true);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading inspections completedInspections:'{completedInspections}'");
            }
        }

        public async Task CancelInspection(int inspectionId)
        {
            try
            {
                // The cancellation entry is written before the logs are deleted and the inspection
                // is cancelled. ConfigureAwait(false) lets the following steps continue off the
                // caller's context.
                await _inspectionLogService.SaveUserLocation(inspectionId, null, InspectionLogType.InspectionCancelled, InspectionLogActionType.InspectionEnd).ConfigureAwait(false);
                await Task.Run(() =>
                {
                    // Logs are deleted before the inspection itself is cancelled, both within one
                    // background task.
                    _inspectionLogService.DeleteInspectionLogsForInspection(inspectionId);
                    _inspectionService.CancelInspection(inspectionId);
                });
            }
            catch (Exception ex)
            {
                // As with the load methods, the result is rethrown, so callers are told
                // that cancelling failed.
                throw HandleException(ex, $"Failed cancelling Inspection with inspectionId:'{inspectionId}'");
            }
        }

        public List<ReportType> GetAvailableReportsFor(int inspectionId)
        {
            try
            {
                // Unlike the other calls, this runs synchronously on the caller's thread.
                return _inspectionService.GetGeneratedReportTypes(inspectionId);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Error during getting available ReportTypes for inspectionId{inspectionId}");
            }
        }

        /// <summary>
        /// True when the current login holds the permissions that the execute-inspection rule
        /// returns.
        /// </summary>
        public bool CanCreateInpection => CurrentLogin.CheckPermission(Common.Rules.Business.PermissionBusinessRules.GetExecuteInspectionPermissions());

        public bool IsCurrentDeviceTokenMatchInspectionDeviceToken(int inspectionId)
        {
            // Fetches the inspection on every call and compares its stored device token with this
            // device's token. An inspection started on another device gives false.
            return _inspectionService.Get(inspectionId).DeviceToken == _appProperties.DeviceToken;
        }
    }
}
