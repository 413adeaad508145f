using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Shows the product, version and copyright from the program's assembly attributes.
	/// </summary>
	public class AboutDialog : Form
	{
		private Label lblProduct;
		private Label lblVersion;
		private Label lblCopyright;
		private Button btnOK;

		public AboutDialog()
		{
			InitializeComponent();
			// ProductName is Form's, read from the assembly's attributes.
			this.Text = "About " + ProductName;
			lblProduct.Text = ProductName;
			lblVersion.Text = "Version " + AssemblyVersion.ToString();
			lblCopyright.Text = AssemblyCopyright;
		}

		public Version AssemblyVersion
		{
			get
			{
				return typeof(AboutDialog).Assembly.GetName().Version;
			}
		}

		public string AssemblyCopyright
		{
			get
			{
				object[] attributes = typeof(AboutDialog).Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				return attributes.Length == 0 ? "" : ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}

		/// <summary>
		/// OK is both accept and cancel button, so Enter and Esc both close with DialogResult.OK.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblProduct = new Label();
			this.lblVersion = new Label();
			this.lblCopyright = new Label();
			this.btnOK = new Button();
			this.lblProduct.Font = new Font(this.Font, FontStyle.Bold);
			this.lblProduct.SetBounds(12, 12, 300, 20);
			this.lblVersion.SetBounds(12, 37, 300, 20);
			this.lblCopyright.SetBounds(12, 62, 300, 20);
			this.btnOK.Text = "OK";
			this.btnOK.SetBounds(237, 92, 75, 23);
			this.btnOK.DialogResult = DialogResult.OK;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnOK;
			this.ClientSize = new Size(324, 127);
			this.Controls.AddRange(new Control[] { this.lblProduct, this.lblVersion, this.lblCopyright, this.btnOK });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
