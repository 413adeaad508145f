using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;

using Valbetro.PPTshare.Desktop;
using Valbetro.PPTshare.Desktop.Data;

namespace LorvaVia.Sync
{
	/// <summary>
	/// Brings an online location's new and updated files into its local folder, keeps a Folders row
	/// for each online sub-folder, and leaves a SyncFiles row for each downloaded presentation for
	/// the import that follows.
	/// </summary>
	public class Synchronization
	{
		public void LoadSynchronization(OnlineLocation Location)
		{
			try
			{
				Location.GetLorvaViaFolder();
			}
			catch (Exception ex)
			{
				// GetLorvaViaFolder names the failed step in Source.
				string caption;
				switch (ex.Source)
				{
					case "LOGIN": caption = "Login failed"; break;
					case "FOLDEREXISTANCE": caption = "Invalid folder"; break;
					case "GETFOLDER": caption = "Folder not loaded"; break;
					default: caption = "Synchronization failed"; break;
				}
				MessageBox.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			Location.Compare();

			List<string> failed = new List<string>();
			SyncFolder(Location, Location.OnlineFolder, Location.LocalFolder.Path, string.Empty, Location.Id, null, failed);
			if (failed.Count > 0)
				MessageBox.Show("These files could not be downloaded:\n" + string.Join("\n", failed.ToArray()), "Synchronization", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// RelativePath is the folder below the location's local folder with '/' separators ("" or
		/// "/Sub"); FolderId is where its presentations are imported (the location's Id at the top).
		/// </summary>
		private void SyncFolder(OnlineLocation Location, OnlineLibraryFolder Folder, string LocalPath, string RelativePath,
			string FolderId, string ParentId, List<string> Failed)
		{
			foreach (OnlineLibraryFile file in Folder.Files.Values)
			{
				if (file.Status != OnlineLibraryFile.SyncStatus.New && file.Status != OnlineLibraryFile.SyncStatus.Updated) continue;
				try
				{
					SyncUtil.DownloadFile(Folder.Url, LocalPath, file.Name, Location.WSSCookieContainer, file.TimeLastModified);
				}
				catch (Exception ex)
				{
					Failed.Add(file.Name + ": " + ex.Message);
					continue;
				}

				switch (Path.GetExtension(file.Name).ToLower())
				{
					case ".ppt":
					case ".pps":
					case ".pot":
						// An earlier row of the same file is replaced, so it is imported once more.
						OleDbCommand cmd = new OleDbCommand("DELETE FROM [SyncFiles] WHERE OnlineLibraryId = ? AND RelativePath = ? AND Filename = ?", Context.Current.Library.Connection);
						cmd.Parameters.AddWithValue("?", Location.Id);
						cmd.Parameters.AddWithValue("?", RelativePath);
						cmd.Parameters.AddWithValue("?", file.Name);
						cmd.ExecuteNonQuery();

						SyncOnlineLibraryFile syncFile = new SyncOnlineLibraryFile();
						syncFile.OnlineLibraryId = Location.Id;
						syncFile.FolderId = FolderId;
						syncFile.RelativePath = RelativePath;
						syncFile.Filename = file.Name;
						syncFile.Status = file.Status == OnlineLibraryFile.SyncStatus.New ? SyncOnlineLibraryFile.SyncStatus.New : SyncOnlineLibraryFile.SyncStatus.Updated;
						syncFile.TimeLastModified = file.TimeLastModified;
						syncFile.Save();
						break;
				}
			}

			foreach (OnlineLibraryFolder subFolder in Folder.SubFolders.Values)
			{
				string subPath = RelativePath + "/" + subFolder.Name;
				string subId = GetFolderId(Location.Id, subPath.Substring(1), subFolder.Name, ParentId);
				SyncFolder(Location, subFolder, Path.Combine(LocalPath, subFolder.Name), subPath, subId, subId, Failed);
			}
		}

		/// <summary>
		/// The Id of the location's Folders row with this RelativePath (relative to the location's
		/// local folder), added (shown) when there is none. SyncUtil.GetFolderId cannot serve here:
		/// it matches a path relative to the home folder, which includes the location's own folder.
		/// </summary>
		private string GetFolderId(string OnlineLibraryId, string RelativePath, string Name, string ParentId)
		{
			OleDbConnection connection = Context.Current.Library.Connection;
			OleDbCommand cmd = new OleDbCommand("SELECT Id FROM [Folders] WHERE OnlineLibraryId = ? AND RelativePath = ?", connection);
			cmd.Parameters.AddWithValue("?", OnlineLibraryId);
			cmd.Parameters.AddWithValue("?", RelativePath);
			object id = cmd.ExecuteScalar();
			if (id != null && !(id is DBNull)) return id.ToString();

			string newId = Guid.NewGuid().ToString();
			cmd = new OleDbCommand("INSERT INTO [Folders] (Id, Name, RelativePath, OnlineLibraryId, ParentId, Display) VALUES (?, ?, ?, ?, ?, ?)", connection);
			foreach (object value in new object[] { newId, Name, RelativePath, OnlineLibraryId, ParentId, true })
				cmd.Parameters.AddWithValue("?", value);
			cmd.ExecuteNonQuery();
			return newId;
		}
	}
}
