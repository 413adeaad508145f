/*
 * Logs in to the online site the first time the form is activated, creates a sub-folder named
 * after the last segment of the share's upload URL, and adds one list row for the share's
 * thumbnail file, marked as uploading. InitializeComponent builds the list view and toolbar and
 * wires Activated to that handler. The _activated flag stops later activations from repeating the
 * login and folder creation. A failed login only shows a message box, so no row is added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Valbetro.PPTshare.WebServices;
using Valbetro.PPTshare.Desktop.LorvaViaService;
using Valbetro.PPTshare.Desktop.WSSAuthentication;
using Valbetro.PPTshare.Services.FileTransferUtility;
using Valbetro.PPTshare.BITS;

namespace Valbetro.PPTshare.Desktop
{
    /// <summary>
    /// Lists the upload of one share and creates the share's folder on the online site.
    /// </summary>
    public class TransferShare : Form
    {
        private string desktopShareUrl = @"http://files.example/Desktop Share";
        public Share share;
        private LorvaViaService.LorvaViaService service;
        /// <summary>
        /// Set on the first Activated call, so refocusing the form does not log in again or create
        /// the folder a second time.
        /// </summary>
        private bool _activated = false;

        private ListView lvTransfers;
        private ToolStrip toolStrip1;
        private ColumnHeader clmFilename;
        private IContainer components = null;

        public TransferShare()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On the first activation only, logs in, calls CreateSubFolder and adds the share's row.
        /// share must be set beforehand.
        /// </summary>
        private void TransferShare_Activated(object sender, EventArgs e)
        {
            if (_activated) return;
            _activated = true;

            Authentication authen = new Authentication();
            authen.CookieContainer = new System.Net.CookieContainer();
            LoginResult result = authen.Login("transfer@example.com", "<PASSWORD>");

            if (result.ErrorCode != LoginErrorCode.NoError)
                MessageBox.Show("Error Loging In");
            else
            {
                // The service shares the login's cookie container, so its requests send the
                // cookies the login received.
                service = new LorvaViaService.LorvaViaService();
                service.CookieContainer = authen.CookieContainer;

                // The folder name is the last path segment of UploadUrl, so ".../up/123" gives
                // "123". A URL with no "/" is used whole.
                string guidFileName = share.UploadUrl.Substring(share.UploadUrl.LastIndexOf("/") + 1);
                service.CreateSubFolder(desktopShareUrl, guidFileName);

                ListViewItem item = new ListViewItem(share.ThumbFile);
                // The sub-item is named "Status" so it can be found by key in SubItems.
                item.SubItems.Add("Uploading").Name = "Status";
                lvTransfers.Items.Add(item);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null because InitializeComponent never assigns it, so only the base
            // disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lvTransfers = new ListView();
            this.toolStrip1 = new ToolStrip();
            this.clmFilename = new ColumnHeader();
            this.SuspendLayout();
            // 
            // lvTransfers
            // 
            this.lvTransfers.Columns.AddRange(new ColumnHeader[] {
            this.clmFilename});
            this.lvTransfers.Dock = DockStyle.Fill;
            this.lvTransfers.Location = new Point(0, 25);
            this.lvTransfers.Name = "lvTransfers";
            this.lvTransfers.Size = new Size(764, 389);
            this.lvTransfers.TabIndex = 0;
            this.lvTransfers.UseCompatibleStateImageBehavior = false;
            this.lvTransfers.View = View.Details;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(764, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // clmFilename
            // 
            this.clmFilename.Text = "Filename";
            this.clmFilename.Width = 219;
            // 
            // TransferShare
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(764, 414);
            this.Controls.Add(this.lvTransfers);
            this.Controls.Add(this.toolStrip1);
            this.Name = "TransferShare";
            this.Text = "TransferShare";
            this.Activated += new EventHandler(this.TransferShare_Activated);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
