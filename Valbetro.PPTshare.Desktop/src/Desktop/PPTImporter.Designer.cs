namespace Valbetro.PPTshare.Desktop
{
    partial class PPTImporter
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PPTImporter));
            this.lblImportFile = new System.Windows.Forms.Label();
            this.picBoxThumbnail = new System.Windows.Forms.PictureBox();
            this.btnFinishImport = new System.Windows.Forms.Button();
            this.lblSlideNumber = new System.Windows.Forms.Label();
            this.lblSlideTitle = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxThumbnail)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblImportFile
            // 
            this.lblImportFile.AutoSize = true;
            this.lblImportFile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblImportFile.Location = new System.Drawing.Point(12, 9);
            this.lblImportFile.Name = "lblImportFile";
            this.lblImportFile.Size = new System.Drawing.Size(27, 13);
            this.lblImportFile.TabIndex = 0;
            this.lblImportFile.Text = "File:";
            // 
            // picBoxThumbnail
            // 
            this.picBoxThumbnail.Location = new System.Drawing.Point(12, 29);
            this.picBoxThumbnail.Name = "picBoxThumbnail";
            this.picBoxThumbnail.Size = new System.Drawing.Size(148, 111);
            this.picBoxThumbnail.TabIndex = 1;
            this.picBoxThumbnail.TabStop = false;
            // 
            // btnFinishImport
            // 
            this.btnFinishImport.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFinishImport.Location = new System.Drawing.Point(324, 117);
            this.btnFinishImport.Name = "btnFinishImport";
            this.btnFinishImport.Size = new System.Drawing.Size(75, 23);
            this.btnFinishImport.TabIndex = 3;
            this.btnFinishImport.Text = "Finish";
            this.btnFinishImport.UseVisualStyleBackColor = true;
            this.btnFinishImport.Click += new System.EventHandler(this.btnFinishImport_Click);
            // 
            // lblSlideNumber
            // 
            this.lblSlideNumber.AutoSize = true;
            this.lblSlideNumber.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSlideNumber.Location = new System.Drawing.Point(180, 29);
            this.lblSlideNumber.Name = "lblSlideNumber";
            this.lblSlideNumber.Size = new System.Drawing.Size(68, 13);
            this.lblSlideNumber.TabIndex = 4;
            this.lblSlideNumber.Text = "Slide number";
            // 
            // lblSlideTitle
            // 
            this.lblSlideTitle.AutoSize = true;
            this.lblSlideTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSlideTitle.Location = new System.Drawing.Point(180, 51);
            this.lblSlideTitle.Name = "lblSlideTitle";
            this.lblSlideTitle.Size = new System.Drawing.Size(27, 13);
            this.lblSlideTitle.TabIndex = 5;
            this.lblSlideTitle.Text = "Title";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus,
            this.progressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 152);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(418, 22);
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = false;
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(300, 17);
            this.lblStatus.Text = "lblStatus";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // PPTImporter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(418, 174);
            this.ControlBox = false;
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.lblSlideTitle);
            this.Controls.Add(this.lblSlideNumber);
            this.Controls.Add(this.btnFinishImport);
            this.Controls.Add(this.picBoxThumbnail);
            this.Controls.Add(this.lblImportFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PPTImporter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Importing PPTs";
            this.Load += new System.EventHandler(this.ImportProgress_Load);
            this.Activated += new System.EventHandler(this.ImportProgress_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxThumbnail)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblImportFile;
        private System.Windows.Forms.PictureBox picBoxThumbnail;
        private System.Windows.Forms.Button btnFinishImport;
        private System.Windows.Forms.Label lblSlideNumber;
        private System.Windows.Forms.Label lblSlideTitle;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripProgressBar progressBar1;
    }
}
