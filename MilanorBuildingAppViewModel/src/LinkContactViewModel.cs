/*
 * Loads everything a contact detail screen shows: the contact, its first multimedium, its
 * documents, the optional root building and the contact's functions. Each function is paired with
 * a readable structure path. Init must run first, since ReloadFunctions, CanEditContacts and
 * MarkContactAsFavorite read the Contact and Building it sets. Service calls run on background
 * tasks, and failures are passed through HandleException and rethrown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel
{
    public class LinkContactViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;

        private readonly IStructureContactService _structureContactService;

        private readonly IContactService _contactService;

        private readonly IMultimediumService _multimediumService;

        private readonly IContactDocumentService _contactDocumentService;

        private int _contactId;

        /// <summary>
        /// Kept so ReloadFunctions can repeat the same query Init used. A null value also leaves
        /// Building unset.
        /// </summary>
        private int? _rootStructureId;

        public LinkContactViewModel(IStructureService structureService,
                                    IStructureContactService structureContactService,
                                    IContactService contactService,
                                    IMultimediumService multimediumService,
                                    IContactDocumentService contactDocumentService,
                                    IErrorService errorService,
                                    IReadOnlyUserStoreService userStoreService) :
            base(errorService, userStoreService)
        {
            _structureService = structureService;
            _structureContactService = structureContactService;
            _contactService = contactService;
            _multimediumService = multimediumService;
            _contactDocumentService = contactDocumentService;
            Title = Localization.ContactInfo;
        }

        public Contact Contact { get; private set; }
        public Structure Building { get; private set; }

        public List<StructureContactFunction> Functions { get; private set; }

        public Multimedium Multimedium { get; private set; }
        public IList<ContactDocument> Documents { get; private set; }

        public async Task Init(int contactId, int? rootStructureId)
        {
            _contactId = contactId;
            _rootStructureId = rootStructureId;
            try
            {
                await Task.Run(() =>
                               {
                                   // Building is loaded only when a root structure is given;
                                   // otherwise it stays null, and CanEditContacts then checks the
                                   // permission with a null structure id.
                                   if (rootStructureId != null)
                                       Building = _structureService.Get((int)rootStructureId);
                                   Contact = _contactService.Get(_contactId);
                                   // Only the contact's first multimedium is kept; when there is
                                   // none, Multimedium is null.
                                   Multimedium = _multimediumService.ListByContact(_contactId).FirstOrDefault();
                                   Documents = _contactDocumentService.GetContactDocuments(contactId).ToList();
                               });
                // Functions are fetched after the other data, outside the first task, and then
                // replaced with a copy of the returned list.
                var functions = await GetFunctions(_contactId, _rootStructureId);
                Functions = functions.ToList();
            }
            catch (System.Exception exception)
            {
                throw HandleException(exception, $"Failed Init for contactId:'{_contactId}' and rootStructureId:'{_rootStructureId}'");
            }
        }

        public async Task ReloadFunctions()
        {
            // Uses the loaded Contact's id rather than the id passed to Init. A contact without an
            // id leaves Functions unchanged, and calling this before Init throws because Contact
            // is null.
            if (Contact.Id != null)
            {
                var functions = await GetFunctions((int)Contact.Id, _rootStructureId);
                Functions = functions.ToList();
            }
        }

        private async Task<IList<StructureContactFunction>> GetFunctions(int contactId, int? rootStructureId = null)
        {
            try
            {
                return await Task.Run(() =>
                                      {
                                          // Each structure contact becomes a function entry whose
                                          // StructurePath joins the structure's path with " / ".
                                          // The list is also assigned to Functions here, so
                                          // Functions changes before the caller stores its own
                                          // copy.
                                          Functions = _structureContactService.GetContactFunctions(contactId, rootStructureId).Select(sc => new StructureContactFunction
                                                                                                                                            {
                                                                                                                                                StructureContact = sc,
                                                                                                                                                StructurePath = _structureService.GetStructurePath(sc.StructureId, " / ", false,
                                                                                                                                                                                                   true, false)
                                                                                                                                            })
                                                      .ToList();
                                          return Functions;
                                      });
            }
            catch (System.Exception exception)
            {
                throw HandleException(exception, $"Failed Loading functions for contact with id {contactId}'");
            }
        }

        public string GetServerUrlForMultimedium(IMultimedium documentMultimedium)
        {
            return _multimediumService.GetUrlOnServer(documentMultimedium);
        }

        /// <summary>
        /// The permission is checked against the building's site structure id. It falls back to the
        /// building's own id, and to null when no building was loaded.
        /// </summary>
        public bool CanEditContacts => CurrentLogin.CheckPermission(Permission.AllowEditContacts, Building?.SiteStructureId ?? Building?.Id);

        public async Task MarkContactAsFavorite(bool isFavorite)
        {
            try
            {
                await Task.Run(() =>
                               {
                                   // Without edit permission the call does nothing, and no
                                   // exception reports the refusal.
                                   if (CanEditContacts)
                                   {
                                       // The in-memory contact is updated before the service call,
                                       // so if that call throws, Contact.Favorite already shows
                                       // the new value.
                                       Contact.Favorite = isFavorite;
                                       _contactService.MarkContactAsFavorite((int)Contact.Id, isFavorite);
                                   }
                               });
            }
            catch (System.Exception exception)
            {
                throw HandleException(exception, $"Failed setting Contact as favorite with contactId:'{Contact.Id}'");
            }
        }
    }
}
