/*
 * Lets a user choose which template checkpoints apply to one structure for one inspection type,
 * and which of those are mandatory. Load must run first. It stores the structure id, the optional
 * inspection id and the inspection type, which SetVisible and SetMandatory later use when they
 * create rows, and it fills GroupedStructureCheckPoints. Each toggle updates the UI item, then the
 * structure template checkpoint row through its service. When UpdateOption is
 * OnlyCurrentInspection and an inspection id was loaded, it also updates the matching checkpoint
 * of that inspection. Failures are passed to HandleException and its result is thrown.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Model.Table;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel.Building
{
    public class EditStructureCheckPointsViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;
        private readonly IStructureTemplateCheckPointService _structureTemplateCheckPointService;
        private readonly IInspectionService _inspectionService;

        /// <summary>
        /// Checkpoints grouped by IssueCategory, each list in the order the service returned them.
        /// Null until Load has finished.
        /// </summary>
        public Dictionary<IssueCategoryType, List<EditStructureCheckpointItem>> GroupedStructureCheckPoints { get; private set; }
        private int _structureId;
        /// <summary>
        /// Null when no inspection was given to Load; every inspection-side add, remove and update
        /// below is skipped in that case.
        /// </summary>
        private int? _inspectionId;
        private InspectionType _inspectionType;

        /// <summary>
        /// Public field read at each toggle; any value other than OnlyCurrentInspection skips the
        /// inspection-side add, remove and update.
        /// </summary>
        public UpdateCheckpointInInspectionOptions UpdateOption = UpdateCheckpointInInspectionOptions.OnlyCurrentInspection;

        public EditStructureCheckPointsViewModel(IStructureTemplateCheckPointService structureTemplateCheckPointService,
            IStructureService structureService,
             IErrorService errorService,
            IReadOnlyUserStoreService userStoreService,
            IReservedIdService reservedIdService,
            IInspectionService inspectionService) : base(errorService, userStoreService)
        {
            _structureService = structureService;
            _structureTemplateCheckPointService = structureTemplateCheckPointService;
            _inspectionService = inspectionService;
            // Placeholder title; Load replaces it with the structure label.
            Title = Localization.InspectionCheckPoints;
        }


        public async Task Load(int structureId, int? inspectionId = null)
        {
            try
            {
                // The service calls inside are synchronous, so the whole load runs on a
                // thread-pool thread; the fields set here are read by the toggles after the await.
                await Task.Run(() =>
                {
                    _structureId = structureId;
                    _inspectionId = inspectionId;

                    var inspectionType = inspectionId != null ? this._inspectionService.Get(inspectionId.Value) : null;
                    // Falls back to AutomatedSafetyHealthInspection both when no inspection id is
                    // given and when Get returns null for it.
                    _inspectionType = inspectionType?.Type ?? InspectionType.AutomatedSafetyHealthInspection;

                    var structure = this._structureService.Get(structureId);
                    Title = structure.Label;

                    var checkpoints = _structureTemplateCheckPointService.StructureCheckPointList(structureId, _inspectionType);

                    // ToLookup gathers items with equal IssueCategory, so each category becomes
                    // exactly one dictionary key; categories with no checkpoints get no key.
                    GroupedStructureCheckPoints = checkpoints.ToLookup(p => p.IssueCategory, p => p)
                        .ToDictionary(s => s.Key, s => s.ToList());
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to Load StructureCheckPoints with stuctureId:'{structureId}'");
            }
        }

        public async Task SetVisible(bool visible, EditStructureCheckpointItem item)
        {
            try
            {
                // Item flags are set before the service calls, so if a call throws the item keeps
                // the new value.
                if (visible)
                {
                    item.Visible = true;

                    // A null id means no stored row exists for this checkpoint yet; when one
                    // exists, showing it only sets the flag and nothing is saved.
                    if (item.CheckPointInspectionTypeId == null)
                    {
                        var newItem = new StructureTemplateCheckPoint()
                        {
                            StructureId = _structureId,
                            InspectionType = _inspectionType,
                            TemplateCheckPointId = item.TemplateCheckPointId
                        };

                        await this._structureTemplateCheckPointService.Add(newItem);

                        // The item keeps the new row's Id so that hiding or SetMandatory can later
                        // find, delete or update this row.
                        item.CheckPointInspectionTypeId = newItem.Id;

                        if (UpdateOption == UpdateCheckpointInInspectionOptions.OnlyCurrentInspection && _inspectionId != null)
                        {
                            // Checked first so that a checkpoint the inspection already has is not
                            // added a second time.
                            var existingInspectionCheckPoint = await Task.Run(() => this._inspectionService.GetCheckPointForInspection(_inspectionId.Value, _structureId, item.TemplateCheckPointId));

                            if (existingInspectionCheckPoint == null)
                            {
                                await this._inspectionService.AddCheckPointForCurrentInspection(_inspectionId.Value, newItem);
                            }
                        }
                    }
                }
                else
                {
                    item.Visible = false;
                    // Hiding also clears Mandatory, so a hidden checkpoint is never shown as
                    // mandatory.
                    item.Mandatory = false;

                    if (item.CheckPointInspectionTypeId != null)
                    {
                        // The inspection checkpoint is removed by inspection, structure and
                        // template checkpoint ids, and this happens before the template row is
                        // deleted.
                        if (UpdateOption == UpdateCheckpointInInspectionOptions.OnlyCurrentInspection && _inspectionId != null)
                        {
                            await Task.Run(() => this._inspectionService.RemoveCheckPointForCurrentInspection(_inspectionId.Value, _structureId, item.TemplateCheckPointId));
                        }

                        await Task.Run(() => this._structureTemplateCheckPointService.Delete(item.CheckPointInspectionTypeId.Value));
                        // Cleared so a later show creates a fresh row instead of reusing the
                        // deleted id.
                        item.CheckPointInspectionTypeId = null;
                    }
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed updating structurecheckpoint visibility structureId:'{this._structureId}'");
            }
        }

        public async Task SetMandatory(bool mandatory, EditStructureCheckpointItem item)
        {
            try
            {
                // Stays null when the item has no id or when Get finds no row for it.
                StructureTemplateCheckPoint existingItem = null;
                if (item.CheckPointInspectionTypeId != null)
                {
                    existingItem = await Task.Run(() => this._structureTemplateCheckPointService.Get(item.CheckPointInspectionTypeId.Value));
                }

                // With no row and mandatory false, neither branch runs, so there is nothing to
                // unmark and nothing is saved.
                if (existingItem == null && mandatory == true)
                {
                    var newItem = new StructureTemplateCheckPoint()
                    {
                        StructureId = _structureId,
                        InspectionType = _inspectionType,
                        TemplateCheckPointId = item.TemplateCheckPointId,
                        Mandatory = true
                    };

                    await this._structureTemplateCheckPointService.Add(newItem);

                    // A new mandatory row is also shown, so the item gets the row id and both
                    // flags set to true.
                    item.CheckPointInspectionTypeId = newItem.Id;
                    item.Mandatory = true;
                    item.Visible = true;

                    if (UpdateOption == UpdateCheckpointInInspectionOptions.OnlyCurrentInspection && _inspectionId != null)
                    {
                        var existingInspectionCheckPoint = await Task.Run(() => this._inspectionService.GetCheckPointForInspection(_inspectionId.Value, _structureId, item.TemplateCheckPointId));

                        if (existingInspectionCheckPoint == null)
                        {
                            await this._inspectionService.AddCheckPointForCurrentInspection(_inspectionId.Value, newItem);
                        }
                    }
                }
                else if (existingItem != null)
                {
                    // The loaded row is changed in place and saved; Visible is forced true whether
                    // mandatory is being set or cleared.
                    existingItem.Mandatory = mandatory;

                    item.Visible = true;
                    item.Mandatory = mandatory;

                    await Task.Run(() => this._structureTemplateCheckPointService.Update(existingItem));

                    if (UpdateOption == UpdateCheckpointInInspectionOptions.OnlyCurrentInspection && _inspectionId != null)
                    {
                        // Passes the updated row so that the current inspection's checkpoint
                        // follows the new Mandatory value.
                        await Task.Run(() => this._inspectionService.UpdateCheckPointForCurrentInspection(_inspectionId.Value, existingItem));
                    }
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed updating structurecheckpoint mandatory structureId:'{this._structureId}'");
            }
        }
    }
}
