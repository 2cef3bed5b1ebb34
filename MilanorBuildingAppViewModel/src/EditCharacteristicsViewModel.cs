/*
 * Loads the characteristic categories, with their templates, for one structure and writes single
 * characteristic values back through the service. Init stores the structure id that both SetValue
 * overloads later reuse, so it must run first. Service failures are rethrown as the exception that
 * HandleException returns.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class EditCharacteristicsViewModel : BaseViewModel
    {
        private readonly IStructureCharacteristicService _structureCharacteristicService;

        private int _structureId;

        /// <summary>
        /// A public field that stays null until Init completes.
        /// </summary>
        public List<CharacteristicCategoryDetail> CharacteristicCategories;

        public EditCharacteristicsViewModel(IStructureCharacteristicService structureCharacteristicService, IErrorService errorService, IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
        {
            _structureCharacteristicService = structureCharacteristicService;
        }

        public async Task Init(int structureId)
        {
            try
            {
                // Stored before the load, so the id is kept even if the load fails.
                _structureId = structureId;
                await Task.Run(() =>
                {
                    CharacteristicCategories = _structureCharacteristicService.GetCharacteristicsWithTemplates(structureId);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading multimedia for structureId:'{structureId}'");
            }
        }

        /// <summary>
        /// Overload for a value chosen from the template's value list; the string overload below
        /// sends free-entered text instead.
        /// </summary>
        public async Task SetValue(CharacteristicDetail characteristic, CharacteristicValue selectedValue)
        {
            try
            {
                await _structureCharacteristicService.SetValue(_structureId, characteristic, selectedValue);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed setting value for structureId:'{_structureId}' with templateCharacteristicId:'{characteristic?.TemplateCharacteristicId}' and templateCharacteristicValueId:'{selectedValue?.Id}'");
            }
        }

        public async Task SetValue(CharacteristicDetail characteristic, string value)
        {
            try
            {
                await _structureCharacteristicService.SetValue(_structureId, characteristic, value);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed setting value for structureId:'{_structureId}' with templateCharacteristicId:'{characteristic?.TemplateCharacteristicId}' and value:'{value}'");
            }
        }
    }
}
