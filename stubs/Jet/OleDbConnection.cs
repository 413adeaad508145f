// Stand-in for the Jet OLE DB provider (System.Data.OleDb's OleDbConnection over a Microsoft Access file):
// a connection string "Provider=Microsoft.Jet.OLEDB.4.0;...;Data Source=<file>" opens <file> as a SQLite
// database through Mono.Data.Sqlite. Only the members the desktop program calls.
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection : IDisposable
	{
		private string _connectionString;
		private SqliteConnection _sqlite;
		private OleDbTransaction _pendingTransaction;

		public OleDbConnection()
		{
		}

		public OleDbConnection(string connectionString)
		{
			_connectionString = connectionString;
		}

		public string ConnectionString
		{
			get { return _connectionString; }
			set
			{
				if (State != ConnectionState.Closed) throw new InvalidOperationException("The connection is open.");
				_connectionString = value;
			}
		}

		/// <summary>The "Data Source" of the connection string: the database file.</summary>
		public string DataSource
		{
			get
			{
				if (_connectionString == null) return string.Empty;
				foreach (string part in _connectionString.Split(';'))
				{
					int eq = part.IndexOf('=');
					if (eq < 0) continue;
					if (part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
						return part.Substring(eq + 1).Trim().Trim('"', '\'');
				}
				return string.Empty;
			}
		}

		public ConnectionState State
		{
			get { return _sqlite == null ? ConnectionState.Closed : ConnectionState.Open; }
		}

		internal SqliteConnection Sqlite
		{
			get { return _sqlite; }
		}

		internal OleDbTransaction PendingTransaction
		{
			get { return _pendingTransaction; }
			set { _pendingTransaction = value; }
		}

		public void Open()
		{
			if (_sqlite != null) throw new InvalidOperationException("The connection is already open.");
			string file = DataSource;
			// Jet opens an existing database file only; it never creates one.
			if (file.Length == 0 || !File.Exists(file))
				throw new OleDbException(string.Format("Could not find file '{0}'.", file));
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
			builder.DataSource = file;
			builder.Version = 3;
			SqliteConnection connection = new SqliteConnection(builder.ToString());
			try
			{
				connection.Open();
			}
			catch (SqliteException ex)
			{
				connection.Dispose();
				throw new OleDbException(ex.Message, ex);
			}
			_sqlite = connection;
		}

		public OleDbTransaction BeginTransaction()
		{
			if (_sqlite == null) throw new InvalidOperationException("BeginTransaction requires an open connection.");
			if (_pendingTransaction != null) throw new InvalidOperationException("OleDbConnection does not support parallel transactions.");
			_pendingTransaction = new OleDbTransaction(this, _sqlite.BeginTransaction());
			return _pendingTransaction;
		}

		public OleDbCommand CreateCommand()
		{
			return new OleDbCommand(null, this);
		}

		public void Close()
		{
			if (_pendingTransaction != null) _pendingTransaction.Rollback();
			if (_sqlite != null)
			{
				_sqlite.Dispose();
				_sqlite = null;
			}
		}

		public void Dispose()
		{
			Close();
		}
	}
}
