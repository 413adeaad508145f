// Stands in for the Syncfusion Essential Grid (Syncfusion.Windows.Forms.Grid): the cell styles, the grid model with its
// row and column sizes, the cell models and renderers the desktop derives from, the event arguments and the enums
// the desktop names. Written from the desktop's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
	public enum GridCellActivateAction { None }

	[Flags]
	public enum GridSelectionFlags { Row = 1, Table = 2, Keyboard = 4, AlphaBlend = 8 }

	public enum GridBorderStyle { FlatTrack }

	public enum GridDirectionType { Right }

	public enum GridSerializeCellsBehavior { SerializeDisplayElements }

	public enum GridShowCurrentCellBorder { GrayWhenLostFocus }

	/// <summary>Font values of one cell; a size of 0 means the grid's own font size.</summary>
	public class GridFontInfo
	{
		public bool Bold { get; set; }
		public float Size { get; set; }
	}

	/// <summary>Style (content and kind) of one cell, as grid[row, col] returns it.</summary>
	public class GridStyleInfo
	{
		private readonly GridFontInfo font = new GridFontInfo();

		public string Text { get; set; }
		public GridFontInfo Font { get { return font; } }
		public string Description { get; set; }
		public string CellType { get; set; }
		public object Tag { get; set; }
		public string CellTipText { get; set; }

		// Values of the "PictureBox" cell type, set through PictureBoxStyleProperties.
		internal Image PictureImage;
		internal PictureBoxSizeMode PictureSizeMode;
	}

	/// <summary>Picture values of a "PictureBox" cell, kept on the cell's style.</summary>
	public class PictureBoxStyleProperties
	{
		private readonly GridStyleInfo style;

		public PictureBoxStyleProperties(GridStyleInfo style)
		{
			this.style = style;
		}

		public Image Image
		{
			get { return style.PictureImage; }
			set { style.PictureImage = value; }
		}

		public PictureBoxSizeMode SizeMode
		{
			get { return style.PictureSizeMode; }
			set { style.PictureSizeMode = value; }
		}
	}

	/// <summary>Hidden flags of rows or columns by index.</summary>
	public class GridModelRowColHidden
	{
		private readonly Dictionary<int, bool> hidden = new Dictionary<int, bool>();
		private readonly Action changed;

		internal GridModelRowColHidden(Action changed)
		{
			this.changed = changed;
		}

		public bool this[int index]
		{
			get { bool h; return hidden.TryGetValue(index, out h) && h; }
			set { hidden[index] = value; changed(); }
		}
	}

	/// <summary>Heights of rows or widths of columns by index; unset ones have the default size.</summary>
	public class GridModelRowColSize
	{
		private readonly Dictionary<int, int> sizes = new Dictionary<int, int>();
		private readonly int defaultSize;
		private readonly Action changed;

		internal GridModelRowColSize(int defaultSize, Action changed)
		{
			this.defaultSize = defaultSize;
			this.changed = changed;
		}

		public int this[int index]
		{
			get { int s; return sizes.TryGetValue(index, out s) ? s : defaultSize; }
			set { sizes[index] = value; changed(); }
		}
	}

	/// <summary>The rows or the columns of a grid model.</summary>
	public class GridModelRowColOperations
	{
		private readonly GridModelRowColHidden hidden;
		private readonly GridModelRowColSize size;

		internal GridModelRowColOperations(int defaultSize, Action changed)
		{
			hidden = new GridModelRowColHidden(changed);
			size = new GridModelRowColSize(defaultSize, changed);
		}

		public GridModelRowColHidden Hidden { get { return hidden; } }
		public GridModelRowColSize Size { get { return size; } }
	}

	/// <summary>Data model of a grid: row and column sizes and hidden flags.</summary>
	public class GridModel
	{
		private readonly GridModelRowColOperations rows;
		private readonly GridModelRowColOperations cols;

		internal GridModel(Action changed)
		{
			rows = new GridModelRowColOperations(20, changed);
			cols = new GridModelRowColOperations(65, changed);
		}

		public GridModelRowColOperations Rows { get { return rows; } }
		public GridModelRowColOperations Cols { get { return cols; } }
	}

	/// <summary>A (column, width) pair for ColWidthEntries.</summary>
	public class GridColWidth
	{
		public GridColWidth(int col, int width)
		{
			Col = col;
			Width = width;
		}

		public int Col { get; private set; }
		public int Width { get; private set; }
	}

	/// <summary>Sets column widths of the grid's model.</summary>
	public class GridColWidthCollection
	{
		private readonly GridModel model;

		internal GridColWidthCollection(GridModel model)
		{
			this.model = model;
		}

		public void AddRange(GridColWidth[] widths)
		{
			foreach (GridColWidth w in widths)
			{
				model.Cols.Size[w.Col] = w.Width;
			}
		}
	}

	/// <summary>Cell models by cell type name; a cell whose CellType names one is drawn by its model's renderer.</summary>
	public class GridCellModelCollection
	{
		private readonly Dictionary<string, GridCellModelBase> models = new Dictionary<string, GridCellModelBase>();
		private readonly Dictionary<string, GridCellRendererBase> renderers = new Dictionary<string, GridCellRendererBase>();
		private readonly GridControlBase grid;

		internal GridCellModelCollection(GridControlBase grid)
		{
			this.grid = grid;
		}

		public void Add(string name, GridCellModelBase model)
		{
			models[name] = model;
			renderers.Remove(name);
		}

		internal GridCellRendererBase GetRenderer(string name)
		{
			GridCellRendererBase renderer;
			GridCellModelBase model;
			if (name == null || !models.TryGetValue(name, out model))
			{
				return null;
			}
			if (!renderers.TryGetValue(name, out renderer))
			{
				renderer = model.CreateRenderer(grid);
				renderers[name] = renderer;
			}
			return renderer;
		}
	}

	/// <summary>Base of cell models: a cell type's behaviour, making a renderer per grid control.</summary>
	public abstract class GridCellModelBase
	{
		protected GridCellModelBase(GridModel grid)
		{
			Model = grid;
		}

		protected GridCellModelBase(SerializationInfo info, StreamingContext context)
		{
		}

		public GridModel Model { get; private set; }
		public bool AllowFloating { get; set; }

		public abstract GridCellRendererBase CreateRenderer(GridControlBase control);
	}

	/// <summary>Model of a read-only cell that shows its text.</summary>
	public class GridStaticCellModel : GridCellModelBase
	{
		public GridStaticCellModel(GridModel grid) : base(grid)
		{
		}

		protected GridStaticCellModel(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override GridCellRendererBase CreateRenderer(GridControlBase control)
		{
			return new GridStaticCellRenderer(control, this);
		}
	}

	/// <summary>Draws the cells of one cell model in one grid control.</summary>
	public class GridCellRendererBase
	{
		public GridCellRendererBase(GridControlBase grid, GridCellModelBase cellModel)
		{
			Grid = grid;
			Model = cellModel;
		}

		public GridControlBase Grid { get; private set; }
		public GridCellModelBase Model { get; private set; }

		/// <summary>Draws the cell (rowIndex, colIndex) with the given style into bounds.</summary>
		public virtual void Draw(Graphics g, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
		{
		}
	}

	/// <summary>Renderer of a static cell: draws the style's text.</summary>
	public class GridStaticCellRenderer : GridCellRendererBase
	{
		public GridStaticCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
		{
		}

		public override void Draw(Graphics g, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
		{
			Grid.DrawCellText(g, bounds, style, Grid.ForeColor);
		}
	}

	public class GridCellButtonClickedEventArgs : EventArgs
	{
		public GridCellButtonClickedEventArgs(int rowIndex, int colIndex)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
		}

		public int RowIndex { get; private set; }
		public int ColIndex { get; private set; }
	}

	public delegate void GridCellButtonClickedEventHandler(object sender, GridCellButtonClickedEventArgs e);

	public class GridCellClickEventArgs : EventArgs
	{
		public GridCellClickEventArgs(int rowIndex, int colIndex)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
		}

		public int RowIndex { get; private set; }
		public int ColIndex { get; private set; }
	}

	public delegate void GridCellClickEventHandler(object sender, GridCellClickEventArgs e);

	/// <summary>Look settings of the grid; the background and grid line colours are drawn.</summary>
	public class GridProperties
	{
		internal GridProperties()
		{
			BackgroundColor = SystemColors.Window;
			GridLineColorString = "LightGray";
		}

		public Color BackgroundColor { get; set; }
		public string BackgroundColorString { get; set; }
		public string FixedLinesColorString { get; set; }
		public string GridLineColorString { get; set; }
		public bool MarkColHeader { get; set; }
		public bool MarkRowHeader { get; set; }
		public string ResizingCellsLinesColorString { get; set; }
	}
}
