/*
 * Adds a username and password hash to login and server-entity contracts.
 */
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Model
{
    public interface ICredentials : ILogin, IServerEntity
    {
        string Username { get; set; }
        string PasswordHash { get; set; }
    }
}
