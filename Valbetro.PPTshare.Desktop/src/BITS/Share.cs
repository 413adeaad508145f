/*
 * Holds the fields of one Shares row. A new share gets a fresh GUID and the current time, and is
 * marked as needing a save. Load copies a DataRow in and clears that mark. Save writes only while
 * the mark is set, deleting and re-inserting the row by ID inside the caller's transaction.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace Valbetro.PPTshare.BITS
{
	/// <summary>
	/// A presentation shared from the library (a Shares row): where it was uploaded and where it can
	/// be downloaded.
	/// </summary>
	public class Share
	{
		private string _id;
		private string _pptName;
		private string _author;
		private string _title;
		private DateTime _shareDate = DateTime.Now;
		private string _downloadUrl;
		private string _uploadUrl;
		private string _thumbFile;
		/// <summary>
		/// Starts true so a newly built share is written on its first Save.
		/// </summary>
		private bool _needToSave = true;

		public Share()
		{
			_id = Guid.NewGuid().ToString();
		}

		public string ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public string PptName
		{
			get { return _pptName; }
			set { _pptName = value; }
		}

		public string Author
		{
			get { return _author; }
			set { _author = value; }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public DateTime ShareDate
		{
			get { return _shareDate; }
			set { _shareDate = value; }
		}

		public string DownloadUrl
		{
			get { return _downloadUrl; }
			set { _downloadUrl = value; }
		}

		public string UploadUrl
		{
			get { return _uploadUrl; }
			set { _uploadUrl = value; }
		}

		/// <summary>The file uploaded for the share.</summary>
		public string ThumbFile
		{
			get { return _thumbFile; }
			set { _thumbFile = value; }
		}

		/// <summary>True for a new share until it is saved.</summary>
		public bool NeedToSave
		{
			get { return _needToSave; }
			set { _needToSave = value; }
		}

		public void Load(DataRow Row)
		{
			_id = Row["ID"].ToString();
			_pptName = Row["PptName"].ToString();
			_author = Row["Author"].ToString();
			_title = Row["Title"].ToString();
			// A DBNull date keeps the current value, which for a fresh object is its construction
			// time.
			if (!(Row["ShareDate"] is DBNull)) _shareDate = Convert.ToDateTime(Row["ShareDate"]);
			_downloadUrl = Row["DownloadUrl"].ToString();
			_uploadUrl = Row["UploadUrl"].ToString();
			_thumbFile = Row["ThumbFile"].ToString();
			// The fields now match the stored row, so Save skips it until a setter marks it again.
			_needToSave = false;
		}

		/// <summary>
		/// Writes the row (replacing the row of the same ID) when the share has unsaved changes.
		/// </summary>
		public void Save(OleDbTransaction Transaction)
		{
			if (!_needToSave) return;

			// Deleting first turns the insert into a replace; for a new ID nothing is deleted.
			// Both commands join the caller's transaction, so a failed insert can be rolled back
			// along with the delete.
			OleDbCommand cmd = new OleDbCommand("DELETE FROM [Shares] WHERE ID = ?", Transaction.Connection);
			cmd.Transaction = Transaction;
			cmd.Parameters.AddWithValue("?", _id);
			cmd.ExecuteNonQuery();

			cmd = new OleDbCommand("INSERT INTO [Shares] (ID, PptName, Author, Title, ShareDate, DownloadUrl, UploadUrl, ThumbFile) VALUES (?, ?, ?, ?, ?, ?, ?, ?)", Transaction.Connection);
			cmd.Transaction = Transaction;
			// OleDb parameters bind by position, so these must follow the column order of the
			// INSERT.
			cmd.Parameters.AddWithValue("?", _id);
			cmd.Parameters.AddWithValue("?", _pptName);
			cmd.Parameters.AddWithValue("?", _author);
			cmd.Parameters.AddWithValue("?", _title);
			cmd.Parameters.AddWithValue("?", _shareDate);
			cmd.Parameters.AddWithValue("?", _downloadUrl);
			cmd.Parameters.AddWithValue("?", _uploadUrl);
			cmd.Parameters.AddWithValue("?", _thumbFile);
			cmd.ExecuteNonQuery();
			// Cleared only after both commands succeed, so an exception leaves the share marked
			// for another Save.
			_needToSave = false;
		}
	}
}
