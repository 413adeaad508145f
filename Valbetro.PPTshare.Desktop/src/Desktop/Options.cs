/*
 * Dialog that loads the user settings into its controls; OK writes the trimmed paths and the two
 * thumbnail sizes back to Settings.Default and saves them, while Cancel closes it without writing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valbetro.PPTshare.Desktop.Properties;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Edits the program's settings and saves them on OK.
	/// </summary>
	public class Options : Form
	{
		private TextBox txtDefaultLibrary;
		private NumericUpDown numThumbWidth;
		private NumericUpDown numThumbHeight;
		private TextBox txtOnlineLibraryPath;
		private Button btnOK;
		private Button btnCancel;

		public Options()
		{
			InitializeComponent();
			Settings settings = Settings.Default;
			txtDefaultLibrary.Text = settings.DefaultLibrary;
			// NumericUpDown.Value throws when set outside Minimum..Maximum, so the stored size is
			// clamped to 16..2000 first: a saved width of 5000 shows as 2000.
			numThumbWidth.Value = Math.Max(numThumbWidth.Minimum, Math.Min(numThumbWidth.Maximum, settings.LargeThumbSize.Width));
			numThumbHeight.Value = Math.Max(numThumbHeight.Minimum, Math.Min(numThumbHeight.Maximum, settings.LargeThumbSize.Height));
			txtOnlineLibraryPath.Text = settings.OnlineLibraryPath;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			Settings settings = Settings.Default;
			settings.DefaultLibrary = txtDefaultLibrary.Text.Trim();
			settings.LargeThumbSize = new Size((int)numThumbWidth.Value, (int)numThumbHeight.Value);
			settings.OnlineLibraryPath = txtOnlineLibraryPath.Text.Trim();
			settings.Save();
			this.DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			Label lblDefaultLibrary = new Label();
			Label lblThumbSize = new Label();
			Label lblBy = new Label();
			Label lblOnlineLibraryPath = new Label();
			this.txtDefaultLibrary = new TextBox();
			this.numThumbWidth = new NumericUpDown();
			this.numThumbHeight = new NumericUpDown();
			this.txtOnlineLibraryPath = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			lblDefaultLibrary.Text = "Default library:";
			lblDefaultLibrary.SetBounds(12, 15, 130, 20);
			this.txtDefaultLibrary.Name = "txtDefaultLibrary";
			this.txtDefaultLibrary.SetBounds(150, 12, 300, 20);
			lblThumbSize.Text = "Large thumbnail size:";
			lblThumbSize.SetBounds(12, 45, 130, 20);
			this.numThumbWidth.Name = "numThumbWidth";
			this.numThumbWidth.Minimum = 16;
			this.numThumbWidth.Maximum = 2000;
			this.numThumbWidth.SetBounds(150, 42, 70, 20);
			lblBy.Text = "x";
			lblBy.SetBounds(226, 45, 15, 20);
			this.numThumbHeight.Name = "numThumbHeight";
			this.numThumbHeight.Minimum = 16;
			this.numThumbHeight.Maximum = 2000;
			this.numThumbHeight.SetBounds(245, 42, 70, 20);
			lblOnlineLibraryPath.Text = "Online library site:";
			lblOnlineLibraryPath.SetBounds(12, 75, 130, 20);
			this.txtOnlineLibraryPath.Name = "txtOnlineLibraryPath";
			this.txtOnlineLibraryPath.SetBounds(150, 72, 300, 20);
			this.btnOK.Name = "btnOK";
			this.btnOK.Text = "OK";
			this.btnOK.SetBounds(294, 105, 75, 23);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.btnCancel.SetBounds(375, 105, 75, 23);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(462, 140);
			this.Controls.AddRange(new Control[] { lblDefaultLibrary, this.txtDefaultLibrary, lblThumbSize, this.numThumbWidth, lblBy, this.numThumbHeight, lblOnlineLibraryPath, this.txtOnlineLibraryPath, this.btnOK, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Options";
		}
	}
}
