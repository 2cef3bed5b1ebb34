/*
 * Backs an inspection's element detail screen. Load reads the inspection and, for Inspect
 * inspections only, builds AllElementsGroups from the element groups under the given structure,
 * pairing each grandchild element with its latest issue, that issue's media and the actions of all
 * its issues. The add methods look elements up in AllElementsGroups and go through CreateIssue,
 * which replaces _currentIssue; they then attach actions or pictures to that issue's id. So Load
 * must have built AllElementsGroups before any add call, or the lookup fails. UpdateAction saves
 * an action, then recomputes the current issue's urgency and saves the issue.
 */
using System;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Common.Enums;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;
using Milanor.Building.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{

    public class InspectionElementsDetailViewModel : BaseViewModel
    {
        private readonly IMultimediumService _multimediumService;
        private readonly IStructureService _structureService;
        private readonly IIssueService _issueService;
        private readonly IActionService _actionService;
        private readonly IInterventionTeamService _interventionTeamService;
        private readonly IInspectionService _inspectionService;
        /// <summary>
        /// Set by Load and then used as the inspection and structure of every issue CreateIssue
        /// builds.
        /// </summary>
        private int _inspectionId;
        private int _structureId;
        /// <summary>
        /// Root structure of the last loaded inspection, used for the edit permission check and for
        /// looking up intervention teams. It is 0 until Load has read an inspection.
        /// </summary>
        private int _inspectionRootStructureId;
        /// <summary>
        /// Shared target of CreateIssue, AddActionToElement, AddMultimedium and UpdateAction, which
        /// mostly assign this field directly rather than through the property.
        /// </summary>
        private Issue _currentIssue;
        public Issue CurrentIssue
        {
            get { return _currentIssue; }
            set
            {
                _currentIssue = value;
            }
        }
        /// <summary>
        /// Grouped by the element groups among the children of the loaded structure. Each list holds one entry per
        /// grandchild element, and stays null until an Inspect inspection is loaded.
        /// </summary>
        public Dictionary<Structure, List<InspectionElement>> AllElementsGroups { get; private set; }
        /// <summary>
        /// One element row: the element, the latest issue observed on it, that issue's pictures and
        /// the actions merged from all its issues in this inspection.
        /// </summary>
        public class InspectionElement
        {
            public Structure ElementStructure { get; set; }
            public List<IssueActionSummary> IssueActions { get; set; }
            public Issue Issue { get; set; }
            public List<Multimedium> IssueMultimedia { get; set; }
        }
        public InspectionElementsDetailViewModel(
            IStructureService structureService,
            IIssueService issueService,
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService,
            IActionService actionService,
            IInterventionTeamService interventionTeamService,
            IInspectionService inspectionService,
            IMultimediumService multimediumService)
            : base(errorService, userStoreService)
        {
            _structureService = structureService;
            _issueService = issueService;
            _actionService = actionService;
            _interventionTeamService = interventionTeamService;
            _inspectionService = inspectionService;
            _multimediumService = multimediumService;
        }
        public bool CanEditOnTheGo
        {
            get
            {
                return CurrentLogin.CheckPermission(Permission.Edit, _inspectionRootStructureId);
            }
        }
        /// <summary>
        /// Runs the service calls off the calling thread. If the inspection is not of type Inspect,
        /// this returns before AllElementsGroups is rebuilt, so it keeps whatever an earlier load
        /// left, or stays null on a first load.
        /// </summary>
        public async Task Load(int inspectionId, int structureId)
        {
            try
            {
                _inspectionId = inspectionId;
                _structureId = structureId;
                await Task.Run(() =>
                {
                    var inspection = _inspectionService.Get(_inspectionId);

                    // Stored before the type check, so CanEditOnTheGo uses the right root even
                    // when the inspection is not of type Inspect.
                    _inspectionRootStructureId = inspection.RootStructureId;

                    if (inspection.Type != InspectionType.Inspect) { return; }

                    var structure = _structureService.Get(structureId);

                    Title = structure.Label;
                    var issues = _issueService.List(
                        inspectionId: _inspectionId,
                        elementStructureId: _structureId);
                    var interventionteams = _interventionTeamService.GetAvailableInterventionTeams(_inspectionRootStructureId);

                    // Only children whose type is an element group become dictionary keys.
                    // ListByParent is then called again for each group to get its elements.
                    var elementStructs = _structureService.ListByParent(_structureId).Where(s => StructureBusinessRules.IsElementGroup(s.Type));
                    // Replaced as a whole on each Inspect load, so elements from an earlier
                    // structure never remain.
                    AllElementsGroups = new Dictionary<Structure, List<InspectionElement>>();

                    foreach (var elementStruct in elementStructs)
                    {
                        var elements = _structureService.ListByParent(elementStruct.Id.Value);

                        var inspectionElements = new List<InspectionElement>();
                        foreach (var elementStructure in elements)
                        {
                            var inspectionElement = new InspectionElement
                            {
                                ElementStructure = elementStructure,
                                IssueActions = new List<IssueActionSummary>(),
                                IssueMultimedia = new List<Multimedium>()
                            };

                            // Ascending order makes the loop leave the most recently observed
                            // issue in Issue and its pictures in IssueMultimedia, since both are
                            // overwritten each pass. Actions build up across all issues, skipping
                            // ids already added. Example: an earlier issue with actions 1 and 2,
                            // then a later one with actions 2 and 3, gives the later issue and
                            // actions 1, 2 and 3, with action 2 keeping the earlier issue's
                            // IssueId.
                            var currentIssue = issues
                                .Where(i => i.ElementStructureId == elementStructure.Id)
                                .OrderBy(i => i.ObservationDate);

                            foreach (var issue in currentIssue)
                            {
                                inspectionElement.Issue = issue;

                                inspectionElement.IssueMultimedia = _multimediumService.ListByIssue(issue.Id.Value);
                                inspectionElement.IssueActions.AddRange(issue.Actions
                                    .Where(a => !inspectionElement.IssueActions.Any(ia => ia.Action.Id == a.Id))
                                    .Select(a => new IssueActionSummary
                                    {
                                        IssueId = issue.Id.Value,
                                        Action = a,
                                        InterventionTeam = interventionteams
                                            .SingleOrDefault(it => it.Id == a.InterventionTeamId)
                                    }));
                            }
                            inspectionElements.Add(inspectionElement);
                        }
                        // Dictionary.Add throws if the same group key is added twice, which aborts
                        // the whole load.
                        AllElementsGroups.Add(elementStruct, inspectionElements);
                    }
                });

            }
            catch (System.Exception e)
            {
                // HandleException builds the exception that is thrown, so callers see the failure
                // with the ids in its message.
                throw HandleException(e, $"Failed initalising InspectionElementsDetailViewModel with structureId:'{structureId}', inspectionId:'{inspectionId}'");
            }
        }
        public async Task UpdateAction(Action action, int? issueId)
        {
            // The action is saved first, so the ListByIssue call below already sees its new
            // urgency.
            await _actionService.Update(action);

            // Fetches the issue when none is current or when issueId points to a different issue.
            if (issueId.HasValue && (_currentIssue == null || _currentIssue.Id != issueId))
            {
                _currentIssue = _issueService.Get(issueId.Value);
            }
            if (_currentIssue != null)
            {
                // The issue takes Medium if at least one of its actions is Medium and is cleared
                // otherwise. For example, actions with Low and Medium give Medium; actions with
                // only Low give null.
                if (_actionService.ListByIssue(_currentIssue.Id.Value).Any(a => a.Urgency == UrgencyType.Medium))
                {
                    _currentIssue.Urgency = UrgencyType.Medium;
                }
                else
                {
                    _currentIssue.Urgency = null;
                }

                await UpdateCurrentIssue();
            }
        }

        public async Task<Action> GetAction(Guid actionId)
        {
            return await _actionService.Get(actionId);
        }

        public async Task<IssueAction> AddIssueToElement(int elementStructureId, ActionType actionType)
        {
            try
            {
                var structures = AllElementsGroups.SelectMany(group => group.Value).Select(ie => ie.ElementStructure).ToList();
                // First throws when the id is not among the loaded elements, so no issue is
                // created for an unknown element.
                var elementStructure = structures.First(e => e.Id == elementStructureId);
                IssueBusinessRules.GetIssueCategoryBasedOnElementGroup(elementStructure.Type);

                // CreateIssue replaces _currentIssue, which the action below is added to.
                await CreateIssue(elementStructureId);

                var action = new Action
                {
                    Type = actionType,
                    InterventionTeamId = await System.Threading.Tasks.Task.Run(() =>
                        _interventionTeamService.GetDefaultInterventionTeamForActionType(actionType, elementStructure.BuildingStructureId.Value)?.Id)
                        .ConfigureAwait(false)
                };
                await _actionService.Add(action, _currentIssue.Id.Value, _currentIssue.Guid);

                // The returned ids are those of the action and the issue just created.
                return new IssueAction
                {
                    ActionId = action.Id,
                    IssueId = _currentIssue.Id
                };
            }
            catch (System.Exception e)
            {
                throw HandleException(e, $"Failed adding issue for element with StructureId:'{elementStructureId}', ActionType:'{actionType}'");
            }
        }
        public async Task<IssueAction> AddIssueToElement(int elementStructureId)
        {
            try
            {
                IssueBusinessRules.GetIssueCategoryBasedOnElementGroup(
                    AllElementsGroups.SelectMany(group => group.Value).Select(ie => ie.ElementStructure).ToList().First(e => e.Id == elementStructureId)
                        .Type);
                await CreateIssue(elementStructureId);
                // Same path as the overload above, but the action has no type or team and starts
                // as NotStarted.
                var action = new Action { Status = ActionStatusType.NotStarted };

                await _actionService.Add(action, _currentIssue.Id.Value, _currentIssue.Guid);
                return new IssueAction { ActionId = action.Id, IssueId = _currentIssue.Id };
            }
            catch (System.Exception e)
            {
                throw HandleException(e, $"Failed adding issue for element with StructureId:'{elementStructureId}'");
            }
        }
        /// <summary>
        /// Creates the issue only, without any action, and returns it.
        /// </summary>
        public async Task<Issue> AddIssue(int elementStructureId)
        {
            try
            {
                IssueBusinessRules.GetIssueCategoryBasedOnElementGroup(
                    AllElementsGroups.SelectMany(group => group.Value).Select(ie => ie.ElementStructure).ToList().First(e => e.Id == elementStructureId)
                        .Type);
                await CreateIssue(elementStructureId);


                return CurrentIssue;
            }
            catch (System.Exception e)
            {
                throw HandleException(e, $"Failed adding issue for element with StructureId:'{elementStructureId}'");
            }
        }
        public async Task<IssueAction> AddActionToElement(int elementStructureId, ActionType actionType)
        {
            try
            {
                // FirstOrDefault yields null for an unknown id, and reading its Issue then throws
                // inside the try.
                var inspectionElement =
                    AllElementsGroups.Values.SelectMany(l => l)
                        .FirstOrDefault(e => e.ElementStructure.Id == elementStructureId);

                // Reuses the issue recorded for the element, which is the last-observed one or
                // one created in this session. A new issue is created only if the element had none.
                _currentIssue = inspectionElement.Issue;
                if (_currentIssue == null)
                {
                    await CreateIssue(elementStructureId);
                    // Written back so later calls for the same element reuse this issue; the other
                    // add methods do not record their new issue on the element.
                    inspectionElement.Issue = _currentIssue;
                }
                var action = new Action { Type = actionType };

                await _actionService.Add(action, _currentIssue.Id.Value, _currentIssue.Guid);
                return new IssueAction { ActionId = action.Id, IssueId = _currentIssue.Id };
            }
            catch (System.Exception e)
            {
                throw HandleException(e, $"Failed adding action for element with StructureId:'{elementStructureId}', ActionType:'{actionType}'");
            }
        }
        public async Task RemoveActionFromElement(Guid actionId)
        {
            try
            {
                // The delete runs on the thread pool; its exceptions still reach the catch through
                // the awaited task.
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    await _actionService.Delete(actionId);
                });

            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed to delete Action with Id:'{actionId}'");
            }

        }
        public async Task<Multimedium> AddMultimedium(PictureData pictureData, int? issueId, int elementStructureId)
        {
            try
            {
                // With an issueId the picture goes to that stored issue; without one, a new issue
                // is created for the element first.
                if (issueId.HasValue)
                {
                    _currentIssue = _issueService.Get(issueId.Value);
                }
                else
                    await CreateIssue(elementStructureId);

                // The new picture is not added to the element's IssueMultimedia list, so it shows
                // there only after the next Load.
                var multimedium = new Multimedium
                {
                    Type = MultimediumType.Image,
                    FileSize = pictureData.Data.Length,
                    Width = pictureData.Width,
                    Height = pictureData.Height,
                    DateTaken = System.DateTime.Now
                };

                await _multimediumService.InsertFor<Issue>(multimedium, pictureData, _currentIssue.Id.Value);

                return multimedium;
            }
            catch (System.Exception e)
            {
                // The message carries the screen's structure id, not the element id.
                throw HandleException(e, $"Failed Adding multimedium to structureId:'{_structureId}'");
            }
        }
        public async Task CreateIssue(int elementStructureId)
        {
            // FirstOrDefault gives null for an unknown id, and the next line then throws
            // NullReferenceException; this method has no catch of its own.
            var elementStructure = AllElementsGroups.SelectMany(group => group.Value).Select(ie => ie.ElementStructure).ToList().FirstOrDefault(e => e.Id == elementStructureId);
            var category = IssueBusinessRules.GetIssueCategoryBasedOnElementGroup(elementStructure.Type);
            // Each new issue combines the loaded inspection and structure with the element's own
            // ids, plus the category the business rules derive from the element's type.
            _currentIssue = new Issue
            {
                InspectionId = _inspectionId,
                StructureId = _structureId,
                ElementStructureId = elementStructure.Id,
                BuildingStructureId = elementStructure.BuildingStructureId,
                SiteStructureId = elementStructure.SiteStructureId,
                Category = category
            };

            // With ConfigureAwait(false), callers resume after the save and read _currentIssue.Id,
            // so the id is expected to be set by Add.
            await _issueService.Add(_currentIssue).ConfigureAwait(false);
        }

        public async Task UpdateCurrentIssue()
        {
            // With no current issue, nothing is saved.
            if (CurrentIssue != null)
            {
                await _issueService.Update(_currentIssue);
            }
        }
    }
}
