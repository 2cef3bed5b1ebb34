/*
 * Backs a screen for viewing and editing one contact in the context of a building structure. Init
 * must run first: it loads the contact, its first picture and the structure, gives a contact
 * without an address an empty one whose country comes from the building's address or the login,
 * and fixes whether deletion is allowed. The other methods then read and change those loaded
 * objects: validating, saving, deleting, replacing the picture and copying the building's address
 * into the contact. Service failures are passed to HandleException and its result is thrown.
 */
namespace Milanor.Building.App.ViewModel
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Milanor.Building.App.DAL;
    using Milanor.Building.App.Model;
    using Milanor.Building.App.Model.Table;
    using Milanor.Common.Enums;
    using Milanor.Building.Common.Enums;
    using Milanor.Building.Common.Translations;
    using Milanor.Building.Common.Validation;
    using Milanor.Building.Common.Model;

    public class EditContactViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;

        private readonly IStructureContactService _structureContactService;

        private readonly IContactService _contactService;

        private readonly IMultimediumService _multimediumService;

        private readonly IAddressService _addressService;

        /// <summary>
        /// Built on the first read of ValidationRules and then kept, so it stays bound to whichever
        /// contact object was current at that moment.
        /// </summary>
        private ValidationRules _validationRules;

        public Structure Structure { get; private set; }

        public Contact Contact { get; private set; }

        public Multimedium Multimedium { get; private set; }

        public EditContactViewModel(
            IStructureService structureService,
            IStructureContactService structureContactService,
            IContactService contactService,
            IMultimediumService multimediumService,
            IAddressService addressService,
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService)
            : base(errorService, userStoreService)
        {
            _structureService = structureService;
            _structureContactService = structureContactService;
            _contactService = contactService;
            _multimediumService = multimediumService;
            _addressService = addressService;
            Title = Localization.ContactDetails;
        }

        public ValidationRules ValidationRules
        {
            get
            {
                // Reading this before Init binds the rules to a null contact, and a later Init
                // does not rebuild them, because the field is then already set.
                if (_validationRules == null)
                {
                    _validationRules = CreateValidationRules(Contact);
                }

                return _validationRules;
            }
        }

        /// <summary>
        /// Each rule's getter returns the captured contact object itself, so the rules see later
        /// edits to its fields but not a replacement of the contact. Taken together, the three
        /// custom validators below require either a company or both a first and a last name.
        /// </summary>
        public static ValidationRules CreateValidationRules(Contact contact)
        {
            var validationRules = new ValidationRules();

            validationRules.Add(new CustomValidationRule<Contact>(ValidationRuleType.FirstName.ToString(),
                () => contact,
                ValidateFirstName));

            validationRules.Add(new CustomValidationRule<Contact>(ValidationRuleType.LastName.ToString(),
                () => contact,
                ValidateLastName));

            validationRules.Add(new CustomValidationRule<Contact>(ValidationRuleType.Company.ToString(),
                () => contact,
                ValidateCompany));

            validationRules.Add(new EmailValidationRule(ValidationRuleType.Email.ToString(),
                () => contact.Email, false));

            return validationRules;
        }

        private static ValidationResult ValidateFirstName(Contact contact)
        {
            // A company name makes the first name optional. Example: Company and FirstName both
            // empty fails; Company "X" passes whatever the names hold.
            if (!string.IsNullOrEmpty(contact?.Company) || !string.IsNullOrEmpty(contact?.FirstName))
            {
                return new ValidationResult();
            }

            return new ValidationResult(Localization.RequiredFieldsAreMissing);
        }

        private static ValidationResult ValidateLastName(Contact contact)
        {
            if (!string.IsNullOrEmpty(contact?.Company) || !string.IsNullOrEmpty(contact?.LastName))
            {
                return new ValidationResult();
            }

            return new ValidationResult(Localization.RequiredFieldsAreMissing);
        }

        private static ValidationResult ValidateCompany(Contact contact)
        {
            // && binds tighter than ||, so this reads: Company set OR (FirstName and LastName both
            // set). Example: FirstName "Ann" with LastName and Company empty passes the first-name
            // rule but fails the last-name and company rules.
            if (!string.IsNullOrEmpty(contact?.Company) || !string.IsNullOrEmpty(contact?.FirstName) && !string.IsNullOrEmpty(contact?.LastName))
            {
                return new ValidationResult();
            }

            return new ValidationResult(Localization.RequiredFieldsAreMissing);
        }

        public ValidationResult Validate()
        {
            // Runs every rule in ValidationRules, creating them on the first call.
            return ValidationRules.Validate(true);
        }

        public async Task Save()
        {
            try
            {
                // Persists the in-memory Contact as edited through its properties; no validation
                // runs here.
                await _contactService.Update(Contact);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving contact with contactId:'{Contact.Id}'");
            }
        }

        /// <summary>
        /// Set only by Init from the structure-contact connection check, so it stays false until
        /// Init has run.
        /// </summary>
        public bool CanContactBeDeleted { get; private set; }

        public async Task<string> GetContactDeleteErrorInfo()
        {
            try
            {
                // Gives the first matching reason in a fixed order: an assigned login, then linked
                // functions; when neither applies, a generic unknown-error message is returned.
                return await Task.Run(
                    () =>
                    {
                        if (Contact.LoginId != null)
                        {
                            return Localization.DeleteContactFailedDueToLoginAssigned;
                        }

                        if (_structureContactService.HasContactAnyFunctionsAssigned(Contact.Id.Value))
                        {
                            return Localization.DeleteContactFailedDueToExistingLinkedFunctions;
                        }

                        return Localization.UnknownErrorOccurredMessage;
                    });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving contact with contactId:'{Contact.Id}'");
            }
        }

        public void Delete()
        {
            // Without a completed Init this flag is false and the call silently does nothing.
            if (!CanContactBeDeleted)
            {
                return;
            }

            // Runs synchronously on the caller's thread and, unlike the other service calls here,
            // is not wrapped in HandleException.
            _contactService.Delete(Contact.Id.Value);
        }

        public async Task LoadImage()
        {
            try
            {
                // Keeps only the first picture returned for the contact; any others are ignored.
                await Task.Run(() => { Multimedium = _multimediumService.ListByContact(Contact.Id.Value).FirstOrDefault(); });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to get image for contact with id {Contact.Id}");
            }
        }

        public async Task UpdateImage(PictureData pictureData)
        {
            // A null pictureData or a null Data takes the else branch.
            if (pictureData?.Data != null)
            {
                if (Multimedium != null)
                {
                    // The previous picture is removed first, then a new Picture record stamped
                    // with the current time is inserted under the contact's id.
                    await Task.Run(() => { _multimediumService.Delete(Multimedium.Id.Value); });
                    Multimedium = null;
                }

                Multimedium = new Multimedium
                {
                    DateTaken = DateTime.Now,
                    Type = MultimediumType.Picture
                };

                await _multimediumService.InsertFor<Contact>(Multimedium, pictureData, Contact.Id.Value);
            }
            else
            {
                // Only the in-memory reference is cleared here; no service call is made.
                Multimedium = null;
            }
        }

        public async Task CopyAddressFromBuilding()
        {
            try
            {
                await Task.Run(
                    () =>
                    {
                        // Needs Structure.AddressId to have a value and Contact.Address to be
                        // non-null, which Init provides. All eight fields are overwritten,
                        // including with empty values from the building.
                        var addressForBuilding = _addressService.Get(Structure.AddressId.Value);
                        Contact.Address.Street = addressForBuilding.Street;
                        Contact.Address.HouseNumber = addressForBuilding.HouseNumber;
                        Contact.Address.HouseNumberExtension = addressForBuilding.HouseNumberExtension;
                        Contact.Address.ZipCode = addressForBuilding.ZipCode;
                        Contact.Address.City = addressForBuilding.City;
                        Contact.Address.MailBox = addressForBuilding.MailBox;
                        Contact.Address.Country = addressForBuilding.Country;
                        Contact.Address.State = addressForBuilding.State;
                    });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed CopyAddressFromBuilding for BuilldingAddressId:'{Structure.AddressId}'");
            }
        }

        public bool AllowCopyAddressFromBuilding()
        {
            // True only when the structure has an address and the contact's address is missing or
            // blank in street, house number and city. Example: Street empty, HouseNumber null,
            // City "Gent" gives false, because City is filled.
            return Structure?.AddressId != null && (Contact?.Address == null || (string.IsNullOrWhiteSpace(Contact.Address.Street) && !Contact.Address.HouseNumber.HasValue && string.IsNullOrWhiteSpace(Contact.Address.City)));
        }

        public async Task Init(int structureId, int contactId)
        {
            try
            {
                await Task.Run(
                    () =>
                    {
                        // Contact must load first, since the picture lookup uses its id.
                        Contact = _contactService.Get(contactId);
                        Multimedium = _multimediumService.ListByContact(Contact.Id.Value).FirstOrDefault();
                        Structure = _structureService.Get(structureId);
                        if (Contact.Address == null)
                        {
                            Contact.Address = new Address();
                            if (Structure.AddressId != null)
                            {
                                // Falls back to the login's country when the building's address is
                                // not found.
                                Contact.Address.Country = _addressService.Get(Structure.AddressId.Value)?.Country ?? CurrentLogin.Country;
                            }
                            else
                            {
                                Contact.Address.Country = CurrentLogin.Country;
                            }
                        }

                        // A contact with any connections cannot be deleted; Delete checks this
                        // flag.
                        CanContactBeDeleted = !_structureContactService.ContactHasConnections(contactId);
                    });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Init StructureContact with buildingStructureId:'{structureId}'");
            }
        }
    }
}
