/*
 * Deep-copies a structure and its whole non-deleted subtree inside one transaction, along with the
 * subtree's addresses, template checkpoints and meters. CopyStructureInternal picks a label for
 * the top copy, loads the subtree with GetChildStructures, and bulk-loads the related rows.
 * CopyStructuresInternal then walks the tree recursively. It inserts each structure copy and its
 * address at once, and collects checkpoint and meter copies in a shared CopiedStructureResult.
 * Meter copies have their apartment and location ids remapped as the walk reaches each original,
 * so they are inserted only after the recursion ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Common.Culture;

namespace Milanor.Building.App.DAL
{
    internal class StructureCopyService : BaseService, IStructureCopyService
    {
        /// <summary>
        /// Accumulator shared by every recursive CopyStructuresInternal call for one copy
        /// operation; the lists gather rows that are inserted in bulk afterwards.
        /// </summary>
        private class CopiedStructureResult
        {
            public CopiedStructureResult()
            {
                StructureTemplateCheckPoints = new List<StructureTemplateCheckPoint>();
                Meters = new List<Meter>();
            }

            public Structure Structure { get; set; }

            public List<StructureTemplateCheckPoint> StructureTemplateCheckPoints { get; }

            public List<Meter> Meters { get; }
        }

        public StructureCopyService(
            IBuildingDatabase database,
            IErrorService errorService)
            : base(database, errorService)
        {
        }

        /// <summary>
        /// Each copy goes through CopyStructureInternal with its own transaction scope. The loop
        /// index is passed as the label shift so successive copies get different label proposals;
        /// zero or negative counts return an empty list.
        /// </summary>
        public async Task<List<Structure>> CopyStructure(int structureId, int numberOfCopies)
        {
            var structures = new List<Structure>();

            for (int i = 0; i < numberOfCopies; i++)
            {
                structures.Add(await CopyStructureInternal(structureId, i));
            }

            return structures;
        }

        /// <summary>
        /// No label shift is passed, so structures outside the building layer get the "label - copy
        /// of" suffix instead of a numbered proposal.
        /// </summary>
        public async Task<Structure> CopyStructure(int structureId) => await CopyStructureInternal(structureId);

        private async Task<Structure> CopyStructureInternal(int structureId, int? labelNumberShift = null)
        {
            try
            {
                // Complete is called only after every insert, so any exception leaves the scope
                // uncompleted when it is disposed.
                using (var transactionScope = CreateTransactionScope())
                {
                    var structure = await Database.GetAsync<Structure>(structureId).ConfigureAwait(false);

                    var copiedStructureResult = new CopiedStructureResult();

                    string structureCopyLabel = null;

                    List<Structure> allStructures = null;
                    List<Address> allAddresses = null;
                    List<Meter> allMeters = null;
                    Dictionary<int, List<StructureTemplateCheckPoint>> allStructureTemplateCheckPointsByStructureId = null;

                    // Three label cases: building-layer structures get the next free floor or
                    // basement label among their siblings; numbered batch copies get a shifted
                    // proposal; a single copy of anything else gets a localized suffix.
                    if (StructureBusinessRules.GetBuildingLayerStructureTypes().Contains(structure.Type))
                    {
                        // only for building layer structures
                        var allChildrenOfSameParent = Database
                            .Table<Structure>()
                            .Where(e => e.ParentStructureId == structure.ParentStructureId && e.IsDeleted == false)
                            .ToList();

                        // Labels are lowercased before comparison, and the list includes the
                        // original itself because it shares the parent.
                        var existingStructureLabels = allChildrenOfSameParent.Select(e => e.Label.ToLower()).ToList();

                        structureCopyLabel = FloorLevelLabelHelper.GetNextFloorOrBasementLabel(existingStructureLabels, structure.Label);
                    }
                    else if (labelNumberShift != null)
                    {
                        structureCopyLabel = StructureLabelHelper.GetDuplicateLabelProposal(structure.Label, labelNumberShift.Value);
                    }
                    else
                    {
                        structureCopyLabel = $"{structure.Label} - {Localization.CopyOf}";
                    }

                    // Depth-first pre-order list with the root first; the ids below scope all
                    // later bulk queries to this subtree.
                    allStructures = GetChildStructures(structureId);

                    var allStructuresIds = allStructures
                        .Select(s => s.Id)
                        .Distinct()
                        .ToList();

                    // Grouped by structure id so the recursion can look up each original's
                    // checkpoints without another query.
                    allStructureTemplateCheckPointsByStructureId = Database
                        .Table<StructureTemplateCheckPoint>()
                        .Where(e => allStructuresIds.Contains(e.StructureId) &&
                                    e.IsDeleted == false)
                        .GroupBy(e => e.StructureId)
                        .ToDictionary(points => points.Key, points => points.ToList());

                    var allStructureAddressIds = allStructures
                        .Where(s => s.AddressId != null)
                        .Select(s => s.AddressId)
                        .ToList();

                    allAddresses = Database
                        .Table<Address>()
                        .Where(a => allStructureAddressIds.Contains(a.Id) &&
                                    a.IsDeleted == false)
                        .ToList();

                    // A meter belongs to the subtree if either its building or its apartment
                    // structure is in it.
                    allMeters = Database
                        .Table<Meter>()
                        .Where(m => (allStructuresIds.Contains(m.BuildingStructureId) ||
                                    (m.ApartmentStructureId != null && allStructuresIds.Contains(m.ApartmentStructureId))) &&
                                    m.IsDeleted == false)
                        .ToList();

                    // The root copy gets the original's parent, so it becomes a sibling of the
                    // original.
                    await CopyStructuresInternal(copiedStructureResult, allStructures, allAddresses, allMeters, allStructureTemplateCheckPointsByStructureId,
                        structure, structure.ParentStructureId, structureCopyLabel);

                    // Only the top copy carries these values; GetStructureCopy does not copy them
                    // for any level.
                    copiedStructureResult.Structure.NumberOfRooms = structure.NumberOfRooms;
                    copiedStructureResult.Structure.SurfaceArea = structure.SurfaceArea;

                    // Places the copy one index after the original among its siblings, e.g.
                    // original Index 3 gives copy Index 4; sibling indexes are not shifted.
                    if (copiedStructureResult.Structure.ParentStructureId != null)
                    {
                        copiedStructureResult.Structure.Index++;
                    }

                    // Persists the room, area and index changes made after the recursive insert.
                    await Database.UpdateAsync<Structure>(copiedStructureResult.Structure).ConfigureAwait(false);

                    await Database.InsertAllAsync<StructureTemplateCheckPoint>(copiedStructureResult.StructureTemplateCheckPoints.Where(c => !c.Id.HasValue).ToList());

                    // Inserted last because the recursion rewrites ApartmentStructureId and
                    // LocationStructureId on these copies as it reaches each original.
                    await Database.InsertAllAsync<Meter>(copiedStructureResult.Meters.Where(m => !m.Id.HasValue).ToList());

                    transactionScope.Complete();

                    return copiedStructureResult.Structure;
                }
            }
            catch (Exception ex)
            {
                // HandleException builds the exception that is thrown, with the source id in its
                // message.
                throw HandleException(ex, $"Error during structure copy with structureId: '{structureId}'");
            }
        }

        /// <summary>
        /// Walks the tree depth-first with one query per node, appending each node before its
        /// descendants into the same list.
        /// </summary>
        private List<Structure> GetChildStructures(int structureId, List<Structure> structures = null)
        {
            if(structures == null)
            {
                structures = new List<Structure>();
            }

            var structure = Database.Table<Structure>().FirstOrDefault(s => s.Id == structureId && s.IsDeleted == false);

            structures.Add(structure);

            var children = Database
                .Table<Structure>()
                .Where(s => s.ParentStructureId == structureId && s.IsDeleted == false);

            foreach(var child in children)
            {
                GetChildStructures(child.Id.Value, structures);
            }

            return structures;
        }

        private async Task CopyStructuresInternal(
            CopiedStructureResult fullCopiedStructureResult,
            List<Structure> allStructures, List<Address> allAddresses, List<Meter> allMeters,
            Dictionary<int, List<StructureTemplateCheckPoint>> allStructureTemplateCheckPointsByStructureId,
            Structure structure, int? parentStructureId, string structureLabel = null)
        {
            // One timestamp is shared by the structure, address, checkpoint and meter copies
            // created at this level.
            var utcNow = DateTime.UtcNow;

            var copiedStructure = GetStructureCopy(structure, structureLabel, parentStructureId, utcNow);

            // The code relies on the insert filling in copiedStructure.Id, which the following
            // steps read.
            await Database.InsertAsync<Structure>(copiedStructure).ConfigureAwait(false);

            // A structure that is its own building points its copy at itself. For example,
            // building 10 with BuildingStructureId 10 copied as 25 gets BuildingStructureId 25.
            // Descendants then receive 25 through the trimmed Structure built in the child loop.
            if (structure.BuildingStructureId == structure.Id)
            {
                copiedStructure.BuildingStructureId = copiedStructure.Id;
                await Database.UpdateAsync<Structure>(copiedStructure).ConfigureAwait(false);
            }

            if (structure.SiteStructureId == structure.Id)
            {
                copiedStructure.SiteStructureId = copiedStructure.Id;
                await Database.UpdateAsync<Structure>(copiedStructure).ConfigureAwait(false);
            }

            // Single needs exactly one preloaded, non-deleted address with this id. The new
            // address takes the copy's label.
            if (structure.AddressId != null)
            {
                var copiedAddress = GetAddressCopy(allAddresses.Single(a => a.Id == structure.AddressId), copiedStructure.Label, utcNow);
                await Database.InsertAsync<Address>(copiedAddress).ConfigureAwait(false);

                copiedStructure.AddressId = copiedAddress.Id;
                await Database.UpdateAsync<Structure>(copiedStructure).ConfigureAwait(false);
            }

            // structure.Id is still the original's id, because children are passed as trimmed
            // objects that keep their original Id.
            if (allStructureTemplateCheckPointsByStructureId.TryGetValue(structure.Id.Value, out var structureCheckPoints))
            {
                // Copy StructureCheckPoints
                var structureTemplateCheckPoints = structureCheckPoints
                    .Select(stcp => GetStructureTemplateCheckPointCopy(stcp, copiedStructure.Id.Value, utcNow))
                    .ToList();

                fullCopiedStructureResult.StructureTemplateCheckPoints.AddRange(structureTemplateCheckPoints);
            }

            // Meters are copied once, at the first structure in the walk whose copy has a building
            // id. All subtree meters are attached to that building, while their apartment and
            // location ids still hold original ids until remapped below.
            if (copiedStructure.BuildingStructureId != null && fullCopiedStructureResult.Meters.Any() == false)
            {
                // Copy Meters
                fullCopiedStructureResult.Meters.AddRange(allMeters
                    .Select(m => GetMeterCopy(m, copiedStructure.BuildingStructureId.Value, m.ApartmentStructureId, m.LocationStructureId, utcNow))
                    .ToList());
            }

            // Remaps ids from original to copy. For example, apartment 12 copied as 30 moves
            // meters with ApartmentStructureId 12 to 30. Ids pointing outside the subtree stay
            // unchanged.
            foreach (var meter in fullCopiedStructureResult.Meters.Where(m => m.ApartmentStructureId == structure.Id))
            {
                meter.ApartmentStructureId = copiedStructure.Id;
            }

            foreach (var meter in fullCopiedStructureResult.Meters.Where(m => m.LocationStructureId == structure.Id))
            {
                meter.LocationStructureId = copiedStructure.Id;
            }

            // Copy child structures
            var originalChildStructures = allStructures.Where(e => e.ParentStructureId == structure.Id).ToList();

            foreach (var childStructure in originalChildStructures)
            {
                // Children get no label argument, so they keep their own labels. Their building
                // and site ids are replaced by the new copy's ids where those are set. The new
                // copy's id becomes the child copy's parent.
                await CopyStructuresInternal(fullCopiedStructureResult, allStructures, allAddresses, allMeters, allStructureTemplateCheckPointsByStructureId,
                   new Structure
                   {
                       Id = childStructure.Id,
                       Label = childStructure.Label,
                       Type = childStructure.Type,
                       BuildingStructureId = copiedStructure.BuildingStructureId ?? childStructure.BuildingStructureId,
                       SiteStructureId = copiedStructure.SiteStructureId ?? childStructure.SiteStructureId,
                       ParentStructureId = childStructure.ParentStructureId,
                       TemplateStructureId = childStructure.TemplateStructureId,
                       AddressId = childStructure.AddressId,
                       Index = childStructure.Index
                   },
                    copiedStructure.Id);
            }

            // Each call sets this after its children return, so the last assignment is by the
            // outermost call and leaves the top-level copy here.
            fullCopiedStructureResult.Structure = copiedStructure;
        }

        /// <summary>
        /// Creates a new unsaved structure with no Id. The label falls back to the source label
        /// when none is given.
        /// </summary>
        private Structure GetStructureCopy(Structure structure, string structureLabel, int? parentStructureId, DateTime utcNow)
        {
            return new Structure
            {
                Label = structureLabel ?? structure.Label,
                Type = structure.Type,
                BuildingStructureId = structure.BuildingStructureId,
                SiteStructureId = structure.SiteStructureId,
                ParentStructureId = parentStructureId,
                TemplateStructureId = structure.TemplateStructureId,
                CreatedBy = Database.CurrentLoginId,
                Index = structure.Index,
                ClientCreatedOn = utcNow,
                ClientModifiedOn = utcNow
            };
        }

        /// <summary>
        /// Binds the checkpoint copy to the new structure id while keeping the same template
        /// checkpoint and inspection settings.
        /// </summary>
        private StructureTemplateCheckPoint GetStructureTemplateCheckPointCopy(StructureTemplateCheckPoint structureTemplateCheckPoint, int structureId, DateTime utcNow)
        {
            return new StructureTemplateCheckPoint
            {
                InspectionType = structureTemplateCheckPoint.InspectionType,
                StructureId = structureId,
                TemplateCheckPointId = structureTemplateCheckPoint.TemplateCheckPointId,
                Mandatory = structureTemplateCheckPoint.Mandatory,
                CreatedBy = Database.CurrentLoginId,
                ClientCreatedOn = utcNow,
                ClientModifiedOn = utcNow
            };
        }

        /// <summary>
        /// The ids are passed in separately so the caller can attach the copy to the new building
        /// and remap apartment and location later.
        /// </summary>
        private Meter GetMeterCopy(Meter meter, int buildingStructureId, int? apartmentStructureId, int? locationStructureId, DateTime utcNow)
        {
            return new Meter
            {
                BuildingStructureId = buildingStructureId,
                ApartmentStructureId = apartmentStructureId,
                LocationStructureId = locationStructureId,
                Index = meter.Index,
                Label = meter.Label,
                Type = meter.Type,
                CreatedBy = Database.CurrentLoginId,
                Comment = meter.Comment,
                ClientCreatedOn = utcNow,
                ClientModifiedOn = utcNow
            };
        }

        /// <summary>
        /// Only Country is taken from the source address; the label comes from the copied
        /// structure's label.
        /// </summary>
        private Address GetAddressCopy(Address source, string buildingCopyLabel, DateTime utcNow)
        {
            return new Address
            {
                Country = source.Country,
                CreatedBy = Database.CurrentLoginId,
                Label = buildingCopyLabel,
                ClientCreatedOn = utcNow,
                ClientModifiedOn = utcNow
            };
        }
    }
}
