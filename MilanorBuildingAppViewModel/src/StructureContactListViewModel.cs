/*
 * Loads what the structure contacts screen shows: the structure itself, the contacts linked to it,
 * and every contact as a labelled list item for picking. All three loads run together on one
 * background thread, and failures are wrapped with the structure id.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel;

public class StructureContactListViewModel : BaseViewModel
{
    private readonly IStructureContactService _structureContactService;
    private readonly IStructureService _structureService;
    private readonly IContactService _contactService;
    /// <summary>
    /// This is set before the background task starts, so the error message carries the id even when
    /// loading fails at once.
    /// </summary>
    private int _structureId;
        
    public StructureContactListViewModel(IStructureContactService structureContactService, IStructureService structureService, IContactService contactService, IErrorService errorService, IReadOnlyUserStoreService userStoreService)
        : base(errorService, userStoreService)
    {
        _structureContactService = structureContactService;
        _structureService = structureService;
        _contactService = contactService;
    }

    public List<FullStructureContact>? StructureContacts { get; private set; }
    public Structure? Structure { get; private set; }

    public List<ListItem<Contact>>? AvailableContacts { get; set; }

    public async Task LoadAsync(int structureId)
    {
        try
        {
            _structureId = structureId;
            await Task.Run(() =>
            {
                Structure = _structureService.Get(structureId);
                StructureContacts = _structureContactService.ListByStructure(_structureId);
                // Each contact is labelled with its full name. The list is not filtered against
                // StructureContacts, so contacts that are already linked also appear.
                AvailableContacts = _contactService.GetAllContacts().Select(e => new ListItem<Contact>
                                                                        {
                                                                           Value = e, Label = e.FullName()
                                                                        })
                                                            .ToList();
            });
        }
        catch (Exception e)
        {
            throw HandleException(e, $"Failed loading structureContacts for structureId:'{_structureId}'");
        }
    }
}
