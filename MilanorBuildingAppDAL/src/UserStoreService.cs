/*
 * Holds the current login set through SetLogin and counts, in a static field, how many instances
 * were constructed.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL
{
	internal class UserStoreService : IUserStoreService, IReadOnlyUserStoreService
	{
		public static int Initialized;

		public IAppLogin CurrentLogin { get; private set; }

		public UserStoreService()
		{
			Initialized++;
		}

		public void SetLogin(Login login)
		{
			CurrentLogin = login;
		}
	}
}
