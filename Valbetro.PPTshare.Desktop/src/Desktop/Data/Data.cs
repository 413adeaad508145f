/*
 * Opens one OLE DB connection to the given database file when constructed and keeps it open for
 * the object's whole life. Every command helper here, and any subclass using the protected
 * connection, runs on that shared connection, optionally inside a transaction the caller supplies.
 */
using System.Data;
using System.Data.OleDb;

namespace Valbetro.PPTshare.Desktop.Data
{
	public class Data
	{
		private string _dbFilename;
		private string _dbFilePath;

		private string _connectionString;
		protected OleDbConnection _connection;

		public Data(string DbFileName)
		{
			_dbFilename = DbFileName;
			_dbFilePath = System.IO.Directory.GetParent(DbFileName).ToString();

			_connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Password='';User ID=Admin;Data Source={0}", _dbFilename);
			_connection = new OleDbConnection(_connectionString);
			// Opened here and never closed by this class; every helper below assumes the
			// connection is still open.
			_connection.Open();
		}

		public string DBFilename
		{
			get { return _dbFilename; }
		}
		public string DBFilePath
		{
			get { return _dbFilePath; }
		}
		public string ConnectionString
		{
			get { return _connectionString; }
		}
		public OleDbConnection Connection
		{
			get { return _connection; }
		}

		internal int ExecuteNonQuery(string SqlCommandText, OleDbTransaction Transaction)
		{
			OleDbCommand Command = new OleDbCommand(SqlCommandText, _connection);
			// On a connection with an open transaction, OleDb only runs commands that carry that
			// transaction, so callers inside Save must pass it.
			Command.Transaction = Transaction;
			return Command.ExecuteNonQuery();
		}
		protected object ExecuteScalar(string SqlCommandText, OleDbTransaction Transaction)
		{
			OleDbCommand Command = new OleDbCommand(SqlCommandText, _connection);
			Command.Transaction = Transaction;
			return Command.ExecuteScalar();
		}

		internal DataTable GetDataTable(string TableName)
		{
			DataTable newTable = new DataTable();
			// Copies every row and column of the named table into a new, disconnected DataTable.
			OleDbDataAdapter tableAdapter = new OleDbDataAdapter("SELECT * FROM " + TableName, _connection);
			tableAdapter.Fill(newTable);
			return newTable;
		}

		public OleDbDataReader GetReader(string SqlCommandText)
		{
			return GetReader(SqlCommandText, _connection);
		}
		/// <summary>
		/// The reader is returned open, and the caller must close it before the connection runs
		/// another reader.
		/// </summary>
		public OleDbDataReader GetReader(string SqlCommandText, OleDbConnection Connection)
		{
			OleDbCommand cmd = new OleDbCommand(SqlCommandText, Connection);
			return cmd.ExecuteReader();
		}
	}
}
