/*
 * Declares the links between contacts and structures: reading, adding, updating and deleting a
 * link, listing a contact's functions or a structure's links, and checking whether a contact has
 * any.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IStructureContactService
    {
        StructureContact Get(int structureContactId);
        Task Add(StructureContact structureContact);
        void Update(StructureContact structureContact);
        /// <summary>
        /// Root structure id is optional and may be left null.
        /// </summary>
        List<StructureContact> GetContactFunctions(int contactId, int? rootStructureId = null);
        List<FullStructureContact> ListByStructure(int structureId);
        void Delete(int structureContactId);
        bool ContactHasConnections(int contactId);
        bool HasContactAnyFunctionsAssigned(int contactId);
    }
}
