/*
 * Handles the inspections of a building or site. It lists and summarizes them, creates them
 * together with their checkpoint rows, and moves them through the Planned, InProgress, Complete
 * and Cancelled flow statuses. Creation inserts the Inspection first so it has an Id, then builds
 * checkpoints by type: quick audits from the building's template checkpoints, checklist
 * inspections from a template checklist tree, and Inspect from each asset structure, plus one
 * InspectionStructure row per structure. SetInProgress fills in checkpoints when none exist, and
 * Finish marks the inspection Complete and queues a report document and email rows in one
 * transaction. Two raw SQL queries with positional parameters back the list view and the template
 * checkpoint lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Structure = Milanor.Building.App.Model.Table.Structure;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;
using Milanor.Common.Enums;
using JetBrains.Annotations;

namespace Milanor.Building.App.DAL
{
    /// <summary>
    /// Implementation of IInspectionService on top of BaseService, which supplies Database and
    /// HandleException. HandleException returns the exception that the catch blocks here rethrow.
    /// </summary>
    [UsedImplicitly]
    class InspectionService : BaseService, IInspectionService
    {
        /// <summary>
        /// Collaborating services are set once in the constructor and read by the lookup and
        /// creation methods below.
        /// </summary>
        private readonly IAppProperties _appProperties;
        private readonly IContactService _contactService;
        private readonly IMultimediumService _multimediumService;
        private readonly IPermissionsService _permissionsService;
        private readonly IMeterService _meterService;
        private readonly IStructureService _structureService;
        private readonly ITemplateChecklistService _templateChecklistService;

		/// <summary>
		/// The database and error service go to BaseService. The remaining services are stored for
		/// later use.
		/// </summary>
		public InspectionService(IBuildingDatabase database, IErrorService errorService, IStructureService structureService, 
			IContactService contactService, IAppProperties appProperties, IPermissionsService permissionsService, 
			IMultimediumService multimediumService, ITemplateChecklistService templateChecklistService, IMeterService meterService) : base(database, errorService)
		{
            _templateChecklistService = templateChecklistService;
            _structureService = structureService;
			_contactService = contactService;
			_appProperties = appProperties;
			_permissionsService = permissionsService;
			_multimediumService = multimediumService;
		    _meterService = meterService;
		    _multimediumService = multimediumService;
		}

        /// <summary>
        /// Counts the mandatory, non-deleted checkpoints of one inspection that have neither Value
        /// nor DateTimeValue set, grouped by structure and by checklist node. For example, three
        /// empty mandatory checkpoints on structure 5 and one on node 9 give two entries: structure
        /// 5 with count 3 and its path, and node 9 with count 1 and its label.
        /// </summary>
        public List<CheckpointsStructureInfo> GetEmptyMandatoryCheckPointInfos(int inspectionId)
        {
            // Checkpoints tied to neither a structure nor a checklist node are left out, so they
            // never appear in the result.
            var checkPointList = Database.Table<InspectionCheckPoint>()
                .Where(e => e.InspectionId == inspectionId && e.Mandatory &&
                       e.Value == null && e.DateTimeValue == null && e.IsDeleted == false &&
                       (e.StructureId != null || e.TemplateChecklistNodeId != null));


            // The structure path is looked up once per group, not once per checkpoint.
            var listTaken = checkPointList.Where(e => e.StructureId != null)
                .GroupBy(e => e.StructureId)
                .Select(e => new CheckpointsStructureInfo
                {
                    StructureId = e.Key,
                    NumberOfEmptyCheckpoints = e.Count(),
                    StructurePath = _structureService.GetStructurePath(e.Key)
                });

            // Reading e.Key.Value is valid because the Where above keeps only rows with a
            // TemplateChecklistNodeId.
            var listChecklist = checkPointList.Where(e => e.TemplateChecklistNodeId != null)
                .GroupBy(e => e.TemplateChecklistNodeId)
                .Select(e => new CheckpointsStructureInfo
                {
                    ChecklistNodeId = e.Key,
                    NumberOfEmptyCheckpoints = e.Count(),
                    ChecklistNodeLabel = _templateChecklistService.GetChecklistNodeLabel(e.Key.Value)
                });

            // Structure entries come before checklist-node entries. A checkpoint that has both ids
            // is counted in both lists.
            return listTaken.Concat(listChecklist).ToList();
        }

        /// <summary>
        /// Loads the inspection's non-deleted checkpoints once, then counts them three ways in
        /// memory: all of them, the mandatory ones, and those whose HasValue returns true.
        /// </summary>
        public InspectionCheckPointsSummary GetInspectionCheckPointsSummary(int inspectionId)
        {
            var checkpoints = Database.Table<InspectionCheckPoint>().Where(e => e.InspectionId == inspectionId && !e.IsDeleted).ToList();

            return new InspectionCheckPointsSummary
            {
                AllCheckPointsCount = checkpoints.Count,
                MandatoryCheckPointsCount = checkpoints.Count(e => e.Mandatory),
                SelectedCheckPointsCount = checkpoints.Count(e => e.HasValue())
            };
        }

        /// <summary>
        /// Groups the inspection's meter readings by meter type. For example, four water meters
        /// where three readings carry a Value give AllMetersOfTypeCount 4 and
        /// MetersOfTypeWithReadingCount 3.
        /// </summary>
        public async Task<List<InspectionMeterReadingSummary>> GetInspectionMetersSummary(int inspectionId)
        {
            var meterReadingDetails = await _meterService.ListByInspection(inspectionId);
            // A missing MeterReading counts as having no reading, through the null-conditional
            // access.
            var summary = meterReadingDetails.GroupBy(mrd => mrd.MeterDetail.Meter.Type)
                .Select(g => new InspectionMeterReadingSummary
                {
                    MeterType = g.Key,
                    AllMetersOfTypeCount = g.Count(),
                    MetersOfTypeWithReadingCount = g.Count(mr => mr.MeterReading?.Value != null)
                })
                .ToList();

            return summary;
        }

        /// <summary>
        /// Loads every non-deleted inspection of the root structure, then applies each optional
        /// filter in memory, one after the other.
        /// </summary>
        public List<Inspection> ListByBuilding(int rootStructureId, bool onlyInspectable, bool onlyInspectionsForThisDevice = false, bool onlyMyInspections = false)
        {
            try
            {
                // The current login id is captured only when the "my inspections" filter is
                // requested.
                int? executorLoginId = null;

                if(onlyMyInspections)
                    executorLoginId = Database.CurrentLoginId;

                var inspections = Database.Table<Inspection>().Where(i => i.RootStructureId == rootStructureId && i.IsDeleted == false).ToList();

                // Keeps inspections not tied to any device (null DeviceToken) and those tied to
                // this device's token.
                if (onlyInspectionsForThisDevice)
                    inspections = inspections.Where(i => i.DeviceToken == null || (i.DeviceToken == _appProperties.DeviceToken)).ToList();

                if(onlyMyInspections)
                    inspections = inspections.Where(i => i.ExecutorLoginId == executorLoginId).ToList();

                // Only Planned and InProgress inspections count as inspectable.
                if (onlyInspectable)
                    inspections = inspections.Where(i => i.FlowStatus == InspectionFlowStatus.Planned || i.FlowStatus == InspectionFlowStatus.InProgress).ToList();

                return inspections;
            }
            catch (Exception exception)
            {
                // The message reports rootStructureId and onlyInspectable. The other two flags are
                // not included.
                throw HandleException(exception, String.Format("Error retrieving list of inspections by Building rootStructureId:'{0}', onlyInspectionsInProgress:'{1}'", rootStructureId, onlyInspectable));
            }
        }

        /// <summary>
        /// Builds detail records for the root structure's non-deleted, non-cancelled inspections,
        /// newest first. Each record gets its executor contact, its documents and its checklist
        /// node.
        /// </summary>
        public List<InspectionDetail> GetInspectionDetails(int rootStructureId)
        {

            try
            {
                var list = Database.Table<Inspection>().Where(i => i.RootStructureId == rootStructureId && i.IsDeleted == false).ToList()
                                   .Where(e => !(e.FlowStatus == InspectionFlowStatus.Cancelled));

                // Completed inspections sort by ExecutedOn and the others by ScheduledOn, which
                // places both kinds on one timeline.
                var sortedList = list.OrderByDescending(e => (e.FlowStatus == InspectionFlowStatus.Complete) ? e.ExecutedOn : e.ScheduledOn);


                var listResult = sortedList.Select(inspection =>
                {

                    var result = new InspectionDetail();

                    result.Inspection = inspection;
                    // The contact is fetched only when an executor login is set. Otherwise it
                    // stays null.
                    result.ExecutorContact = inspection.ExecutorLoginId.HasValue ? _contactService.GetByLoginId(inspection.ExecutorLoginId.Value) : null;
                    // The statement-lambda Select attaches each document's Multimedium. The result
                    // is not materialized here, so the lookups run when the caller enumerates
                    // InspectionDocuments.
                    result.InspectionDocuments = Database.Table<InspectionDocument>().Where(e => e.InspectionId == inspection.Id && e.IsDeleted == false).Select(e =>
                    {
                        if (e.MultimediumId.HasValue)
                            e.Multimedium = _multimediumService.Get(e.MultimediumId.Value);
                        return e;
                    });



                    // SingleOrDefault gives null when no node matches and throws when more than
                    // one matches. The throw is wrapped by the catch below.
                    result.ChecklistNode = Database.Table<ChecklistNode>().SingleOrDefault(c => c.Id == inspection.TemplateChecklistNodeId);

                    return result;
                });



                // ToList runs the per-inspection lookups inside the try block, so their failures
                // are wrapped as well.
                return listResult.ToList();
                
            }
            catch (Exception exception)
            {
                throw HandleException(exception, string.Format("Error retrieving list of inspections by Building rootStructureId:'{0}'", rootStructureId));
            }
        }

        /// <summary>
        /// Returns the most recently executed Complete inspection of the root structure with its
        /// executor contact, or null when none has been completed.
        /// </summary>
        public InspectionDetail GetPreviousInspectionDetail(int rootStructureId)
        {
            try
            {
                var list = Database.Table<Inspection>().Where(i => i.RootStructureId == rootStructureId && i.IsDeleted == false).ToList();

                var previousInspection = list.Where(i => i.FlowStatus == InspectionFlowStatus.Complete).OrderByDescending(e => e.ExecutedOn).FirstOrDefault();

                return previousInspection == null ? null : new InspectionDetail
                {
                    Inspection = previousInspection,
                    ExecutorContact = previousInspection.ExecutorLoginId.HasValue ? _contactService.GetByLoginId(previousInspection.ExecutorLoginId.Value) : null
                };
            }
            catch (Exception exception)
            {
                throw HandleException(exception, string.Format("Error retrieving previous inspection of Building buildingStructureId:'{0}'", rootStructureId));
            }
        }

        /// <summary>
        /// Creates an inspection and everything it starts with. The inspection row goes in first,
        /// then its checkpoints, then, for Inspect only, one InspectionStructure per structure.
        /// </summary>
        public async Task<Inspection> CreateNewInspection(Inspection inspection)
        {
            try
            {
                // Rejects a checklist-type inspection that has no checklist node before anything
                // is written.
                if (ChecklistBusinessRules.IsChecklistInspection(inspection.Type) &&
                    inspection.TemplateChecklistNodeId == null)
                    throw new MilanorBuildingException(
                        $"Cannot create inspection with type '{inspection.Type}' without a TemplateChecklistNodeId");

                // The following steps read inspection.Id.Value, so this insert must come first and
                // fill in the Id.
                await Database.InsertAsync(inspection).ConfigureAwait(false);


                await CreateInspectionCheckPointsAsync(inspection);


                if (inspection.Type == InspectionType.Inspect)
                {
                    // Only Inspect inspections get an InspectionStructure row per structure.
                    CreateInspectionStructureForNewInspectionAsync(inspection);
                }

                // Returns the same instance the caller passed in, now carrying its database Id.
                return inspection;
            }
            catch (Exception exception)
            {
                throw HandleException(exception, string.Format("Error creating a new inspection for buildingStructureId:'{0}', inspectionType:'{1}'", inspection.RootStructureId, inspection.Type));
            }
        }

        /// <summary>
        /// Chooses how checkpoints are built from the inspection type. Each test is checked on its
        /// own, and a type that matches none of them gets no checkpoints. CreateNewInspection and
        /// SetInProgress both call this.
        /// </summary>
        private async Task CreateInspectionCheckPointsAsync(Inspection inspection)
        {

            if (inspection.Type == InspectionType.QuickAudit)
            {
                await CreateQuickAuditCheckPointsForNewInspectionAsync(inspection.Id.Value,
                    inspection.RootStructureId);
            }

            if (ChecklistBusinessRules.IsChecklistInspection(inspection.Type))
            {
                await CreateCheckPointsForChecklistInspection(inspection);
            }

            if (inspection.Type == InspectionType.Inspect)
            {
                await CreateCheckPointsForNewInspectionAsync(inspection);
            }
        }

        /// <summary>
        /// Copies every checkpoint of the template checklist tree under the inspection's node into
        /// InspectionCheckPoint rows, ordered by their Index.
        /// </summary>
        private async Task CreateCheckPointsForChecklistInspection(Inspection inspection)
        {
            // Checked again here because SetInProgress also reaches this method without passing
            // through CreateNewInspection's guard.
            if (!inspection.TemplateChecklistNodeId.HasValue)
                throw new MilanorBuildingException($"TemplateChecklistNodeId is required for inspection with type:'{inspection.Type}'. InspectionId: '{inspection.Id}'");

            var fullChecklist = _templateChecklistService.Get(inspection.TemplateChecklistNodeId.Value);

            var allCheckPoints = fullChecklist.GetAllCheckpoints().OrderBy(e => e.Index).ToList();

            List<InspectionCheckPoint> inspectionCheckPoints = new List<InspectionCheckPoint>();

            foreach (ChecklistNodeCheckPoint checklistNodeCheckPoint in allCheckPoints)
            {
                // A checklist checkpoint without an Index is stored with Index 0.
                var inspectionCheckPoint = new InspectionCheckPoint
                {
                    InspectionId = inspection.Id.Value,
                    TemplateChecklistNodeId = checklistNodeCheckPoint.TemplateChecklistNodeId,
                    TemplateCheckPointId = checklistNodeCheckPoint.TemplateCheckPointId,
                    Mandatory = checklistNodeCheckPoint.Mandatory,
                    Index = checklistNodeCheckPoint.Index.GetValueOrDefault()
                };
                inspectionCheckPoints.Add(inspectionCheckPoint);
            }

            // All rows are inserted in one transaction. If the insert throws, Complete is skipped
            // and none of the rows are committed.
            using (var transaction = Database.CreateTransactionScope())
            {
                await Database.InsertAllAsync(inspectionCheckPoints, false);
                transaction.Complete();
            }
        }

        /// <summary>
        /// For each asset structure under the root (any structure with a TemplateStructureId,
        /// reached through either its building or its site), adds that structure's active template
        /// checkpoints for the inspection's type.
        /// </summary>
        private async Task CreateCheckPointsForNewInspectionAsync(Inspection inspection)
        {
            var allStructures = Database.Table<Structure>().Where(s => s.BuildingStructureId == inspection.RootStructureId || s.SiteStructureId == inspection.RootStructureId)
                .Where(s => s.IsDeleted == false).ToList();

            var assetStructures = allStructures.Where(s => s.TemplateStructureId.HasValue);

            var inspectionCheckPoints = new List<InspectionCheckPoint>();

            foreach (var structure in assetStructures)
            {
                // Parameters map to ?1 = structure id, ?2 = inspection type name, ?3 = template
                // structure id. Rows come back in template order.
                var structureTemplateCheckPoints = Database.Query<StructureTemplateCheckPoint>(
                    ActiveStructureTemplateCheckPointsQuery, structure.Id.Value, inspection.Type.ToString(), structure.TemplateStructureId).ToList();

                // Indexes restart for each structure. For example, structure A with three
                // checkpoints gets 0, 1, 2 and structure B with two gets 0, 1.
                int index = 0;

                foreach (var checkpoint in structureTemplateCheckPoints)
                {
                    var inspectionCheckPoint = new InspectionCheckPoint
                    {
                        InspectionId = inspection.Id.Value,
                        StructureId = structure.Id.Value,
                        TemplateCheckPointId = checkpoint.TemplateCheckPointId,
                        Mandatory = checkpoint.Mandatory,
                        Index = index++
                    };
                    inspectionCheckPoints.Add(inspectionCheckPoint);
                }
            }

            // All structures' checkpoints are written in a single transaction.
            using (var transaction = Database.CreateTransactionScope())
            {
                await Database.InsertAllAsync(inspectionCheckPoints, false);
                transaction.Complete();
            }
        }

        //Assumes that every Structure has an associated InspectionStructure. This allows us to keep track of all markings on structures, intead of just Sites and Buildings.
        private void CreateInspectionStructureForNewInspectionAsync(Inspection inspection)
        {
            // Every non-deleted structure under the root, through building or site, gets a row,
            // not only asset structures.
            var rootStructure = Database.Table<Structure>().Where(s => s.BuildingStructureId == inspection.RootStructureId || s.SiteStructureId == inspection.RootStructureId)
                .Where(s => s.IsDeleted == false).ToList();

            // One transaction covers all the inserts. A failure before Complete leaves none of
            // them committed.
            using (var transaction = Database.CreateTransactionScope())
            {
                // Structures without an Id are skipped, because the row needs StructureId.Value.
                foreach (var structure in rootStructure.Where(s => s.Id.HasValue))
                {
                    var inspectionStructure = new InspectionStructure
                    {
                        InspectionId = inspection.Id.Value,
                        StructureId = structure.Id.Value,
                        IsMarkedAsChecked = false
                    };
                    Database.Insert(inspectionStructure);
                }

                transaction.Complete();
            }
        }


        /// <summary>
        /// Builds one flat, non-mandatory checkpoint list for a quick audit. Every row is attached
        /// to the building itself rather than to the structure it came from.
        /// </summary>
        private async Task CreateQuickAuditCheckPointsForNewInspectionAsync(int inspectionId, int buildingStructureId)
        {
            // Unlike the Inspect flow, this looks only at structures under the building and not at
            // those under a site.
            var allStructures = Database.Table<Structure>()
                .Where(s => s.BuildingStructureId == buildingStructureId && s.IsDeleted == false).ToList();

            var assetStructures = allStructures.Where(s => s.TemplateStructureId.HasValue);

            var inspectionCheckPoints = new List<InspectionCheckPoint>();

            foreach (var structure in assetStructures)
            {
                // Uses the template checkpoints configured for InspectionType.Default, not a
                // quick-audit-specific set.
                var allTemplateCheckPoints = Database.Query<StructureTemplateCheckPoint>(
                    ActiveStructureTemplateCheckPointsQuery, structure.Id.Value, InspectionType.Default.ToString(), structure.TemplateStructureId).ToList();

                foreach (var checkpoint in allTemplateCheckPoints)
                {
                    var inspectionCheckPoint = new InspectionCheckPoint
                    {
                        InspectionId = inspectionId,
                        StructureId = buildingStructureId,
                        TemplateCheckPointId = checkpoint.TemplateCheckPointId,
                        Mandatory = false
                    };
                    inspectionCheckPoints.Add(inspectionCheckPoint);
                }
            }

            // Keeps only the first row for each TemplateCheckPointId. For example, structure A
            // with checkpoints 7 and 8 and structure B with 8 and 9 produce rows for 7, 8 and 9
            // only.
            var structureTemplateCheckPoints = inspectionCheckPoints.GroupBy(e => e.TemplateCheckPointId).Select(e => e.First()).ToList();

            int index = 0;
            // After deduplication, the indexes run 0, 1, 2 in first-seen order.
            structureTemplateCheckPoints.ForEach(point => point.Index = index++);

            using (var transaction = Database.CreateTransactionScope())
            {
                await Database.InsertAllAsync(structureTemplateCheckPoints.ToList(), false);
                transaction.Complete();
            }
        }

        /// <summary>
        /// Appends one checkpoint after the existing checkpoints that share its StructureId.
        /// </summary>
        public async Task AddCheckPointForCurrentInspection(int inspectionId, StructureTemplateCheckPoint checkPoint)
        {

            // Task.Run moves the synchronous table query off the calling thread.
            var checkPointsForStructure = await Task.Run(() => Database.Table<InspectionCheckPoint>().Where(s => s.StructureId == checkPoint.StructureId).ToList()).ConfigureAwait(false);

            // The next index is the highest existing index plus one, or 0 when there are none
            // because of the -1 default. For example, existing indexes 0, 1 and 4 give 5.
            int indexForNewCheckPoints = checkPointsForStructure.Select(s => s.Index).DefaultIfEmpty(-1).Max() + 1;

            var inspectionCheckPoint = new InspectionCheckPoint
            {
                InspectionId = inspectionId,
                StructureId = checkPoint.StructureId,
                TemplateCheckPointId = checkPoint.TemplateCheckPointId,
                Mandatory = checkPoint.Mandatory,
                Index = indexForNewCheckPoints
            };

            await Database.InsertAsync(inspectionCheckPoint, false);
        }

        /// <summary>
        /// Returns the first non-deleted checkpoint matching inspection, structure and template
        /// checkpoint, or null when there is none.
        /// </summary>
        public InspectionCheckPoint GetCheckPointForInspection(int inspectionId, int structureId, int templateCheckPointId)
        {
            var checkpoint = Database.Table<InspectionCheckPoint>().FirstOrDefault(s => s.InspectionId == inspectionId &&
                s.StructureId == structureId && s.TemplateCheckPointId == templateCheckPointId && s.IsDeleted == false);

            return checkpoint;
        }

        /// <summary>
        /// Does nothing when no matching checkpoint exists. The last argument is matched against
        /// TemplateCheckPointId.
        /// </summary>
        public void RemoveCheckPointForCurrentInspection(int inspectionId, int structureId, int structureTemplateCheckPointId)
        {
            var dbCheckPoint = GetCheckPointForInspection(inspectionId, structureId, structureTemplateCheckPointId);

            if (dbCheckPoint != null)
                Database.Delete<InspectionCheckPoint>(dbCheckPoint.Id.Value);
        }

        /// <summary>
        /// Only the Mandatory flag is copied onto the stored checkpoint. A missing checkpoint is
        /// ignored.
        /// </summary>
        public void UpdateCheckPointForCurrentInspection(int inspectionId, StructureTemplateCheckPoint checkPoint)
        {
            var dbCheckPoint = GetCheckPointForInspection(inspectionId, checkPoint.StructureId, checkPoint.TemplateCheckPointId);
            if (dbCheckPoint != null)
            {
                dbCheckPoint.Mandatory = checkPoint.Mandatory;

                Database.Update(dbCheckPoint);
            }
        }

        public Inspection Get(int inspectionId, bool allowDeleted = false)
        {

			try {
				// allowDeleted lets callers read soft-deleted inspections as well.
				return this.Database.Get<Inspection>(inspectionId, allowDeleted);
			} catch(Exception exception) {
				throw this.HandleException(exception, String.Format("Error retrieving inspection by inspectionId\'{0}\'", inspectionId));
			}
        }

        /// <summary>
        /// Saves an inspection unless the stored row is deleted or already Complete.
        /// </summary>
        public void Update(Inspection inspection)
        {
			try {
                // Reads the stored row, including deleted rows, so the checks below judge the
                // database state rather than the object passed in.
                var ownDBEntity = Database.Get<Inspection>(inspection.Id.Value, allowDeleted: true);
                // Updates to a deleted inspection are dropped without any error.
                if (ownDBEntity.IsDeleted)
                    return;

                // Once the stored row is Complete, every later Update throws. Finish can still
                // complete an inspection because the stored row is not yet Complete when it calls
                // this.
                if (ownDBEntity.FlowStatus == InspectionFlowStatus.Complete)
                {
                    throw new MilanorBuildingException($"Cannot edit an already completed inspection, with inspectionId:'{inspection.Id}'");
                }

                // The write is skipped when Equals reports the object matches the stored row.
                if (!inspection.Equals(ownDBEntity))
                {
                    this.Database.Update(inspection);
                }
                else
                {
                    Console.WriteLine("Don't save inspection, its the same as the db's current");
                }
			} catch(Exception exception) {
				throw this.HandleException(exception, String.Format("Error updating inspection with inspectionId:\'{0}\'", inspection.Id));
			}
        }

        /// <summary>
        /// Completes an inspection. Inside one transaction it stamps ExecutedOn with local time,
        /// sets Complete, adds a report document, and adds one email row per contact that has an
        /// address.
        /// </summary>
        public async Task Finish(int inspectionId, List<Contact> sendMailToContacts, bool includeIssuesAppendix)
        {

			try {
				using (ITransactionScope transaction = this.Database.CreateTransactionScope()) {
					Inspection obj = this.Get(inspectionId, false);
					obj.ExecutedOn = new DateTime?(DateTime.Now);
					obj.FlowStatus = InspectionFlowStatus.Complete;

                    // Goes through Update, so finishing an inspection whose stored row is already
                    // Complete throws and the transaction is not completed.
                    await Task.Run(() => this.Update(obj)).ConfigureAwait(false);

					// The report type comes from the inspection type. MultimediumId is left unset,
					// so GetGeneratedReportTypes and GetInspectionPdfUrl skip this document until
					// a multimedium is attached.
					var document = new InspectionDocument {
						InspectionId = inspectionId, Type = obj.Type.ToReportType(), IncludeIssuesAppendix = includeIssuesAppendix
					};

					// The document must be inserted before the email rows, because they read
					// document.Id.Value.
					await this.Database.InsertAsync(document);

					// Contacts without an email address are skipped.
					foreach (Contact contact in sendMailToContacts) if (contact.Email != null) {
                        var mail = new InspectionDocumentEmail {
							InspectionDocumentId = document.Id.Value,
							ContactId = contact.Id.Value,
							SentToEmailAddress = contact.Email
						};

						await this.Database.InsertAsync(mail);
					}
					// Commits the status change, the document and the emails together.
					transaction.Complete();
				}
			} catch(Exception exception) {
				throw HandleException(exception, string.Format("Error finishing inspection with inspectionId:'{0}'", inspectionId));
			}
        }

        /// <summary>
        /// Moves an inspection to Cancelled. Cancelled and Complete inspections cannot be
        /// cancelled.
        /// </summary>
        public async Task CancelInspection(int inspectionId)
        {
            try
            {
                var dbInspection = Get(inspectionId);

                if (dbInspection.FlowStatus == InspectionFlowStatus.Cancelled ||
                    dbInspection.FlowStatus == InspectionFlowStatus.Complete)
                    throw new MilanorBuildingException(
                        $"Inspection FlowStatus is not allowed: from '{dbInspection.FlowStatus}' to '{InspectionFlowStatus.Cancelled}'");

                dbInspection.FlowStatus = InspectionFlowStatus.Cancelled;
                // Writes straight to Database.Update instead of the Update method above, so the
                // equality check and the deleted check there do not apply.
                await Task.Run(() => Database.Update(dbInspection));

            }
            catch (Exception exception)
            {
                throw HandleException(exception,
                    string.Format("Error cancelling inspection with inspectionId:'{0}'", inspectionId));
            }
        }

        public InspectionDocument GetInspectionDocument(int documentId)
        {
            try
            {
                // Single throws when no document has this id. That exception is wrapped by the
                // catch below. Deleted documents are not filtered out here.
                var document = Database.Table<InspectionDocument>().Single(e => e.Id == documentId);

                return document;
            }
            catch (Exception exception)
            {
                throw HandleException(exception, $"Failed retrieving InspectionDocumen with id: {documentId}");
            }
        }

        /// <summary>
        /// Lists the report types of the inspection's non-deleted documents that have a
        /// multimedium. A type appears once per such document, so duplicates are possible.
        /// </summary>
        public List<ReportType> GetGeneratedReportTypes(int inspectionId)
        {

            try
            {
                var documents = Database.Table<InspectionDocument>().Where(e => e.InspectionId == inspectionId && e.MultimediumId != null && e.IsDeleted == false).ToList();

                List<ReportType> types = new List<ReportType>();

                foreach (var doc in documents)
                {
                    types.Add(doc.Type);
                }

                return types;
            }
            catch (Exception exception)
            {
                throw HandleException(exception, $"Failed retrieving InspectionDocuments for inspecitonId: {inspectionId}");

            }
        }

        /// <summary>
        /// Returns the server URL of the first matching report's multimedium, or null when no
        /// non-deleted document of that type has one.
        /// </summary>
        public string GetInspectionPdfUrl(int inspectionId, ReportType reportType)
        {
            try
            {
				// The enum values are compared through their int values.
				var doc = Database.Table<InspectionDocument>().FirstOrDefault(e => e.InspectionId == inspectionId && 
					e.MultimediumId != null && e.IsDeleted == false && (int)e.Type == (int)reportType);

				if (doc == null || !doc.MultimediumId.HasValue)
					return null;

				var multimedium = Database.Get<Multimedium>(doc.MultimediumId.Value, false);

				return _multimediumService.GetUrlOnServer(multimedium);

            }
            catch (Exception exception)
            {
                throw HandleException(exception, $"Failed retrieving Pdf Url for {inspectionId}");
            }
        }

        /// <summary>
        /// Lists inspection details from InspectionsListQuery, newest ScheduledOn first.
        /// </summary>
        public List<InspectionDetail> List(bool completedInspections, bool onlyMyInspections = false)
        {
            try
            {
                // A login id of null leaves the ?2 clause true, so inspections of every executor
                // are returned.
                int? loginId = null;

                if (onlyMyInspections)
                    loginId = Database.CurrentLoginId;

                // Null makes the ?3 clause true, so the device filter in the query has no effect.
                string deviceToken = null;//droppen deviceToken in queries

                var list = Database.Query<InspectionDbListItem>(InspectionsListQuery, completedInspections, loginId, deviceToken);
                // InProgress and Complete inspections are always kept. Any other status is kept
                // only when the current login holds the permission that the inspection type
                // requires on the root structure.
                return list.Where(i => i.FlowStatus == InspectionFlowStatus.InProgress || i.FlowStatus == InspectionFlowStatus.Complete || CheckPermissionForInspectionType(i.Type, i.RootStructureId)).Select(i => i.ToInspectionDetail()).OrderByDescending(i => i.Inspection.ScheduledOn).ToList();
            }
            catch (Exception exception)
            {
                throw HandleException(exception, string.Format("Failed retrieving Inspection list for completedInspections:'{0}'", completedInspections));
            }
        }

        /// <summary>
        /// Checks the permission required for the inspection type on a building structure. Without
        /// a loginId it asks the current login, and otherwise it asks the permissions service about
        /// that login.
        /// </summary>
        public bool CheckPermissionForInspectionType(InspectionType inspectionType, int? buildingStructureId, int? loginId = null)
        {
            try
            {
                var requiredPermission = InspectionBusinessRules.GetRequiredPermissionForInspectionType(inspectionType);

                return loginId == null ? Database.CurrentLogin.CheckPermission(requiredPermission, buildingStructureId) :
                            _permissionsService.CheckPermission(InspectionBusinessRules.GetRequiredPermissionForInspectionType(inspectionType), loginId.Value, buildingStructureId);

            }
            catch (Exception exception)
            {
                throw HandleException(exception, $"Failed to check permissions for inspectionType '{inspectionType}' and BuildingStructureId {buildingStructureId}");
            }
            
        }

        /// <summary>
        /// Starts an inspection. A Planned inspection becomes InProgress and gets its checkpoints
        /// if it has none yet. StartedOn is set in UTC only the first time.
        /// </summary>
        public async Task SetInProgress(int inspectionId)
        {
            try
            {
                var inspection = Database.Get<Inspection>(inspectionId);
                if (inspection.FlowStatus == InspectionFlowStatus.Planned)
                {
                    inspection.FlowStatus = InspectionFlowStatus.InProgress;

                    // The count includes deleted checkpoints as well, so checkpoints are recreated
                    // only when none were ever written for this inspection.
                    int checkpointCount = Database.Table<InspectionCheckPoint>().Count(icp => icp.InspectionId == inspectionId);

                    if (checkpointCount == 0)
                    {
                        await CreateInspectionCheckPointsAsync(inspection);
                    }

                }

			    // StartedOn is filled in for any status, not only Planned.
			    if (inspection.StartedOn == null)
					inspection.StartedOn = DateTime.UtcNow;

                // Update rejects inspections whose stored row is Complete, so calling this on a
                // completed inspection throws.
                Update(inspection);


            }
            catch (Exception exception)
            {
                throw HandleException(exception, $"Failed setting inspection InProgress with inspectionId:'{inspectionId}'");
            }
        }

        /// <summary>
        /// List query for one flat row per inspection: the inspection columns, the building label
        /// and address, plus the optional executor contact and checklist node. ?1 is the completed
        /// flag: 0 keeps inspections that are neither Complete nor Cancelled, and 1 keeps Complete
        /// ones. ?2 and ?3 filter by executor and device only when they are not null. The inner
        /// joins drop inspections whose root structure or address row is missing.
        /// </summary>
        private static readonly string InspectionsListQuery =
            $@"
			SELECT
				--inspection select all
				i.*,
				--BuildingStructure
				s.Label as BuildingLabel,
				--Building Address
				a.Id as AddressId,
				a.Street as AddressStreet, 
				a.HouseNumber as AddressHouseNumber, 
				a.HouseNumberExtension as AddressHouseNumberExtension,
				a.Mailbox as AddressMailbox,
				a.ZipCode as AddressZipCode,
				a.City as AddressCity, 
				a.Country as AddressCountry,
				a.State as AddressState,
				a.Latitude as AddressLatitude,
				a.Longitude as AddressLongitude,
				a.Label as AddressLabel,
				--BuildingStructureMultimedium
				--sm.MultimediumId as MultimediumId,
				--m.HasFile as HasMultimediumFile,
				--m.HasEditedFile as HasEditedMultimediumFile,
				
				--Executor Contact
				c.LoginId as ExecutorLoginId,
				c.Id as ExecutorId,
				c.FirstName as ExecutorFirstName,
				c.LastName as ExecutorLastName,
				c.Email as ExecutorEmail,
				c.Language as ExecutorLanguage,
				c.Mobile as ExecutorMobile,
				c.Telephone as ExecutorTelephone,
				c.Fax as ExecutorFax,
                c.Favorite as ExecutorFavorite,

                tcn.Id as ChecklistNodeId,
                tcn.Label as ChecklistNodeLabel,
                tcn.RootStructureId as ChecklistNodeRootStructureId,
                tcn.LocationStructureId as ChecklistNodeLocationStructureId,
                tcn.ParentId as ChecklistNodeParentId,
                tcn.Type as ChecklistNodeType
    
			FROM Inspection i
			JOIN Structure s on i.RootStructureId = s.Id
			JOIN Address a on s.AddressId = a.Id
			LEFT JOIN Contact c on i.ExecutorLoginId is not null AND i.ExecutorLoginId = c.LoginId
            LEFT JOIN TemplateChecklistNode tcn on i.TemplateChecklistNodeId is not null AND i.TemplateChecklistNodeId = tcn.Id
			--LEFT JOIN StructureMultimedium sm on s.Id = sm.StructureId And sm.IsDeleted = 0
			--LEFT JOIN Multimedium m on sm.MultimediumId = m.Id
			WHERE
			   i.IsDeleted = 0 AND
			   s.IsDeleted = 0 AND
			   (
					(?1 = 0 AND i.FlowStatus not in ('{InspectionFlowStatus.Complete}','{InspectionFlowStatus.Cancelled}')) OR
					(?1 = 1 AND i.FlowStatus = '{InspectionFlowStatus.Complete}')
				) AND
				(?2 is null OR i.ExecutorLoginId = ?2) AND
				(?3 is null OR i.DeviceToken = ?3)
		";

        /// <summary>
        /// Returns a structure's template checkpoints for one inspection type that are not deleted
        /// and whose template checkpoint is active. ?1 is the structure id, ?2 the inspection type
        /// name and ?3 the template structure id. They are ordered by the template's Index, and
        /// rows without a TemplateCheckPointStructure entry go last through the 9999 fallback.
        /// </summary>
        private static readonly string ActiveStructureTemplateCheckPointsQuery =
          $@"
            SELECT stcp.*
                FROM StructureTemplateCheckPoint stcp
                INNER JOIN TemplateCheckPoint tcp on tcp.Id = stcp.TemplateCheckPointId
				LEFT JOIN TemplateCheckPointStructure tcps on tcps.TemplateStructureId = ?3 and tcps.TemplateCheckPointId = stcp.TemplateCheckPointId
                WHERE
                    stcp.StructureId = ?1 AND
                    stcp.InspectionType = ?2 AND
					stcp.IsDeleted = 0 AND
                    tcp.Active = 1
                ORDER BY IFNULL(tcps.'Index', 9999)
        ";

        /// <summary>
        /// Row type for InspectionsListQuery. Inspection columns come from i.* and the extra
        /// properties match the query's column aliases.
        /// </summary>
        class InspectionDbListItem : Inspection
        {
            public string BuildingLabel { get; set; }

            public int AddressId { get; set; }
            public string AddressStreet { get; set; }
            public int? AddressHouseNumber { get; set; }
            public string AddressHouseNumberExtension { get; set; }
            public string AddressMailbox { get; set; }
            public string AddressZipCode { get; set; }
            public string AddressCity { get; set; }
            public CountryType AddressCountry { get; set; }
            public StateType AddressState { get; set; }
            public decimal? AddressLatitude { get; set; }
            public decimal? AddressLongitude { get; set; }
            public string AddressLabel { get; set; }

            public int? ExecutorId { get; set; }
            public string ExecutorFirstName { get; set; }
            public string ExecutorLastName { get; set; }
            public string ExecutorEmail { get; set; }
            public LanguageType ExecutorLanguage { get; set; }
            public string ExecutorMobile { get; set; }
            public string ExecutorTelephone { get; set; }
            public string ExecutorFax { get; set; }
            public bool ExecutorFavorite { get; set; }

            public int? ChecklistNodeId { get; set; }
            public string ChecklistNodeLabel { get; set; }
            public int? ChecklistNodeRootStructureId { get; set; }
            public int? ChecklistNodeLocationStructureId { get; set; }
            public int? ChecklistNodeParentId { get; set; }
            public TemplateChecklistNodeType? ChecklistNodeType { get; set; }

            /// <summary>
            /// Turns the flat row into an InspectionDetail with a fresh Inspection, the building
            /// address, and, when present, the executor contact and checklist node.
            /// </summary>
            public InspectionDetail ToInspectionDetail()
            {
                Contact contact = null;

                // A contact is built only when an executor login is set. Otherwise ExecutorContact
                // stays null.
                if(ExecutorLoginId != null)
                    contact = new Contact
                    {
                        Id = ExecutorId,
                        LoginId = ExecutorLoginId,
                        Email = ExecutorEmail,
                        FirstName = ExecutorFirstName,
                        LastName = ExecutorLastName,
                        Language = ExecutorLanguage,
                        Mobile = ExecutorMobile,
                        Telephone = ExecutorTelephone,
                        Fax = ExecutorFax,
                        Favorite = ExecutorFavorite
                    };

                ChecklistNode checklistNode = null;

                // A checklist node is built only when the left join found one.
                if(ChecklistNodeId != null)
                    checklistNode = new ChecklistNode()
                    {
                        Id = ChecklistNodeId,
                        Label = ChecklistNodeLabel,
                        RootStructureId = ChecklistNodeRootStructureId,
                        LocationStructureId = ChecklistNodeLocationStructureId,
                        ParentId = ChecklistNodeParentId,
                        Type = ChecklistNodeType

                    };

                // The Inspection is copied into a plain Inspection rather than returning this row
                // object. The address is always filled because the query inner-joins Address.
                return new InspectionDetail
                {
                    Inspection = new Inspection
                    {                        
                        RootStructureId = RootStructureId,
                        FlowStatus = FlowStatus,
                        Id = Id,
                        ModifiedBy = ModifiedBy,
                        CreatedBy = CreatedBy,
                        Type = Type,
                        Comment = Comment,
                        Conditions = Conditions,
                        ScheduledOn = ScheduledOn,
                        StartedOn = StartedOn,                        
                        ExecutorLoginId = ExecutorLoginId,
                        IsDeleted = IsDeleted,
                        DeviceToken = DeviceToken,
                        ExecutedOn = ExecutedOn,
                        Version = Version,
                        ClientCreatedOn = ClientCreatedOn,
                        ExistsOnServer = ExistsOnServer,
                        ClientModifiedOn = ClientModifiedOn,
                        IsModified = IsModified,
                        TemplateChecklistNodeId = TemplateChecklistNodeId
                    },
                    BuildingAddress = new Address()
                    {
                        Id = AddressId,
                        Label = AddressLabel,
                        Country = AddressCountry,
                        City = AddressCity,
                        HouseNumber = AddressHouseNumber,
                        HouseNumberExtension = AddressHouseNumberExtension,
                        MailBox = AddressMailbox,
                        State = AddressState,
                        Street = AddressStreet,
                        ZipCode = AddressZipCode
                    },
                    ExecutorContact = contact,
                    ChecklistNode = checklistNode
                };
            }
        }
    }
}
