/*
 * Records timed log entries for an inspection, optionally per structure and log type, with the
 * user's position at start and stop. SaveUserLocation first initializes the location service. It
 * then either inserts a log whose Start equals Stop, or closes the matching open log by stamping
 * the current time and stop coordinates. An entry counts as open exactly while Start equals Stop,
 * which ties the create path to the lookup used when closing. Coordinates are stored as a
 * culture-invariant "latitude,longitude" string.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;

namespace Milanor.Building.App.DAL
{
	internal class InspectionLogService : BaseService, IInspectionLogService
	{
		readonly ILocationService _locationService;
		public InspectionLogService(IBuildingDatabase database, IErrorService errorService, ILocationService locationService) : base(database, errorService)
		{
			_locationService = locationService;
		}

		public async Task SaveUserLocation(int inspectionId, int? structureId, InspectionLogType inspectionLogType, InspectionLogActionType inspectionLogActionType)
		{
			try
			{
				await Task.Run(() => _locationService.InitializeIfNeeded()).ConfigureAwait(false);
				var userLocation = _locationService.CurrentLocation;

				// Any action type other than New is treated as closing the open log.
				if (inspectionLogActionType == InspectionLogActionType.New)
				{
					await CreateNewInspectionLog(inspectionId, structureId,	inspectionLogType, userLocation).ConfigureAwait(false);
				}
				else 
				{
					await Task.Run(() =>
					{
						var inspectionLog = GetInspectionLogForUpdate(inspectionId, structureId, inspectionLogType);
						// When no open log exists for this inspection, structure and type, there
						// is nothing to close, so the call does nothing.
						if (inspectionLog != null)
						{
							inspectionLog.Stop = DateTime.Now;
							inspectionLog.StopCoordinates = userLocation.Latitude == null ? null 
																					      : GetCoordinates(userLocation.Latitude, userLocation.Longitude);
							Update(inspectionLog);
						}
					});
				}

			}
			catch (Exception exception)
			{
				// Errors go to the handler and its result is not thrown, so unless it throws,
				// callers see a completed task.
				HandleException(exception, $"Failed to save user location for inspection with Id '{inspectionId}' on structureId '{structureId}'");
			}
		}

		/// <summary>
		/// Finds the first log that is still open, meaning its Start equals its Stop because
		/// creation sets both to the same instant. Closing moves Stop forward, so that log no
		/// longer matches.
		/// </summary>
		private InspectionLog GetInspectionLogForUpdate(int inspectionId, int? structureId, InspectionLogType inspectionLogType)
		{
			return Database.Table<InspectionLog>()
						   .FirstOrDefault(s => s.InspectionId == inspectionId 
											 && s.StructureId == structureId
											 && s.Type == inspectionLogType
											 && s.Start == s.Stop
						   );
		}

		private async Task CreateNewInspectionLog(int inspectionId, int? structureId, InspectionLogType inspectionLogType, Location userLocation)
		{
			try
			{
				var dateTimeNow = DateTime.Now;
				var inspectionLog = new InspectionLog
				{
					InspectionId = inspectionId,
					StructureId = structureId,
					Type = inspectionLogType,
					Start = dateTimeNow,
					Stop = dateTimeNow,
					StartCoordinates = GetCoordinates(userLocation.Latitude, userLocation.Longitude),
					StopCoordinates = GetCoordinates(userLocation.Latitude, userLocation.Longitude)
				};
				await Database.InsertAsync(inspectionLog);
			}
			catch(Exception exception)
			{
				throw HandleException(exception, $"Error creating a new inspection log for inspectionId:'{inspectionId}', structueId:'{structureId}, inspectionLogType:'{inspectionLogType}");
			}
		}
		 
		/// <summary>
		/// Returns null unless both values are present. For latitude 47.5 and longitude 8.25 it
		/// yields "47.5,8.25". The invariant culture keeps the decimal point from becoming a comma
		/// that would clash with the separator.
		/// </summary>
		static string GetCoordinates(double? latitude, double? longitude)
		{
			if (latitude.HasValue && longitude.HasValue)
			{
				var invariantCulture = System.Globalization.CultureInfo.InvariantCulture;
				return latitude.Value.ToString(invariantCulture) + "," + longitude.Value.ToString(invariantCulture);
			}
			return null;
		}

		public InspectionLog Get(int inspectionLogId, bool allowDeleted = false)
		{
			try
			{
				return Database.Get<InspectionLog>(inspectionLogId, allowDeleted);	
			}
			catch(Exception exception)
			{
				throw HandleException(exception, $"Error retrieving inspectionLog by inspectionLogId'{inspectionLogId}'");
			}
		}

		public void Update(InspectionLog inspectionLog)
		{
			try
			{
				// Reads the stored row including deleted ones, so a soft-deleted log is found and
				// left unchanged instead of being written back.
				var dbInspectionLog = Database.Get<InspectionLog>(inspectionLog.Id.Value, true);
				// do not change a deleted item
				if(dbInspectionLog.IsDeleted)
					return;
				// do not save if we have not updated anything, we need to save time, as part of mssql optimization
				if(!inspectionLog.Equals(dbInspectionLog))
					Database.Update(inspectionLog);
				else
					Console.WriteLine("Don's save inspecitonLog, its the same as the db's current");
			}
			catch(Exception exception)
			{
				throw HandleException(exception, $"Error updating inspectionLog with inspectionLogId:'{inspectionLog.Id}'");
			}
		}

		/// <summary>Deletes all the inspectionlogs for a specfic inspection
		/// When this a http request to "DELETE  api/inspection/{inspectionId}" has been made to the server, it does not delete inspectionDependencies,
		/// so we need to delete them manually
		/// </summary>
		/// <param name="inspectionId">The Id of the inspection you want to delete inspectionlogs for </param>
		public void DeleteInspectionLogsForInspection(int inspectionId)
		{
			// Removes each log of the inspection one at a time through Database.Delete, using its
			// Id.
			var inspectionLogs = Database.Table<InspectionLog>().Where(s => s.InspectionId == inspectionId);

			foreach (var il in inspectionLogs)
			{
				Database.Delete<InspectionLog>(il.Id.Value);
			}
		}
	}
}
