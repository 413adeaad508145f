/*
 * A dialog that walks a folder tree on a background thread, lists each file matched by the *.ppt
 * pattern in a checked list, and hands back the checked paths after Import. The search starts the
 * first time the form is activated. The worker changes controls only through Invoke, so the list,
 * label and progress bar are touched on the form's thread. When the walk ends, all items are
 * checked and Import, Select All and Clear All are enabled; Cancel aborts the thread and closes
 * with ImportFiles left empty.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;


using Valbetro.PPTshare;
using Valbetro.PPTshare.Util;
using System.IO;

using Shell=Syncfusion.Windows.Forms.Tools;

namespace Valbetro.PPTshare
{
	public class SearchForPPTs : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCurrentSearchFolder;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel lblStatus;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolStripProgressBar progressBar1;
		private System.Windows.Forms.Button btnClearAll;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.CheckedListBox lbPPTs;

		#region Private member variables
		private string _searchPath;
		/// <summary>
		/// Stops a second search from starting, since Activated fires each time the form regains
		/// focus.
		/// </summary>
		private bool _activated = false;
		private Thread _searchThread;
		/// <summary>
		/// Filled only by Import; stays empty after Cancel.
		/// </summary>
		private StringCollection _importFiles = new StringCollection();
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchForPPTs));
            this.lblCurrentSearchFolder = new System.Windows.Forms.Label();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.btnClearAll = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.lbPPTs = new System.Windows.Forms.CheckedListBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCurrentSearchFolder
            // 
            this.lblCurrentSearchFolder.Location = new System.Drawing.Point(12, 22);
            this.lblCurrentSearchFolder.Name = "lblCurrentSearchFolder";
            this.lblCurrentSearchFolder.Size = new System.Drawing.Size(612, 13);
            this.lblCurrentSearchFolder.TabIndex = 1;
            this.lblCurrentSearchFolder.Text = "lblCurrentSearchFolder";
            // 
            // btnImport
            // 
            this.btnImport.Enabled = false;
            this.btnImport.Location = new System.Drawing.Point(471, 331);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(552, 331);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus,
            this.progressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 366);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(642, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = false;
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(175, 17);
            this.lblStatus.Text = "lblStatus";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar1.Maximum = 2000;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(450, 16);
            // 
            // btnClearAll
            // 
            this.btnClearAll.Enabled = false;
            this.btnClearAll.Location = new System.Drawing.Point(359, 331);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Size = new System.Drawing.Size(75, 23);
            this.btnClearAll.TabIndex = 2;
            this.btnClearAll.Text = "Clear All";
            this.btnClearAll.UseVisualStyleBackColor = true;
            this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Enabled = false;
            this.btnSelectAll.Location = new System.Drawing.Point(278, 331);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(75, 23);
            this.btnSelectAll.TabIndex = 2;
            this.btnSelectAll.Text = "Select All";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // lbPPTs
            // 
            this.lbPPTs.FormattingEnabled = true;
            this.lbPPTs.Location = new System.Drawing.Point(15, 48);
            this.lbPPTs.Name = "lbPPTs";
            this.lbPPTs.Size = new System.Drawing.Size(612, 274);
            this.lbPPTs.TabIndex = 5;
            // 
            // SearchForPPTs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(642, 388);
            this.ControlBox = false;
            this.Controls.Add(this.lbPPTs);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnClearAll);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.lblCurrentSearchFolder);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SearchForPPTs";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Search for PPTs";
            this.Activated += new System.EventHandler(this.SearchForPPTs_Activated);
            this.Load += new System.EventHandler(this.SearchForPPTs_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region Public properties
		public string[] ImportFiles
		{
			get
			{
				// Returns a new array copy, so callers cannot change the collection.
				string[] imports = new string[_importFiles.Count];
				int i = 0;
				foreach(string s in _importFiles)
				{
					imports[i] = s;
					i++;
				}

				return imports;
			}
		}
		#endregion

		#region public methods
		public SearchForPPTs(string SearchPath)
		{
			InitializeComponent();

			_searchPath = SearchPath;
		}
		#endregion

		#region EventHandlers
		private void SearchForPPTs_Load(object sender, System.EventArgs e)
		{
		}

		// Runs on the search thread; the controls are changed on the form's thread (Invoke).
		private void SearchAndFillResults()
		{
			this.Invoke(new MethodInvoker(delegate { lblStatus.Text = "Search in progress..."; }));

			// The recursive overload finishes the whole walk before the final update below runs.
			SearchAndFillResults(_searchPath);

			this.Invoke(new MethodInvoker(delegate
			{
				progressBar1.Value = progressBar1.Maximum;

				CheckAllItems(true);

				lblStatus.Text = "Search complete";

				btnImport.Enabled = true;
				btnSelectAll.Enabled = true;
				btnClearAll.Enabled = true;
			}));
		}

		private void SearchAndFillResults(string SearchDir)
		{
			// An UnauthorizedAccessException ends only this folder's call, skipping its files and
			// any subfolders not yet visited. A ThreadAbortException from Cancel is caught here,
			// but the runtime rethrows it at the end of the catch, so the thread still ends.
			try
			{
				this.Invoke(new MethodInvoker(delegate { lblCurrentSearchFolder.Text = StringUtility.ShowPathSubString(SearchDir, 105); }));

				// Only this folder's files; subfolders are handled depth-first by the recursion
				// below.
				string[] files = Directory.GetFiles(SearchDir, "*.ppt", SearchOption.TopDirectoryOnly);
				this.Invoke(new MethodInvoker(delegate
				{
					if(files.Length > 0)
						lbPPTs.Items.AddRange(files);

					MakeProgress();
				}));

				string[] directories = Directory.GetDirectories(SearchDir, "*.*", SearchOption.TopDirectoryOnly);
				foreach(string dir in directories)
				{
					DirectoryInfo info = new DirectoryInfo(dir);
					// Folders with the System attribute are not entered, and neither is anything
					// below them.
					if((info.Attributes & FileAttributes.System) != FileAttributes.System)
						SearchAndFillResults(dir);
				}

				// Once Sorted is set, later AddRange calls insert items in sorted order.
				this.Invoke(new MethodInvoker(delegate { lbPPTs.Sorted = true; }));
			}
			catch(System.Threading.ThreadAbortException)
			{
			}
			catch(UnauthorizedAccessException)
			{
				// A folder that may not be read is skipped.
			}

		}

		private void MakeProgress()
		{
			// The bar counts folders and wraps. With Maximum at 2000, the 2001st folder resets it
			// to 0 and then shows 1.
			if(progressBar1.Value >= progressBar1.Maximum)
			{
				progressBar1.Value = 0;
			}

			progressBar1.Value += 1;
			lbPPTs.SelectedIndex = lbPPTs.Items.Count - 1; //scroll the listbox down
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Needs the search thread to exist, which holds once the form has been activated.
			_searchThread.Abort();
			this.Close();
		}

		private void SearchForPPTs_Activated(object sender, System.EventArgs e)
		{
			if(! _activated)
			{
				_activated = true;

				_searchThread = new Thread(new ThreadStart(this.SearchAndFillResults));
				_searchThread.Start();
			}
		}

		private void btnSelectAll_Click(object sender, System.EventArgs e)
		{
			CheckAllItems(true);
		}

		private void btnClearAll_Click(object sender, System.EventArgs e)
		{
			CheckAllItems(false);
		}

		private void CheckAllItems(bool Checked)
		{
			for(int i = 0; i < lbPPTs.Items.Count; i++)
			{
				lbPPTs.SetItemChecked(i, Checked);
			}
		}

		private void btnImport_Click(object sender, System.EventArgs e)
		{
			// Only checked items are taken, and each one is the full path string added by the
			// search.
			foreach(object o in lbPPTs.CheckedItems)
			{
				_importFiles.Add(o.ToString());
			}

			this.Close();
		}
		#endregion
	}
}
