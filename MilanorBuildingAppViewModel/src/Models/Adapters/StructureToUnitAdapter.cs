/*
 * Wraps a structure so it can be used as a Unit, copying its id and label and keeping the id of
 * its root site or building. Each Set...Context override stores its list and recomputes the
 * derived values that depend on it: address, parent building, newest inspection, that inspection's
 * author and template label, and the search string. Because every value that needs two contexts is
 * recomputed from both setters, the result does not depend on which context arrives first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel.Models.Adapters
{
    /// <summary>
    /// safe unit that enables all the dependency needed when the item adapted is a structure.
    /// It lacks all the properties a unit should get
    /// </summary>
    public class StructureToUnitAdapter : Unit, API.IContainer<Model.Table.Structure>
    {
        #region private attributes (allow to leak the final definition)

        /// <summary>
        /// Kept so that later context calls can recompute values that need two contexts.
        /// </summary>
        private List<Model.Table.Contact> contactsContext;
        private List<Model.Table.Address> addressContext;
        private List<Model.Table.Template.ChecklistNode> templateChecklistContext;

        #endregion

        public StructureToUnitAdapter(Model.Table.Structure containedItem)
        {
            ContainedItem = containedItem ?? throw new ArgumentNullException(nameof(containedItem));
            StructureId = containedItem.Id.Value;
            Name = containedItem.Label;

            // Uses the site id when set, otherwise the building id; .Value throws
            // InvalidOperationException if the structure has neither.
            RootStructureId = containedItem.SiteStructureId.HasValue
                ? containedItem.SiteStructureId.Value
                : containedItem.BuildingStructureId.Value;

            UpdateSearchString();
        }

        private void UpdateSearchString()
        {
            // Null address or author parts become empty text in the interpolation, which leaves
            // extra spaces.
            SearchString = $"{Name} {AddressInfo?.Country} {AddressInfo?.City} {AddressInfo?.Street} {AddressInfo?.HouseNumber} {LastCreatedInspectionAuthor?.FirstName} {LastCreatedInspectionAuthor?.LastName}";
        }

        protected override void SetAddressContext(List<Model.Table.Address> context)
        {
            addressContext = context;
            UpdateAddressInfo();
            UpdateSearchString();
        }

        protected override void SetOwnedInspectionsContext(List<Model.Table.Inspection> context)
        {
            var unitId = StructureId;

            // we remove the duplicities (when a building and a structure is in a collection)
            var filteredList = context.Where(i => i.StructureId == unitId).OrderByDescending(i => i.ClientCreatedOn).ToList();

            // Newest first by ClientCreatedOn, so the first item is the most recently created
            // inspection.
            Inspections = new System.Collections.ObjectModel.ObservableCollection<Model.Table.Inspection>(filteredList);

            LastCreatedInspection = Inspections.FirstOrDefault(i => i.StructureId == unitId);

            //These properties need early updates as they might not be updated by a late dependency context call
            UpdateLastExecutedInspectionAuthor();
            UpdateLastExecutedInspectionTemplateType();
            UpdateSearchString();
        }

        protected override void SetContactsContext(List<Model.Table.Contact> context)
        {
            contactsContext = context;
            UpdateLastExecutedInspectionAuthor();
            UpdateSearchString();
        }

        protected override void SetTemplateChecklistsContext(List<ChecklistNode> context)
        {
            templateChecklistContext = context;
            UpdateLastExecutedInspectionTemplateType();
        }

        /// <summary>
        /// ParentBuilding is the building summary whose StructureId equals RootStructureId, or null
        /// if none matches.
        /// </summary>
        protected override void SetBuildingContext(List<BuildingSummary> context)
        {
            ParentBuilding = context.FirstOrDefault(b => b.StructureId == RootStructureId);
            UpdateAddressInfo();
            UpdateSearchString();
        }

        private void UpdateLastExecutedInspectionAuthor()
        {
            var loginId = LastCreatedInspection?.ExecutorLoginId;

            // The author is replaced only when both an executor id and a non-empty contact list
            // exist; otherwise the previous value stays.
            if (loginId.HasValue && contactsContext?.Any() == true)
            {
                LastCreatedInspectionAuthor = contactsContext.FirstOrDefault(c => c.LoginId == loginId);
            }
        }

        private void UpdateLastExecutedInspectionTemplateType()
        {
            var nodeId = LastCreatedInspection?.TemplateChecklistNodeId;

            // Same rule as for the author: the label keeps its previous value unless both a node
            // id and a non-empty checklist list exist.
            if (nodeId.HasValue && templateChecklistContext?.Any() == true)
            {
                LastCreatedInspectionTemplateLabel = templateChecklistContext.FirstOrDefault(c => c.Id == nodeId)?.Label;
            }
        }

        private void UpdateAddressInfo()
        {
            var containedItem = ContainedItem;

            // The structure's own address, matched by AddressId, wins over the parent building's
            // address.
            AddressInfo = addressContext?.FirstOrDefault(a => a.Id == containedItem.AddressId) ?? ParentBuilding?.Address;
        }

        #region interface part

        protected virtual Model.Table.Structure ContainedItem { get; }

        Model.Table.Structure API.IContainer<Model.Table.Structure>.ContainedItem => ContainedItem;
        #endregion
    }
}
