/*
 * Holds one inspection checkpoint as shown to the user, with its value, comment, template settings
 * and attached issues. The value rules are not stored here: allowed and negative values are
 * fetched from the checkpoint business rules by TemplateValueType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;

namespace Milanor.Building.App.Model
{
    public class InspectionCheckPointDetail
    {
        public int InspectionCheckPointId { get; set; }
        public int InspectionId { get; set; }
        public int? StructureId { get; set; }
        public int? TemplateChecklistNodeId { get; set; }
        public int TemplateCheckPointId { get; set; }
        public string Label { get; set; }
        public CheckPointValue? Value { get; set; }
        public DateTime? DateTimeValue { get; set; }
        public string Comment { get; set; }
        public bool Mandatory { get; set; }
        public string TemplateChecklistNodeCheckPointComment { get; set; }
        public IssueCategoryType CategoryType { get; set; }
        public CheckPointValueType TemplateValueType { get; set; }
        /// <summary>
        /// The detail block shows when there is a comment or at least one media item, and stays
        /// hidden when there is neither.
        /// </summary>
        public bool IsDetailBlockVisible => !string.IsNullOrEmpty(Comment) || MultimediaCount != 0;
        public int MultimediaCount { get; set; }
        public int Index { get; set; }
        public List<IssueSummary> Issues { get; }

        public InspectionCheckPointDetail()
        {
            // Issues has no setter and starts empty, so it is filled in place and is not null
            // after construction.
            Issues = new List<IssueSummary>();
        }

        #region BusinessRules


        public IReadOnlyList<CheckPointValue> AvailableValues()
        {
            return CheckPointBusinessRules.GetAllowedValuesForCheckPoint(TemplateValueType);
        }

        public IReadOnlyList<CheckPointValue> GetNegativeCheckPointValues()
        {
            return CheckPointBusinessRules.GetNegativeValuesForCheckPoint(TemplateValueType);
        }

        public bool IsCheckPointValueNegative(CheckPointValue value)
        {
            var negativeValues = GetNegativeCheckPointValues();
            // Comparing with true treats a null list from the rules as not negative instead of
            // throwing.
            return negativeValues?.Contains(value) == true;
        }

        /// <summary>
        /// A checkpoint counts as evaluated once it has either a value or a date; the checklist
        /// statistics count checkpoints this way.
        /// </summary>
        public bool IsEvaluated => Value.HasValue || DateTimeValue.HasValue;
    }

    #endregion
}
