/*
 * Keeps the app's local SQLite database in step with the web API and drives the whole sync run
 * from one public entry point. Sync first checks connectivity and the login, then uploads queued
 * errors, fetches reserved ids, pulls server-owned data in a one-way pass and exchanges user data
 * in a two-way pass, then reloads login products and permissions, runs multimedia upload and
 * download, requests report generation and uploads errors again. Local rows are chosen for upload
 * by their ExistsOnServer and IsModified flags, and rows received from the server are written back
 * with those flags reset so they are not sent again. Each pass writes inside one transaction scope
 * and advances its stored timestamp to the server's ServerDateTime only after that scope
 * completes.
 */
using Autofac;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Milanor.Building.App.DAL.WebApi;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Lib;
using Milanor.Building.App.Model.Service;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;
using Milanor.Building.Common.Translations;
using Milanor.Common.Culture;
using Milanor.Common.Enums;
using SQLite;

namespace Milanor.Building.App.DAL
{
	/// <summary>
	/// Database and HandleException come from BaseService. Every network call in this class builds
	/// a fresh WebApiService from appProperties.GetAppInfo(), Database.CurrentLogin and a handler
	/// from _networkClientService, so changes to the current login take effect on the next call.
	/// </summary>
	internal class SyncService :  BaseService, ISyncService
	{
		/// <summary>
		/// Called by Sync with the database and progress reporter right before the one-way pass.
		/// </summary>
		private readonly IReservedIdService reservedIdService;
		/// <summary>
		/// Supplies the API base link, the update URL and app info, and persists the one-way and
		/// two-way sync timestamps plus the version and build of the last successful sync.
		/// </summary>
		private readonly IAppProperties appProperties;
		/// <summary>
		/// Checked against BaseApiLink before any other sync work starts.
		/// </summary>
		private readonly IAppConnectivity appConnectivity;
        /// <summary>
        /// ErrorSync lists queued errors from here, uploads them and clears them once the server
        /// confirms.
        /// </summary>
        private readonly IErrorService errorService;

        /// <summary>
        /// Run by Sync after permissions are reloaded, upload first and then download, both with
        /// the caller's progress reporter.
        /// </summary>
        private readonly IMultimediaUploadSync multimediaUploadSync;
		private readonly IMultimediaDownloadSync multimediaDownloadSync;


        /// <summary>
        /// Reloads login products and permissions after the two-way pass has written its rows.
        /// </summary>
        private readonly ILoginService loginService;
        /// <summary>
        /// Provides the HttpClientHandler for each request; TwoWaySync asks for one with a
        /// ten-minute span, the other calls use the default overload.
        /// </summary>
        private readonly INetworkClientService _networkClientService;

