/*
 * Declares a connection test against a host, answered with a boolean.
 */
namespace Milanor.Building.App.DAL
{
    public interface IAppConnectivity
    {
        bool TestConnection(string host);
    }
}
