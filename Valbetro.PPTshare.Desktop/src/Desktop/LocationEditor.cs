/*
 * Dialog for an online location's name, site and folder URLs, credentials, authentication and
 * location type. Without RunInEditMode, OK inserts a new Online_Libraries row with a new Guid Id
 * and a local folder name made from the location name. After RunInEditMode, OK updates that
 * location's row by Id and leaves its RelativePath as it was. Both paths check that name and URL
 * are not blank, then have the library refresh its folders and close with OK.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Valbetro.PPTshare.Desktop.Data;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Adds an online library location, or changes one after RunInEditMode, and saves its
	/// Online_Libraries row. A location needs a name and a site URL.
	/// </summary>
	public class LocationEditor : Form
	{
		/// <summary>
		/// Null means add mode; RunInEditMode sets it, and btnOK_Click picks insert or update from
		/// it.
		/// </summary>
		private PPTshareOnlineFolder _folder;

		private TextBox txtName;
		private TextBox txtUrl;
		private TextBox txtFolderUrl;
		private TextBox txtUsername;
		private TextBox txtPassword;
		private TextBox txtDomain;
		private ComboBox cmbAuthentication;
		private ComboBox cmbLocationType;
		private Label lblMessage;
		private Button btnOK;
		private Button btnCancel;

		public LocationEditor()
		{
			InitializeComponent();
			// The combos hold enum names so the choice parses back with Enum.Parse when saving.
			cmbAuthentication.Items.AddRange(Enum.GetNames(typeof(SyncTypes.Authentication)));
			cmbAuthentication.SelectedItem = SyncTypes.Authentication.Forms.ToString();
			cmbLocationType.Items.AddRange(Enum.GetNames(typeof(SyncTypes.Location)));
			cmbLocationType.SelectedItem = SyncTypes.Location.SharePoint.ToString();
		}

		public void RunInEditMode(PPTshareOnlineFolder Folder)
		{
			_folder = Folder;
			Text = "Edit Location";
			txtName.Text = Folder.Name;
			txtUrl.Text = Folder.Url;
			txtFolderUrl.Text = Folder.FolderUrl;
			txtUsername.Text = Folder.Username;
			txtPassword.Text = Folder.Password;
			txtDomain.Text = Folder.Domain;
			cmbAuthentication.SelectedItem = Folder.AuthenticationType.ToString();
			cmbLocationType.SelectedItem = Folder.LocationType.ToString();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string name = txtName.Text.Trim();
			string url = txtUrl.Text.Trim();
			if (name.Length == 0 || url.Length == 0)
			{
				lblMessage.Text = "Please enter a name and a site URL.";
				return;
			}

			PPTshareLibrary library = Context.Current.Library;
			string sql;
			string id;
			List<object> values = new List<object>();
			// Parameters are positional and must match the ? order: the eight fields both
			// statements share come first, then RelativePath for the insert only, then Id last,
			// which is the insert's final column and the update's WHERE value.
			values.AddRange(new object[] { name, url, txtFolderUrl.Text.Trim(), txtUsername.Text, txtPassword.Text, txtDomain.Text,
				(int)Enum.Parse(typeof(SyncTypes.Authentication), (string)cmbAuthentication.SelectedItem),
				(int)Enum.Parse(typeof(SyncTypes.Location), (string)cmbLocationType.SelectedItem) });
			if (_folder == null)
			{
				// A new location gets its own local folder under the home folder, named after it.
				id = Guid.NewGuid().ToString();
				values.Add(LocalFolderName(name, library));
				sql = "INSERT INTO [Online_Libraries] (Name, Url, FolderUrl, Username, [Password], Domain, AuthenticationType, LocationType, RelativePath, Id) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
			}
			else
			{
				// The local folder stays where it is when a location is renamed.
				id = _folder.Id;
				sql = "UPDATE [Online_Libraries] SET Name = ?, Url = ?, FolderUrl = ?, Username = ?, [Password] = ?, Domain = ?, AuthenticationType = ?, LocationType = ? WHERE Id = ?";
			}
			values.Add(id);

			OleDbCommand cmd = new OleDbCommand(sql, library.Connection);
			foreach (object value in values)
				cmd.Parameters.AddWithValue("?", value);
			cmd.ExecuteNonQuery();

			// Runs after the write so the library reloads with the changed row.
			library.RefreshFolders();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// The location's name made safe as a folder name, and made unique among the library's locations.
		/// </summary>
		private static string LocalFolderName(string Name, PPTshareLibrary Library)
		{
			// Each invalid file-name character becomes '_', then " (2)", " (3)" and so on are
			// tried until no location's RelativePath matches, ignoring case; with "Sales" and
			// "Sales (2)" taken, "Sales (3)" is returned.
			foreach (char c in Path.GetInvalidFileNameChars())
				Name = Name.Replace(c, '_');
			string folderName = Name;
			for (int i = 2; ; i++)
			{
				bool used = false;
				foreach (PPTshareOnlineFolder f in Library.OnlineLibraryFolders.Values)
					if (f.RelativePath.Equals(folderName, StringComparison.OrdinalIgnoreCase)) used = true;
				if (!used) return folderName;
				folderName = Name + " (" + i + ")";
			}
		}

		private void InitializeComponent()
		{
			string[] labels = { "Name:", "Site URL:", "Folder URL:", "User name:", "Password:", "Domain:", "Authentication:", "Location type:" };
			txtName = new TextBox();
			txtUrl = new TextBox();
			txtFolderUrl = new TextBox();
			txtUsername = new TextBox();
			txtPassword = new TextBox();
			txtDomain = new TextBox();
			cmbAuthentication = new ComboBox();
			cmbLocationType = new ComboBox();
			Control[] fields = { txtName, txtUrl, txtFolderUrl, txtUsername, txtPassword, txtDomain, cmbAuthentication, cmbLocationType };
			string[] names = { "txtName", "txtUrl", "txtFolderUrl", "txtUsername", "txtPassword", "txtDomain", "cmbAuthentication", "cmbLocationType" };
			SuspendLayout();
			for (int i = 0; i < fields.Length; i++)
			{
				Label label = new Label();
				label.Text = labels[i];
				label.SetBounds(12, 15 + i * 28, 95, 20);
				fields[i].Name = names[i];
				fields[i].SetBounds(110, 12 + i * 28, 300, 20);
				Controls.Add(label);
				Controls.Add(fields[i]);
			}
			txtPassword.PasswordChar = '*';
			cmbAuthentication.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbLocationType.DropDownStyle = ComboBoxStyle.DropDownList;

			lblMessage = new Label();
			lblMessage.Name = "lblMessage";
			lblMessage.ForeColor = Color.Red;
			lblMessage.SetBounds(12, 240, 398, 20);
			btnOK = new Button();
			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.SetBounds(254, 266, 75, 23);
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel = new Button();
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(335, 266, 75, 23);
			Controls.AddRange(new Control[] { lblMessage, btnOK, btnCancel });

			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(424, 301);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "LocationEditor";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Add Location";
			ResumeLayout(false);
		}
	}
}
