// Stands in for the Syncfusion Essential Grid control (Syncfusion.Windows.Forms.Grid.GridControlBase, GridControl):
// a scrollable control that keeps one style per cell and draws text, "PictureBox" and "PushButton" cells (and cells of
// registered cell models through their renderers), honours hidden rows/columns and their sizes, finds the cell under
// a point and raises cell double click and button click. Row 0 and column 0 are the header row and column.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
	/// <summary>
	/// Keeps one style per cell, made on first use, in a dictionary whose key packs the row into
	/// the high 32 bits of a long and the column into the low 32 bits. OnPaint walks rows and
	/// columns 0 through RowCount and ColCount, skips hidden or zero-sized lines, offsets the
	/// drawing by the scroll position and fills row 0 and column 0 as headers. Setting a count, a
	/// size or a hidden flag calls UpdateExtent, which the model gets as its callback, to reset the
	/// scroll area. Mouse down records the pressed cell; mouse up over that same cell raises
	/// CellButtonClicked for a PushButton cell. Mouse moves set the tooltip from the cell's
	/// CellTipText.
	/// </summary>
	public class GridControlBase : ScrollableControl
	{
		private readonly Dictionary<long, GridStyleInfo> styles = new Dictionary<long, GridStyleInfo>();
		private readonly GridModel model;
		private readonly GridCellModelCollection cellModels;
		private readonly GridProperties properties = new GridProperties();
		private int rowCount;
		private int colCount;
		private int pressedRow = -1, pressedCol = -1;
		private long tipCell = -1;
		private ToolTip tip;
		private bool painting;

		public GridControlBase()
		{
			model = new GridModel(UpdateExtent);
			cellModels = new GridCellModelCollection(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			AutoScroll = true;
		}

		public event GridCellClickEventHandler CellDoubleClick;
		public event GridCellButtonClickedEventHandler CellButtonClicked;

		public GridModel Model { get { return model; } }
		public GridCellModelCollection CellModels { get { return cellModels; } }
		public GridProperties Properties { get { return properties; } }

		public int RowCount
		{
			get { return rowCount; }
			set { rowCount = value; UpdateExtent(); }
		}

		public int ColCount
		{
			get { return colCount; }
			set { colCount = value; UpdateExtent(); }
		}

		/// <summary>Style of the cell (rowIndex, colIndex), made on first use.</summary>
		public GridStyleInfo this[int rowIndex, int colIndex]
		{
			get
			{
				GridStyleInfo style;
				long key = Key(rowIndex, colIndex);
				if (!styles.TryGetValue(key, out style))
				{
					style = new GridStyleInfo();
					styles[key] = style;
				}
				if (!painting)
				{
					Invalidate();
				}
				return style;
			}
		}

		/// <summary>With clearStyles every cell's style is dropped, otherwise only the cells' texts.</summary>
		public void Clear(bool clearStyles)
		{
			if (clearStyles)
			{
				styles.Clear();
			}
			else
			{
				foreach (GridStyleInfo style in styles.Values)
				{
					style.Text = null;
				}
			}
			Invalidate();
		}

		/// <summary>Finds the visible cell under a client point; false with -1, -1 when there is none.</summary>
		public bool PointToRowCol(Point pt, out int rowIndex, out int colIndex)
		{
			rowIndex = Find(model.Rows, rowCount, pt.Y - AutoScrollPosition.Y);
			colIndex = Find(model.Cols, colCount, pt.X - AutoScrollPosition.X);
			if (rowIndex < 0 || colIndex < 0)
			{
				rowIndex = colIndex = -1;
				return false;
			}
			return true;
		}

		private static int Find(GridModelRowColOperations lines, int count, int pos)
		{
			int start = 0;
			for (int i = 0; i <= count && pos >= 0; i++)
			{
				if (lines.Hidden[i])
				{
					continue;
				}
				int end = start + lines.Size[i];
				if (pos >= start && pos < end)
				{
					return i;
				}
				start = end;
			}
			return -1;
		}

		private static long Key(int rowIndex, int colIndex)
		{
			return ((long)rowIndex << 32) | (uint)colIndex;
		}

		private static int Extent(GridModelRowColOperations lines, int count)
		{
			int total = 0;
			for (int i = 0; i <= count; i++)
			{
				if (!lines.Hidden[i])
				{
					total += lines.Size[i];
				}
			}
			return total;
		}

		private void UpdateExtent()
		{
			Size extent = new Size(Extent(model.Cols, colCount), Extent(model.Rows, rowCount));
			if (AutoScrollMinSize != extent)
			{
				AutoScrollMinSize = extent;
			}
			Invalidate();
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			painting = true;
			Graphics g = e.Graphics;
			g.Clear(properties.BackgroundColor);
			g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			Color lineColor = Color.FromName(properties.GridLineColorString ?? "LightGray");
			using (Pen pen = new Pen(lineColor.ToArgb() == 0 ? Color.LightGray : lineColor))
			{
				int y = 0;
				for (int r = 0; r <= rowCount; r++)
				{
					int h = model.Rows.Size[r];
					if (model.Rows.Hidden[r] || h <= 0)
					{
						continue;
					}
					int x = 0;
					for (int c = 0; c <= colCount; c++)
					{
						int w = model.Cols.Size[c];
						if (model.Cols.Hidden[c] || w <= 0)
						{
							continue;
						}
						Rectangle bounds = new Rectangle(x, y, w, h);
						if (r == 0 || c == 0)
						{
							g.FillRectangle(SystemBrushes.Control, bounds);
						}
						GridStyleInfo style;
						if (styles.TryGetValue(Key(r, c), out style))
						{
							DrawCell(g, bounds, r, c, style);
						}
						g.DrawLine(pen, x + w - 1, y, x + w - 1, y + h - 1);
						g.DrawLine(pen, x, y + h - 1, x + w - 1, y + h - 1);
						x += w;
					}
					y += h;
				}
			}
			painting = false;
			base.OnPaint(e);
		}

		private void DrawCell(Graphics g, Rectangle bounds, int r, int c, GridStyleInfo style)
		{
			switch (style.CellType)
			{
				case "PushButton":
					Rectangle button = Rectangle.Inflate(bounds, -2, -2);
					bool pressed = r == pressedRow && c == pressedCol;
					ControlPaint.DrawButton(g, button, pressed ? ButtonState.Pushed : ButtonState.Normal);
					using (Font font = CellFont(style))
					using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
					{
						g.DrawString(style.Description, font, SystemBrushes.ControlText, button, format);
					}
					break;
				case "PictureBox":
					DrawPicture(g, bounds, style);
					break;
				default:
					GridCellRendererBase renderer = cellModels.GetRenderer(style.CellType);
					if (renderer != null)
					{
						renderer.Draw(g, bounds, r, c, style);
					}
					else
					{
						DrawCellText(g, bounds, style, ForeColor);
					}
					break;
			}
		}

		private static void DrawPicture(Graphics g, Rectangle bounds, GridStyleInfo style)
		{
			Image image = style.PictureImage;
			if (image == null)
			{
				return;
			}
			Rectangle inner = Rectangle.Inflate(bounds, -1, -1);
			switch (style.PictureSizeMode)
			{
				case PictureBoxSizeMode.StretchImage:
					g.DrawImage(image, inner);
					break;
				case PictureBoxSizeMode.Zoom:
					float scale = Math.Min((float)inner.Width / image.Width, (float)inner.Height / image.Height);
					int w = (int)(image.Width * scale), h = (int)(image.Height * scale);
					g.DrawImage(image, inner.X + (inner.Width - w) / 2, inner.Y + (inner.Height - h) / 2, w, h);
					break;
				default:
					Region clip = g.Clip;
					g.SetClip(inner);
					g.DrawImage(image, inner.X, inner.Y, image.Width, image.Height);
					g.Clip = clip;
					break;
			}
		}

		internal void DrawCellText(Graphics g, Rectangle bounds, GridStyleInfo style, Color color)
		{
			if (string.IsNullOrEmpty(style.Text))
			{
				return;
			}
			using (Font font = CellFont(style))
			using (Brush brush = new SolidBrush(color))
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
			{
				g.DrawString(style.Text, font, brush, Rectangle.Inflate(bounds, -2, 0), format);
			}
		}

		private Font CellFont(GridStyleInfo style)
		{
			return new Font(Font.FontFamily, style.Font.Size > 0 ? style.Font.Size : Font.Size, style.Font.Bold ? FontStyle.Bold : FontStyle.Regular);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			PointToRowCol(e.Location, out pressedRow, out pressedCol);
			Invalidate();
			// The second press of a double click raises CellDoubleClick before the MouseDown handlers run (a handler
			// that starts a drag would swallow the control's own double click).
			if (e.Clicks == 2 && CellDoubleClick != null && pressedRow >= 0)
			{
				CellDoubleClick(this, new GridCellClickEventArgs(pressedRow, pressedCol));
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			int r, c;
			bool same = PointToRowCol(e.Location, out r, out c) && r == pressedRow && c == pressedCol;
			pressedRow = pressedCol = -1;
			Invalidate();
			base.OnMouseUp(e);
			if (!same)
			{
				return;
			}
			GridStyleInfo style;
			if (CellButtonClicked != null && styles.TryGetValue(Key(r, c), out style) && style.CellType == "PushButton")
			{
				CellButtonClicked(this, new GridCellButtonClickedEventArgs(r, c));
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int r, c;
			PointToRowCol(e.Location, out r, out c);
			if (Key(r, c) != tipCell)
			{
				tipCell = Key(r, c);
				GridStyleInfo style;
				string text = styles.TryGetValue(tipCell, out style) ? style.CellTipText : null;
				if (tip == null)
				{
					tip = new ToolTip();
				}
				tip.SetToolTip(this, text);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && tip != null)
			{
				tip.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>The grid control with the designer settings the desktop sets; those without a drawn effect are kept only.</summary>
	public class GridControl : GridControlBase, ISupportInitialize
	{
		private readonly GridColWidthCollection colWidthEntries;

		public GridControl()
		{
			colWidthEntries = new GridColWidthCollection(Model);
		}

		public GridColWidthCollection ColWidthEntries { get { return colWidthEntries; } }
		public GridCellActivateAction ActivateCurrentCellBehavior { get; set; }
		public GridSelectionFlags AllowSelection { get; set; }
		public GridBorderStyle DefaultGridBorderStyle { get; set; }
		public GridDirectionType EnterKeyBehavior { get; set; }
		public SelectionMode ListBoxSelectionMode { get; set; }
		public int MinResizeColSize { get; set; }
		public int MinResizeRowSize { get; set; }
		public bool NumberedRowHeaders { get; set; }
		public GridSerializeCellsBehavior SerializeCellsBehavior { get; set; }
		public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }
		public bool SmartSizeBox { get; set; }

		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			ResumeLayout();
			Invalidate();
		}
	}
}
