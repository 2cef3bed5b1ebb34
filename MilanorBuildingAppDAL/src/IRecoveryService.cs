/*
 * Declares an asynchronous upload of the database.
 */
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IRecoveryService
    {
        Task UploadDatabase();
    }
}
