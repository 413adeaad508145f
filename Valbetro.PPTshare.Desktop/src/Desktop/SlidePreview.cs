/*
 * Viewer for one slide: the thumbnail is zoomed on a black background under a bold
 * number-and-title caption, and Close, Enter and Escape all close it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Valbetro.PPTshare.Desktop.Data;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Shows one slide large: its picture, with its number and title above.
	/// </summary>
	public class SlidePreview : Form
	{
		private Label lblSlide;
		private PictureBox pbSlide;
		private Button btnClose;
		private IContainer components = null;

		public SlidePreview()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Write-only; setting it fills the caption, window title and picture from the slide, and a
		/// null value throws.
		/// </summary>
		public Slide PreviewSlide
		{
			set
			{
				lblSlide.Text = "Slide " + value.Number + ": " + value.Title;
				this.Text = "Slide Preview - " + value.Title;
				pbSlide.Image = value.ThumbImage;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblSlide = new Label();
			this.pbSlide = new PictureBox();
			this.btnClose = new Button();
			((ISupportInitialize)(this.pbSlide)).BeginInit();
			this.SuspendLayout();
			// 
			// lblSlide
			// 
			this.lblSlide.Dock = DockStyle.Top;
			this.lblSlide.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
			this.lblSlide.Location = new Point(0, 0);
			this.lblSlide.Name = "lblSlide";
			this.lblSlide.Padding = new Padding(6, 0, 0, 0);
			this.lblSlide.Size = new Size(644, 28);
			this.lblSlide.TabIndex = 0;
			this.lblSlide.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// pbSlide
			// 
			this.pbSlide.BackColor = Color.Black;
			this.pbSlide.Dock = DockStyle.Fill;
			this.pbSlide.Location = new Point(0, 28);
			this.pbSlide.Name = "pbSlide";
			this.pbSlide.Size = new Size(644, 450);
			this.pbSlide.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbSlide.TabIndex = 1;
			this.pbSlide.TabStop = false;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = DialogResult.OK;
			this.btnClose.Dock = DockStyle.Bottom;
			this.btnClose.Location = new Point(0, 478);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(644, 28);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Close";
			// 
			// SlidePreview
			// 
			this.AcceptButton = this.btnClose;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(644, 506);
			this.Controls.Add(this.pbSlide);
			this.Controls.Add(this.lblSlide);
			this.Controls.Add(this.btnClose);
			this.Name = "SlidePreview";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Slide Preview";
			((ISupportInitialize)(this.pbSlide)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
