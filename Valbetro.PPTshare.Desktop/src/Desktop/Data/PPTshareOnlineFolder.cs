using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// An online library location (an Online_Libraries row): the site URL and folder with the
	/// credentials to reach it, and its local folder (RelativePath, under the home folder).
	/// </summary>
	public class PPTshareOnlineFolder : PPTshareFolder
	{
		private string _url;
		private string _folderUrl;
		private string _username;
		private string _password;
		private string _domain;
		private SyncTypes.Authentication _authenticationType;
		private SyncTypes.Location _locationType;

		public PPTshareOnlineFolder(DataRow Row, PPTshareLibrary Library) : base(Library)
		{
			_id = Row["Id"].ToString();
			_name = Row["Name"].ToString();
			_relativePath = Row["RelativePath"] is DBNull ? string.Empty : Row["RelativePath"].ToString();
			_url = Row["Url"].ToString();
			_folderUrl = Row["FolderUrl"].ToString();
			_username = Row["Username"].ToString();
			_password = Row["Password"].ToString();
			_domain = Row["Domain"].ToString();
			_authenticationType = (SyncTypes.Authentication)Convert.ToInt32(Row["AuthenticationType"]);
			_locationType = (SyncTypes.Location)Convert.ToInt32(Row["LocationType"]);
		}

		public string Url
		{
			get { return _url; }
		}

		public string FolderUrl
		{
			get { return _folderUrl; }
		}

		public string Username
		{
			get { return _username; }
		}

		public string Password
		{
			get { return _password; }
		}

		public string Domain
		{
			get { return _domain; }
		}

		public SyncTypes.Authentication AuthenticationType
		{
			get { return _authenticationType; }
		}

		public SyncTypes.Location LocationType
		{
			get { return _locationType; }
		}

		/// <summary>
		/// Loads this location's Folders rows into the SubFolders tree (by ParentId).
		/// </summary>
		public void LoadSubFolders()
		{
			SubFolders.Clear();
			OleDbCommand cmd = new OleDbCommand("SELECT * FROM [Folders] WHERE OnlineLibraryId = ? ORDER BY Name", _data.Connection);
			cmd.Parameters.AddWithValue("?", _id);
			DataTable table = new DataTable();
			new OleDbDataAdapter(cmd).Fill(table);

			Dictionary<string, PPTshareFolder> folders = new Dictionary<string, PPTshareFolder>();
			foreach (DataRow row in table.Rows)
			{
				PPTshareFolder folder = new PPTshareFolder(row, _data);
				folders.Add(folder.Id, folder);
			}
			foreach (PPTshareFolder folder in folders.Values)
			{
				if (folder.ParentId != null && folders.ContainsKey(folder.ParentId))
					folders[folder.ParentId].SubFolders.Add(folder.Id, folder);
				else
					SubFolders.Add(folder.Id, folder);
			}
		}

		/// <summary>
		/// Deletes this location's row, its Folders rows and its SyncFiles rows, in one transaction,
		/// and removes it from the library.
		/// </summary>
		public void Delete()
		{
			OleDbTransaction trans = _data.Connection.BeginTransaction();
			try
			{
				foreach (string sql in new string[] { "DELETE FROM [SyncFiles] WHERE OnlineLibraryId = ?", "DELETE FROM [Folders] WHERE OnlineLibraryId = ?", "DELETE FROM [Online_Libraries] WHERE Id = ?" })
				{
					OleDbCommand cmd = new OleDbCommand(sql, _data.Connection);
					cmd.Transaction = trans;
					cmd.Parameters.AddWithValue("?", _id);
					cmd.ExecuteNonQuery();
				}
				trans.Commit();
			}
			catch
			{
				trans.Rollback();
				throw;
			}
			_data.OnlineLibraryFolders.Remove(_id);
		}
	}
}
