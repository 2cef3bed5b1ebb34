/*
 * Declares copying a structure once, returning the copy, or a given number of times, returning all
 * copies.
 */
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IStructureCopyService
    {
        Task<List<Structure>> CopyStructure(int structureId, int numberOfCopies);
        Task<Structure> CopyStructure(int structureId);
    }
}
