/*
 * Edits one contact's function on a building or one of its units: InitAdd or InitEdit sets up the
 * StructureContact, and Save or DeleteFunction writes it back. Both init methods record the
 * building's structure id, which later serves as the fallback location when no unit is chosen.
 * Validation rules are created once and read StructureContact through lambdas. They therefore
 * check whichever contact instance is current when Validate is called. ChangeLocationStructure
 * moves the function between a unit and the building before saving.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;

namespace Milanor.Building.App.ViewModel
{
    public class ContactFunctionViewModel : BaseViewModel
    {
        private readonly IStructureContactService _structureContactService;
        private readonly IStructureService _structureService;
        /// <summary>
        /// Fallback location used by Save and ChangeLocationStructure when the contact is not tied
        /// to a unit.
        /// </summary>
        private int _buildingStructureId;
        private ValidationRules _validatonRules;

        public ContactFunctionViewModel(IStructureContactService structureContactService,
                                        IStructureService structureService,
                                        IErrorService errorService,
                                        IReadOnlyUserStoreService userStoreService)
            : base(errorService, userStoreService)
        {
            _structureContactService = structureContactService;
            _structureService = structureService;
        }

        public string PrivateUnitLabel { get; private set; }
        public StructureContact StructureContact { get; private set; }

        /// <summary>
        /// Built lazily on first access and cached. Each rule reads StructureContact when it runs,
        /// not when it is created, so a later InitAdd or InitEdit is picked up without rebuilding
        /// the rules.
        /// </summary>
        public ValidationRules ValidationRules
        {
            get
            {
                if (_validatonRules == null)
                {
                    var validatonRules = new ValidationRules();
                    // The type rule reads the contact's Type as text; the final true argument is
                    // passed to the string rule as given.
                    validatonRules.Add(new StringValidationRule(ValidationRuleType.StructureContactTypeEmpty.ToString(), () => StructureContact.Type?.ToString(), true));
                    validatonRules.Add(new ContactFunctionTitleValidationRule(ValidationRuleType.StructureContactTitleEmpty.ToString(), () => StructureContact));
                    validatonRules.Add(new CustomValidationRule<Tuple<DateTime?, DateTime?>>(ValidationRuleType.StructureContactFromAfterTo.ToString(), 
                                                                                       () => new Tuple<DateTime?, DateTime?>(StructureContact.From, StructureContact.To), 
                                                                                       CheckIfAtFromIsEarlierThenTo));
                    _validatonRules = validatonRules;
                }

                return _validatonRules;
            }
        }

        /// <summary>
        /// Compares calendar dates only, so a From and To on the same day pass whatever their
        /// times. The check also passes when either date is missing.
        /// </summary>
        private ValidationResult CheckIfAtFromIsEarlierThenTo(Tuple<DateTime?, DateTime?> arg)
        {
            if (arg.Item1.HasValue && arg.Item2.HasValue)
            {
                if (arg.Item1.Value.Date <= arg.Item2.Value.Date) return new ValidationResult();
                return new ValidationResult(Localization.ToDateCannotBeEarlierFromDate);
            }
            return new ValidationResult();
        }

        public ValidationResult Validate()
        {
            // Runs every cached rule against the current StructureContact.
            return ValidationRules.Validate(true);
        }

        public async Task InitAdd(int buildingStructureId, int contactId, int? structureId = null)
        {
            try
            {
                await Task.Run(() =>
                {
                    _buildingStructureId = buildingStructureId;
                    StructureContact = new StructureContact()
                                     {
                                         ContactId = contactId,
                                         StructureId = structureId ?? buildingStructureId
                                     };
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed InitAdd for contactId:'{contactId}' and structureId:'{structureId}'");
            }
        }

        public async Task InitEdit(int buildingStructureId, int structureContactId)
        {
            try
            {
                await Task.Run(() =>
                {
                    _buildingStructureId = buildingStructureId;
                    StructureContact = _structureContactService.Get(structureContactId);
                    // The label of the structure the function points to; null when that structure
                    // is not found.
                    PrivateUnitLabel = _structureService.Get(StructureContact.StructureId)?.Label;
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed InitEdit for buildingStructureId:'{buildingStructureId}' and structureContactId:'{structureContactId}'");
            }
        }

        public void DeleteFunction()
        {
            try
            {
                _structureContactService.Delete(StructureContact.Id.Value);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"DeleteFunction method failed. Params: structureContact with id:'{StructureContact.Id}'");
            }
        }

        public async Task Save()
        {
            try
            {
                // An id of 0 marks a function with no location set, so it is moved onto the
                // building before saving.
                if (StructureContact.StructureId == 0)
                {
                    // Not a unit specific contact function
                    StructureContact.StructureId = _buildingStructureId;
                }

                // A contact with an Id is already stored and is updated on a thread-pool thread;
                // one without an Id is added.
                if (StructureContact.Id.HasValue)
                {
                    await Task.Run(() =>
                    {
                        _structureContactService.Update(StructureContact);
                    });
                }
                else
                {
                    await _structureContactService.Add(StructureContact);
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Saving  structureContact with contactId:'{StructureContact.ContactId}' and structureId:'{StructureContact.StructureId}'");
            }
        }

        /// <summary>
        /// Only units and private units can be picked as the function's location.
        /// </summary>
        public List<StructureType> GetAllowedStructureTypesForContactFunctionLocation()
        {
            return new List<StructureType>
                   {
                       StructureType.Unit,
                       StructureType.PrivateUnit
                   };
        }

        public void ChangeLocationStructure(int? structureId = null)
        {
            // Passing null moves the function back to the building itself.
            StructureContact.StructureId = structureId ?? _buildingStructureId;
        }
    }
}
