// Stands in for PowerPoint's interop (Microsoft.Office.Interop.PowerPoint): a shape on a slide or notes page
// (placeholder, text box, table, linked media) with its text, table cells, media link and animation settings.
using System.Collections.Generic;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
	public class Shape
	{
		internal SlideRange owner;

		public MsoShapeType Type { get; private set; }
		public LinkFormat LinkFormat { get; private set; }
		public TextFrame TextFrame { get; private set; }
		public PlaceholderFormat PlaceholderFormat { get; private set; }
		public Table Table { get; private set; }
		public AnimationSettings AnimationSettings { get; private set; } = new AnimationSettings();
		public float Top { get; set; } = 126;
		public float Left { get; set; } = 36;
		public float Height { get; set; } = 378;
		public float Width { get; set; } = 648;

		public MsoTriState HasTextFrame
		{
			get { return TextFrame != null ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
		}

		internal static Shape Placeholder(PpPlaceholderType type, string text)
		{
			Shape shape = TextBox(text);
			shape.Type = MsoShapeType.msoPlaceholder;
			shape.PlaceholderFormat = new PlaceholderFormat { Type = type };
			if (type == PpPlaceholderType.ppPlaceholderTitle)
			{
				shape.Top = 24;
				shape.Height = 90;
				shape.TextFrame.TextRange.Font.Size = 44;
			}
			return shape;
		}

		internal static Shape TextBox(string text)
		{
			Shape shape = new Shape { Type = MsoShapeType.msoTextBox };
			shape.TextFrame = new TextFrame(shape);
			shape.TextFrame.TextRange.Text = text;
			return shape;
		}

		internal static Shape Media(string file)
		{
			Shape shape = new Shape { Type = MsoShapeType.msoMedia };
			shape.LinkFormat = new LinkFormat(shape) { SourceFullName = file };
			return shape;
		}

		internal static Shape NewTable(List<List<string>> rows)
		{
			return new Shape { Type = MsoShapeType.msoTable, Table = new Table(rows) };
		}

		internal Shape Clone()
		{
			Shape copy = (Shape)MemberwiseClone();
			copy.owner = null;
			copy.AnimationSettings = (AnimationSettings)AnimationSettings.Clone();
			if (TextFrame != null)
			{
				copy.TextFrame = new TextFrame(copy);
				copy.TextFrame.TextRange.Text = TextFrame.TextRange.Text;
				copy.TextFrame.TextRange.Font.Size = TextFrame.TextRange.Font.Size;
			}
			if (LinkFormat != null)
				copy.LinkFormat = new LinkFormat(copy) { SourceFullName = LinkFormat.SourceFullName };
			if (Table != null)
				copy.Table = Table.Clone();
			return copy;
		}

		// The text with line and paragraph breaks as '\n'.
		internal string Text()
		{
			return TextFrame == null ? "" : TextFrame.TextRange.Text.Replace('\v', '\n').Replace('\r', '\n');
		}

		// The shape's line in the presentation file (format: Application.cs).
		internal string Line()
		{
			switch (Type)
			{
				case MsoShapeType.msoMedia:
					return "media: " + LinkFormat.SourceFullName + "\n";
				case MsoShapeType.msoTable:
					StringBuilder table = new StringBuilder("table: ");
					for (int r = 1; r <= Table.Rows.Count; r++)
					{
						for (int c = 1; c <= Table.Columns.Count; c++)
							table.Append(Presentation.Escape(Table.Cell(r, c).Shape.TextFrame.TextRange.Text) + (c < Table.Columns.Count ? "|" : ""));
						table.Append(r < Table.Rows.Count ? ";" : "\n");
					}
					return table.ToString();
				case MsoShapeType.msoPlaceholder:
					return (PlaceholderFormat.Type == PpPlaceholderType.ppPlaceholderTitle ? "title: " : "body: ") + Presentation.Escape(TextFrame.TextRange.Text) + "\n";
				default:
					return "text: " + Presentation.Escape(TextFrame.TextRange.Text) + "\n";
			}
		}
	}

	public class LinkFormat
	{
		readonly Shape shape;
		string source;

		internal LinkFormat(Shape shape)
		{
			this.shape = shape;
		}

		public string SourceFullName
		{
			get { return source; }
			set
			{
				source = value;
				if (shape.owner != null)
					shape.owner.Touch();
			}
		}
	}

	public class TextFrame
	{
		internal TextFrame(Shape shape)
		{
			TextRange = new TextRange(shape);
		}

		public TextRange TextRange { get; private set; }

		public MsoTriState HasText
		{
			get { return TextRange.Text.Length > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
		}
	}

	public class TextRange
	{
		readonly Shape shape;
		string text = "";

		internal TextRange(Shape shape)
		{
			this.shape = shape;
		}

		public Font Font { get; private set; } = new Font();

		public string Text
		{
			get { return text; }
			set
			{
				text = value ?? "";
				if (shape.owner != null)
					shape.owner.Touch();
			}
		}
	}

	public class Font
	{
		public float Size { get; set; } = 18;
	}

	public class PlaceholderFormat
	{
		public PpPlaceholderType Type { get; internal set; }
	}

	public class AnimationSettings
	{
		public PpAdvanceMode AdvanceMode { get; set; }
		public float AdvanceTime { get; set; }
		public MsoTriState Animate { get; set; }

		internal object Clone()
		{
			return MemberwiseClone();
		}
	}

	// Rows and columns from 1; a short row is filled with empty cells.
	public class Table
	{
		Cell[,] cells;

		internal Table(List<List<string>> rows)
		{
			int columns = 0;
			foreach (List<string> row in rows)
				columns = System.Math.Max(columns, row.Count);
			cells = new Cell[rows.Count, columns];
			for (int r = 0; r < rows.Count; r++)
			{
				for (int c = 0; c < columns; c++)
					cells[r, c] = new Cell(Shape.TextBox(c < rows[r].Count ? rows[r][c] : ""));
			}
			Rows = new Rows { Count = rows.Count };
			Columns = new Columns { Count = columns };
		}

		public Rows Rows { get; private set; }
		public Columns Columns { get; private set; }

		/// <summary>
		/// An index out of range throws IndexOutOfRangeException here, where PowerPoint raises a
		/// COMException.
		/// </summary>
		public Cell Cell(int Row, int Column)
		{
			return cells[Row - 1, Column - 1];
		}

		internal Table Clone()
		{
			Table copy = (Table)MemberwiseClone();
			copy.cells = (Cell[,])cells.Clone();
			for (int r = 0; r < Rows.Count; r++)
			{
				for (int c = 0; c < Columns.Count; c++)
					copy.cells[r, c] = new Cell(cells[r, c].Shape.Clone());
			}
			return copy;
		}
	}

	public class Rows
	{
		public int Count { get; internal set; }
	}

	public class Columns
	{
		public int Count { get; internal set; }
	}

	public class Cell
	{
		internal Cell(Shape shape)
		{
			Shape = shape;
		}

		public Shape Shape { get; private set; }
	}
}
