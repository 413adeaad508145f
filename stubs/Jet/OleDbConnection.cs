// Stand-in for the Jet OLE DB provider (System.Data.OleDb's OleDbConnection over a Microsoft Access file):
// a connection string "Provider=Microsoft.Jet.OLEDB.4.0;...;Data Source=<file>" opens <file> as a SQLite
// database through Mono.Data.Sqlite. Only the members the desktop program calls.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection
	{
		private string _connectionString;
		private SqliteConnection _sqlite;
		private OleDbTransaction _pendingTransaction;

		public OleDbConnection(string connectionString)
		{
			_connectionString = connectionString;
		}

		/// <summary>The "Data Source" of the connection string: the database file.</summary>
		private string DataSource
		{
			get
			{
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
			if (_sqlite != null) throw new InvalidOperationException("Open: this connection is open already.");
			string file = DataSource;
			// Jet opens an existing database file only; it never creates one.
			if (file.Length == 0 || !File.Exists(file))
				throw new OleDbException("No database file at '" + file + "'.");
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

		public void Close()
		{
			if (_sqlite != null) _sqlite.Dispose();
			_sqlite = null;
		}

		public OleDbTransaction BeginTransaction()
		{
			if (_sqlite == null) throw new InvalidOperationException("BeginTransaction: the connection is not open.");
			if (_pendingTransaction != null) throw new InvalidOperationException("BeginTransaction: a transaction is open on this connection already.");
			_pendingTransaction = new OleDbTransaction(this, _sqlite.BeginTransaction());
			return _pendingTransaction;
		}
	}
}
