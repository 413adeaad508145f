// Stand-in for the Jet OLE DB provider (System.Data.OleDb's OleDbCommand): runs its SQL as written on the
// SQLite database behind its OleDbConnection ([brackets], '?' parameters bound by position and the
// true/false literals are SQL that SQLite reads the same way).
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbCommand : IDisposable
	{
		private string _commandText;
		private OleDbConnection _connection;
		private OleDbTransaction _transaction;
		private OleDbParameterCollection _parameters = new OleDbParameterCollection();

		public OleDbCommand()
		{
		}

		public OleDbCommand(string cmdText)
		{
			_commandText = cmdText;
		}

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			_commandText = cmdText;
			_connection = connection;
		}

		public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction)
		{
			_commandText = cmdText;
			_connection = connection;
			_transaction = transaction;
		}

		public string CommandText
		{
			get { return _commandText; }
			set { _commandText = value; }
		}

		public OleDbConnection Connection
		{
			get { return _connection; }
			set { _connection = value; }
		}

		public OleDbTransaction Transaction
		{
			get { return _transaction; }
			set { _transaction = value; }
		}

		public OleDbParameterCollection Parameters
		{
			get { return _parameters; }
		}

		public int ExecuteNonQuery()
		{
			using (SqliteCommand command = CreateSqliteCommand("ExecuteNonQuery"))
			{
				try
				{
					return command.ExecuteNonQuery();
				}
				catch (SqliteException ex)
				{
					throw new OleDbException(ex.Message, ex);
				}
			}
		}

		/// <summary>The first column of the first row, or null when there is no row.</summary>
		public object ExecuteScalar()
		{
			OleDbDataReader reader = ExecuteReader("ExecuteScalar");
			if (!reader.Read()) return null;
			return reader[0];
		}

		public OleDbDataReader ExecuteReader()
		{
			return ExecuteReader("ExecuteReader");
		}

		private OleDbDataReader ExecuteReader(string method)
		{
			using (SqliteCommand command = CreateSqliteCommand(method))
			{
				try
				{
					// The rows are read at once, so no statement stays open on the file.
					using (SqliteDataReader reader = command.ExecuteReader())
					{
						return new OleDbDataReader(reader);
					}
				}
				catch (SqliteException ex)
				{
					throw new OleDbException(ex.Message, ex);
				}
			}
		}

		private SqliteCommand CreateSqliteCommand(string method)
		{
			if (_connection == null) throw new InvalidOperationException(method + ": Connection property has not been initialized.");
			if (_connection.State != ConnectionState.Open) throw new InvalidOperationException(method + " requires an open and available Connection. The connection's current state is closed.");
			if (_connection.PendingTransaction != null && _transaction != _connection.PendingTransaction)
				throw new InvalidOperationException(method + " requires the command to have a transaction when the connection assigned to the command is in a pending local transaction.  The Transaction property of the command has not been initialized.");
			if (_transaction != null && _transaction.Connection != _connection)
				throw new InvalidOperationException("The transaction is either not associated with the current connection or has been completed.");

			SqliteCommand command = new SqliteCommand(_commandText, _connection.Sqlite);
			if (_transaction != null) command.Transaction = _transaction.Sqlite;
			foreach (OleDbParameter parameter in _parameters)
			{
				// Unnamed, so Mono.Data.Sqlite binds it to the next '?' in order.
				SqliteParameter bound = new SqliteParameter();
				bound.Value = parameter.SqliteValue;
				command.Parameters.Add(bound);
			}
			return command;
		}

		public void Dispose()
		{
		}
	}
}
