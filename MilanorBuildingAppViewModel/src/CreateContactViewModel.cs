/*
 * Builds a new contact and links it to a structure through a StructureContact. One of the two Init
 * methods must run first. InitFromStructure fixes the location to the given structure, uses that
 * structure's building or site as root, and hides the location picker. InitFromRootStructure
 * starts from the root and leaves Structure unset until ChangeLocationStructure or SaveAsync
 * chooses one. SaveAsync adds the contact, uses its new Id for the StructureContact, and then
 * stores any picture set through UpdateImage. Each public operation wraps its failure through
 * HandleException and throws the result.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class CreateContactViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;
        private readonly IStructureContactService _structureContactService;
        private readonly IContactService _contactService;
        private readonly IMultimediumService _multimediumService;
        private readonly IAddressService _addressService;
        /// <summary>
        /// Built lazily by the ValidationRules getter and reused afterwards.
        /// </summary>
        private ValidationRules _validationRules;
        /// <summary>
        /// Raw picture kept until SaveAsync; UpdateImage sets it together with Multimedium.
        /// </summary>
        private PictureData _pictureData;

        public CreateContactViewModel(
            IStructureService structureService, 
            IStructureContactService structureContactService, 
            IContactService contactService, 
            IMultimediumService multimediumService, 
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService,
            IAddressService addressService) : base(errorService, userStoreService)
        {
            _structureService = structureService;
            _structureContactService = structureContactService;
            _contactService = contactService;
            _multimediumService = multimediumService;
            _addressService = addressService;
        }        

        /// <summary>
        /// Structure where the contact is asigned to.
        /// Initial value is root structure (e.g. building) and can be changed to any allowed location
        /// </summary>
        public Structure Structure { get; private set; }
        /// <summary>
        /// Root structure where the contact is asigned to.
        /// </summary>
        public Structure RootStructure { get; private set; }
        /// <summary>
        /// StructureContact matching with <see cref="Structure"/>
        /// </summary>
        public StructureContact StructureContact { get; private set; }
        public Contact Contact { get; private set; }
        public Multimedium Multimedium { get; private set; }
        /// <summary>
        /// Indicate if AssingToLocation UI element has to be shown
        /// </summary>
        public bool AllowSelectFunctionLocation { get; private set; }
        public ValidationRules ValidationRules
        {
            get
            {
                // The rules are created from Contact on first read, so the first read should come
                // after an Init call has set Contact.
                if(_validationRules == null)
                {
                    _validationRules = EditContactViewModel.CreateValidationRules(Contact);
                    // This lambda, and the one on the next line, read StructureContact when
                    // validation runs, so the instance created by an Init method is the one
                    // checked.
                    _validationRules.Add(new StringValidationRule(ValidationRuleType.StructureContactType.ToString(), () => StructureContact.Type?.ToString(), true));
                    _validationRules.Add(new ContactFunctionTitleValidationRule(ValidationRuleType.ContactFunctionTitle.ToString(), () => StructureContact));
                }

                return _validationRules;
            }
        }        

        public async Task InitFromStructure(int structureId)
        {
            try
            {
                await Task.Run(() =>
                {
                    AllowSelectFunctionLocation = false;
                    Structure = _structureService.Get(structureId);                    
                    // The root is the building id when present, otherwise the site id. A structure
                    // with neither makes .Value throw, and that exception is wrapped by the catch
                    // below.
                    InitNewContact(Structure.BuildingStructureId ?? Structure.SiteStructureId.Value);
                    // The location is fixed here, so the StructureId is known from the start.
                    StructureContact = new StructureContact { StructureId = Structure.Id.Value };
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed InitFromStructure for structureId:'{structureId}'");
            }
        }

        public async Task InitFromRootStructure(int rootStructureId)
        {
            try
            {
                await Task.Run(() =>
                {
                    AllowSelectFunctionLocation = true;
                    InitNewContact(rootStructureId);
                    // Created without a StructureId; ChangeLocationStructure or SetRootAsStructure
                    // fills it in before saving.
                    StructureContact = new StructureContact();
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed InitFromRootStructure for rootStructureId:'{rootStructureId}'");
            }
        }

        private void InitNewContact(int rootStructureId)
        {
            RootStructure = _structureService.Get(rootStructureId);
            // The root's address is fetched only to take its country as a default.
            var buildingAddress = RootStructure.AddressId.HasValue ? _addressService.Get(RootStructure.AddressId.Value) : null;

            // Example: if the root address has a country, the contact gets that country. If the
            // root has no address, or the address has no country, the login's country is used.
            Contact = new Contact()
            {
                Language = CurrentLogin.Language,
                Address = new Address() { Country = buildingAddress?.Country ?? CurrentLogin.Country }
            };
        }

        public async Task ChangeLocationStructure(int? structureId = null)
        {
            try
            {
                // Both null and 0 mean back to the root. This path runs synchronously and never
                // reaches Task.Run.
                if (structureId == null || structureId == 0)
                {
                    SetRootAsStructure();
                    return;
                }

                await Task.Run(() =>
                {
                    Structure = _structureService.Get(structureId.Value);
                    // Needs StructureContact from an Init call, because only its StructureId is
                    // changed here.
                    StructureContact.StructureId = Structure.Id.Value;
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed ChangeLocationStructure for structureId:'{structureId}'");
            }
        }

        /// <returns>List with allowed StructureTypes to pick for AssignToLocation</returns>
        public List<StructureType> GetAllowedStructureTypesForContactFunctionLocation()
        {
            // A fixed list that does not depend on the root or the current structure.
            return new List<StructureType>() { StructureType.Department, StructureType.Lift, StructureType.Floor, StructureType.Site };
        }

        public async Task CopyAddressFromRootStructure()
        {
            try
            {
                await Task.Run(() =>
                {
                    // RootStructure.AddressId.Value throws when the root has no address, and that
                    // is reported through the catch below.
                    var buildingAddress = _addressService.Get(RootStructure.AddressId.Value);
                    // Fields are copied one by one into the existing Contact.Address object. Every
                    // listed field, Country and State included, is overwritten with the root's
                    // value.
                    Contact.Address.Street = buildingAddress.Street;
                    Contact.Address.HouseNumber = buildingAddress.HouseNumber;
                    Contact.Address.HouseNumberExtension = buildingAddress.HouseNumberExtension;
                    Contact.Address.ZipCode = buildingAddress.ZipCode;
                    Contact.Address.City = buildingAddress.City;
                    Contact.Address.MailBox = buildingAddress.MailBox;
                    Contact.Address.Country = buildingAddress.Country;
                    Contact.Address.State = buildingAddress.State;
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed CopyAddressFromRoot for BuilldingAddressId:'{RootStructure.AddressId}'");
            }
        }

        public ValidationResult Validate()
        {
            return ValidationRules.Validate(true);
        }

        /// <summary>
        /// Create a new StructureContact.<para/>
        /// Assign <see cref="StructureContact"/> to <see cref="Structure"/>
        /// </summary>
        public async Task SaveAsync()
        {
            try
            {
                //Null check -> Structure is not yet initialised ==> set structure as root structure.
                if (Structure == null)
                {
                    SetRootAsStructure();
                }

                // Add must give Contact an Id, because the next line reads Id.Value to link the
                // StructureContact.
                await _contactService.Add(Contact).ConfigureAwait(false);
                StructureContact.ContactId = Contact.Id.Value;
                // Runs after the contact insert so that ContactId is already known.
                await _structureContactService.Add(StructureContact);
                // The picture is stored last, because it is keyed by the new contact's Id.
                await UpdateMultimedium();
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed creating structureContact with structureId:'{StructureContact?.Id}'");
            }
        }

        public void UpdateImage(PictureData pictureData)
        {
            this._pictureData = pictureData;

            // Only a picture with data creates a Multimedium. Null input, or input without data,
            // clears it, so UpdateMultimedium then stores nothing.
            if (pictureData?.Data != null)
            {
                this.Multimedium = new Multimedium()
                {
                    DateTaken = DateTime.Now,
                    Type = Milanor.Common.Enums.MultimediumType.EntityPicture
                };
            }
            else
            {
                this.Multimedium = null;
            }
        }

        private void SetRootAsStructure()
        {
            // Needs RootStructure and StructureContact, which only the Init methods set.
            Structure = RootStructure;
            StructureContact.StructureId = RootStructure.Id.Value;
        }

        private async Task UpdateMultimedium()
        {
            // Both parts are needed: Multimedium holds the metadata and _pictureData the raw
            // image.
            if (Multimedium != null && _pictureData != null)
            {
                await _multimediumService.InsertFor<Contact>(Multimedium, _pictureData, Contact.Id.Value);
            }
        }
    }
}
