/*
 * Base for inspection detail screens. Subclasses supply the inspection and structure ids and
 * types, and this class reads and sets the "marked as finished" flag for that structure. Only
 * Private and Element inspections set the structure's own flag, and IsMarkedAsFinished reports
 * false for every other type. Finishing also moves one level up: the parent is marked finished
 * once every child is finished, and it is cleared as soon as any child is unmarked.
 */
using System.Linq;
using Milanor.Building.App.DAL;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public abstract class InspectionDetailViewModel : BaseViewModel
    {
        private readonly IInspectionStructureService _inspectionStructureService;
        protected readonly IStructureService _structureService;

        public abstract int InspectionId { get; }
        public abstract int StructureId { get; }
        public abstract InspectionType InspectionType { get; }
        public abstract StructureType StructureType { get; }


        protected InspectionDetailViewModel(IErrorService errorService, IReadOnlyUserStoreService userStoreService,
            IInspectionStructureService inspectionStructureService, IStructureService structureService) : base(
            errorService, userStoreService)
        {
            _inspectionStructureService = inspectionStructureService;
            _structureService = structureService;
        }

        /// <summary>
        /// For example, with two apartments under a basement where one is already finished, marking
        /// the second finished makes the All check true, so the basement is marked finished too.
        /// Unmarking either apartment clears the basement without checking the others.
        /// </summary>
        public void MarkAsFinished(bool isFinished)
        {
            if (InspectionType == InspectionType.Private || InspectionType == InspectionType.Element)
            {
                _inspectionStructureService.UpdateMarkedAsFinished(isFinished, InspectionId, StructureId);
            }

            // If all my apartments are marked as finished, mark my basement as finished
            var structure = _structureService.Get(StructureId);
            // Value throws for a structure with no parent, so this must not be called on a root
            // structure.
            var parentStructure = _structureService.Get(structure.ParentStructureId.Value);

            var siblingStructures = _structureService.ListByParent(parentStructure.Id.Value);
            // A BuildingComplex parent is never updated. With isFinished false, the parent is
            // cleared as well.
            if (parentStructure.Type != StructureType.BuildingComplex &&
                (!isFinished ||
                 siblingStructures.All(s => _inspectionStructureService.IsMarkedAsFinished(InspectionId, s.Id.Value))))
            {
                _inspectionStructureService.UpdateMarkedAsFinished(isFinished, InspectionId, parentStructure.Id.Value);
            }
        }

        public bool IsMarkedAsFinished()
        {
            return InspectionType == InspectionType.Private || InspectionType == InspectionType.Element
                ? _inspectionStructureService.IsMarkedAsFinished(InspectionId, StructureId)
                : false;
        }

        /// <summary>
        /// The checkbox is shown only for Private or Element inspections, and only on the
        /// building-level and unit-level structure types listed below. Any other type falls to the
        /// default and gets no checkbox.
        /// </summary>
        public bool ShouldDisplayCheckbox()
        {
            if (InspectionType != InspectionType.Private && InspectionType != InspectionType.Element) return false;
            switch (StructureType)
            {
                case StructureType.BuildingComplex:
                case StructureType.BuildingSection:
                case StructureType.MultiFamilyHouse:
                case StructureType.SemiDetachedHouse:
                case StructureType.PrivateApartment:
                case StructureType.Row:
                case StructureType.TerracedHouse:
                case StructureType.OtherBuilding:
                case StructureType.Basement:
                    return true;
                default:
                    return false;
            }
        }
    }
}
