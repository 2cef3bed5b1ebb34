/*
 * Bundles an inspection with its executor, building address, documents and checklist node. From
 * these it derives a display label and a check that every document has a stored file.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Translations;
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.App.Model
{
    public class InspectionDetail
    {
        public Inspection Inspection { get; set; }
        public Contact ExecutorContact { get; set; }

        public Address BuildingAddress { get; set; }
        public IEnumerable<InspectionDocument> InspectionDocuments { get; set; }
        public ChecklistNode ChecklistNode { get; set; }
        /// <summary>
        /// Reads Inspection.Type, so Inspection must be set; the checklist node label is appended
        /// after a dash only when a node is present.
        /// </summary>
        public string Label => ChecklistNode != null ? $"{EnumTranslations.GetTranslation(Inspection.Type)} - {ChecklistNode.Label}" : EnumTranslations.GetTranslation(Inspection.Type);

        public bool AreDocumentsMultimediumsAndFilestoreReferencesSet()
        {
            // Starts true only if there are documents, and any document without a multimedium or
            // file store reference turns it false; InspectionDocuments must not be null.
            var hasDocuments = InspectionDocuments.Count() != 0;

            foreach (var document in InspectionDocuments)
            {
                if (string.IsNullOrEmpty(document.Multimedium?.FileStoreReference))
                    hasDocuments = false;
            }
            return hasDocuments;
            
        }
    }
}
