/*
 * Share dialog for one presentation. OK asks the PPTshare web service to create the share, records
 * it with the returned URLs in the current library, shows a transfer window for it and queues the
 * file's upload to the share's upload URL. A blank title stops it before any call.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Valbetro.PPTshare.BITS;
using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.WebServices;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Shares one presentation: creates the share through the web service, keeps it in the library,
	/// opens its transfer window and queues its upload.
	/// </summary>
	public class SharePPT : Form
	{
		private PPT _ppt;
		private TextBox txtTitle;
		private TextBox txtAuthor;
		private Label lblFile;
		private Button btnOK;
		private Button btnCancel;

		public SharePPT(PPT ppt)
		{
			_ppt = ppt;
			InitializeComponent();
			txtTitle.Text = ppt.Name;
			txtAuthor.Text = Environment.UserName;
			lblFile.Text = Path.GetFileName(ppt.Filename);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (txtTitle.Text.Trim().Length == 0)
			{
				MessageBox.Show("Please enter a title for this share.", "Share Presentation");
				return;
			}
			// The cursor is restored in finally, so it also comes back when the service call or
			// library write throws; DialogResult then stays unset and the dialog stays open.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				ShareInfo info = new Service().CreateShare(_ppt.Name, txtTitle.Text.Trim(), txtAuthor.Text, Path.GetFileName(_ppt.Filename));
				Share share = new Share();
				share.ID = info.ID;
				share.PptName = _ppt.Name;
				share.Title = txtTitle.Text.Trim();
				share.Author = txtAuthor.Text;
				share.ShareDate = DateTime.Now;
				share.UploadUrl = info.UploadUrl;
				share.DownloadUrl = info.DownloadUrl;
				// An empty preview path is stored as null, so the share has either a real file or
				// none.
				share.ThumbFile = string.IsNullOrEmpty(_ppt.PreviewImageFile) ? null : _ppt.PreviewImageFile;
				Context.Current.Library.AddShare(share);

				// Its first activation logs in to the site, makes the share's folder and lists the upload.
				TransferShare transfer = new TransferShare();
				transfer.share = share;
				transfer.Show();

				Context.Current.TransferManager.AddJob(_ppt.Filename, share.UploadUrl, share.Title);
				this.DialogResult = DialogResult.OK;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void InitializeComponent()
		{
			Label lblTitle = new Label();
			Label lblAuthor = new Label();
			Label lblFileCaption = new Label();
			this.txtTitle = new TextBox();
			this.txtAuthor = new TextBox();
			this.lblFile = new Label();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			lblTitle.Text = "Title:";
			lblTitle.SetBounds(12, 15, 60, 20);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.SetBounds(80, 12, 300, 20);
			lblAuthor.Text = "Author:";
			lblAuthor.SetBounds(12, 45, 60, 20);
			this.txtAuthor.Name = "txtAuthor";
			this.txtAuthor.SetBounds(80, 42, 300, 20);
			lblFileCaption.Text = "File:";
			lblFileCaption.SetBounds(12, 75, 60, 20);
			this.lblFile.Name = "lblFile";
			this.lblFile.SetBounds(80, 75, 300, 20);
			this.btnOK.Text = "OK";
			this.btnOK.Name = "btnOK";
			this.btnOK.SetBounds(224, 105, 75, 23);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.SetBounds(305, 105, 75, 23);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(392, 140);
			this.Controls.AddRange(new Control[] { lblTitle, this.txtTitle, lblAuthor, this.txtAuthor, lblFileCaption, this.lblFile, this.btnOK, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Share Presentation";
		}
	}
}
