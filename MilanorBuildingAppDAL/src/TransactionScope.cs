/*
 * Wraps a SQLite savepoint: taken on construction, released by Complete, rolled back on Dispose
 * unless Complete ran.
 */
using SQLite;

namespace Milanor.Building.App.DAL
{
	public class TransactionScope : ITransactionScope
	{
		private readonly string _savePointName;
		private bool _commited;
		private readonly SQLiteConnection _sqlConnection;

		internal TransactionScope(SQLiteConnection sqlConnection)
		{
			_sqlConnection = sqlConnection;
			_savePointName = _sqlConnection.SaveTransactionPoint();
		}

		public void Complete()
		{
			_sqlConnection.Release(_savePointName);
			_commited = true;
		}

		public void Dispose()
		{
			if (_commited)
				return;

			// An outer transaction is rolled back whole; a nested one only to its own savepoint.
			if (_sqlConnection.IsOuterTransaction)
			{
				_sqlConnection.Rollback();
			}
			else
			{
				_sqlConnection.RollbackTo(_savePointName);
			}
		}
	}
}
