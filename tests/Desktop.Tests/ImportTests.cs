/*
 * These tests cover the desktop's import, PPT search, slideshow editing, save, delete and
 * file-name rules against a fresh test library. Decks are plain text in "[slide]" blocks of "key:
 * value" lines that the import reads. Import runs PPTImporter the way its form does. SaveAs and
 * Close are answers that Dialogs.Answer hands to dialogs in turn. Call invokes private form
 * handlers by name and argument count, so clicks and drags run without a user. Tests that work
 * with the slideshow use Context.Current.Slideshow, and the PPTshareDesktop windows they open read
 * and change that same object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.Desktop.Properties;
using Valbetro.PPTshare.Util;
using Xunit;

namespace Valbetro.PPTshare.Desktop.Tests
{
	public class ImportTests
	{
		/// <summary>
		/// Two slides. The first has a title, body, notes and a media line naming clip.wmv next to
		/// the deck. The second has a table whose rows are split by ";" and cells by "|", which
		/// import flattens into "Figures Q Sales Q1 120 ".
		/// </summary>
		private const string Deck = "[slide]\ntitle: Welcome\nbody: First point\nnotes: Greet them\nmedia: clip.wmv\n[slide]\ntitle: Figures\ntable: Q|Sales;Q1|120\n";

		private static string NewFile(string dir, string name, string text)
		{
			string file = Path.Combine(dir, name);
			// The folder is created first, so names below new subfolders such as "sub" work.
			Directory.CreateDirectory(dir);
			File.WriteAllText(file, text);
			return file;
		}

		// Runs the import as the PPTImporter form does once activated.
		private static void Import(PPTshareLibrary library, params string[] files)
		{
			// PowerPoint is set up on the shared context before the importer is built. Every file
			// gets the library's HomeId as its target.
			Context.Current.InitPowerPoint();
			PPTImporter importer = new PPTImporter();
			importer.ImportFiles = files.Select(f => new ImportFile(f, library.HomeId)).ToList();
			importer.ProcessImportFiles();
			importer.Dispose();
		}

		// The file dialog: types the name and presses Save; null presses Cancel.
		internal static Action<Form> SaveAs(string file)
		{
			return form =>
			{
				// A null name answers the dialog with its Cancel button.
				if (file == null) { form.CancelButton.PerformClick(); return; }
				// The form's controls and their direct children are gathered, one level down. The
				// editable combo box (DropDown style) is the file-name box.
				Control[] all = form.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).ToArray();
				all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
				form.AcceptButton.PerformClick();
			};
		}

		/// <summary>
		/// Dismisses a dialog, such as a message box, without choosing anything.
		/// </summary>
		private static readonly Action<Form> Close = form => form.Close();

		private static object Call(object target, string name, params object[] args)
		{
			// Picks the one non-public instance method with this name and argument count. Single
			// throws if there is no match or more than one overload has that count.
			return target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
				.Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
		}

		[Fact]
		public void ImportReadsEachSlideCopiesMediaAndFilesTemplatesAndVideos()
		{
			PPTshareLibrary library = TestLibrary.New();
			string source = TestLibrary.NewFolder();
			NewFile(source, "clip.wmv", "video bytes");
			// A .ppt, a .pot and an .avi go in together, so each kind of file takes its own path.
			Import(library, NewFile(source, "Talk.ppt", Deck), NewFile(source, "Design.pot", "[slide]\ntitle: Design\n"),
				NewFile(source, "Intro.avi", "avi bytes"));

			// Only the .ppt becomes a PPT, and it is copied into the library folder.
			PPT ppt = Assert.Single(library.PPTs.Values);
			Assert.Equal(Path.Combine(library.LibraryPath, "Talk.ppt"), ppt.Filename);
			List<Slide> slides = ppt.Slides.Values.OrderBy(s => s.Number).ToList();
			Assert.Equal(new[] { "Welcome", "Figures" }, slides.Select(s => s.Title));
			Assert.Equal("Greet them", slides[0].SpeakerNotes);
			Assert.Contains("First point", slides[0].Content);
			// The table slide's content is its title followed by each cell, with a space after
			// every part.
			Assert.Equal("Figures Q Sales Q1 120 ", slides[1].Content);
			Assert.Equal(Settings.Default.LargeThumbSize, slides[1].ThumbImage.Size);
			Assert.Equal(new System.Drawing.Size(400, 300), ppt.ThumbImage.Size);
			string clip = Path.Combine(library.LibraryPath, "clip.wmv");
			// The media file is copied into the library. The copied deck's media line is rewritten
			// to the library path.
			Assert.True(ppt.MediaFiles.ContainsKey(clip));
			Assert.Contains("media: " + clip, File.ReadAllText(ppt.Filename));

			POT pot = Assert.Single(library.POTs.Values);
			// The template goes to TemplatesPath instead of the library folder, while the .avi is
			// copied into the library folder unchanged.
			Assert.Equal(Path.Combine(library.TemplatesPath, "Design.pot"), pot.Filename);
			Assert.True(File.Exists(pot.Filename));
			Assert.Equal("avi bytes", File.ReadAllText(Path.Combine(library.LibraryPath, "Intro.avi")));

			library.Save();
			// After Save, reopening from DBFilename still finds both slides of the imported PPT.
			Assert.Equal(2, PPTshareLibrary.Open(library.DBFilename).PPTs[ppt.Id].Slides.Count);
		}

		[Fact]
		public void SearchFindsEveryPptBelowTheFolderAndImportTakesTheCheckedOnes()
		{
			string dir = TestLibrary.NewFolder();
			// a.ppt is in the folder and b.ppt in a subfolder. c.pot below is not a PPT and must
			// not be listed.
			string a = NewFile(dir, "a.ppt", Deck), b = NewFile(Path.Combine(dir, "sub"), "b.ppt", Deck);
			NewFile(dir, "c.pot", Deck);
			SearchForPPTs search = new SearchForPPTs(dir);
			CheckedListBox list = (CheckedListBox)search.Controls["lbPPTs"];
			// Activation starts the search on its own thread; the list is changed on the form's thread only.
			Thread ui = Thread.CurrentThread;
			bool otherThread = false;
			// Records whether the list ever changes on a thread other than this test's thread.
			list.SelectedIndexChanged += delegate { otherThread |= Thread.CurrentThread != ui; };
			search.Show();
			// Runs the handler that activation would run, which starts the search thread.
			Call(search, "SearchForPPTs_Activated", search, EventArgs.Empty);
			// The search thread is read from a private field so the loop can wait for it.
			Thread worker = (Thread)typeof(SearchForPPTs).GetField("_searchThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(search);
			// DoEvents pumps this thread's messages, so changes the worker sends to the form run
			// here. The loop ends once the worker is done and Import is enabled.
			while (worker.IsAlive || !search.Controls["btnImport"].Enabled)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.False(otherThread);
			Func<string, Button> button = name => (Button)search.Controls[name];
			button("btnClearAll").PerformClick();
			Assert.Empty(list.CheckedItems);
			button("btnSelectAll").PerformClick();
			button("btnImport").PerformClick();
			// After Clear All and then Select All, Import returns both PPTs in found order: a,
			// then b.
			Assert.Equal(new[] { a, b }, search.ImportFiles);
		}

		[Fact]
		public void SaveWritesTheSlideshowAsANewPresentationInTheLibrary()
		{
			PPTshareLibrary library = TestLibrary.New();
			string source = TestLibrary.NewFolder();
			NewFile(source, "clip.wmv", "video bytes");
			Import(library, NewFile(source, "Talk.ppt", Deck), NewFile(source, "Blue.pot", "[slide]\ntitle: Blue\n"));
			Slideshow show = Context.Current.Slideshow;
			// The template slide becomes the only slide of the imported Blue.pot.
			show.TemplateSlide = library.POTs.Values.Single().Slides.Values.Single();
			string video = NewFile(source, "Movie.wmv", "movie");
			// The grid and footer are kept after the first window closes, so the second window's
			// menu position can be worked out from them.
			Syncfusion.Windows.Forms.Grid.GridControl grid;
			Control footer;
			// A video dragged from the file list (a new VideoSlide, as lvFiles_ItemDrag makes it) and dropped on the spacer after the last slide.
			using (PPTshareDesktop window = new PPTshareDesktop())
			{
				// Builds the slideshow strip, whose columns alternate between spacers and slides.
				Call(window, "DrawSlideshow");
				grid = MainWindowTests.Get<Syncfusion.Windows.Forms.Grid.GridControl>(window, "gridLinearList");
				footer = MainWindowTests.Get<Control>(window, "FooterPanel");
				// Two slides dragged together into an empty strip both arrive, in their order; a press on the row header starts no drag.
				show.Slides.Clear();
				// The slides are sorted by descending number, so the payload is Figures, then
				// Welcome, and they arrive in that order.
				Slide[] dragged = library.PPTs.Values.Single().Slides.Values.OrderByDescending(s => s.Number).ToArray();
				Call(window, "gridLinearList_DragDrop", null, new DragEventArgs(new DataObject(new SlideWrapper { Payload = dragged }), 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy));
				Call(window, "gridLinearList_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 1, 30, 0));
				// Files dropped on the template panel leave the template as it is.
				Call(window, "TemplatePanel_DragDrop", null, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { video }), 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy));
				// A video slide made as a drag from the file list makes it.
				VideoSlide v = new VideoSlide { VideoFilename = video, Title = "Movie Video", ThumbImage = MainWindowTests.Get<ImageList>(window, "ilSlideTypes").Images["MEDIA"] };
				// Columns 0 to 2n are summed for n slides, plus one pixel. With the two slides
				// dropped above, that sums columns 0 to 4 and x lands in column 5, the spacer
				// after the last slide.
				int x = Enumerable.Range(0, show.Slides.Count * 2 + 1).Sum(c => grid.Model.Cols.Size[c]) + 1;
				DataObject data = new DataObject(new SlideWrapper { Payload = new Slide[] { v } });
				// The drop point adds the window, footer and grid offsets to x. A y of 26 lies
				// below the grid's top row.
				Call(window, "gridLinearList_DragDrop", null, new DragEventArgs(data, 0, window.Left + footer.Left + grid.Left + x, window.Top + footer.Top + grid.Top + 26, DragDropEffects.All, DragDropEffects.Copy));
			}

			string file = Path.Combine(library.LibraryPath, "New.ppt");
			PPT saved = null;
			// Save's file dialog is answered with New.ppt in the library folder.
			Dialogs.Answer(() => saved = show.Save(), SaveAs(file));

			Assert.Equal(file, saved.Filename);
			// The saved PPT is registered in the library under its own id.
			Assert.Same(saved, library.PPTs[saved.Id]);
			Assert.Equal(new[] { "Figures", "Welcome", "Movie Video" }, saved.Slides.Values.OrderBy(s => s.Number).Select(s => s.Title));
			string text = File.ReadAllText(file);
			// The file keeps the strip's order, Figures before Welcome. The video's media line
			// points at a copy in the library, and the template is named by file.
			Assert.True(text.IndexOf("title: Figures") < text.IndexOf("title: Welcome"));
			Assert.Contains("media: " + Path.Combine(library.LibraryPath, "Movie.wmv"), text);
			Assert.Contains("design: Blue.pot", text);
			// A successful save clears the pending-change flag.
			Assert.False(show.NeedToSave);

			// Deleting a slide from the strip's menu is a change to save.
			using (PPTshareDesktop window = new PPTshareDesktop())
			{
				Call(window, "DrawSlideshow");
				ContextMenuStrip menu = MainWindowTests.Get<ContextMenuStrip>(window, "contextMenuLinearList");
				// The menu is placed one pixel into column 2, the first slide, which the delete
				// handler uses to pick the slide. With the saved order, that removes Figures.
				menu.Left = window.Left + footer.Left + grid.Left + grid.Model.Cols.Size[0] + grid.Model.Cols.Size[1] + 1;
				menu.Top = window.Top + footer.Top + grid.Top + 26;
				Call(window, "mnuDeleteLinearSlide_Click", null, EventArgs.Empty);
			}
			Assert.Equal(new[] { "Welcome", "Movie Video" }, show.Slides.Select(s => s.Title));
			Assert.True(show.NeedToSave);
		}

		[Fact]
		public void DeletingAPptTakesItsSlidesOutOfTheSlideshowAndTheLibrary()
		{
			PPTshareLibrary library = TestLibrary.New();
			string source = TestLibrary.NewFolder();
			Import(library, NewFile(source, "One.ppt", Deck), NewFile(source, "Two.ppt", Deck), NewFile(source, "T.pot", Deck));
			Slideshow show = Context.Current.Slideshow;
			foreach (PPT p in library.PPTs.Values)
				show.Slides.Add(new SlideshowSlide(null) { SourceSlide = p.Slides.Values.First() });
			PPT one = library.GetPptByFilename(Path.Combine(library.LibraryPath, "One.ppt"));

			library.DeletePPT(one);
			library.DeleteTemplate(library.POTs.Values.Single());
			// The first call removes One's slide and returns true. The second finds none left and
			// returns false.
			Assert.True(show.RemovePPTSlides(one.Id));
			Assert.False(show.RemovePPTSlides(one.Id));
			Assert.Equal(2, show.Slides.Count);
			library.Save();
			PPTshareLibrary reopened = PPTshareLibrary.Open(library.DBFilename);
			// After reopening, only Two remains and the deleted template is gone.
			Assert.Equal("Two", Path.GetFileNameWithoutExtension(reopened.PPTs.Values.Single().Filename));
			Assert.Empty(reopened.POTs);
		}

		[Theory]
		[InlineData(2, 6, 2, "B C A")]   // moving right onto a slide
		[InlineData(2, 5, 1, "B A C")]   // right onto a spacer: the slide on its left
		[InlineData(6, 2, 0, "C A B")]   // left onto a slide
		[InlineData(6, 3, 1, "A C B")]   // left onto a spacer: the slide on its right
		public void ReorderMapsTheDropColumnToAnIndex(int from, int to, int index, string order)
		{
			// Each test starts a new library before the show is filled.
			TestLibrary.New();
			List<SlideshowSlide> slides = Context.Current.Slideshow.Slides;
			slides.Clear();
			foreach (string t in new[] { "A", "B", "C" })
				slides.Add(new SlideshowSlide(null) { SourceSlide = new VideoSlide { Title = t } });
			// Slide k sits in column 2(k+1), so the dragged slide is at index from/2 - 1. Column 2
			// is A and column 6 is C.
			SlideshowSlide moved = slides[from / 2 - 1];
			using (PPTshareDesktop window = new PPTshareDesktop())
				Call(window, "ReorderLinearList", from, to, moved);
			// In the first row, A is dragged from column 2 onto C's column 6, so it lands at index
			// 2 and the order is "B C A".
			Assert.Same(moved, slides[index]);
			Assert.Equal(order, string.Join(" ", slides.Select(s => s.Title)));
		}

		[Theory]
		[InlineData(2, 0)]   // on the first slide: in front of it
		[InlineData(4, 1)]
		[InlineData(3, 1)]   // on the spacer between slides 0 and 1: in front of slide 1
		[InlineData(5, 2)]   // on the spacer after the last slide: at the end
		public void InsertMapsTheDropColumnToAnIndex(int column, int index)
		{
			TestLibrary.New();
			Slideshow show = Context.Current.Slideshow;
			show.Slides.Add(new SlideshowSlide(null) { SourceSlide = new VideoSlide { Title = "B" } });
			VideoSlide added = new VideoSlide { Title = "New" };
			using (PPTshareDesktop window = new PPTshareDesktop())
				Call(window, "InsertIntoLinearList", column, added);
			// Columns 2 and 4 put the new slide in front of the slide they hold. Column 3 is the
			// spacer before slide 1, and column 5 is past the last slide. Three slides must
			// result, and the show is flagged for saving.
			Assert.Same(added, show.Slides[index].SourceSlide);
			Assert.Equal(3, show.Slides.Count);
			Assert.True(show.NeedToSave);
		}

		[Fact]
		public void SaveRefusesAnEmptySlideshowAndTheTemplatesFolder()
		{
			PPTshareLibrary library = TestLibrary.New();
			Slideshow show = Context.Current.Slideshow;
			// The variable starts non-null so that a null afterwards proves Save returned null.
			PPT saved = new PPT(library);
			// Saving an empty show raises a dialog that Close dismisses, and nothing is saved.
			Dialogs.Answer(() => saved = show.Save(), Close);
			Assert.Null(saved);

			show.Slides.Add(new SlideshowSlide(null) { SourceSlide = new VideoSlide { Title = "A" } });
			saved = new PPT(library);
			// Saving into the templates folder is refused. Close dismisses the resulting dialog,
			// the file dialog then reopens and is cancelled, and TemplatesPath stays empty.
			Dialogs.Answer(() => saved = show.Save(), SaveAs(Path.Combine(library.TemplatesPath, "x.ppt")), Close, SaveAs(null));
			Assert.Null(saved);
			Assert.Empty(Directory.GetFiles(library.TemplatesPath));
		}

		[Theory]
		[InlineData("Deck.PPS", "PPT")]
		[InlineData("Look.POT", "POT")]
		[InlineData("Film.MPG", "video")]
		[InlineData("notes.txt", null)]
		public void ImportSortsFilesByExtension(string name, string kind)
		{
			PPTshareLibrary library = TestLibrary.New();
			// The names are upper-case, so the extension check must ignore case: .PPS counts as a
			// PPT, .POT as a template and .MPG as a video, while .txt is skipped.
			Import(library, NewFile(TestLibrary.NewFolder(), name, "[slide]\ntitle: X\n"));
			Assert.Equal(kind == "PPT" ? 1 : 0, library.PPTs.Count);
			Assert.Equal(kind == "POT" ? 1 : 0, library.POTs.Count);
			// PPTs and videos are copied into the library folder, but templates are not.
			Assert.Equal(kind == "PPT" || kind == "video", File.Exists(Path.Combine(library.LibraryPath, name)));
		}

		[Fact]
		public void ConflictingFileNamesGetTheNextFreeNumber()
		{
			string dir = TestLibrary.NewFolder();
			string file = Path.Combine(dir, "a.ppt");
			// A name that is free comes back unchanged. With a.ppt and "a (2).ppt" taken, the next
			// free name is "a (3).ppt".
			Assert.Equal(file, FileIOHelper.ResolveConflictingFileName(file));
			NewFile(dir, "a.ppt", "");
			NewFile(dir, "a (2).ppt", "");
			Assert.Equal(Path.Combine(dir, "a (3).ppt"), FileIOHelper.ResolveConflictingFileName(file));
		}

		[Fact]
		public void AFileIsUsedWhenAPptItsPreviewOrItsMediaNamesIt()
		{
			PPTshareLibrary library = TestLibrary.New();
			Import(library, NewFile(TestLibrary.NewFolder(), "Talk.ppt", Deck));
			PPT ppt = library.PPTs.Values.Single();
			// A media entry with a null value is enough. The file itself need not exist.
			ppt.MediaFiles.Add(Path.Combine(library.LibraryPath, "song.wav"), null);
			// The upper-cased path still matches, so the check ignores case. The PPT's preview
			// image and its media files count as used too.
			Assert.True(library.IsFileUsedInLibrary(ppt.Filename.ToUpper()));
			Assert.True(library.IsFileUsedInLibrary(ppt.PreviewImageFile));
			Assert.True(library.IsFileUsedInLibrary(Path.Combine(library.LibraryPath, "song.wav")));
			Assert.False(library.IsFileUsedInLibrary(Path.Combine(library.LibraryPath, "other.ppt")));
		}
	}
}
