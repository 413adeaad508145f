// Stands in for PowerPoint's interop (Microsoft.Office.Interop.PowerPoint): the application, its presentations and
// windows, and the presentation file. PowerPoint is a host program and is not rebuilt; only what the desktop calls.
// Like PowerPoint, every Application shares one set of open presentations.
//
// A presentation file is plain UTF-8 text, one item a line; blank lines and lines starting with '#' are skipped:
//   [slide]              starts a slide; the lines after it up to the next [slide] are its shapes, in order
//   title: <text>        the title placeholder (Shapes.HasTitle/Title)
//   body: <text>         a body placeholder
//   text: <text>         a text box
//   table: a|b;c|d       a table: rows split by ';', cells by '|'
//   media: <file>        a linked media file (relative to the presentation's folder, or a full path)
//   notes: <text>        the speaker notes (the body placeholder of the slide's notes page)
//   design: <file>       the slide's design, when it comes from another presentation file (its file name)
// In a text, "\n" is a new paragraph, "\v" a line break, and '\' before any other character ('\', '|', ';') keeps it.
// A file with any other line cannot be opened (COMException).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
	public class Application
	{
		internal static readonly List<Presentation> Open = new List<Presentation>();
		internal static DocumentWindow ActiveWindow;

		public Presentations Presentations { get; } = new Presentations();
		public DocumentWindows Windows { get; } = new DocumentWindows();
		public PpWindowState WindowState { get; set; }
		public MsoTriState Visible { get; set; }

		public void Activate()
		{
			Visible = MsoTriState.msoTrue;
		}

		// Closes every open presentation without saving.
		public void Quit()
		{
			foreach (Presentation p in Open.ToArray())
				p.Close();
		}
	}

	public class Presentations
	{
		public int Count
		{
			get { return Application.Open.Count; }
		}

		public Presentation Add(MsoTriState WithWindow)
		{
			return Presentation.Opened(new Presentation(), WithWindow);
		}

		public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
		{
			Presentation p = Presentation.Read(Path.GetFullPath(FileName));
			p.ReadOnly = ReadOnly == MsoTriState.msoTrue || !Presentation.CanWrite(p.path) ? MsoTriState.msoTrue : MsoTriState.msoFalse;
			p.Saved = MsoTriState.msoTrue;
			if (Untitled == MsoTriState.msoTrue)
				p.path = null;
			return Presentation.Opened(p, WithWindow);
		}
	}

	public class DocumentWindows : IEnumerable
	{
		public int Count
		{
			get { return List().Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return List().GetEnumerator();
		}

		List<DocumentWindow> List()
		{
			return Application.Open.FindAll(p => p.window != null).ConvertAll(p => p.window);
		}
	}

	public class DocumentWindow
	{
		public Presentation Presentation { get; internal set; }

		public void Activate()
		{
			Application.ActiveWindow = this;
		}
	}

	public interface _Master
	{
		float Width { get; }
		float Height { get; }
	}

	// The slide size in points.
	public class Master : _Master
	{
		public float Width { get { return 720; } }
		public float Height { get { return 540; } }
	}

	public class Presentation
	{
		internal readonly List<Slide> list = new List<Slide>();
		internal string path;
		internal DocumentWindow window;
		bool closed;
		readonly Slides slides;

		public Presentation()
		{
			slides = new Slides(this);
			SlideShowSettings = new SlideShowSettings(this);
		}

		// A closed presentation is gone, as a released COM object is.
		public Slides Slides
		{
			get
			{
				if (closed)
					throw new COMException("The presentation has been closed.");
				return slides;
			}
		}

		public MsoTriState ReadOnly { get; internal set; }
		public MsoTriState Saved { get; internal set; }
		public Master SlideMaster { get; } = new Master();
		public SlideShowSettings SlideShowSettings { get; private set; }

		public void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
		{
			string file = Path.GetFullPath(FileName);
			if (ReadOnly == MsoTriState.msoTrue && string.Equals(file, path, StringComparison.OrdinalIgnoreCase))
				throw new COMException("The presentation is read-only: " + file);
			StringBuilder text = new StringBuilder("# PowerPoint stand-in presentation\n");
			foreach (Slide s in list)
			{
				text.Append("[slide]\n");
				foreach (Shape shape in s.Shapes)
					text.Append(shape.Line());
				string notes = s.NotesPage.Shapes[1].TextFrame.TextRange.Text;
				if (notes.Length > 0)
					text.Append("notes: " + Escape(notes) + "\n");
				if (s.Design.File != null && s.Design.File != Path.GetFileName(file))
					text.Append("design: " + Escape(s.Design.File) + "\n");
			}
			File.WriteAllText(file, text.ToString());
			path = file;
			ReadOnly = MsoTriState.msoFalse;
			Saved = MsoTriState.msoTrue;
		}

		public void Close()
		{
			closed = true;
			window = null;
			Application.Open.Remove(this);
		}

		internal static Presentation Opened(Presentation p, MsoTriState withWindow)
		{
			if (withWindow == MsoTriState.msoTrue)
				p.window = new DocumentWindow { Presentation = p };
			Application.Open.Add(p);
			return p;
		}

		internal static bool CanWrite(string file)
		{
			try
			{
				using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
					return (File.GetAttributes(file) & FileAttributes.ReadOnly) == 0;
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}

		internal static Presentation Read(string file)
		{
			Presentation p = new Presentation { path = file };
			Design own = new Design { File = Path.GetFileName(file) };
			Slide slide = null;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				if (line == "[slide]")
				{
					slide = new Slide { Design = own };
					p.slides.Insert(p.list.Count + 1, slide);
					continue;
				}
				int colon = line.IndexOf(':');
				string key = colon < 0 ? "" : line.Substring(0, colon).Trim();
				string value = colon < 0 ? "" : line.Substring(colon + 1).TrimStart();
				if (slide == null || colon < 0)
					key = "";
				switch (key)
				{
					case "title":
						slide.Shapes.Add(Shape.Placeholder(PpPlaceholderType.ppPlaceholderTitle, Unescape(value)));
						break;
					case "body":
						slide.Shapes.Add(Shape.Placeholder(PpPlaceholderType.ppPlaceholderBody, Unescape(value)));
						break;
					case "text":
						slide.Shapes.Add(Shape.TextBox(Unescape(value)));
						break;
					case "table":
						List<List<string>> rows = Split(value, ';').ConvertAll(r => Split(r, '|').ConvertAll(Unescape));
						slide.Shapes.Add(Shape.NewTable(rows));
						break;
					case "media":
						slide.Shapes.Add(Shape.Media(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), value))));
						break;
					case "notes":
						slide.NotesPage.Shapes[1].TextFrame.TextRange.Text = Unescape(value);
						break;
					case "design":
						slide.Design = new Design { File = Unescape(value) };
						break;
					default:
						throw new COMException("PowerPoint could not open " + file + ": unknown line '" + line + "'");
				}
			}
			return p;
		}

		internal static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("|", "\\|").Replace(";", "\\;").Replace("\r\n", "\\n")
				.Replace("\r", "\\n").Replace("\n", "\\n").Replace("\v", "\\v");
		}

		static string Unescape(string text)
		{
			StringBuilder s = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					c = text[++i];
					c = c == 'n' ? '\r' : c == 'v' ? '\v' : c;
				}
				s.Append(c);
			}
			return s.ToString();
		}

		// Splits at each sep that no '\' escapes; the parts keep their escapes.
		static List<string> Split(string text, char sep)
		{
			List<string> parts = new List<string>();
			StringBuilder s = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\\' && i + 1 < text.Length)
					s.Append(text[i]).Append(text[++i]);
				else if (text[i] == sep)
				{
					parts.Add(s.ToString());
					s.Length = 0;
				}
				else
					s.Append(text[i]);
			}
			parts.Add(s.ToString());
			return parts;
		}
	}

	// Shows the presentation's slides in a plain window: a click (or a key) goes to the next slide, Esc ends.
	public class SlideShowSettings
	{
		readonly Presentation presentation;

		internal SlideShowSettings(Presentation p)
		{
			presentation = p;
		}

		public object Run()
		{
			Slide[] slides = presentation.list.ToArray();
			int index = 0;
			Form show = new Form { Text = "Slide Show", ClientSize = new Size(800, 600), BackColor = Color.White, KeyPreview = true };
			show.Paint += (s, e) =>
			{
				if (index < slides.Length)
					slides[index].Draw(e.Graphics, show.ClientSize.Width, show.ClientSize.Height, true);
			};
			EventHandler next = (s, e) =>
			{
				if (++index >= slides.Length)
					show.Close();
				else
					show.Invalidate();
			};
			show.Click += next;
			show.KeyDown += (s, e) =>
			{
				if (e.KeyCode == Keys.Escape)
					show.Close();
				else
					next(s, e);
			};
			show.Show();
			return show;
		}
	}
}
