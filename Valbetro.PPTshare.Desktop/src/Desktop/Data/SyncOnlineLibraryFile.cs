using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// A file downloaded from an online library (a SyncFiles row), waiting to be imported until its
	/// Status is Current. RelativePath is its folder below the online library's local folder, with
	/// '/' separators ("" or "/Sub").
	/// </summary>
	public class SyncOnlineLibraryFile
	{
		public enum SyncStatus
		{
			New = 0,
			Updated = 1,
			Current = 2
		}

		private string _id;
		private string _onlineLibraryId;
		private string _folderId;
		private string _relativePath = string.Empty;
		private string _filename;
		private SyncStatus _status = SyncStatus.New;
		private DateTime _timeLastModified;

		public SyncOnlineLibraryFile()
		{
			_id = Guid.NewGuid().ToString();
		}

		private SyncOnlineLibraryFile(DataRow Row)
		{
			_id = Row["Id"].ToString();
			_onlineLibraryId = Row["OnlineLibraryId"].ToString();
			_folderId = Row["FolderId"] is DBNull ? null : Row["FolderId"].ToString();
			_relativePath = Row["RelativePath"] is DBNull ? string.Empty : Row["RelativePath"].ToString();
			_filename = Row["Filename"].ToString();
			_status = (SyncStatus)Convert.ToInt32(Row["Status"]);
			if (!(Row["TimeLastModified"] is DBNull)) _timeLastModified = Convert.ToDateTime(Row["TimeLastModified"]);
		}

		public string Id
		{
			get { return _id; }
			set { _id = value; }
		}

		public string OnlineLibraryId
		{
			get { return _onlineLibraryId; }
			set { _onlineLibraryId = value; }
		}

		/// <summary>The folder the file is imported into (a Folders Id, or the online library's Id).</summary>
		public string FolderId
		{
			get { return _folderId; }
			set { _folderId = value; }
		}

		public string RelativePath
		{
			get { return _relativePath; }
			set { _relativePath = value; }
		}

		public string Filename
		{
			get { return _filename; }
			set { _filename = value; }
		}

		public SyncStatus Status
		{
			get { return _status; }
			set { _status = value; }
		}

		public DateTime TimeLastModified
		{
			get { return _timeLastModified; }
			set { _timeLastModified = value; }
		}

		/// <summary>
		/// The files of the online library OnlineLibraryId that are not yet Current, or null when there
		/// are none.
		/// </summary>
		public static SyncOnlineLibraryFile[] GetImportFiles(string OnlineLibraryId)
		{
			OleDbCommand cmd = new OleDbCommand("SELECT * FROM [SyncFiles] WHERE OnlineLibraryId = ? AND Status <> ? ORDER BY RelativePath, Filename", Context.Current.Library.Connection);
			cmd.Parameters.AddWithValue("?", OnlineLibraryId);
			cmd.Parameters.AddWithValue("?", (int)SyncStatus.Current);
			DataTable table = new DataTable();
			new OleDbDataAdapter(cmd).Fill(table);
			if (table.Rows.Count == 0) return null;

			List<SyncOnlineLibraryFile> files = new List<SyncOnlineLibraryFile>();
			foreach (DataRow row in table.Rows)
				files.Add(new SyncOnlineLibraryFile(row));
			return files.ToArray();
		}

		/// <summary>
		/// Writes the row (replacing the row of the same Id) in its own transaction.
		/// </summary>
		public void Save()
		{
			OleDbConnection connection = Context.Current.Library.Connection;
			OleDbTransaction trans = connection.BeginTransaction();
			try
			{
				OleDbCommand cmd = new OleDbCommand("DELETE FROM [SyncFiles] WHERE Id = ?", connection);
				cmd.Transaction = trans;
				cmd.Parameters.AddWithValue("?", _id);
				cmd.ExecuteNonQuery();

				cmd = new OleDbCommand("INSERT INTO [SyncFiles] (Id, OnlineLibraryId, FolderId, RelativePath, Filename, Status, TimeLastModified) VALUES (?, ?, ?, ?, ?, ?, ?)", connection);
				cmd.Transaction = trans;
				cmd.Parameters.AddWithValue("?", _id);
				cmd.Parameters.AddWithValue("?", _onlineLibraryId);
				cmd.Parameters.AddWithValue("?", _folderId);
				cmd.Parameters.AddWithValue("?", _relativePath);
				cmd.Parameters.AddWithValue("?", _filename);
				cmd.Parameters.AddWithValue("?", (int)_status);
				cmd.Parameters.AddWithValue("?", _timeLastModified);
				cmd.ExecuteNonQuery();
				trans.Commit();
			}
			catch
			{
				trans.Rollback();
				throw;
			}
		}
	}
}
