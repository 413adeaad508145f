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

		public OleDbCommand(string cmdText)
		{
			_commandText = cmdText;
		}

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			_commandText = cmdText;
			_connection = connection;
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

		/// <summary>Nothing to release: each call above disposes its own SQLite command.</summary>
		public void Dispose()
		{
		}

		private SqliteCommand CreateSqliteCommand(string method)
		{
			if (_connection == null) throw new InvalidOperationException(method + ": the command has no connection.");
			if (_connection.Sqlite == null) throw new InvalidOperationException(method + ": the command's connection is not open.");
			if (_connection.PendingTransaction != null && _transaction != _connection.PendingTransaction)
				throw new InvalidOperationException(method + ": the connection has a transaction open, and the command does not name it.");
			if (_transaction != null && _transaction.Connection != _connection)
				throw new InvalidOperationException(method + ": the command's transaction is finished or belongs to another connection.");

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
	}
}
