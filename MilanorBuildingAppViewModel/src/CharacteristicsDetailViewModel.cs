/*
 * Loads one structure's characteristics on a worker thread and shapes them for display as
 * label/value pairs grouped by category. Init calls the service once and feeds that single result
 * both to Map, which builds Data, and to the two counters. Map drops characteristics without a
 * value, while the counters are taken over every characteristic, so they can cover items missing
 * from Data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.ViewModel
{
    /// <summary>
    /// Loads a structure's characteristics grouped by category, keeping only characteristics that
    /// have a value.
    /// </summary>
    public class CharacteristicsDetailViewModel : BaseViewModel
    {
        private readonly IStructureCharacteristicService _structureCharacteristicService;

        private int _structureId;

        /// <summary>
        /// Both counters stay null until Init completes; after that each holds a number, zero when
        /// the structure has no characteristics.
        /// </summary>
        public int? TotalCharacteristics { get; set; }
        public int? CharacteristicValueCount { get; set; }

        public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Data { get; set; }

        public CharacteristicsDetailViewModel(IStructureCharacteristicService structureCharacteristicService,
                                              IErrorService errorService,
                                              IReadOnlyUserStoreService userStoreService)
            : base(errorService, userStoreService)
        {
            _structureCharacteristicService = structureCharacteristicService;
        }

        public async Task Init(int structureId)
        {
            try
            {
                _structureId = structureId;

                await Task.Run(() =>
                {
                    var list = _structureCharacteristicService.GetCharacteristicsWithTemplates(structureId);
                    Data = Map(list);
                    // Flattens all categories, including characteristics without a value;
                    // categories of 3 and 2 characteristics give 5 entries.
                    var allCharList = list.SelectMany(cc => cc.Characteristics).ToList();
                    // The total counts active template characteristics plus any that hold a value,
                    // so an inactive characteristic with a value still counts.
                    TotalCharacteristics = allCharList.Count(c => c.TemplateCharacteristicActive || c.HasValue);
                    // Every valued characteristic also counts toward the total, so this never
                    // exceeds TotalCharacteristics. Example: two active without value, one
                    // inactive with value, one active with value and one inactive without give a
                    // total of 4 and 2 values.
                    CharacteristicValueCount = allCharList.Count(c => c.HasValue);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading multimedia for structureId:'{structureId}'");
            }
        }

        /// <summary>
        /// Keeps the service's category order, and keeps each characteristic's order within its
        /// category. Repeated category labels stay separate entries because the result is a list,
        /// not a dictionary.
        /// </summary>
        private static List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Map(List<CharacteristicCategoryDetail> characteristicCategoriesDetails)
        {
            var data = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
            foreach (var characteristicCategoryDetail in characteristicCategoriesDetails)
            {
                var categoryValues = new List<KeyValuePair<string, string>>();
                foreach (var characteristic in characteristicCategoryDetail.Characteristics.Where(c => c.HasValue))
                {
                    categoryValues.Add(new KeyValuePair<string, string>(characteristic.TemplateCharactericLabel, characteristic.GetValueAsString()));
                }

                // Categories without any valued characteristic are left out, so Data can hold
                // fewer entries than the service returned.
                if (categoryValues.Any())
                {
                    data.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(characteristicCategoryDetail.TemplateCharacteristicCategoryLabel, categoryValues));
                }
            }

            return data;
        }
    }
}
