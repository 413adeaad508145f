using System.Windows.Forms;

namespace Valbetro.PPTshare.Licensing
{
	public sealed class LicenseAuthenticationDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.TextBox textUnlockCode;
		private System.Windows.Forms.Label lblTrialMessage;
		private System.Windows.Forms.TextBox appIDTextBox;
		private System.Windows.Forms.Button _buyViaWebButton;
		private System.Windows.Forms.Button btnContinueTrial;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseAuthenticationDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.textUnlockCode = new System.Windows.Forms.TextBox();
            this.lblTrialMessage = new System.Windows.Forms.Label();
            this.appIDTextBox = new System.Windows.Forms.TextBox();
            this._buyViaWebButton = new System.Windows.Forms.Button();
            this.btnContinueTrial = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(16, 307);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Email:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(24, 339);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "Unlock Code:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(429, 335);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(85, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "&Unlock";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // textUnlockCode
            // 
            this.textUnlockCode.Location = new System.Drawing.Point(104, 337);
            this.textUnlockCode.Name = "textUnlockCode";
            this.textUnlockCode.Size = new System.Drawing.Size(272, 20);
            this.textUnlockCode.TabIndex = 2;
            // 
            // lblTrialMessage
            // 
            this.lblTrialMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblTrialMessage.Location = new System.Drawing.Point(24, 106);
            this.lblTrialMessage.Name = "lblTrialMessage";
            this.lblTrialMessage.Size = new System.Drawing.Size(273, 131);
            this.lblTrialMessage.TabIndex = 6;
            this.lblTrialMessage.Text = "Trial Message";
            this.lblTrialMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // appIDTextBox
            // 
            this.appIDTextBox.Location = new System.Drawing.Point(104, 305);
            this.appIDTextBox.Name = "appIDTextBox";
            this.appIDTextBox.Size = new System.Drawing.Size(272, 20);
            this.appIDTextBox.TabIndex = 1;
            // 
            // _buyViaWebButton
            // 
            this._buyViaWebButton.Location = new System.Drawing.Point(429, 209);
            this._buyViaWebButton.Name = "_buyViaWebButton";
            this._buyViaWebButton.Size = new System.Drawing.Size(85, 28);
            this._buyViaWebButton.TabIndex = 0;
            this._buyViaWebButton.Text = "Buy Now";
            this._buyViaWebButton.Click += new System.EventHandler(this._buyViaWebButton_Click);
            // 
            // btnContinueTrial
            // 
            this.btnContinueTrial.Location = new System.Drawing.Point(429, 243);
            this.btnContinueTrial.Name = "btnContinueTrial";
            this.btnContinueTrial.Size = new System.Drawing.Size(85, 28);
            this.btnContinueTrial.TabIndex = 3;
            this.btnContinueTrial.Text = "Continue Trial";
            this.btnContinueTrial.UseVisualStyleBackColor = true;
            this.btnContinueTrial.Click += new System.EventHandler(this.btnContinueTrial_Click);
            // 
            // LicenseAuthenticationDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.AcceptButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(526, 370);
            this.ControlBox = false;
            this.Controls.Add(this.btnContinueTrial);
            this.Controls.Add(this._buyViaWebButton);
            this.Controls.Add(this.appIDTextBox);
            this.Controls.Add(this.lblTrialMessage);
            this.Controls.Add(this.textUnlockCode);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LicenseAuthenticationDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = " ";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void urlLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo(e.Link.LinkData.ToString ());
			System.Diagnostics.Process.Start(sInfo);
		}

		public string RegisteredUserName { get { return _registeredUserName; } }

		private void okButton_Click(object sender, System.EventArgs e)
		{
			if(_licenseValidator.IsValidUnlockCode(appIDTextBox.Text, textUnlockCode.Text)){
				_licenseValidator.UnlockApplication(appIDTextBox.Text);
				_registeredUserName = appIDTextBox.Text;
				DialogResult = DialogResult.Yes;
			}
			else{
				MessageBox.Show("Invalid Unlock Code", "Authorization Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

        private void _buyViaWebButton_Click(object sender, System.EventArgs e)
        {
			LicenseValidation.BuyViaWeb();
        }

		private void btnContinueTrial_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.No;
			this.Dispose();
		}
        #region Private Data Members

		private LicenseValidator _licenseValidator;
		private string			 _registeredUserName;
		
		#endregion Private Members

        public LicenseAuthenticationDialog(LicenseValidator lv_, string TrialMessage, bool TrialExpired)
        {
            InitializeComponent();
			_licenseValidator = lv_;
			appIDTextBox.Text = string.Empty;
			lblTrialMessage.Text = TrialMessage + "Please enter the application unlocking code below. If you do not have an unlock code, you may purchase one buy clicking the Buy Now button or via telephone at: (555) 010-0199.";
			if (TrialExpired)
				btnContinueTrial.Text = "Exit";
			else
				btnContinueTrial.Text = "Continue Trial";
        }
	}
}
