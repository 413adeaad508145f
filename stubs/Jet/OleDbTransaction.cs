// Stand-in for the Jet OLE DB provider (System.Data.OleDb's OleDbTransaction): a local transaction on
// the SQLite connection behind an OleDbConnection. While it is pending, every command on that
// connection must name it (as OleDb requires).
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbTransaction : IDisposable
	{
		private OleDbConnection _connection;
		private SqliteTransaction _sqlite;

		internal OleDbTransaction(OleDbConnection connection, SqliteTransaction sqlite)
		{
			_connection = connection;
			_sqlite = sqlite;
		}

		/// <summary>The connection, or null once the transaction is committed or rolled back.</summary>
		public OleDbConnection Connection
		{
			get { return _sqlite == null ? null : _connection; }
		}

		internal SqliteTransaction Sqlite
		{
			get { return _sqlite; }
		}

		public void Commit()
		{
			if (_sqlite == null) throw new InvalidOperationException("Commit: the transaction is finished.");
			try
			{
				_sqlite.Commit();
			}
			catch (SqliteException ex)
			{
				throw new OleDbException(ex.Message, ex);
			}
			Complete();
		}

		public void Rollback()
		{
			if (_sqlite == null) throw new InvalidOperationException("Rollback: the transaction is finished.");
			_sqlite.Rollback();
			Complete();
		}

		private void Complete()
		{
			_sqlite.Dispose();
			_sqlite = null;
			if (_connection.PendingTransaction == this) _connection.PendingTransaction = null;
		}

		public void Dispose()
		{
			if (_sqlite != null) Rollback();
		}
	}
}
