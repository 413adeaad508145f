/*
 * Grid cell renderer that draws the cell's text blue and underlined, on one line, centred
 * vertically and cut with an ellipsis when too long; empty text draws nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Draws a <see cref="LinkLabelCellModel"/> cell's text as a link: blue and underlined.
	/// </summary>
	public class LinkLabelCellRenderer : GridStaticCellRenderer
	{
		public LinkLabelCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
		{
		}

		public override void Draw(Graphics g, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style)
		{
			if (string.IsNullOrEmpty(style.Text))
				return;
			// A style font size of zero falls back to the grid's size; the family always comes
			// from the grid font, and bold is kept.
			float size = style.Font.Size > 0 ? style.Font.Size : Grid.Font.Size;
			FontStyle fontStyle = style.Font.Bold ? FontStyle.Bold | FontStyle.Underline : FontStyle.Underline;
			// The font is created per draw and disposed right after it.
			using (Font font = new Font(Grid.Font.FontFamily, size, fontStyle))
			{
				TextRenderer.DrawText(g, style.Text, font, bounds, Color.Blue, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
			}
		}
	}
}
