/*
 * Dialog that refuses a blank message, sends the text with the web service's SendFeedback under a
 * wait cursor, then thanks the user and closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valbetro.PPTshare.WebServices;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Sends the user's feedback message through the PPTshare web service.
	/// </summary>
	public class Feedback : Form
	{
		private TextBox txtMessage;
		private Button btnSend;
		private Button btnCancel;

		public Feedback()
		{
			InitializeComponent();
		}

		private void btnSend_Click(object sender, EventArgs e)
		{
			if (txtMessage.Text.Trim().Length == 0)
			{
				MessageBox.Show("Please enter a message.", "Feedback");
				return;
			}
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				new Service().SendFeedback(txtMessage.Text);
			}
			finally
			{
				// Restored in finally, so a failed send still resets the cursor but skips the
				// thank-you and the OK result.
				Cursor.Current = Cursors.Default;
			}
			MessageBox.Show("Thank you for your feedback.", "Feedback");
			this.DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			Label lblMessage = new Label();
			this.txtMessage = new TextBox();
			this.btnSend = new Button();
			this.btnCancel = new Button();
			lblMessage.Text = "Tell us what you think of PPTshare Desktop:";
			lblMessage.SetBounds(12, 9, 360, 20);
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.Multiline = true;
			this.txtMessage.ScrollBars = ScrollBars.Vertical;
			this.txtMessage.AcceptsReturn = true;
			this.txtMessage.SetBounds(12, 32, 360, 180);
			this.btnSend.Name = "btnSend";
			this.btnSend.Text = "Send";
			this.btnSend.SetBounds(216, 222, 75, 23);
			this.btnSend.Click += new EventHandler(this.btnSend_Click);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.btnCancel.SetBounds(297, 222, 75, 23);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(384, 257);
			this.Controls.AddRange(new Control[] { lblMessage, this.txtMessage, this.btnSend, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Provide Feedback";
		}
	}
}
