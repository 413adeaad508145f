/*
 * Shows every share in the current library in a grid, one row per share, with buttons that open
 * the share's download URL or copy it to the clipboard. The constructor sizes the grid and writes
 * the header row. The Load handler fills the data rows and stores each URL in the button cells'
 * Tag. The button handler reads the URL back from that Tag.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Valbetro.PPTshare.Desktop.Data;
using System.Diagnostics;
using Valbetro.PPTshare.BITS;
using System.Collections.Generic;
using System.IO;

namespace Valbetro.PPTshare.Desktop
{
	public class ShareHistory : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private GridControl gridShareHistory;

		public ShareHistory()
		{
			InitializeComponent();

			// Row 0 and column 0 are hidden, so row 1 serves as the header and data starts at row
			// 2.
			gridShareHistory.Model.Cols.Hidden[0] = true;
			gridShareHistory.Model.Rows.Hidden[0] = true;

			gridShareHistory.CellModels.Add("LinkLabelCell", new LinkLabelCellModel(gridShareHistory.Model));

			// One row per share plus the header row: with 3 shares RowCount is 4, so rows 0–4
			// exist, row 0 is hidden, row 1 is the header and rows 2–4 hold data.
			gridShareHistory.RowCount = Valbetro.PPTshare.Desktop.Data.Context.Current.Library.Shares.Count + 1;

			gridShareHistory[1,1].Text = "Library File";
			gridShareHistory[1,1].Font.Bold = true;
			gridShareHistory[1,2].Text = "Author";
			gridShareHistory[1,2].Font.Bold = true;
			gridShareHistory[1,3].Text = "Title";
			gridShareHistory[1,3].Font.Bold = true;
			gridShareHistory[1,4].Text = "Share Date";
			gridShareHistory[1,4].Font.Bold = true;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShareHistory));
			this.gridShareHistory = new Syncfusion.Windows.Forms.Grid.GridControl();
			((System.ComponentModel.ISupportInitialize)(this.gridShareHistory)).BeginInit();
			this.SuspendLayout();
			this.gridShareHistory.ActivateCurrentCellBehavior = Syncfusion.Windows.Forms.Grid.GridCellActivateAction.None;
			this.gridShareHistory.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Row | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Table | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Keyboard | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.AlphaBlend;
			this.gridShareHistory.ColCount = 6;
			this.gridShareHistory.ColWidthEntries.AddRange(new Syncfusion.Windows.Forms.Grid.GridColWidth[] {
																												 new Syncfusion.Windows.Forms.Grid.GridColWidth(0, 0),
																												 new Syncfusion.Windows.Forms.Grid.GridColWidth(1, 150),
																												 new Syncfusion.Windows.Forms.Grid.GridColWidth(2, 150),
																												 new Syncfusion.Windows.Forms.Grid.GridColWidth(3, 200),
																												 new Syncfusion.Windows.Forms.Grid.GridColWidth(4, 100),
																												 new Syncfusion.Windows.Forms.Grid.GridColWidth(5, 100),
																												 new Syncfusion.Windows.Forms.Grid.GridColWidth(6, 100)});
			this.gridShareHistory.DefaultGridBorderStyle = Syncfusion.Windows.Forms.Grid.GridBorderStyle.FlatTrack;
			this.gridShareHistory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridShareHistory.EnterKeyBehavior = Syncfusion.Windows.Forms.Grid.GridDirectionType.Right;
			this.gridShareHistory.ListBoxSelectionMode = System.Windows.Forms.SelectionMode.One;
			this.gridShareHistory.Location = new System.Drawing.Point(0, 0);
			this.gridShareHistory.MinResizeColSize = 30;
			this.gridShareHistory.MinResizeRowSize = 30;
			this.gridShareHistory.Name = "gridShareHistory";
			this.gridShareHistory.NumberedRowHeaders = false;
			this.gridShareHistory.Properties.BackgroundColor = System.Drawing.SystemColors.Window;
			this.gridShareHistory.Properties.BackgroundColorString = "Window";
			this.gridShareHistory.Properties.FixedLinesColorString = "ActiveCaption";
			this.gridShareHistory.Properties.GridLineColorString = "GrayText";
			this.gridShareHistory.Properties.MarkColHeader = false;
			this.gridShareHistory.Properties.MarkRowHeader = false;
			this.gridShareHistory.Properties.ResizingCellsLinesColorString = "Red";
			this.gridShareHistory.SerializeCellsBehavior = Syncfusion.Windows.Forms.Grid.GridSerializeCellsBehavior.SerializeDisplayElements;
			this.gridShareHistory.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.GrayWhenLostFocus;
			this.gridShareHistory.Size = new System.Drawing.Size(848, 429);
			this.gridShareHistory.SmartSizeBox = false;
			this.gridShareHistory.TabIndex = 2;
			this.gridShareHistory.Text = "gridShareHistory";
			this.gridShareHistory.CellButtonClicked += new Syncfusion.Windows.Forms.Grid.GridCellButtonClickedEventHandler(this.gridShareHistory_CellButtonClicked);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(848, 429);
			this.Controls.Add(this.gridShareHistory);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShareHistory";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Share History";
			this.Resize += new System.EventHandler(this.ShareHistory_Resize);
			this.Load += new System.EventHandler(this.ShareHistory_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridShareHistory)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void ShareHistory_Load(object sender, System.EventArgs e)
		{
			Valbetro.PPTshare.Desktop.Data.Context context = Valbetro.PPTshare.Desktop.Data.Context.Current;

			// Starts at row 2 because row 0 is hidden and row 1 holds the headers set in the
			// constructor.
			int count = 2;

			foreach(Valbetro.PPTshare.BITS.Share s in context.Library.Shares.Values)
			{
				this.gridShareHistory[count,1].Text = s.PptName;
				this.gridShareHistory[count,2].Text = s.Author;
				this.gridShareHistory[count,3].Text = s.Title;
				this.gridShareHistory[count,4].Text = s.ShareDate.ToShortDateString();
				this.gridShareHistory[count,5].Description = "Download";
				this.gridShareHistory[count,5].CellType = "PushButton";
				this.gridShareHistory[count,5].Font.Size = 8;
				// Both button cells store the same download URL in Tag, and the click handler
				// reads it from column 5 for either button.
				this.gridShareHistory[count,5].Tag = s.DownloadUrl;
				this.gridShareHistory[count,6].Description = "Copy Link";
				this.gridShareHistory[count,6].CellType = "PushButton";
				this.gridShareHistory[count,6].Font.Size = 8;
				this.gridShareHistory[count,6].Tag = s.DownloadUrl;
				count++;
			}
		}

		private void ShareHistory_Resize(object sender, System.EventArgs e)
		{
			AutoSetColWidth();
		}

		private void AutoSetColWidth()
		{
		}

		private void gridShareHistory_CellButtonClicked(object sender, Syncfusion.Windows.Forms.Grid.GridCellButtonClickedEventArgs e)
		{

			// Rows with no Tag in column 5, such as the header row, are ignored.
			if(this.gridShareHistory[e.RowIndex, 5].Tag != null)
			{
				string url = (string)this.gridShareHistory[e.RowIndex, 5].Tag;

				switch(e.ColIndex)
				{
					case 5:
						//
						// Download the stored ppt
						//
						Process.Start(url);
						break;
					case 6:
						//
						// Copy Link
						//
						System.Windows.Forms.Clipboard.SetText(url);
						break;
				}
			}
		}
	}
}
