/*
 * Tests sharing, uploading and several dialogs against a local server from ServerFixture, whose
 * Root folder holds what the server stores and serves. xUnit creates one fixture for the whole
 * class. The constructor applies TestSettings before each test. Handler calls private event
 * handlers by reflection with the form as sender, and Find locates child controls by name at any
 * depth. Uploads run through Context.Current.TransferManager. WaitForUploads pumps Windows
 * messages while polling, so the manager's list updates are handled before the assertions read
 * them.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Valbetro.PPTshare.BITS;
using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.Desktop.Properties;
using Valbetro.PPTshare.Services.FileTransferUtility;
using Valbetro.PPTshare.WebServices;
using Xunit;

namespace Valbetro.PPTshare.Desktop.Tests
{
	public class ShareTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture _server;

		public ShareTests(ServerFixture server)
		{
			_server = server;
			TestSettings.Apply();
		}

		// Calls a form's private event handler, as its button would.
		private static void Handler(object form, string name, EventArgs e)
		{
			// The lookup is by name only, and the handler's (sender, e) parameters receive the
			// form and the given arguments.
			form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, e });
		}

		private static T Find<T>(Control form, string name) where T : Control
		{
			// Controls.Find with true searches nested containers. If no control matches, indexing
			// [0] throws.
			return (T)form.Controls.Find(name, true)[0];
		}

		private static string NewFile(string name, int bytes)
		{
			string file = Path.Combine(TestLibrary.NewFolder(), name);
			// The file has the given size, filled with zeros, inside a fresh folder for each call.
			File.WriteAllBytes(file, new byte[bytes]);
			return file;
		}

		// Waits, pumping the window's messages, until the transfer manager has no active upload.
		private static void WaitForUploads(TransferManager tm)
		{
			Stopwatch watch = Stopwatch.StartNew();
			// The loop stops when no job is active or after 20 seconds, so a stuck upload shows up
			// as a failed assertion instead of a hang.
			while (tm.HasActiveJobs() && watch.Elapsed.TotalSeconds < 20)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			// A last pause and pump let messages posted as the final job ended be handled.
			Thread.Sleep(100);
			Application.DoEvents();
		}

		private static string NewUploadUrl(string file)
		{
			// Each call creates a new share on the service and returns its upload address. The
			// file's name is passed as the last argument.
			return new Service().CreateShare("Talk", "Talk", "me", Path.GetFileName(file)).UploadUrl;
		}

		[Fact]
		public void SharingAPresentationUploadsItAndItsDownloadUrlServesIt()
		{
			PPTshareLibrary library = TestLibrary.New();
			string file = Path.Combine(library.LibraryPath, "Talk.ppt");
			File.WriteAllText(file, "[slide]\ntitle: One\n");
			PPT ppt = library.AddNewPPT(file, false, library.HomeId);
			ppt.Filename = file;

			SharePPT dialog = new SharePPT(ppt);
			Find<TextBox>(dialog, "txtTitle").Text = "My talk";
			Handler(dialog, "btnOK_Click", EventArgs.Empty);
			Assert.Equal(DialogResult.OK, dialog.DialogResult);
			// TransferShare lists the upload once, however often it is activated.
			foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
				if (form is TransferShare)
				{
					Handler(form, "TransferShare_Activated", EventArgs.Empty);
					Handler(form, "TransferShare_Activated", EventArgs.Empty);
					Assert.Single(Find<ListView>(form, "lvTransfers").Items);
					form.Dispose();
				}

			Share share = Assert.Single(library.Shares.Values);
			Assert.Equal("My talk", share.Title);
			UploadJob job = Assert.Single(Context.Current.TransferManager.Jobs);
			WaitForUploads(Context.Current.TransferManager);
			Assert.Equal(JobState.Done, job.State);
			// The server stores the upload under Root/shares/<share ID>/Talk.ppt, and the download
			// URL returns the same bytes.
			Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(_server.Root, "shares", share.ID, "Talk.ppt")));
			Assert.Equal(File.ReadAllBytes(file), new WebClient().DownloadData(share.DownloadUrl));
		}

		[Fact]
		public void TransferManagerRunsQueuedUploadsAndListsThemDone()
		{
			TestLibrary.New();
			TransferManager tm = Context.Current.TransferManager;
			tm.Show();
			// Two queued uploads of 300000 and 1000 bytes must both end with "Done" and "100%" in
			// list columns 2 and 3.
			string first = NewFile("a.ppt", 300000), second = NewFile("b.ppt", 1000);
			tm.AddJob(first, NewUploadUrl(first), "A");
			tm.AddJob(second, NewUploadUrl(second), "B");
			WaitForUploads(tm);

			ListView list = (ListView)tm.Controls[0];
			Assert.Equal(2, list.Items.Count);
			foreach (ListViewItem item in list.Items)
			{
				Assert.Equal("Done", item.SubItems[2].Text);
				Assert.Equal("100%", item.SubItems[3].Text);
			}
			tm.Dispose();
		}

		[Fact]
		public void AnUploadThatFailsIsListedAsFailed()
		{
			TestLibrary.New();
			TransferManager tm = Context.Current.TransferManager;
			tm.Show();
			string file = NewFile("c.ppt", 10);
			// Inserting "nosuchshare" after "/upload/" targets a share the server does not know,
			// so the job ends Failed and its status text starts with "Failed: ".
			UploadJob job = tm.AddJob(file, NewUploadUrl(file).Replace("/upload/", "/upload/nosuchshare"), "C");
			WaitForUploads(tm);

			Assert.Equal(JobState.Failed, job.State);
			Assert.StartsWith("Failed: ", ((ListView)tm.Controls[0]).Items[0].SubItems[2].Text);
			tm.Dispose();
		}

		[Fact]
		public void CancelAllJobsLeavesNoActiveJob()
		{
			TestLibrary.New();
			TransferManager tm = Context.Current.TransferManager;
			// A 40,000,000-byte file keeps the three uploads running until cancelled. The check
			// after 500 ms shows that no job is active again.
			string big = NewFile("big.ppt", 40000000);
			for (int i = 0; i < 3; i++)
				tm.AddJob(big, NewUploadUrl(big), "Big " + i);
			Assert.True(tm.HasActiveJobs());

			tm.CancelAllJobs();
			Assert.False(tm.HasActiveJobs());
			Thread.Sleep(500);
			Assert.False(tm.HasActiveJobs());
			Assert.Equal(JobState.Cancelled, tm.Jobs[2].State);
		}

		[Fact]
		public void ShareHistoryListsTheLibrarysSharesAndCopiesALink()
		{
			PPTshareLibrary library = TestLibrary.New();
			foreach (string name in new[] { "One", "Two" })
				library.AddShare(new Share { PptName = name, Author = "me", Title = name + " title", DownloadUrl = "http://files.example/" + name + ".ppt" });

			ShareHistory history = new ShareHistory();
			Handler(history, "ShareHistory_Load", EventArgs.Empty);
			GridControl grid = Find<GridControl>(history, "gridShareHistory");
			// The two shares sit on rows 2 and 3, with the presentation name in column 1 and the
			// title in column 3.
			Assert.Equal(3, grid.RowCount);
			Assert.Equal("One", grid[2, 1].Text);
			Assert.Equal("Two title", grid[3, 3].Text);

			// The button cell at row 3, column 6 copies that share's download URL to the
			// clipboard.
			Handler(history, "gridShareHistory_CellButtonClicked", new GridCellButtonClickedEventArgs(3, 6));
			Assert.Equal("http://files.example/Two.ppt", Clipboard.GetText());
			history.Dispose();
		}

		// What Help > Check for Update asks the service, with the About dialog's product and version (2.1.0).
		[Theory]
		[InlineData("2.2.0", "/site/new.zip")]
		[InlineData("2.1.0", "")]
		[InlineData("2.0.5", "")]
		public void CheckForUpdateOffersOnlyANewerVersion(string serverVersion, string expected)
		{
			// version.txt holds the server version on its first line and the update path on its
			// second. Against 2.1.0, only 2.2.0 is newer and returns the path. An equal or older
			// version returns "".
			File.WriteAllText(Path.Combine(_server.Root, "version.txt"), serverVersion + "\n/site/new.zip\n");
			AboutDialog about = new AboutDialog();
			Version version = about.AssemblyVersion;
			Assert.Equal(expected, new Service().AppUpdate(about.ProductName, version.Major, version.Minor, version.Build));
		}

		// Feedback's Send always ends in a message box, so this is what it sends through.
		[Fact]
		public void FeedbackIsKeptByTheServer()
		{
			new Service().SendFeedback("Great program");
			string[] kept = Directory.GetFiles(Path.Combine(_server.Root, "feedback"));
			// The folder may hold earlier feedback, so the test passes if any file holds exactly
			// this text.
			Assert.Contains(kept, f => File.ReadAllText(f) == "Great program");
		}

		[Fact]
		public void OptionsSavesTheEditedSettings()
		{
			Settings settings = Settings.Default;
			// The original values are kept and written back at the end, so the saved settings are
			// left as they were.
			string library = settings.DefaultLibrary;
			Size thumbs = settings.LargeThumbSize;
			Options options = new Options();
			Find<TextBox>(options, "txtDefaultLibrary").Text = "Other.PPTshare";
			Find<NumericUpDown>(options, "numThumbWidth").Value = 200;
			Handler(options, "btnOK_Click", EventArgs.Empty);
			Assert.Equal(DialogResult.OK, options.DialogResult);

			// Reload rereads the stored settings, which shows that OK saved them. Only the width
			// was changed to 200, so the height stays the same.
			settings.Reload();
			Assert.Equal("Other.PPTshare", settings.DefaultLibrary);
			Assert.Equal(new Size(200, thumbs.Height), settings.LargeThumbSize);
			settings.DefaultLibrary = library;
			settings.LargeThumbSize = thumbs;
			settings.Save();
		}
	}
}
