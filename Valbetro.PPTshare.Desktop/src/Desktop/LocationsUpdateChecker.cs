using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

using LorvaVia.Sync;
using Valbetro.PPTshare.Desktop.Data;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Compares each online location of the open library with its local folder and tells the user
	/// which locations have new or updated files. Runs on a worker thread when a library opens.
	/// </summary>
	public class LocationsUpdateChecker
	{
		public void CheckForUpdates()
		{
			if (Context.Current == null || Context.Current.Library == null) return;

			// A copy, since the UI thread may reload the library's dictionary meanwhile.
			List<PPTshareOnlineFolder> folders = new List<PPTshareOnlineFolder>(Context.Current.Library.OnlineLibraryFolders.Values);
			StringBuilder text = new StringBuilder();
			foreach (PPTshareOnlineFolder folder in folders)
			{
				try
				{
					OnlineLocation location = new OnlineLocation(folder.Id, Path.Combine(Context.HomeFolder, folder.RelativePath),
						folder.Url, folder.FolderUrl, folder.Username, folder.Password, folder.Domain,
						folder.AuthenticationType, folder.LocationType);
					location.GetLorvaViaFolder();
					location.Compare();
					int newFiles = 0, updatedFiles = 0;
					CountChanges(location.OnlineFolder, ref newFiles, ref updatedFiles);
					if (newFiles + updatedFiles > 0)
						text.AppendFormat("{0}: {1} new, {2} updated\n", folder.Name, newFiles, updatedFiles);
				}
				catch
				{
					// A location that cannot be reached now is left for the user's own Check for Updates.
				}
			}
			if (text.Length == 0) return;

			string message = "Updates are available for these online locations:\n\n" + text.ToString()
				+ "\nSelect a location and choose Check for Updates to download them.";
			Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
			if (main != null && main.InvokeRequired)
				main.Invoke(new MethodInvoker(delegate { MessageBox.Show(main, message, "Online Libraries", MessageBoxButtons.OK, MessageBoxIcon.Information); }));
			else
				MessageBox.Show(message, "Online Libraries", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void CountChanges(OnlineLibraryFolder folder, ref int newFiles, ref int updatedFiles)
		{
			foreach (OnlineLibraryFile file in folder.Files.Values)
			{
				if (file.Status == OnlineLibraryFile.SyncStatus.New) newFiles++;
				else if (file.Status == OnlineLibraryFile.SyncStatus.Updated) updatedFiles++;
			}
			foreach (OnlineLibraryFolder subFolder in folder.SubFolders.Values)
				CountChanges(subFolder, ref newFiles, ref updatedFiles);
		}
	}
}
