/*
 * Tests syncing a local library folder with an online location served by the shared ServerFixture,
 * where the site's folders live under Root/site. SiteFolder makes a uniquely named folder there.
 * Write creates a file with a chosen last-write time, so the modified-time comparison decides each
 * file's status. ClosingDialogs closes modal forms from a WinForms timer, so a run that shows a
 * message box still returns. The tests cover a full Synchronization run, Compare's statuses, which
 * step a failure names in Exception.Source, the stored import-file records, and the location
 * editor's check.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LorvaVia.Sync;
using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.Desktop.Properties;
using Xunit;
using Service = Valbetro.PPTshare.Desktop.LorvaViaService;

namespace Valbetro.PPTshare.Desktop.Tests
{
	public class SyncTests : IClassFixture<ServerFixture>
	{
		// The site of the server that the tests' App.config names (its OnlineLibraryPath, without the last "/").
		private string SiteUrl { get { return Settings.Default.OnlineLibraryPath.TrimEnd('/'); } }
		private readonly ServerFixture _server;

		public SyncTests(ServerFixture server)
		{
			_server = server;
			TestSettings.Apply();
		}

		// A new folder on the site; its name is the folder URL below the site.
		private string SiteFolder()
		{
			// The "N" format gives the GUID as 32 hex digits without dashes, making a folder name
			// unique to the test.
			string name = "F" + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.Combine(_server.Root, "site", name));
			return name;
		}

		private static void Write(string file, string text, DateTime time)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
			File.SetLastWriteTime(file, time);
		}

		// Runs the action, closing any dialog it shows (a modal message box would block the run); returns their captions.
		private static string ClosingDialogs(Action action)
		{
			string captions = "";
			// A Forms timer ticks on the UI thread while messages are pumped, including inside a
			// modal dialog's loop. Each tick closes at most one modal form.
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
						if (form.Modal)
						{
							captions += form.Text + ";";
							form.Close();
							return;
						}
				};
				timer.Start();
				action();
			}
			return captions;
		}

		[Fact]
		public void SyncBringsInNewAndUpdatedFilesAndKeepsLocalOnes()
		{
			PPTshareLibrary library = TestLibrary.New();
			string folder = SiteFolder(), site = Path.Combine(_server.Root, "site", folder);
			string local = Path.Combine(library.LibraryPath, "Loc"), id = Guid.NewGuid().ToString();
			DateTime now = DateTime.Now;
			Write(Path.Combine(site, "New.ppt"), "[slide]\ntitle: New\n", now);
			Write(Path.Combine(site, "Upd.ppt"), "[slide]\ntitle: Changed\n", now);
			Write(Path.Combine(site, "Sub", "Deep.ppt"), "[slide]\ntitle: Deep\n", now);
			// The local Upd.ppt is a day older, so the site's copy replaces it. Only.ppt exists
			// only locally and must survive.
			Write(Path.Combine(local, "Upd.ppt"), "[slide]\ntitle: Old\n", now.AddDays(-1));
			Write(Path.Combine(local, "Only.ppt"), "[slide]\ntitle: Mine\n", now);

			// An empty result means the run showed no dialog at all.
			Assert.Equal("", ClosingDialogs(() => new Synchronization().LoadSynchronization(new OnlineLocation(id, local, SiteUrl, folder,
				"alice", "secret", "", SyncTypes.Authentication.Forms, SyncTypes.Location.SharePoint))));

			Assert.Equal("[slide]\ntitle: New\n", File.ReadAllText(Path.Combine(local, "New.ppt")));
			Assert.Equal("[slide]\ntitle: Changed\n", File.ReadAllText(Path.Combine(local, "Upd.ppt")));
			Assert.Equal("[slide]\ntitle: Deep\n", File.ReadAllText(Path.Combine(local, "Sub", "Deep.ppt")));
			Assert.True(File.Exists(Path.Combine(local, "Only.ppt")));
			SyncOnlineLibraryFile[] files = SyncOnlineLibraryFile.GetImportFiles(id);
			// Import records come back in the order New, Upd, Deep. Deep's relative path is
			// "/Sub", and its FolderId differs from the location's id.
			Assert.Equal(new[] { "New.ppt", "Upd.ppt", "Deep.ppt" }, Array.ConvertAll(files, f => f.Filename));
			Assert.Equal(new[] { "", "", "/Sub" }, Array.ConvertAll(files, f => f.RelativePath));
			Assert.Equal(SyncOnlineLibraryFile.SyncStatus.Updated, files[1].Status);
			Assert.Equal(id, files[0].FolderId);
			Assert.NotEqual(id, files[2].FolderId);
		}

		[Fact]
		public void CompareMarksNewUpdatedOlderCurrentAndLocalOnlyFilesDelete()
		{
			DateTime t = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Local);
			string local = TestLibrary.NewFolder();
			// Against the online time t, the local Upd is an hour older (Updated), Old is an hour
			// newer (Older), and Cur is equal (Current).
			Write(Path.Combine(local, "Upd.ppt"), "", t.AddHours(-1));
			Write(Path.Combine(local, "Old.ppt"), "", t.AddHours(1));
			Write(Path.Combine(local, "Cur.ppt"), "", t);
			// Gone and Sub/Gone2 have no online counterpart, so they are marked Delete.
			Write(Path.Combine(local, "Gone.ppt"), "", t);
			Write(Path.Combine(local, "Sub", "Gone2.ppt"), "", t);
			Func<string, Service.OnlineLibraryFile> online = name => new Service.OnlineLibraryFile { Name = name, TimeLastModified = t };
			Service.OnlineLibraryFolder sub = new Service.OnlineLibraryFolder { Name = "Sub", Files = new[] { online("Cur.ppt") } };
			// The location is built without the server and given both folder trees directly, so
			// Compare runs offline.
			OnlineLocation location = new OnlineLocation { LocalFolder = new LocalLibraryFolder(local) };
			location.OnlineFolder = new OnlineLibraryFolder(new Service.OnlineLibraryFolder { Name = "Docs",
				Files = new[] { online("New.ppt"), online("Upd.ppt"), online("Old.ppt"), online("Cur.ppt") }, SubFolders = new[] { sub } });

			location.Compare();

			Func<string, OnlineLibraryFile.SyncStatus> status = name => location.OnlineFolder.Files[name].Status;
			Assert.Equal(OnlineLibraryFile.SyncStatus.New, status("New.ppt"));
			Assert.Equal(OnlineLibraryFile.SyncStatus.Updated, status("Upd.ppt"));
			Assert.Equal(OnlineLibraryFile.SyncStatus.Older, status("Old.ppt"));
			Assert.Equal(OnlineLibraryFile.SyncStatus.Current, status("Cur.ppt"));
			// Sub/Cur.ppt has no local copy in Sub and is New, although a top-level Cur.ppt
			// exists: files are matched folder by folder.
			Assert.Equal(OnlineLibraryFile.SyncStatus.New, location.OnlineFolder.SubFolders["Sub"].Files["Cur.ppt"].Status);
			Assert.Equal(LocalLibraryFile.SyncStatus.Delete, location.LocalFolder.Files["Gone.ppt"].Status);
			Assert.Equal(LocalLibraryFile.SyncStatus.Delete, location.LocalFolder.SubFolders["Sub"].Files["Gone2.ppt"].Status);
			Assert.Equal(LocalLibraryFile.SyncStatus.Current, location.LocalFolder.Files["Cur.ppt"].Status);
		}

		[Theory]
		[InlineData("wrong", false, "LOGIN")]
		[InlineData("secret", true, "FOLDEREXISTANCE")]
		public void AFailedStepIsNamedBySource(string password, bool folderMissing, string source)
		{
			string folder = folderMissing ? "NoSuchFolder" : SiteFolder();
			OnlineLocation location = new OnlineLocation("L", TestLibrary.NewFolder(), SiteUrl, folder, "alice", password, "",
				SyncTypes.Authentication.Forms, SyncTypes.Location.SharePoint);

			Exception ex = Assert.Throws<Exception>(() => location.GetLorvaViaFolder());
			Assert.Equal(source, ex.Source);
		}

		[Fact]
		public void ImportFilesAreThoseOfTheLocationNotYetCurrent()
		{
			TestLibrary.New();
			// A record saved without a Status still counts as waiting. Records of another location
			// ("B") or already Current are left out.
			SyncOnlineLibraryFile waiting = new SyncOnlineLibraryFile { OnlineLibraryId = "A", Filename = "One.ppt" };
			waiting.Save();
			new SyncOnlineLibraryFile { OnlineLibraryId = "A", Filename = "Two.ppt", Status = SyncOnlineLibraryFile.SyncStatus.Current }.Save();
			new SyncOnlineLibraryFile { OnlineLibraryId = "B", Filename = "Three.ppt" }.Save();

			Assert.Equal(new[] { "One.ppt" }, Array.ConvertAll(SyncOnlineLibraryFile.GetImportFiles("A"), f => f.Filename));
			waiting.Status = SyncOnlineLibraryFile.SyncStatus.Current;
			waiting.Save();
			// When nothing is waiting, GetImportFiles returns null rather than an empty array.
			Assert.Null(SyncOnlineLibraryFile.GetImportFiles("A"));
		}

		[Fact]
		public void LocationEditorRefusesAnEmptyUrl()
		{
			PPTshareLibrary library = TestLibrary.New();
			using (LocationEditor editor = new LocationEditor())
			{
				// A name is given but the URL is left empty. OK must show a message, keep
				// DialogResult at None, and add no folder.
				editor.Controls["txtName"].Text = "Docs";
				typeof(LocationEditor).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(editor, new object[] { null, EventArgs.Empty });

				Assert.NotEqual("", editor.Controls["lblMessage"].Text);
				Assert.Equal(DialogResult.None, editor.DialogResult);
			}
			// RefreshFolders reloads the folders from the library, so the empty list shows that
			// nothing was stored.
			library.RefreshFolders();
			Assert.Empty(library.OnlineLibraryFolders);
		}
	}
}
