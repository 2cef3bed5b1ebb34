/*
 * Drives creating or editing one contact function, which links a contact to a structure.
 * CreateNewForContact or EditFunction must run first. They fill StructureContact, resolve the
 * chosen structure and its root building or site, and load the buildings listed for the current
 * login. Validation checks the type, the title rule and that the from-date is not after the
 * to-date. Save then adds or updates depending on whether the contact function already has an Id,
 * and Delete flags it as deleted.
 */
using Autofac;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class EditContactFunctionViewModel : BaseViewModel
    {
        private readonly IStructureContactService _structureContactService;
        private readonly IStructureService _structureService;

        private readonly IBuildingService _buildingService;

        private ValidationRules _validationRules;

        public StructureContact StructureContact { get; private set; }

        public List<BuildingSummary> Buildings { get; private set; }

        public BuildingSummary RootStructure { get; set; }

        public Structure Structure { get; set; }

        /// <summary>
        /// Set to true when no structure is given, when the given structure is the root itself, and
        /// always when editing an existing function.
        /// </summary>
        public bool AllowSelectStructure { get; set; }

        public EditContactFunctionViewModel(IBuildingService buildingService, IStructureService structureService, IStructureContactService structureContactService, IErrorService errorService, IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
        {
            _buildingService = buildingService;
            _structureService = structureService;
            _structureContactService = structureContactService;
        }

        public async Task CreateNewForContact(int contactId, int? structureId)
        {
            try
            {
                await Task.Run(() =>
                {
                    StructureContact = new StructureContact { ContactId = contactId };

                    // -1 marks that no structure has been chosen yet; Save refuses to store it.
                    StructureContact.StructureId = -1;
                    if (structureId != null)
                    {
                        StructureContact.StructureId = structureId.Value;
                        // LoadStructure reads StructureContact.StructureId, so the id must be
                        // assigned just before this call.
                        LoadStructure();
                    }
                    else
                        AllowSelectStructure = true;

                    LoadBuildings();
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Init for contactId: {contactId}");
            }
        }

        public async Task EditFunction(int structureContactId)
        {
            try
            {
                await Task.Run(() =>
                {
                    StructureContact = _structureContactService.Get(structureContactId);
                    LoadStructure();
                    LoadBuildings();
                    AllowSelectStructure = true;
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Init for structureContactId: {structureContactId}");
            }
        }

        /// <summary>
        /// Built once on first access; each rule's getter reads StructureContact at validation
        /// time.
        /// </summary>
        public ValidationRules ValidationRules
        {
            get
            {
                if (_validationRules == null)
                {
                    var validationRules = new ValidationRules();

                    validationRules.Add(new StringValidationRule(ValidationRuleType.StructureContactType.ToString(), () =>
                    {
                        // Type may be null, which gives a null string to a rule marked as
                        // required.
                        return StructureContact.Type?.ToString();
                    }, required: true));
                    validationRules.Add(new ContactFunctionTitleValidationRule(ValidationRuleType.StructureContactTitle.ToString(), () =>
                    {
                        return StructureContact;
                    }));

                    validationRules.Add(new CustomValidationRule<Tuple<DateTime?, DateTime?>>(ValidationRuleType.Dates.ToString(), () =>
                    {
                        return new Tuple<DateTime?, DateTime?>(StructureContact.From, StructureContact.To);
                    }, CheckIfAtFromIsEarlierThenTo));

                    _validationRules = validationRules;
                }

                return _validationRules;
            }
        }

        /// <summary>
        /// Compares only the date parts, and only when both dates are set. From 5 March 18:00 with
        /// To 5 March 09:00 passes, From 6 March with To 5 March fails, and a missing date always
        /// passes.
        /// </summary>
        private ValidationResult CheckIfAtFromIsEarlierThenTo(Tuple<DateTime?, DateTime?> arg)
        {
            if (arg.Item1.HasValue && arg.Item2.HasValue)
            {
                if (arg.Item1.Value.Date > arg.Item2.Value.Date)
                {
                    return new ValidationResult(Localization.ToDateCannotBeEarlierFromDate);
                }
            }

            return new ValidationResult();
        }

        public ValidationResult Validate(bool animate = true)
        {
            return ValidationRules.Validate(animate);
        }

        /// <summary>
        /// The root is the site when the structure has a SiteStructureId, and otherwise its
        /// building; a null BuildingStructureId at that point throws. If the selected structure is
        /// that root, Structure is cleared so the user picks a location instead.
        /// </summary>
        private void LoadStructure()
        {
            Structure = _structureService.Get(StructureContact.StructureId);
            RootStructure = _buildingService.Get(Structure.SiteStructureId ?? Structure.BuildingStructureId.Value);
            if (RootStructure.StructureId == Structure.Id)
            {
                // Show structure selection.
                Structure = null;
                AllowSelectStructure = true;
            }
        }

        private void LoadBuildings()
        {
            // CurrentLogin.Id must have a value here, or .Value throws.
            Buildings = _buildingService.List(CurrentLogin.Id.Value);
        }

        public async Task Save()
        {
            try
            {
                // Rejects the -1 placeholder from CreateNewForContact; this exception is also
                // passed through HandleException below.
                if (StructureContact.StructureId == -1)
                {
                    throw new MilanorBuildingException("Invalid StructureId while attempting to add/update StructureContact");
                }

                // An Id means the function is already stored, so it is updated on a background
                // task; otherwise the service's async Add is awaited directly.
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
                throw HandleException(ex, $"Failed saving contact function with id {StructureContact?.Id}");
            }
        }

        public async Task Delete()
        {
            try
            {
                await Task.Run(() =>
                {
                    // Only a stored function is deleted through the service; an unsaved one is
                    // just flagged.
                    if (StructureContact.Id.HasValue)
                    {
                        _structureContactService.Delete(StructureContact.Id.Value);
                    }

                    StructureContact.IsDeleted = true;
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed deleting contact function with id {StructureContact?.Id}");
            }
        }

        /// <summary>
        /// Returns a new list of the two location types on each call.
        /// </summary>
        public List<StructureType> GetAllowedStructureTypesForLocation()
        {
            return new List<StructureType>
            {
                StructureType.Apartment,
                StructureType.House
            };
        }
    }
}
