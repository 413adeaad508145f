/*
 * Builds a check-box tree from the library's online locations and their folder trees, then writes
 * each check change straight to that folder's Display column in the Folders table. Location nodes
 * carry no Tag and stay checked; folder nodes carry their PPTshareFolder.
 */
using System;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;

using Valbetro.PPTshare.Desktop.Data;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Lists the library's online locations with their folders. A folder's check box is its
	/// Display flag: the library tree shows only the checked folders.
	/// </summary>
	public class SyncLocationsManager : Form
	{
		private TreeView tvLocations;
		private Button btnClose;

		public SyncLocationsManager()
		{
			InitializeComponent();

			Context.Current.Library.RefreshFolders();
			foreach (PPTshareOnlineFolder location in Context.Current.Library.OnlineLibraryFolders.Values)
			{
				TreeNode node = new TreeNode(location.Name);
				node.Checked = true;
				AddFolderNodes(location, node);
				tvLocations.Nodes.Add(node);
			}
			tvLocations.ExpandAll();
		}

		private void AddFolderNodes(PPTshareFolder Folder, TreeNode Node)
		{
			foreach (PPTshareFolder f in Folder.SubFolders.Values)
			{
				TreeNode tn = new TreeNode(f.Name);
				tn.Tag = f;
				// Checked is set before the node joins the tree view, so no check events fire and
				// building the tree writes nothing.
				tn.Checked = f.Display;
				AddFolderNodes(f, tn);
				Node.Nodes.Add(tn);
			}
		}

		private void tvLocations_BeforeCheck(object sender, TreeViewCancelEventArgs e)
		{
			// A location itself is always shown; only its folders can be hidden.
			if (e.Node.Tag == null) e.Cancel = true;
		}

		private void tvLocations_AfterCheck(object sender, TreeViewEventArgs e)
		{
			// The cast below holds because BeforeCheck cancels location nodes, whose Tag is null;
			// OleDb parameters are positional, so Display must be added before Id.
			OleDbCommand cmd = new OleDbCommand("UPDATE [Folders] SET Display = ? WHERE Id = ?", Context.Current.Library.Connection);
			cmd.Parameters.AddWithValue("?", e.Node.Checked);
			cmd.Parameters.AddWithValue("?", ((PPTshareFolder)e.Node.Tag).Id);
			cmd.ExecuteNonQuery();
		}

		private void InitializeComponent()
		{
			tvLocations = new TreeView();
			btnClose = new Button();
			SuspendLayout();
			tvLocations.Name = "tvLocations";
			tvLocations.CheckBoxes = true;
			tvLocations.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tvLocations.SetBounds(12, 12, 360, 300);
			tvLocations.BeforeCheck += new TreeViewCancelEventHandler(tvLocations_BeforeCheck);
			tvLocations.AfterCheck += new TreeViewEventHandler(tvLocations_AfterCheck);
			btnClose.Name = "btnClose";
			btnClose.Text = "Close";
			btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnClose.DialogResult = DialogResult.OK;
			btnClose.SetBounds(297, 320, 75, 23);
			Controls.AddRange(new Control[] { tvLocations, btnClose });
			AcceptButton = btnClose;
			CancelButton = btnClose;
			ClientSize = new Size(384, 355);
			MinimizeBox = false;
			Name = "SyncLocationsManager";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Synchronization Options";
			ResumeLayout(false);
		}
	}
}
