// Stands in for the Syncfusion WinForms tools (Syncfusion.Windows.Forms.Tools): XPTaskBar, a panel stacking its
// XPTaskBarBox children top-down (in Controls order); XPTaskBarBox, a box with a header text that collapses and
// expands on a header click and holds controls below it; GradientPanel, a panel with a vertical gradient from
// BackColor to ControlLight. Written from the desktop's calls.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
	public class XPTaskBarItem
	{
		public object Tag { get; set; }
	}

	public class XPTaskBarItemClickArgs : EventArgs
	{
		public XPTaskBarItem XPTaskBarItem { get; private set; }
	}

	/// <summary>Panel that stacks its task bar boxes top-down at their own heights, scrolling when they do not fit.</summary>
	public class XPTaskBar : Panel
	{
		private const int Gap = 8;

		public XPTaskBar()
		{
			AutoScroll = true;
			BackColor = Color.FromArgb(123, 162, 231);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			int y = Gap + AutoScrollPosition.Y;
			foreach (Control box in Controls)
			{
				if (box.Visible)
				{
					box.SetBounds(Gap, y, Math.Max(ClientSize.Width - 2 * Gap, 20), box.Height);
					y += box.Height + Gap;
				}
			}
			base.OnLayout(levent);
		}
	}

	/// <summary>Collapsible box: header text, then its controls.</summary>
	public class XPTaskBarBox : Panel
	{
		private const int HeaderHeight = 25;
		private bool collapsed;
		private int expandedHeight;

		public XPTaskBarBox()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			BackColor = Color.FromArgb(214, 223, 247);
			Height = 100;
			Padding = new Padding(4, HeaderHeight + 2, 4, 4);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Rectangle header = new Rectangle(0, 0, Width, HeaderHeight);
			using (LinearGradientBrush brush = new LinearGradientBrush(header, Color.White, Color.FromArgb(199, 211, 247), LinearGradientMode.Horizontal))
			{
				g.FillRectangle(brush, header);
			}
			using (Font bold = new Font(Font, FontStyle.Bold))
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
			{
				g.DrawString(Text, bold, Brushes.Navy, new Rectangle(6, 0, Width - 30, HeaderHeight), format);
				g.DrawString(collapsed ? "+" : "-", bold, Brushes.Navy, new Rectangle(Width - 20, 0, 16, HeaderHeight), format);
			}
			g.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Y < HeaderHeight)
			{
				collapsed = !collapsed;
				if (collapsed)
				{
					expandedHeight = Height;
					Height = HeaderHeight;
				}
				else
				{
					Height = expandedHeight;
				}
				Invalidate();
				if (Parent != null)
				{
					Parent.PerformLayout();
				}
			}
		}
	}

	/// <summary>Panel painted with a vertical gradient from BackColor to ControlLight.</summary>
	public class GradientPanel : Panel
	{
		public GradientPanel()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
			{
				return;
			}
			using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, BackColor, SystemColors.ControlLight, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, ClientRectangle);
			}
		}
	}
}
