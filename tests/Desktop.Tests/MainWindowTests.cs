/*
 * Drives the main PPTshareDesktop window without a user by reaching its private members through
 * reflection: Call invokes a non-public instance method chosen by name and argument count, and Get
 * reads a non-public field. AddPpt fills a fresh TestLibrary with presentations and slides, and
 * Column turns one column of the slide list into comma-joined text for comparison. The tests cover
 * the recent-libraries menu, search over chosen fields, the opened library's tree, file and slide
 * lists with sorting and details, importing, and the exit prompt. Dialogs.Answer answers the modal
 * dialogs a call shows, so the call can return.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.Desktop.Properties;
using Xunit;

namespace Valbetro.PPTshare.Desktop.Tests
{
	public class MainWindowTests
	{
		private static object Call(object window, string name, params object[] args)
		{
			// args.Length selects the overload, and a null argument still counts, as in the
			// two-argument handler calls. Exceptions thrown by the invoked method arrive wrapped
			// in TargetInvocationException.
			MethodInfo method = window.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
				.First(m => m.Name == name && m.GetParameters().Length == args.Length);
			return method.Invoke(window, args);
		}

		internal static T Get<T>(object window, string name)
		{
			// The name must match the window's private field. With a wrong name, GetField returns
			// null and the GetValue call throws.
			return (T)window.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
		}

		/// <summary>A presentation in the library's folder with slides of (number, title, content, notes).</summary>
		private static PPT AddPpt(PPTshareLibrary library, string name, params object[] slides)
		{
			string file = Path.Combine(library.LibraryPath, name + ".ppt");
			File.WriteAllText(file, "[slide]\n");
			PPT ppt = library.AddNewPPT(file, false, library.HomeId);
			ppt.Filename = file;
			// Slide arguments are read in groups of four, so i steps by 4. AddPpt(library,
			// "Roadmap") with no slide arguments makes a presentation without slides.
			for (int i = 0; i < slides.Length; i += 4)
			{
				Slide slide = new Slide(ppt) { Number = (int)slides[i], Title = (string)slides[i + 1], Content = (string)slides[i + 2], SpeakerNotes = (string)slides[i + 3], ThumbImage = new Bitmap(16, 12) };
				ppt.Slides.Add(slide.Id, slide);
			}
			return ppt;
		}

		private static string Column(PPTshareDesktop window, int column)
		{
			// The assertions show that column 1 holds the slide number and column 2 the title.
			return string.Join(",", Get<ListView>(window, "lvSlideLibrary").Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text));
		}

		[Fact]
		public void RecentLibrariesPutTheLatestFirstAndKeepFive()
		{
			// Clearing the setting before the window is built makes the menu start empty and
			// disabled.
			Settings.Default.RecentLibraryFiles = null;
			using (PPTshareDesktop window = new PPTshareDesktop())
			{
				ToolStripMenuItem recent = Get<ToolStripMenuItem>(window, "menuRecent");
				Call(window, "DrawRecentLibraryFiles");
				Assert.False(recent.Enabled);

				foreach (string file in new[] { "a", "b", "c", "d", "e", "f", "e" })
					Call(window, "AddToRecentLibraryFiles", file);
				// With five entries, f dropped the fourth (b); e, opened again, moved to the front.
				string[] expected = { "e", "f", "d", "c", "a" };
				// Reload rereads the stored settings, which shows that AddToRecentLibraryFiles
				// saved them and did not only keep them in memory.
				Settings.Default.Reload();
				Assert.Equal(expected, Settings.Default.RecentLibraryFiles.Cast<string>());
				Assert.Equal(expected, recent.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
				Assert.True(recent.Enabled);
			}
		}

		[Fact]
		public void SearchFindsSlidesByEachChosenField()
		{
			PPTshareLibrary library = TestLibrary.New();
			AddPpt(library, "Budget", 1, "Revenue", "Quarterly totals", "mention Growth", 2, "Outlook", "next year", "thank the team");
			AddPpt(library, "Roadmap", 1, "Plans", "Revenue targets", "take questions");
			using (PPTshareDesktop window = new PPTshareDesktop())
			{
				string[] fields = { "btnSearchFilename", "btnSearchTitle", "btnSearchSlideContent", "btnSearchSpeakerNotes" };
				// checkedFields is a four-character mask in the order filename, title, content,
				// notes, where '1' checks that field. The returned titles are sorted, so result
				// order does not matter.
				Func<string, bool, string, string> search = (text, matchCase, checkedFields) =>
				{
					for (int i = 0; i < fields.Length; i++)
						Get<ToolStripMenuItem>(window, fields[i]).Checked = checkedFields[i] == '1';
					Get<ToolStripMenuItem>(window, "btnMatchCase").Checked = matchCase;
					Get<ToolStripTextBox>(window, "tbSearch").Text = text;
					Call(window, "PerformSearch");
					return string.Join(",", Column(window, 2).Split(',').OrderBy(t => t));
				};
				// Only the filename "Budget" matches, which brings in both of its slides. With the
				// filename field unchecked, the same text finds nothing.
				Assert.Equal("Outlook,Revenue", search("budget", false, "1000"));
				Assert.Equal("", search("budget", false, "0111"));
				Assert.Equal("Revenue", search("revenue", false, "0100"));
				// Only Roadmap's content, "Revenue targets", holds the word, so its slide "Plans"
				// is found.
				Assert.Equal("Plans", search("revenue", false, "0010"));
				Assert.Equal("Revenue", search("growth", false, "0001"));
				// The notes say "Growth", so a case-matched lowercase search fails, and the
				// capitalised one succeeds.
				Assert.Equal("", search("growth", true, "0001"));
				Assert.Equal("Revenue", search("Growth", true, "0001"));
				// Each word is matched on its own: "outlook" finds one title and "plans" the
				// other, and both are listed.
				Assert.Equal("Outlook,Plans", search("outlook plans", false, "0100"));

				// All checks every field again and searches at once.
				search("revenue", false, "0000");
				Get<ToolStripMenuItem>(window, "btnSearchAll").Checked = false;
				Get<ToolStripMenuItem>(window, "btnSearchAll").PerformClick();
				// With every field searched, "revenue" matches Revenue's title and Plans' content.
				Assert.Equal("Plans,Revenue", string.Join(",", Column(window, 2).Split(',').OrderBy(t => t)));
				Assert.True(fields.All(f => Get<ToolStripMenuItem>(window, f).Checked));
			}
		}

		[Fact]
		public void OpenedLibraryShowsItsTreeFilesAndSortableSlides()
		{
			PPTshareLibrary library = TestLibrary.New();
			// Numbers start at 9, so the number column is tested by value. The first click on
			// column 1 keeps the ascending order 9,10,11, and the second reverses it. A click on a
			// new column sorts its titles ascending.
			AddPpt(library, "Budget", 9, "Revenue", "", "mention growth", 10, "Outlook", "", "thank the team", 11, "Appendix", "", "");
			AddPpt(library, "Roadmap");
			// A file that is not a presentation shows under the second home node, "My Videos".
			File.WriteAllText(Path.Combine(library.LibraryPath, "Clip.mp4"), "video");
			library.Save();
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + library.DBFilename))
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				// The online library and folders are written straight into the database after
				// Save. Display 1 versus 0 decides which folder the tree shows, so only "Shown"
				// appears under Site.
				command.CommandText = "INSERT INTO Online_Libraries (Id, Name, Url, FolderUrl, RelativePath) VALUES ('L', 'Site', 'http://site.invalid/', 'Docs', 'Site');" +
					"INSERT INTO Folders (Id, Name, RelativePath, OnlineLibraryId, Display) VALUES ('F1', 'Shown', 'Shown', 'L', 1), ('F2', 'Hidden', 'Hidden', 'L', 0)";
				command.ExecuteNonQuery();
			}

			using (PPTshareDesktop window = new PPTshareDesktop())
			{
				TreeView tree = Get<TreeView>(window, "tvLibraries");
				// Showing the window opens the most recent library.
				Settings.Default.RecentLibraryFiles = new StringCollection { library.DBFilename };
				window.Show();
				Assert.Equal("PPTshare Desktop - " + library.DBFilename, window.Text);
				Assert.Equal(new[] { "My PPTshare", "Online Libraries" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal(new[] { "My PowerPoints", "My Videos", "My Templates" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal("Site/Shown", tree.Nodes[1].Nodes[0].Text + "/" + string.Join("", tree.Nodes[1].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text)));
				// Selecting "My PowerPoints" lists the presentations, selects the first one, and
				// fills the slide list with Budget's slides.
				Assert.Same(tree.Nodes[0].Nodes[0], tree.SelectedNode);

				ListView files = Get<ListView>(window, "lvFiles");
				Assert.Equal(new[] { "Budget", "Roadmap" }, files.Items.Cast<ListViewItem>().Select(i => i.Text));
				Assert.Equal("Budget", files.SelectedItems[0].Text);
				Assert.Equal("9,10,11", Column(window, 1));

				Call(window, "lvSlideLibrary_ColumnClick", null, new ColumnClickEventArgs(1));
				Call(window, "lvSlideLibrary_ColumnClick", null, new ColumnClickEventArgs(1));
				Assert.Equal("11,10,9", Column(window, 1));
				Call(window, "lvSlideLibrary_ColumnClick", null, new ColumnClickEventArgs(2));
				Assert.Equal("Appendix,Outlook,Revenue", Column(window, 2));

				Call(window, "toolViewDetails_Click", null, EventArgs.Empty);
				ListView slides = Get<ListView>(window, "lvSlideLibrary");
				Assert.Equal(View.Details, slides.View);
				// After the title sort the order is Appendix, Outlook, Revenue, so index 1 is
				// Outlook: slide 10, with Budget's three slides and its notes.
				slides.Items[1].Selected = true;
				Call(window, "lvSlideLibrary_SelectedIndexChanged", null, EventArgs.Empty);
				Assert.Equal(new[] { "Budget.ppt", "3", "Outlook", "thank the team", "10" },
					new[] { "lblFilename", "lblSlides", "lblSlideTitle", "lblSpeakerNotes", "lblSlideNumber" }.Select(l => Get<Label>(window, l).Text));

				tree.SelectedNode = tree.Nodes[0].Nodes[1];
				Assert.Equal("Clip.mp4", files.Items.Cast<ListViewItem>().Single().Text);
				tree.SelectedNode = tree.Nodes[0].Nodes[2];
				// An empty node shows a single placeholder item and disables the list.
				Assert.Equal("No Files Found", files.Items.Cast<ListViewItem>().Single().Text);
				Assert.False(files.Enabled);

				// An import lists the PPTs again, and the list can be used; cancelling the next import dialog imports nothing.
				string talk = Path.Combine(TestLibrary.NewFolder(), "Talk.ppt");
				File.WriteAllText(talk, "[slide]\ntitle: Talk\n");
				// The file dialog is answered with the Talk file. The progress form then gets its
				// Activated handler called and is closed. Talk is added, and the list is enabled
				// again after My Templates disabled it.
				Dialogs.Answer(() => Call(window, "OpenImportFile"), ImportTests.SaveAs(talk), form => { Call(form, "ImportProgress_Activated", form, EventArgs.Empty); form.Close(); });
				Assert.Equal(new[] { "Budget", "Roadmap", "Talk" }, files.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
				Assert.True(files.Enabled);
				Dialogs.Answer(() => Call(window, "OpenImportFile"), ImportTests.SaveAs(null));
			}
		}

		[Fact]
		public void ExitAsksToSaveTheChangedLibraryAndCancelStays()
		{
			PPTshareLibrary library = TestLibrary.New();
			AddPpt(library, "Budget", 1, "Revenue", "", "");
			// Each action clicks a button of the prompt found by its text.
			Action<Form> cancel = form => form.Controls.OfType<Button>().First(b => b.Text == "Cancel").PerformClick();
			Action<Form> yes = form => form.Controls.OfType<Button>().First(b => b.Text == "Yes").PerformClick();
			using (PPTshareDesktop window = new PPTshareDesktop())
			{
				bool exits = true;
				Dialogs.Answer(() => exits = (bool)Call(window, "ExitPPTDesktop"), cancel);
				Assert.False(exits);
				// Cancel makes ExitPPTDesktop return false and leaves the change made by AddPpt
				// unsaved.
				Assert.True(library.NeedToSave);

				Dialogs.Answer(() => exits = (bool)Call(window, "ExitPPTDesktop"), yes);
				Assert.True(exits);
				// Yes saves before exiting, so reopening the file finds the one presentation.
				Assert.Single(PPTshareLibrary.Open(library.DBFilename).PPTs);
			}
		}
	}
}
