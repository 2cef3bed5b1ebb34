/*
 * Pairs a template characteristic and its possible values with the value stored on a structure,
 * and derives the selected value, selectable options and a display string.
 */
using Milanor.Building.Common;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.App.Model
{
    public class CharacteristicDetail
    {
        public string TemplateCharactericLabel { get; set; }
        public bool TemplateCharacteristicActive { get; set; }
        public int? TemplateCharacteristicId { get; set; }
        public List<Table.Template.CharacteristicValue> TemplateValues { get; set; }

        public Table.StructureCharacteristic StructureCharacteristic { get; set; }

        /// <summary>
        /// Returns the first template value whose Id equals the stored
        /// TemplateCharacteristicValueId, or null when none matches; TemplateValues must not be
        /// null.
        /// </summary>
        public Table.Template.CharacteristicValue SelectedValue => TemplateValues.FirstOrDefault(v => v?.Id == StructureCharacteristic?.TemplateCharacteristicValueId);

        public List<ListItem<Table.Template.CharacteristicValue>> ValuesAsListItems()
        {
            List<ListItem<Table.Template.CharacteristicValue>> values = new List<ListItem<Table.Template.CharacteristicValue>>();

            // Inactive values are offered only when they are the current selection, so an existing
            // choice still appears in the list.
            foreach (Table.Template.CharacteristicValue v in TemplateValues.Where(v => v.Active || v.Id == SelectedValue?.Id))
            {
                values.Add(new ListItem<Table.Template.CharacteristicValue>()
                {
                    Label = v.Label,
                    Value = v
                });
            }

            // An "Other" entry is appended only when at least one option exists. Its value is a
            // new CharacteristicValue with IsOther set, so it never matches a template Id.
            if (values.Any())
            {
                values.Add(new ListItem<Table.Template.CharacteristicValue>()
                {
                    Label = Localization.Other,
                    Value = new Table.Template.CharacteristicValue()
                    {
                        IsOther = true
                    }
                });
            }

            return values;
        }

        /// <summary>
        /// False when no structure characteristic is attached.
        /// </summary>
        public bool HasValue => StructureCharacteristic?.HasValue() ?? false;

        /// <summary>
        /// Prefers the selected template value's label and otherwise falls back to the free-text
        /// Value. The result is null when neither exists.
        /// </summary>
        public string GetValueAsString() => SelectedValue?.Label ?? StructureCharacteristic?.Value;
    }
}
