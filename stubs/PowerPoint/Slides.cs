// Stands in for PowerPoint's interop (Microsoft.Office.Interop.PowerPoint): slides, their shape collections, the
// slide background and its fill. A slide exports as a white picture with its title; fills, designs and colour schemes
// carry their values and draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
	// Slides by 1-based index.
	public class Slides : IEnumerable
	{
		// Slide.Copy puts a copy here; Paste inserts copies of it (PowerPoint goes through the system clipboard).
		internal static Slide Clipboard;
		readonly Presentation presentation;

		internal Slides(Presentation p)
		{
			presentation = p;
		}

		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, where
		/// PowerPoint raises a COMException.
		/// </summary>
		public Slide this[int index]
		{
			get { return presentation.list[index - 1]; }
		}

		// Pastes the copied slide so that it becomes slide number Index.
		public SlideRange Paste(int Index)
		{
			if (Clipboard == null)
				throw new COMException("The clipboard holds no slide.");
			return Insert(Index, Clipboard.Clone());
		}

		/// <summary>
		/// Layout is ignored in this stub: every new slide gets a title and a body placeholder,
		/// where PowerPoint builds the slide from the layout it is given.
		/// </summary>
		public Slide Add(int Index, PpSlideLayout Layout)
		{
			Slide slide = new Slide();
			slide.Shapes.Add(Shape.Placeholder(PpPlaceholderType.ppPlaceholderTitle, ""));
			slide.Shapes.Add(Shape.Placeholder(PpPlaceholderType.ppPlaceholderBody, ""));
			return Insert(Index, slide);
		}

		public IEnumerator GetEnumerator()
		{
			return presentation.list.ToArray().GetEnumerator();
		}

		internal Slide Insert(int index, Slide slide)
		{
			// An Index below 1 or past the end is clamped to the first or last position here,
			// where PowerPoint rejects it with a COMException.
			presentation.list.Insert(Math.Max(0, Math.Min(index - 1, presentation.list.Count)), slide);
			slide.presentation = presentation;
			slide.Touch();
			return slide;
		}
	}

	// A slide or a slide's notes page.
	public class SlideRange
	{
		internal Slide slide;

		internal SlideRange(Slide owner)
		{
			slide = owner;
			Shapes = new Shapes(this);
			Background = new ShapeRange(this);
		}

		public Shapes Shapes { get; private set; }
		public Design Design { get; set; } = new Design();
		public ColorScheme ColorScheme { get; set; } = new ColorScheme();
		public MsoTriState FollowMasterBackground { get; set; } = MsoTriState.msoTrue;
		public ShapeRange Background { get; private set; }

		// Marks the presentation changed.
		internal void Touch()
		{
			if (slide != null && slide.presentation != null)
				slide.presentation.Saved = MsoTriState.msoFalse;
		}

		// White, the title at the top; with all, the other shapes' text below it.
		internal void Draw(Graphics g, int width, int height, bool all)
		{
			g.Clear(Color.White);
			StringFormat centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
			Shape title = Shapes.HasTitle == MsoTriState.msoTrue ? Shapes.Title : null;
			using (System.Drawing.Font font = new System.Drawing.Font(FontFamily.GenericSansSerif, Math.Max(1f, height / 12f), FontStyle.Bold, GraphicsUnit.Pixel))
				g.DrawString(title == null ? "" : title.Text(), font, Brushes.Black, new RectangleF(0, 0, width, height * 0.3f), centre);
			if (!all)
				return;
			StringBuilder text = new StringBuilder();
			foreach (Shape shape in Shapes)
			{
				if (shape.Type == MsoShapeType.msoMedia)
					text.AppendLine("[" + System.IO.Path.GetFileName(shape.LinkFormat.SourceFullName) + "]");
				else if (shape.Type == MsoShapeType.msoTable)
				{
					for (int r = 1; r <= shape.Table.Rows.Count; r++)
					{
						for (int c = 1; c <= shape.Table.Columns.Count; c++)
							text.Append(shape.Table.Cell(r, c).Shape.Text() + (c < shape.Table.Columns.Count ? "  |  " : "\n"));
					}
				}
				else if (shape != title)
					text.AppendLine(shape.Text());
			}
			using (System.Drawing.Font font = new System.Drawing.Font(FontFamily.GenericSansSerif, Math.Max(1f, height / 24f), GraphicsUnit.Pixel))
				g.DrawString(text.ToString(), font, Brushes.Black, new RectangleF(width * 0.08f, height * 0.32f, width * 0.84f, height * 0.64f));
		}
	}

	public class Slide : SlideRange
	{
		internal Presentation presentation;

		internal Slide() : base(null)
		{
			slide = this;
			NotesPage = new SlideRange(this);
			NotesPage.Shapes.Add(Shape.Placeholder(PpPlaceholderType.ppPlaceholderBody, ""));
		}

		public int SlideNumber
		{
			get { return presentation == null ? 0 : presentation.list.IndexOf(this) + 1; }
		}

		public SlideRange NotesPage { get; private set; }

		// Writes a picture of the slide, Width x Height pixels; only the "png" filter.
		public void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight)
		{
			if (!string.Equals(FilterName, "png", StringComparison.OrdinalIgnoreCase))
				throw new COMException("Export filter not available: " + FilterName);
			Background.Export(FileName, PpShapeFormat.ppShapeFormatPNG, ScaleWidth, ScaleHeight, PpExportMode.ppRelativeToSlide);
		}

		public void Copy()
		{
			Slides.Clipboard = Clone();
		}

		internal Slide Clone()
		{
			Slide copy = new Slide { Design = Design, ColorScheme = ColorScheme, FollowMasterBackground = FollowMasterBackground };
			copy.Background.Fill = Background.Fill.Clone();
			foreach (Shape shape in Shapes)
				copy.Shapes.Add(shape.Clone());
			copy.NotesPage.Shapes[1].TextFrame.TextRange.Text = NotesPage.Shapes[1].TextFrame.TextRange.Text;
			return copy;
		}
	}

	// Shapes by 1-based index.
	public class Shapes : IEnumerable
	{
		readonly List<Shape> list = new List<Shape>();
		readonly SlideRange owner;

		internal Shapes(SlideRange owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get { return list.Count; }
		}

		public Shape this[int index]
		{
			// An index out of range throws ArgumentOutOfRangeException from the list here, where
			// PowerPoint raises a COMException.
			get { return list[index - 1]; }
		}

		public MsoTriState HasTitle
		{
			get { return FindTitle() != null ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
		}

		public Shape Title
		{
			get
			{
				Shape title = FindTitle();
				if (title == null)
					throw new COMException("The slide has no title.");
				return title;
			}
		}

		public Shape AddMediaObject(string FileName, float Left, float Top, float Width, float Height)
		{
			Shape media = Shape.Media(System.IO.Path.GetFullPath(FileName));
			media.Left = Left;
			media.Top = Top;
			media.Width = Width;
			media.Height = Height;
			Add(media);
			owner.Touch();
			return media;
		}

		public IEnumerator GetEnumerator()
		{
			return list.ToArray().GetEnumerator();
		}

		internal void Add(Shape shape)
		{
			shape.owner = owner;
			list.Add(shape);
		}

		Shape FindTitle()
		{
			return list.Find(s => s.Type == MsoShapeType.msoPlaceholder && s.PlaceholderFormat.Type == PpPlaceholderType.ppPlaceholderTitle);
		}
	}

	// The slide background.
	public class ShapeRange
	{
		readonly SlideRange owner;

		internal ShapeRange(SlideRange owner)
		{
			this.owner = owner;
		}

		public FillFormat Fill { get; internal set; } = new FillFormat();

		/// <summary>
		/// Filter and ExportMode are ignored in this stub: the file is always written as PNG,
		/// whatever format is asked for.
		/// </summary>
		public void Export(string PathName, PpShapeFormat Filter, int ScaleWidth, int ScaleHeight, PpExportMode ExportMode)
		{
			using (Bitmap picture = new Bitmap(ScaleWidth, ScaleHeight))
			{
				using (Graphics g = Graphics.FromImage(picture))
					owner.Draw(g, ScaleWidth, ScaleHeight, false);
				picture.Save(PathName, ImageFormat.Png);
			}
		}
	}

	public class FillFormat
	{
		internal string PictureFile;

		public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
		public ColorFormat ForeColor { get; set; } = new ColorFormat();
		public ColorFormat BackColor { get; set; } = new ColorFormat();
		public MsoFillType Type { get; private set; }
		public MsoTextureType TextureType { get; private set; }
		public MsoPresetTexture PresetTexture { get; private set; }
		public MsoPatternType Pattern { get; private set; }
		public MsoGradientColorType GradientColorType { get; private set; }
		public MsoGradientStyle GradientStyle { get; private set; }
		public int GradientVariant { get; private set; }
		public MsoPresetGradientType PresetGradientType { get; private set; }
		public float GradientDegree { get; private set; }
		public float Transparency { get; set; }

		public void Solid()
		{
			Type = MsoFillType.msoFillSolid;
		}

		public void PresetTextured(MsoPresetTexture PresetTexture)
		{
			Type = MsoFillType.msoFillTextured;
			TextureType = MsoTextureType.msoTexturePreset;
			this.PresetTexture = PresetTexture;
		}

		public void UserPicture(string PictureFile)
		{
			Type = MsoFillType.msoFillPicture;
			this.PictureFile = PictureFile;
		}

		public void Patterned(MsoPatternType Pattern)
		{
			Type = MsoFillType.msoFillPatterned;
			this.Pattern = Pattern;
		}

		public void OneColorGradient(MsoGradientStyle Style, int Variant, float Degree)
		{
			Gradient(MsoGradientColorType.msoGradientOneColor, Style, Variant);
			GradientDegree = Degree;
		}

		public void TwoColorGradient(MsoGradientStyle Style, int Variant)
		{
			Gradient(MsoGradientColorType.msoGradientTwoColors, Style, Variant);
		}

		public void PresetGradient(MsoGradientStyle Style, int Variant, MsoPresetGradientType PresetGradientType)
		{
			Gradient(MsoGradientColorType.msoGradientPresetColors, Style, Variant);
			this.PresetGradientType = PresetGradientType;
		}

		void Gradient(MsoGradientColorType colors, MsoGradientStyle style, int variant)
		{
			Type = MsoFillType.msoFillGradient;
			GradientColorType = colors;
			GradientStyle = style;
			GradientVariant = variant;
		}

		internal FillFormat Clone()
		{
			return (FillFormat)MemberwiseClone();
		}
	}

	public class ColorFormat
	{
	}

	// The name of the presentation file the design belongs to; null for a new presentation's own.
	public class Design
	{
		internal string File;
	}

	public class ColorScheme
	{
	}
}
