/*
 * Declares session handling: logging in, registering, password reset and update, logging out or
 * forcing logout, loading permissions and products, and initialising or clearing the database.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Common.Enums;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface ILoginService
    {
        /// <summary>
        /// Login and registration report their outcome as an ErrorType value.
        /// </summary>
        Task<ErrorType> DoLogin(string username, string password);
        Task ForgotPassword(string username);
        Task<ErrorType> DoRegister(Login login);
        Task<bool> CheckIfAccountIsActivatedOnServer();
        Task LogOut();
        void LoadLogin();
        string CalculatePasswordSha1Hash(string password);
        Task ForceLogout();
        Task LoadPermissionsAsync();
        Task LoadLoginProductsAsync();
        void UpdatePassword(string passwordHash);
        /// <summary>
        /// withLock defaults to true, as on the database's own clear method.
        /// </summary>
        void ClearDatabase(bool withLock = true);
        void InitDatabase();
    }
}
