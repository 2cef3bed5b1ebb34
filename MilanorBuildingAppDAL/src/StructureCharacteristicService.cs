/*
 * Builds a category, characteristic and value tree for one structure from template rows, then
 * attaches that structure's own stored characteristic records to the matching characteristics. The
 * template rows are matched by the structure's template id, its type or its root flag. SetValue
 * writes a choice back: it inserts, updates or deletes the stored record depending on whether a
 * template value, free text or nothing is given. It keeps the detail's StructureCharacteristic
 * reference in step with the database, so it expects detail objects built by
 * GetCharacteristicsWithTemplates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL.DbResult;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.DAL
{
    internal class StructureCharacteristicService : BaseService, IStructureCharacteristicService
    {
        private readonly IStructureService _structureService;
        /// <summary>
        /// Yields one row per link and template value; the left join keeps characteristics with no
        /// values, whose value columns come back null. The three conditions are OR'ed, and a null
        /// parameter switches its branch off. Sorting by category, link and value index makes the
        /// grouped output keep that order.
        /// </summary>
        private static readonly string Query = @"
            SELECT
                c.Id as 'TemplateCharacteristicId',
                c.Label as 'TemplateCharacteristicLabel',
                c.Active as 'TemplateCharacteristicActive',
                
                cat.Id as 'TemplateCharacteristicCategoryId',
                cat.Label as 'TemplateCharacteristicCategoryLabel',
                cat.Active as 'TemplateCharacteristicCategoryActive',
                
                v.Id as 'TemplateCharacteristicValueId',
                v.Label as 'TemplateCharacteristicValueLabel',
                v.Active as 'TemplateCharacteristicValueActive'
                 
            FROM TemplateCharacteristicLink l
            JOIN TemplateCharacteristic c on l.TemplateCharacteristicId = c.Id
            JOIN TemplateCharacteristicCategory cat on l.TemplateCharacteristicCategoryId = cat.Id
            LEFT JOIN TemplateCharacteristicValue v on c.Id = v.TemplateCharacteristicId
            WHERE
                (?1 is not null AND l.TemplateStructureId = ?1)
             OR (?2 is not null AND l.StructureType = ?2)
             OR (?3 is not null AND l.OnRootStructure = ?3)
            ORDER BY cat.'Index', l.'Index', v.'Index'
        ";

        public StructureCharacteristicService(IStructureService structureService, IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
            _structureService = structureService;
        }

        /// <summary>
        /// Only non-deleted records of the given structure; used to overlay stored choices on the
        /// template tree.
        /// </summary>
        private List<StructureCharacteristic> List(int structureId) => Database.Table<StructureCharacteristic>().Where(sc => sc.IsDeleted == false && sc.StructureId == structureId).ToList();

        public List<CharacteristicCategoryDetail> GetCharacteristicsWithTemplates(int structureId)
        {
            try
            {
                var structure = _structureService.Get(structureId);
                // Parameters bind positionally to ?1, ?2 and ?3: template structure id, the type's
                // name as a string, and true when the structure has no parent. The third is a
                // bool, so it is never null and its branch always takes part.
                var characteristicResults = Database.Query<TemplateCharacteristicList_Result>(Query, structure.TemplateStructureId, structure.Type.ToString(), structure.ParentStructureId == null).ToList();
                // Create the categories and characteristics
                var templateCategories = new List<CharacteristicCategoryDetail>();
                // Flat list of every characteristic created, searched in the second pass without
                // walking the categories.
                var templateCharacteristics = new List<CharacteristicDetail>();
                foreach (var characteristicResult in characteristicResults)
                {
                    // Get Category or create it if it doesn't already exist

                    CharacteristicCategoryDetail templateCategory;
                    // A category id met again reuses its existing object, so each category appears
                    // once however many rows carry it.
                    if (templateCategories.Any(c => c.TemplateCharacteristicCategoryId == characteristicResult.TemplateCharacteristicCategoryId))
                        templateCategory = templateCategories.Single(c => c.TemplateCharacteristicCategoryId == characteristicResult.TemplateCharacteristicCategoryId);
                    else
                    {
                        templateCategory = characteristicResult.AsCategory();
                        templateCategories.Add(templateCategory);
                    }

                    // Get Characteristic or create it if it doesn't already exist
                    CharacteristicDetail characteristic;
                    // Characteristics are looked up only within their own category, so one linked
                    // under two categories becomes two separate detail objects.
                    if (templateCategory.Characteristics.Any(c => c.TemplateCharacteristicId == characteristicResult.TemplateCharacteristicId))
                        characteristic = templateCategory.Characteristics.First(c => c.TemplateCharacteristicId == characteristicResult.TemplateCharacteristicId);
                    else
                    {
                        characteristic = characteristicResult.AsCharacteristic();
                        templateCategory.Characteristics.Add(characteristic);
                        templateCharacteristics.Add(characteristic);
                    }

                    // Add Template Values if they are defined, since the list command does an outer join
                    var templateValue = characteristicResult.AsValue();
                    // Skips a null value and any value id already added, so repeated rows add no
                    // duplicates.
                    if (templateValue != null && !characteristic.TemplateValues.Any(v => v.Id == templateValue.Id))
                        characteristic.TemplateValues.Add(templateValue);
                }

                // Set the StructureCharacteristic on each
                var structureCharacteristics = List(structureId);
                foreach (var structureCharacteristic in structureCharacteristics)
                {
                    // The first matching characteristic gets the record; stored records with no
                    // matching template characteristic are ignored.
                    var characteristic = templateCharacteristics.FirstOrDefault(c => c.TemplateCharacteristicId == structureCharacteristic.TemplateCharacteristicId);
                    if (characteristic != null)
                        characteristic.StructureCharacteristic = structureCharacteristic;
                }

                return templateCategories;

            }
            catch (Exception e)
            {
                // HandleException returns the exception that is thrown, with the structure id in
                // the message.
                throw HandleException(e, $"Failed retrieving template Characteristics for structureId:'{structureId}'");
            }
        }

        private async Task SetValue(int structureId, CharacteristicDetail characteristic, CharacteristicValue selectedValue, string value)
        {
            // True when either a template value or non-empty text is supplied; selectedValue wins
            // if both are given.
            var withValue = selectedValue != null || !string.IsNullOrEmpty(value);
            var structureCharacteristic = characteristic.StructureCharacteristic;
            // A record is created only when there is something to store;
            // TemplateCharacteristicId.Value throws if the characteristic has no template id.
            if (structureCharacteristic == null && withValue)
            {
                structureCharacteristic = new StructureCharacteristic { StructureId = structureId, TemplateCharacteristicId = characteristic.TemplateCharacteristicId.Value };
                characteristic.StructureCharacteristic = structureCharacteristic;
                // The insert stores a record with no value yet; the update in the branch below
                // then writes the value.
                await Database.InsertAsync(structureCharacteristic);
            }
            if (selectedValue != null)
            {
                // Value and TemplateCharacteristicValueId are kept mutually exclusive: setting one
                // clears the other.
                structureCharacteristic.Value = null;
                structureCharacteristic.TemplateCharacteristicValueId = selectedValue.Id;
                Database.Update(structureCharacteristic);
            }
            else if (!string.IsNullOrEmpty(value))
            {
                structureCharacteristic.Value = value;
                structureCharacteristic.TemplateCharacteristicValueId = null;
                Database.Update(structureCharacteristic);
            }
            else if (structureCharacteristic != null)
            {
                // With neither input, the existing record is deleted by id and the reference
                // cleared; if there is no record, nothing happens.
                Database.Delete<StructureCharacteristic>(structureCharacteristic.Id.Value);
                characteristic.StructureCharacteristic = null;
            }
        }

        public async Task SetValue(int structureId, CharacteristicDetail characteristic, CharacteristicValue selectedValue)
        {
            // Public entry for choosing a template value; passing null deletes the stored record.
            await SetValue(structureId, characteristic, selectedValue, null);
        }

        public async Task SetValue(int structureId, CharacteristicDetail characteristic, string value)
        {
            // Public entry for free text; null or empty text deletes the stored record.
            await SetValue(structureId, characteristic, null, value);
        }
    }
}