        /// <summary>
        /// Stores the dependencies; database and errorService are also handed to BaseService, which
        /// exposes Database and HandleException.
        /// </summary>
        public SyncService(IAppProperties appProperties, IAppConnectivity appConnectivity, IMultimediaUploadSync multimediaUploadSync, IMultimediaDownloadSync multimediaDownloadSync, IReservedIdService reservedIdService, ILoginService loginService, INetworkClientService networkClientService, 
                                                           IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
		{
            this.loginService = loginService;
            this.reservedIdService = reservedIdService;
			this.appProperties = appProperties;
			this.appConnectivity = appConnectivity;
            this.errorService = errorService;
            this.multimediaUploadSync = multimediaUploadSync;
			this.multimediaDownloadSync = multimediaDownloadSync;
            this._networkClientService = networkClientService;
        }

        /// <summary>
        /// The order of steps is fixed: authentication, first error upload, reserved ids and
        /// one-way pass, two-way pass, login data reload, multimedia, reports, completion notice,
        /// second error upload. This method reports progress Steps 1, 2, 3 and 6 itself, and the
        /// final report carries Finished status with no Step. Any exception inside the try sends an
        /// Error progress report and is rethrown through HandleException with the SyncFailed
        /// message, so a failure in a late step still fails the whole run even though earlier
        /// transactions were already committed.
        /// </summary>
        public async Task Sync(IProgress<SyncProgress> syncProgress = null)
		{
			// This check sits outside the try, so a failed connection test throws a Warning-level
			// exception directly, with no Error progress report and no SyncFailed wrapping.
			if (!appConnectivity.TestConnection(appProperties.BaseApiLink))
				throw new MilanorBuildingException(Localization.NoConnectionMessage, null, ErrorType.Technical, SeverityType.Warning);

            try
            {
                // HandleException is used here only to record a Notice; its return value is
                // discarded and nothing is thrown.
                HandleException(new MilanorBuildingException(Localization.SyncStarted, null, ErrorType.Information, SeverityType.Notice), null);

                syncProgress?.Report(new SyncProgress { Step = 1, Message = Localization.AppSync_Authenticating, SyncStatus = SyncStatus.Running });

                // Any code other than ErrorType.LoggedIn aborts the run, and the thrown exception
                // carries the server's code as its error type before the catch below wraps it
                // again.
                var checkLoginResult = await CheckLogin();
                if (checkLoginResult.Code != ErrorType.LoggedIn) throw HandleException(new MilanorBuildingException(Localization.LoginFailed, null, checkLoginResult.Code, SeverityType.Error), null);

                // Culture and country come from Database.CurrentLogin and are applied only after
                // the server has confirmed the login.
                CultureParser.SetDefaultCulture(Database.CurrentLogin.Culture, Database.CurrentLogin.Country);

                // Uploads errors already queued before the data passes start; ErrorSync rethrows
                // on failure, so a failed upload here stops the sync before any data is exchanged.
                await ErrorSync();

                syncProgress?.Report(new SyncProgress { Step = 2, Message = Localization.AppSync_OneWaySync, SyncStatus = SyncStatus.Running });
                // Reserved ids are fetched before both data passes run.
                await reservedIdService.GetReservedIds(Database, syncProgress);
                await OneWaySync(syncProgress);

                syncProgress?.Report(new SyncProgress { Step = 3, Message = Localization.AppSync_TwoWaySync, SyncStatus = SyncStatus.Running });
                await TwoWaySync(syncProgress);

                // Runs after both data passes, so it reads the login, role and permission rows the
                // one-way pass has just written.
                await loginService.LoadLoginProductsAsync();
                await loginService.LoadPermissionsAsync();

                await multimediaUploadSync.Sync(syncProgress);
                await multimediaDownloadSync.Sync(syncProgress);
                
                // GenerateDocuments is async void and is not awaited: Sync continues at once, and
                // a failure inside it is handled there and never reaches this catch.
                GenerateDocuments();

                // The completion notice is recorded before the second ErrorSync runs.
                HandleException(new MilanorBuildingException (Localization.SyncCompleted, null, ErrorType.Information, SeverityType.Notice), null);

                syncProgress?.Report(new SyncProgress { Step = 6, Message = Localization.AppSync_ErrorSync, SyncStatus = SyncStatus.Running });
                // Uploads errors recorded during this run; if this upload fails, the run is
                // reported as an Error even though all data steps have committed.
                await ErrorSync();

                syncProgress?.Report(new SyncProgress { Message = Localization.AppSync_Completed, SyncStatus = SyncStatus.Finished });

                // Version and build are stored only after every step above has succeeded.
                appProperties.LastSuccessfulSyncAppVersion = appProperties.GetAppInfo().AppVersion;
                appProperties.LastSuccessfulSyncBuildNumber = appProperties.GetAppInfo().BuildNumber;
            }
            catch (Exception exc)
            {
                // The Error report has no Step value, only a message and status.
                syncProgress?.Report(new SyncProgress { Message = Localization.AppSync_Error, SyncStatus = SyncStatus.Error });
                // The caller receives the exception that HandleException returns for this failure,
                // tagged with the SyncFailed message.
                throw HandleException(exc, Localization.SyncFailed);
            }
		}

        /// <summary>
        /// Fetches update info for the given app identifier from IOsAppUpdateURL and lets the first
        /// result compare itself with currentVersion. Returns UpdateType.Unknown when the response
        /// or its first result is null; any exception is rethrown through HandleException.
        /// </summary>
        public async Task<UpdateType> CheckAppUpdate(string appIdentifier, string currentVersion)
        {
            try
            {
                var webApiService = new WebApiService(appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
                var response = await webApiService.Get<AppUpdateResponse>(appProperties.IOsAppUpdateURL + appIdentifier, false);
              
                // Only the first entry of results is consulted; any further entries are ignored.
                if (response != null && response.results[0] != null)
                {
                    return response.results[0].NeedsUpdate(currentVersion);
                }
                return UpdateType.Unknown;
            }
            catch (Exception exc)
            {
                throw HandleException(exc, "App Update Check Failed");
            }
        }

        /// <summary>
        /// Calls account/CheckLogin on a thread-pool task and returns the raw ServiceResponse; Sync
        /// decides by its Code, and only transport or parse failures are rethrown here through
        /// HandleException.
        /// </summary>
        private async Task<ServiceResponse> CheckLogin()
        {
            try
            {
                return await Task.Run(async () =>
                {
                    var webApiService = new WebApiService(appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
                    return await webApiService.Get<ServiceResponse>(appProperties.BaseApiLink + "account/CheckLogin", false);

                });
            }
            catch (Exception exc)
            {
                throw HandleException(exc, "CheckLogin Failed");
            }
        }

        /// <summary>
        /// Pulls server-owned data changed since LastSuccessfullOneWaySync: templates, logins and
        /// roles, business settings, observations, visibility and maintenance team data. Created
        /// rows are inserted first, then modified rows updated, then deleted ids flagged, all in
        /// one transaction scope. Any response code other than LoggedIn throws with the last sync
        /// date and the code, and the stored timestamp then stays unchanged.
        /// </summary>
        private async Task OneWaySync(IProgress<SyncProgress> syncProgress = null)
        {
            try
            {
                await Task.Run(async () =>
                {
                    var webApiService = new WebApiService(appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
                    // The request carries only the last one-way timestamp.
                    var request = new OneWaySyncServiceRequest() { LastSync = appProperties.LastSuccessfullOneWaySync };
                    var response = await webApiService.Post<OneWaySyncServiceResponse<OneWaySyncList>>(appProperties.BaseApiLink + "sync/oneway", request, true);
                    if (response.Code == ErrorType.LoggedIn)
                    {
                        // All writes below share this scope; if any of them throws, Complete is
                        // never reached and the timestamp below is not advanced.
                        using (ITransactionScope transactionScope = Database.CreateTransactionScope())
                        {
                            //Templates
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateStructures());
                            // Inserts run in the listed order, template structures before the rows
                            // that link to them; all creates finish before any update in this pass
                            // starts.
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateStructureLinks());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateCheckPoints());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateCheckPointStructures());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateCheckPointInspectionTypes());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateChecklistNodes());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateChecklistNodeCheckPoints());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateChecklistNodeMultimedia());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateCharacteristics());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateCharacteristicCategories());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateCharacteristicValues());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateCharacteristicLinks());
                            //Logins/roles
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetLogins());
                            // Roles are inserted before role permissions and login roles.
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetRoles());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetRolePermissions());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetLoginRoles());
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetLoginDevices());
                            //Business
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetBusinessProducts());
                            // Business products and report settings use the same server-entity
                            // insert path as the templates.
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetBusinessReportSettings());
                            //Observation
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateIssueObservations());
                            //Visibility
                            InsertServerEntitiesFromServer(response.CreatedEntities.GetTemplateChecklistVisibility());
                            //Maintenance
                            InsertFromServer(response.CreatedEntities.GetInterventionTeamBuildings());
                            // Maintenance entities go through InsertFromServer, which accepts any
                            // IMaintenanceEntity instead of AServerEntity.
                            InsertFromServer(response.CreatedEntities.GetDefaultInterventionTeams());

                            //Templates
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateStructures());
                            // The modified lists follow the same table order as the created lists;
                            // logins among them go through UpdateLoginsFromServer so the current
                            // login keeps its local password hash.
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateStructureLinks());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateCheckPoints());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateCheckPointStructures());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateCheckPointInspectionTypes());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateChecklistNodes());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateChecklistNodeCheckPoints());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateChecklistNodeMultimedia());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateCharacteristics());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateCharacteristicCategories());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateCharacteristicValues());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateCharacteristicLinks());
                            //Logins/roles
                            UpdateLoginsFromServer(response.ModifiedEntities.GetLogins());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetRoles());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetRolePermissions());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetLoginRoles());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetLoginDevices());
                            //Business
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetBusinessProducts());
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetBusinessReportSettings());
                            //Observation
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateIssueObservations());
                            //Visibility
                            UpdateServerEntitiesFromServer(response.ModifiedEntities.GetTemplateChecklistVisibility());
                            //Maintenance
                            UpdateFromServer(response.ModifiedEntities.GetInterventionTeamBuildings());
                            // Maintenance updates also set IsModified false and ExistsOnServer
                            // true on AMaintenanceEntity instances before writing.
                            UpdateFromServer(response.ModifiedEntities.GetDefaultInterventionTeams());

                            // Deletions arrive as table name mapped to id list, and the rows are
                            // soft-deleted by setting IsDeleted = 1 rather than being removed.
                            foreach (string tableName in response.DeletedEntities.Keys)
                            {
                                var deletedIds = response.DeletedEntities[tableName];
                                // A null or empty id list for a table produces no statement.
                                if (deletedIds?.Any() == true)
                                {
                                    // Quotes the table name as an SQL identifier, doubling inner
                                    // quotes: Structure becomes "Structure" and a"b becomes
                                    // "a""b".
                                    var quotedTableName = "\"" + tableName.Replace("\"", "\"\"") + "\"";
                                    // The ids are joined directly into the IN list; ids 4 and 7
                                    // give "... where Id in (4,7)".
                                    var rowsAffected = Database.Execute("Update " + quotedTableName + " set IsDeleted = 1 where Id in (" + string.Join(",", deletedIds) + ")");
                                }
                            }

                            // Marks the scope to commit; without this call nothing from this pass
                            // is kept.
                            transactionScope.Complete();
                        }
                        // Set outside the using block from the server's clock, so it is reached
                        // only when the whole transaction has completed.
                        appProperties.LastSuccessfullOneWaySync = response.ServerDateTime;
                    }
                    else
                    {
                        // The message includes the last one-way date and the response code;
                        // response?.Code is also passed as the exception's error type.
                        throw new MilanorBuildingException(string.Format("Failed OneWaySync from server: lastSyncDate'{0}' responseCode:'{1}'", appProperties.LastSuccessfullOneWaySync, response?.Code), null, response?.Code);
                    }
                });
            }
            catch (Exception exc)
            {
                // Every failure in this pass, including the one thrown above, is rethrown through
                // HandleException.
                throw HandleException(exc, "Failed get 1WaySync from server");
            }
        }

        /// <summary>
        /// Sends locally created and modified client-server and maintenance rows since
        /// LastSuccessfullTwoWaySync and applies the server's created and modified lists in one
        /// transaction. The created and modified log rows that were sent are deleted locally in the
        /// same transaction. Both the HTTP handler and the Post call use a ten-minute timeout. A
        /// null response or any code other than LoggedIn throws, and the stored timestamp is then
        /// not advanced.
        /// </summary>
        private async Task TwoWaySync(IProgress<SyncProgress> syncProgress = null)
        {
            try
            {
                await Task.Run(async () =>
                {
                    // This pass asks for a handler with a ten-minute span, unlike the other calls,
                    // and passes the same span to Post below.
                    var webApiService = new WebApiService(appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(TimeSpan.FromMinutes(10)), true);
                    // Both entity lists start empty and are filled table by table below.
                    var request = new TwoWaySyncServiceRequest<TwoWaySyncList> { LastSync = appProperties.LastSuccessfullTwoWaySync, CreatedEntities = new TwoWaySyncList(), ModifiedEntities = new TwoWaySyncList() };

                    // Created means ExistsOnServer is false; each list is read from the database
                    // here and upcast to the interface type the request holds.
                    request.CreatedEntities.Addresses = GetCreatedList<Address>().ToList<IAddress>();
                    request.CreatedEntities.BuildingDocuments = GetCreatedList<BuildingDocument>().ToList<IBuildingDocument>();
                    request.CreatedEntities.Contacts = GetCreatedList<Contact>().ToList<IContact>();
                    request.CreatedEntities.ContactDocuments = GetCreatedList<ContactDocument>().ToList<IContactDocument>();
                    request.CreatedEntities.StructureTemplateCheckPoints = GetCreatedList<StructureTemplateCheckPoint>().ToList<IStructureTemplateCheckPoint>();
                    request.CreatedEntities.ContactMultimedia = GetCreatedList<ContactMultimedium>().ToList<IContactMultimedium>();
                    request.CreatedEntities.InspectionCheckPointMultimedia = GetCreatedList<InspectionCheckPointMultimedium>().ToList<IInspectionCheckPointMultimedium>();
                    request.CreatedEntities.Inspections = GetCreatedList<Inspection>().ToList<IInspection>();
                    request.CreatedEntities.InspectionCheckPoints = GetCreatedList<InspectionCheckPoint>().ToList<IInspectionCheckPoint>();
                    request.CreatedEntities.Issues = GetCreatedList<Issue>().ToList<IIssue>();
                    request.CreatedEntities.IssueMultimedia = GetCreatedList<IssueMultimedium>().ToList<IIssueMultimedium>();
                    request.CreatedEntities.Meters = GetCreatedList<Meter>().ToList<IMeter>();
                    request.CreatedEntities.MeterReadings = GetCreatedList<MeterReading>().ToList<IMeterReading>();
                    request.CreatedEntities.MeterReadingMultimedia = GetCreatedList<MeterReadingMultimedium>().ToList<IMeterReadingMultimedium>();
                    request.CreatedEntities.Multimedia = GetCreatedList<Multimedium>().ToList<IMultimedium>();
                    request.CreatedEntities.Structures = GetCreatedList<Milanor.Building.App.Model.Table.Structure>().ToList<IStructure>();
                    request.CreatedEntities.StructureContacts = GetCreatedList<StructureContact>().ToList<IStructureContact>();
                    request.CreatedEntities.StructureContactMultimedia = GetCreatedList<StructureContactMultimedium>().ToList<IStructureContactMultimedium>();
                    request.CreatedEntities.StructureInspectionComments = GetCreatedList<StructureInspectionComment>().ToList<IStructureInspectionComment>();
                    request.CreatedEntities.StructureMultimedia = GetCreatedList<StructureMultimedium>().ToList<IStructureMultimedium>();
                    request.CreatedEntities.StructureCharacteristics = GetCreatedList<StructureCharacteristic>().ToList<IStructureCharacteristic>();
                    request.CreatedEntities.InspectionSignatures = GetCreatedList<InspectionSignature>().ToList<IInspectionSignature>();
                    request.CreatedEntities.InspectionDocuments = GetCreatedList<InspectionDocument>().ToList<IInspectionDocument>();
                    request.CreatedEntities.InspectionDocumentEmails = GetCreatedList<InspectionDocumentEmail>().ToList<IInspectionDocumentEmail>();
                    request.CreatedEntities.InspectionIssues = GetCreatedList<InspectionIssue>().ToList<IInspectionIssue>();
                    // Maintenance tables are queried through AMaintenanceEntity's flags instead of
                    // AClientServerEntity's.
                    request.CreatedEntities.MaintenanceActions = GetCreatedMaintenanceList<Milanor.Building.App.Model.Table.Maintenance.Action>().ToList<Milanor.Building.Common.Model.Maintenance.IAction>();
                    request.CreatedEntities.MaintenanceIssueActions = GetCreatedMaintenanceList<IssueAction>().ToList<Milanor.Building.Common.Model.Maintenance.IIssueAction>();
                    // The action, issue and inspection log lists are kept in variables because
                    // their ids are needed after the response to delete the rows that were sent.
                    var createdActionLogs = GetCreatedMaintenanceList<ActionLog>();
                    request.CreatedEntities.MaintenanceActionLogs = createdActionLogs.ToList<Milanor.Building.Common.Model.Maintenance.IActionLog>();
                    request.CreatedEntities.MaintenanceInterventionTeams = GetCreatedMaintenanceList<InterventionTeam>().ToList<Milanor.Building.Common.Model.Maintenance.IInterventionTeam>();
                    var createdIssueLogs = GetCreatedList<IssueLog>();
                    request.CreatedEntities.IssueLogs = createdIssueLogs.ToList<Milanor.Building.Common.Model.IIssueLog>();
                    var createdInspectionLogs = GetCreatedList<InspectionLog>();
                    request.CreatedEntities.InspectionLogs = createdInspectionLogs.ToList<Milanor.Building.Common.Model.IInspectionLog>();

                    // Modified means ExistsOnServer and IsModified are both true, so a row created
                    // offline and then edited again appears only in the created list.
                    request.ModifiedEntities.Addresses = GetModifiedList<Address>().ToList<IAddress>();
                    request.ModifiedEntities.BuildingDocuments = GetModifiedList<BuildingDocument>().ToList<IBuildingDocument>();
                    request.ModifiedEntities.Contacts = GetModifiedList<Contact>().ToList<IContact>();
                    request.ModifiedEntities.ContactDocuments = GetModifiedList<ContactDocument>().ToList<IContactDocument>();
                    request.ModifiedEntities.StructureTemplateCheckPoints = GetModifiedList<StructureTemplateCheckPoint>().ToList<IStructureTemplateCheckPoint>();
                    request.ModifiedEntities.ContactMultimedia = GetModifiedList<ContactMultimedium>().ToList<IContactMultimedium>();
                    request.ModifiedEntities.InspectionCheckPointMultimedia = GetModifiedList<InspectionCheckPointMultimedium>().ToList<IInspectionCheckPointMultimedium>();
                    request.ModifiedEntities.Inspections = GetModifiedList<Inspection>().ToList<IInspection>();
                    request.ModifiedEntities.InspectionCheckPoints = GetModifiedList<InspectionCheckPoint>().ToList<IInspectionCheckPoint>();
                    request.ModifiedEntities.Issues = GetModifiedList<Issue>().ToList<IIssue>();
                    request.ModifiedEntities.IssueMultimedia = GetModifiedList<IssueMultimedium>().ToList<IIssueMultimedium>();
                    request.ModifiedEntities.Meters = GetModifiedList<Meter>().ToList<IMeter>();
                    request.ModifiedEntities.MeterReadings = GetModifiedList<MeterReading>().ToList<IMeterReading>();
                    request.ModifiedEntities.MeterReadingMultimedia = GetModifiedList<MeterReadingMultimedium>().ToList<IMeterReadingMultimedium>();
                    request.ModifiedEntities.Multimedia = GetModifiedList<Multimedium>().ToList<IMultimedium>();
                    request.ModifiedEntities.Structures = GetModifiedList<Milanor.Building.App.Model.Table.Structure>().ToList<IStructure>();
                    request.ModifiedEntities.StructureContacts = GetModifiedList<StructureContact>().ToList<IStructureContact>();
                    request.ModifiedEntities.StructureContactMultimedia = GetModifiedList<StructureContactMultimedium>().ToList<IStructureContactMultimedium>();
                    request.ModifiedEntities.StructureInspectionComments = GetModifiedList<StructureInspectionComment>().ToList<IStructureInspectionComment>();
                    request.ModifiedEntities.StructureMultimedia = GetModifiedList<StructureMultimedium>().ToList<IStructureMultimedium>();
                    request.ModifiedEntities.StructureCharacteristics = GetModifiedList<StructureCharacteristic>().ToList<IStructureCharacteristic>();
                    request.ModifiedEntities.InspectionSignatures = GetModifiedList<InspectionSignature>().ToList<IInspectionSignature>();
                    request.ModifiedEntities.InspectionDocuments = GetModifiedList<InspectionDocument>().ToList<IInspectionDocument>();
                    request.ModifiedEntities.InspectionDocumentEmails = GetModifiedList<InspectionDocumentEmail>().ToList<IInspectionDocumentEmail>();
                    request.ModifiedEntities.InspectionIssues = GetModifiedList<InspectionIssue>().ToList<IInspectionIssue>();
                    request.ModifiedEntities.MaintenanceActions = GetModifiedMaintenanceList<Milanor.Building.App.Model.Table.Maintenance.Action>().ToList<Milanor.Building.Common.Model.Maintenance.IAction>();
                    request.ModifiedEntities.MaintenanceIssueActions = GetModifiedMaintenanceList<IssueAction>().ToList<Milanor.Building.Common.Model.Maintenance.IIssueAction>();
                    var modifiedActionLogs = GetModifiedMaintenanceList<ActionLog>();
                    request.ModifiedEntities.MaintenanceActionLogs = modifiedActionLogs.ToList<Milanor.Building.Common.Model.Maintenance.IActionLog>();
                    request.ModifiedEntities.MaintenanceInterventionTeams = GetModifiedMaintenanceList<InterventionTeam>().ToList<Milanor.Building.Common.Model.Maintenance.IInterventionTeam>();
                    var modifiedIssueLogs = GetModifiedList<IssueLog>();
                    request.ModifiedEntities.IssueLogs = modifiedIssueLogs.ToList<Milanor.Building.Common.Model.IIssueLog>();
                    var modifiedInspectionLogs = GetModifiedList<InspectionLog>();
                    request.ModifiedEntities.InspectionLogs = modifiedInspectionLogs.ToList<Milanor.Building.Common.Model.IInspectionLog>();

                    // The request is posted even when every list is empty, which still returns the
                    // server's changes since LastSync.
                    var response = await webApiService.Post<TwoWaySyncServiceResponse<TwoWaySyncList>>(appProperties.BaseApiLink + "sync/twoway", request, true, timeout:TimeSpan.FromMinutes(10));

                    // Unlike the one-way pass, a null response is handled here and leads to the
                    // else branch, which throws with a null code.
                    if (response != null && response.Code == ErrorType.LoggedIn)
                    {
                        // Created rows are inserted in dependency order, addresses and multimedia
                        // first, then contacts, structures, inspections and the rows linked to
                        // them.
                        using (ITransactionScope transactionScope = Database.CreateTransactionScope())
                        {
                            //Addresses
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetAddresses());
                            //Multimedium
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetMultimedia());
                            //Contacts
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetContacts());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetContactDocuments());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetContactMultimedia());
                            //Structures
                            InsertClientServerEntitiesFromServer(SortCreatedStructures(response.CreatedEntities.GetStructures()));
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetStructureMultimedia());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetStructureTemplateCheckPoints());
                            //Inspections
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetInspections());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetInspectionCheckPoints());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetStructureInspectionComments());
                            //Issues
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetIssues());
                            //Multimedia
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetInspectionCheckPointMultimedia());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetIssueMultimedia());
                            //Meter
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetMeters());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetMeterReadings());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetMeterReadingMultimedia());
                            //Contact
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetStructureContacts());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetStructureContactMultimedia());
                            //Signature
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetInspectionSignatures());
                            //Document
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetInspectionDocuments());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetInspectionDocumentEmails());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetBuildingDocuments());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetInspectionIssues());
                            InsertClientServerEntitiesFromServer(response.CreatedEntities.GetStructureCharacteristics());
                            //Maintenance
                            InsertFromServer(response.CreatedEntities.GetInterventionTeams());
                            InsertFromServer(response.CreatedEntities.GetActions());
                            InsertFromServer(response.CreatedEntities.GetIssueActions());

                            //Addresses
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetAddresses());
                            //Multimedium
                            CheckIfMultimediaHasFile(response.ModifiedEntities.GetMultimedia());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetMultimedia());
                            //Contacts
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetContacts());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetContactDocuments());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetContactMultimedia());
                            //Structures
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetStructures());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetStructureMultimedia());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetStructureTemplateCheckPoints());
                            //Inspections
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetInspections());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetInspectionCheckPoints());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetStructureInspectionComments());
                            //Issues
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetIssues());
                            //Multimedia
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetInspectionCheckPointMultimedia());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetIssueMultimedia());
                            //Meter
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetMeters());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetMeterReadings());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetMeterReadingMultimedia());
                            //Contact
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetStructureContacts());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetStructureContactMultimedia());
                            //Signature
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetInspectionSignatures());
                            //Document
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetInspectionDocuments());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetInspectionDocumentEmails());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetBuildingDocuments());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetInspectionIssues());
                            UpdateClientServerEntitiesFromServer(response.ModifiedEntities.GetStructureCharacteristics());
                            //Maintenance
                            UpdateFromServer(response.ModifiedEntities.GetInterventionTeams());
                            UpdateFromServer(response.ModifiedEntities.GetActions());
                            UpdateFromServer(response.ModifiedEntities.GetIssueActions());

                            // Local log rows sent in the request are deleted outright, not flagged, once the server
                            // has answered with a logged-in code. This is inside the transaction,
                            // so a rollback keeps them for the next upload.
                            DeleteSentDataAfterSync<ActionLog>(createdActionLogs.Concat(modifiedActionLogs).Select(l => (object)l.Id));
                            DeleteSentDataAfterSync<IssueLog>(createdIssueLogs.Concat(modifiedIssueLogs).Select(l => (object)l.Id));
                            DeleteSentDataAfterSync<InspectionLog>(createdInspectionLogs.Concat(modifiedInspectionLogs).Select(l => (object)l.Id));


                            // Commits the inserts, updates and log deletions together.
                            transactionScope.Complete();
                        }
                        // Advanced only after the transaction has completed.
                        appProperties.LastSuccessfullTwoWaySync = response.ServerDateTime;
                    }
                    else
                    {
                        // The message includes the last two-way date and the response code, which
                        // is also the exception's error type.
                        throw new MilanorBuildingException(string.Format("Failed TwoWaySync from server: lastSyncDate'{0}' responseCode:'{1}'", appProperties.LastSuccessfullTwoWaySync, response?.Code), null, response?.Code);
                    }
                });
            }
            catch (Exception exc)
            {
                throw HandleException(exc, "Failed 2WaySync from server");
            }
        }
        /// <summary>
        /// Moves every Plot structure to the front while keeping the relative order within both
        /// groups: Building A, Plot P1, Unit U, Plot P2 becomes P1, P2, A, U. The list passed in is
        /// changed in place and the same instance is returned; a list without plots is returned as
        /// it was.
        /// </summary>
        private List<Milanor.Building.App.Model.Table.Structure> SortCreatedStructures(List<Milanor.Building.App.Model.Table.Structure> structures)
        {
            var plots = structures.Where(s => s.Type == Common.Enums.StructureType.Plot).ToList();
            if (plots.Any())
            {
                structures.RemoveAll(s => s.Type == Common.Enums.StructureType.Plot);
                structures.InsertRange(0, plots);
            }
            return structures;
        }

        /// <summary>
        /// Runs one DELETE per id against the table name from GetSqlTableName; an empty id sequence
        /// runs no statement. TwoWaySync calls it inside its transaction scope.
        /// </summary>
        private void DeleteSentDataAfterSync<T>(IEnumerable<object> ids) where T : class
        {
            // Each id is passed as a parameter, so int and Guid keys match as stored.
            var sql = "DELETE FROM " + typeof(T).GetSqlTableName() + " WHERE Id = ?";
            foreach (var id in ids)
                Database.Execute(sql, id);
        }

        /// <summary>
        /// Asks the server to generate reports and ignores the response. Being async void, callers
        /// cannot await it; failures of the awaited task are caught here and only passed to
        /// HandleException, whose result is not thrown.
        /// </summary>
        public async void GenerateDocuments()
        {
            try
            {
                await Task.Run(async () =>
                {
                    var webApiService = new WebApiService(appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
                    var response = await webApiService.Get<ServiceResponse>(appProperties.BaseApiLink + "sync/GenerateReports", true);
                });
            }
            catch (Exception exc)
            {
                HandleException(exc, "Failed generating reports");
            }
        }

        /// <summary>
        /// Uploads the errors from errorService.List() to sync/UploadErrors; with an empty list no
        /// request is made. The queue is cleared only when the server answers LoggedIn, any other
        /// code throws, and every failure is rethrown through HandleException.
        /// </summary>
        public async Task ErrorSync()
        {
            try
            {
                await Task.Run(async () =>
                {
                    var errorList = errorService.List();
                    if (errorList.Any())
                    {
                        var webApiService = new WebApiService(appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
                        var response = await webApiService.Post<ServiceResponse>(appProperties.BaseApiLink + "sync/UploadErrors", errorList, false);

                        if (response.Code == ErrorType.LoggedIn)
                        {
                            // Clearing happens after the server has confirmed, so a failed upload
                            // leaves the errors queued for the next attempt.
                            errorService.ClearErrors();
                        }
                        else
                        {
                            throw new MilanorBuildingException(String.Format("Failed errorupload to server: responseCode:'{0}'", response?.Code));
                        }
                    }
                });
            }
            catch (Exception exc)
            {
                throw HandleException(exc, "Errorsync Failed");
            }
        }

        /// <summary>
        /// Writes server-created client-server rows locally. Rows flagged IsDeleted are skipped;
        /// the others get IsModified false and ExistsOnServer true so GetCreatedList and
        /// GetModifiedList will not send them back. When an insert throws and a row with that id
        /// already exists, the row is updated instead. For three incoming rows, one deleted, one
        /// new and one already stored, this gives one insert, one update, one skip and two
        /// warnings.
        /// </summary>
        private void InsertClientServerEntitiesFromServer<T>(List<T> dbEntities) where T : AClientServerEntity, new()
        {
            var deletedDbEntities = new List<T>();
            var updatedDbEntities = new List<T>();
            foreach (var e in dbEntities)
            {
                if (e.IsDeleted)
                {
                    deletedDbEntities.Add(e);
                }
                else
                {
                    // Flags are set before the insert, so the fallback update also writes them.
                    e.IsModified = false;
                    e.ExistsOnServer = true;

                    try
                    {
                        Database.InsertFromServer(e);
                    }
                    catch
                    {
                        // Only an existing row with the same id turns the failure into an update;
                        // any other insert failure is rethrown.
                        if (Database.Find<T>(e.Id.Value) != null)
                        {
                            Database.Update(e, true);
                            updatedDbEntities.Add(e);
                        }
                        else
                        {
                            // The bare throw keeps the original exception, which leaves the method
                            // and aborts the surrounding transaction.
                            throw;
                        }
                    }
                }
            }
            if (deletedDbEntities.Any())
            {
                // Warnings are recorded through HandleException and not thrown, so the pass
                // continues.
                HandleException(new MilanorBuildingException("Attempting to insert deleted ClientServerEntities from server", severityType: SeverityType.Warning), $"{deletedDbEntities.Count} deleted Entities of type {typeof(T)} were found in the list of Created Entities from server, ignoring insert of these entities.");
            }
            if (updatedDbEntities.Any())
            {
                HandleException(new MilanorBuildingException("Attempting to insert updated ClientServerEntities from server", severityType: SeverityType.Warning), $"{updatedDbEntities.Count} updated Entities of type {typeof(T)} were found in the list of Created Entities from server, updated these entries instead of inserting them.");
            }
        }

        /// <summary>
        /// Server-owned rows are inserted without any flag changes. An insert that throws for a
        /// Login is always handed to UpdateLoginsFromServer, without checking whether the row
        /// exists and without counting it in the update warning; other types fall back to an update
        /// only when a row with the same id is found.
        /// </summary>
        private void InsertServerEntitiesFromServer<T>(List<T> dbEntities) where T : AServerEntity, new()
        {
            var deletedDbEntities = new List<T>();
            var updatedDbEntities = new List<T>();
            foreach (var e in dbEntities)
            {
                if (e.IsDeleted)
                {
                    deletedDbEntities.Add(e);
                }
                else
                {
                    try
                    {
                        Database.Insert(e);
                    }
                    catch (Exception exc)
                    {
                        if (e is Login login)
                        {
                            //To deal with server side login profile update -> offline change -> server side login update
                            UpdateLoginsFromServer(new List<Login> { login });
                        }
                        else if (Database.Find<T>(e.Id.Value) != null)
                        {
                            Database.Update<T>(e);
                            updatedDbEntities.Add(e);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            if (deletedDbEntities.Any())
            {
                // Recorded as a warning only; the skipped deleted rows are counted in the message.
                HandleException(new MilanorBuildingException("Attempting to insert deleted ServerEntities from server", severityType: SeverityType.Warning), String.Format("{0} deleted Entities of type {1} were found in the list of Created Entities from server, ignoring insert of these entities.", deletedDbEntities.Count, typeof(T)));
            }
            if (updatedDbEntities.Any())
            {
                HandleException(new MilanorBuildingException("Attempting to insert updated ServerEntities from server", severityType: SeverityType.Warning), String.Format("{0} updated Entities of type {1} were found in the list of Created Entities from server, updated these entries instead of inserting them.", updatedDbEntities.Count, typeof(T)));
            }
        }
        /// <summary>
        /// Maintenance rows are inserted through the async database API, blocked on with Wait and
        /// Result. Flags are reset, and deleted rows skipped silently, only for instances of
        /// AMaintenanceEntity; other IMaintenanceEntity types are inserted as they are. An insert
        /// that fails for an id already present is turned into an update and counted in one
        /// warning.
        /// </summary>
        private void InsertFromServer<T>(List<T> dbEntities) where T : class, IMaintenanceEntity, new()
        {
            var updatedDbEntities = new List<T>();
            foreach (var e in dbEntities)
            {
                if (e is AMaintenanceEntity maintenanceEntity)
                {
                    if (maintenanceEntity.IsDeleted)
                    {
                        //Skip creation when deleted in createlist from server. This can happen when in a self cycling state.
                        continue;
                    }

                    maintenanceEntity.IsModified = false;
                    maintenanceEntity.ExistsOnServer = true;
                }
                try
                {
                    // Wait wraps a failure in an AggregateException; the catch below accepts any
                    // exception type.
                    Database.InsertAsync<T>(e, true).Wait();
                }
                catch
                {
                    // Looks up the id synchronously through Result; when no row exists, the
                    // original exception is rethrown.
                    if (Database.FindAsync<T>(e.Id.Value).Result != null)
                    {
                        Database.UpdateAsync<T>(e, true).Wait();
                        updatedDbEntities.Add(e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            if (updatedDbEntities.Any())
            {
                HandleException(new MilanorBuildingException("Attempting to insert updated ClientServerEntities from server", severityType: SeverityType.Warning), String.Format("{0} updated Entities of type {1} were found in the list of Created Entities from server, updated these entries instead of inserting them.", updatedDbEntities.Count, typeof(T)));
            }
        }
        /// <summary>
        /// Writes every modified maintenance row through the async update, blocking on each call;
        /// rows flagged IsDeleted are updated like the others, not skipped.
        /// </summary>
        private void UpdateFromServer<T>(List<T> dbEntities) where T : IMaintenanceEntity
        {
            foreach (var e in dbEntities)
            {
                if (e is AMaintenanceEntity maintenanceEntity)
                {
                    maintenanceEntity.IsModified = false;
                    maintenanceEntity.ExistsOnServer = true;
                }

                Database.UpdateAsync<T>(e, true).Wait();
            }
        }
        /// <summary>
        /// The server copy replaces the local row after its flags are reset, so local pending
        /// changes to the same row are not kept.
        /// </summary>
        private void UpdateClientServerEntitiesFromServer<T>(List<T> dbEntities) where T : AClientServerEntity
        {
            foreach (var e in dbEntities)
            {
                e.IsModified = false;
                e.ExistsOnServer = true;
                Database.Update(e, true);
            }
        }

        /// <summary>
        /// Server-owned rows are updated one by one as received, without touching any flags.
        /// </summary>
        private void UpdateServerEntitiesFromServer<T>(List<T> dbEntities) where T : AServerEntity
        {
            foreach (var e in dbEntities)
            {
                Database.Update<T>(e);
            }
        }

        /// <summary>
        /// Used for modified logins in the one-way pass and for logins whose insert fails. The
        /// incoming entity is changed in place before it is written.
        /// </summary>
        private void UpdateLoginsFromServer(List<Login> dbLogins)
        {
            foreach (var e in dbLogins)
            {
                //If we're updating our own login we DO NOT update the password from the server, otherwise we'll get password ingestion/update issues.
                if (e.Id == Database.CurrentLogin.Id)
                    e.PasswordHash = Database.CurrentLogin.PasswordHash;

                Database.Update<Login>(e);
            }
        }

        /// <summary>
        /// Only rows not flagged IsDeleted are adjusted. When no local row is found both flags
        /// become false; when one exists its HasFile and HasEditedFile values are copied onto the
        /// incoming entity.
        /// </summary>
        private void CheckIfMultimediaHasFile(List<Multimedium> dbEntities)
        {
            foreach (var e in dbEntities)
            {
                if (!e.IsDeleted)
                {
                    Multimedium dbEntity = Database.Get<Multimedium>(e.Id.Value, false);
                    e.HasFile = dbEntity?.HasFile ?? false;
                    e.HasEditedFile = dbEntity?.HasEditedFile ?? false;
                }
            }
        }

        /// <summary>
        /// Builds the predicate e =&gt; e.ExistsOnServer == false from Expression nodes, using the
        /// getter declared on AClientServerEntity, and runs it as the table query's Where.
        /// </summary>
        private List<TEntity> GetCreatedList<TEntity>() where TEntity : AClientServerEntity, new()
        {
            var tableQuery = Database.Table<TEntity>();
            var param = Expression.Parameter(typeof(TEntity), "e");
            return tableQuery.Where(Expression.Lambda<Func<TEntity, bool>>(Expression.Equal(Expression.Property(param, typeof(AClientServerEntity).GetMethod("get_ExistsOnServer")), Expression.Constant(false)), param)).ToList();
        }
        /// <summary>
        /// Same construction as GetCreatedList, giving e =&gt; e.ExistsOnServer == true &amp;&amp;
        /// e.IsModified == true; rows never sent to the server are left out even when IsModified is
        /// set.
        /// </summary>
        private List<TEntity> GetModifiedList<TEntity>() where TEntity : AClientServerEntity, new()
        {
            var tableQuery = Database.Table<TEntity>();
            var param = Expression.Parameter(typeof(TEntity), "e");
            return tableQuery.Where(Expression.Lambda<Func<TEntity, bool>>(Expression.AndAlso(Expression.Equal(Expression.Property(param, typeof(AClientServerEntity).GetMethod("get_ExistsOnServer")), Expression.Constant(true)), Expression.Equal(Expression.Property(param, typeof(AClientServerEntity).GetMethod("get_IsModified")), Expression.Constant(true))), param)).ToList();
        }
        /// <summary>
        /// Maintenance counterpart of GetCreatedList, reading ExistsOnServer through
        /// AMaintenanceEntity's getter.
        /// </summary>
        private List<TEntity> GetCreatedMaintenanceList<TEntity>() where TEntity : AMaintenanceEntity, new()
        {
            var tableQuery = Database.Table<TEntity>();
            var param = Expression.Parameter(typeof(TEntity), "e");
            return tableQuery.Where(Expression.Lambda<Func<TEntity, bool>>(Expression.Equal(Expression.Property(param, typeof(AMaintenanceEntity).GetMethod("get_ExistsOnServer")), Expression.Constant(false)), param)).ToList();
        }
        /// <summary>
        /// Maintenance counterpart of GetModifiedList, requiring both ExistsOnServer and IsModified
        /// to be true on AMaintenanceEntity.
        /// </summary>
        private List<TEntity> GetModifiedMaintenanceList<TEntity>() where TEntity : AMaintenanceEntity, new()
        {
            var tableQuery = Database.Table<TEntity>();
            var param = Expression.Parameter(typeof(TEntity), "e");
            return tableQuery.Where(Expression.Lambda<Func<TEntity, bool>>(Expression.AndAlso(Expression.Equal(Expression.Property(param, typeof(AMaintenanceEntity).GetMethod("get_ExistsOnServer")), Expression.Constant(true)), Expression.Equal(Expression.Property(param, typeof(AMaintenanceEntity).GetMethod("get_IsModified")), Expression.Constant(true))), param)).ToList();
        }
    }
}
