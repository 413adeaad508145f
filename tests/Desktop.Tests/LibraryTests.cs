/*
 * Tests the desktop library's data layer and helpers: saving and reopening a SQLite-backed
 * library, the database version check, the licence file's trial, lock and tamper handling,
 * command-line parsing, and path and URL joining. Each test builds its own library or folder
 * through TestLibrary, so the tests share no state. The first test depends on the order of its
 * steps: the deletion comes before the failing save, so the successful save after it must still
 * carry that deletion.
 */
using System;
using System.IO;
using System.Security;
using Mono.Data.Sqlite;
using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.Desktop.Util;
using Valbetro.PPTshare.Licensing;
using Xunit;

namespace Valbetro.PPTshare.Desktop.Tests
{
	public class LibraryTests
	{
		[Fact]
		public void NewLibrarySavesAndReopensItsPresentations()
		{
			PPTshareLibrary library = TestLibrary.New();
			string file = Path.Combine(library.LibraryPath, "Talk.ppt");
			File.WriteAllText(file, "[slide]\ntitle: One\n");
			// Filename is set again after AddNewPPT, and the reopen check compares the stored path
			// against this value.
			PPT ppt = library.AddNewPPT(file, false, library.HomeId);
			ppt.Filename = file;
			library.Save();
			Assert.False(library.NeedToSave);

			// Open reads the database file into a separate instance, so the assertion checks what
			// Save wrote rather than what is held in memory.
			PPTshareLibrary reopened = PPTshareLibrary.Open(library.DBFilename);
			Assert.Equal(file, reopened.PPTs[ppt.Id].Filename);

			// A save that fails (its preview cannot be written) keeps the deletion for the next save.
			library.DeletePPT(ppt);
			PPT other = library.AddNewPPT(Path.Combine(library.LibraryPath, "Other.ppt"), false, library.HomeId);
			other.Filename = Path.Combine(library.LibraryPath, "Other.ppt");
			// The thumbnail gives the save a preview to write, and a directory at the preview's
			// path makes that write fail.
			other.ThumbImage = new System.Drawing.Bitmap(4, 4);
			Directory.CreateDirectory(other.PreviewImageFile);
			// ThrowsAny accepts whatever exception type the failed write surfaces.
			Assert.ThrowsAny<Exception>(() => library.Save());
			Directory.Delete(other.PreviewImageFile);
			library.Save();
			// After the retried save, other's Id is the only key: the earlier deletion was kept,
			// and other was stored.
			Assert.Equal(new[] { other.Id }, PPTshareLibrary.Open(library.DBFilename).PPTs.Keys);
		}

		/// <summary>
		/// 2.1.0 and the two-part 3.0 pass and 2.0.9 falls below. A string that is not a version
		/// yields false rather than an exception.
		/// </summary>
		[Theory]
		[InlineData("2.1.0", true)]
		[InlineData("3.0", true)]
		[InlineData("2.0.9", false)]
		[InlineData("not a version", false)]
		public void OnlyLibrariesFromVersionTwoPointOneAreCompatible(string version, bool compatible)
		{
			// The DBVersion row in AppVars is rewritten directly through a positional ? parameter,
			// so IsCompatibleDB reads each test version from the file.
			string file = TestLibrary.New().DBFilename;
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				command.CommandText = "UPDATE AppVars SET Value = ? WHERE Name = 'DBVersion'";
				command.Parameters.Add(new SqliteParameter { Value = version });
				command.ExecuteNonQuery();
			}
			Assert.Equal(compatible, PPTshareLibrary.IsCompatibleDB(file));
		}

		[Fact]
		public void LicenceFileGivesATrialThatLocksAndRefusesAlteration()
		{
			string file = Path.Combine(TestLibrary.NewFolder(), "licence.dat");
			LicenseValidator validator = new LicenseValidator(file, "key", "app");
			// A time-limited default file starts a trial: not a full user, not locked, and less
			// than a day elapsed.
			validator.GenerateDefaultAuthFile(LicenseValidator.InitializationType.TimeLimited);
			Assert.False(validator.IsFullUser());
			Assert.False(validator.IsLockedOut());
			Assert.True(validator.GetElaspedTime().TotalDays < 1);
			Assert.False(validator.IsValidUnlockCode("someone@example.com", "not-a-code"));

			validator.LockApplication();
			// A second validator on the same file sees the lock, so the lock is stored in the file
			// and not only in the object.
			Assert.True(new LicenseValidator(file, "key", "app").IsLockedOut());

			byte[] bytes = File.ReadAllBytes(file);
			// XOR flips bits in the middle byte after the validator was built, so IsLockedOut
			// checks the file again when called and rejects it.
			bytes[bytes.Length / 2] ^= 0x5A;
			File.WriteAllBytes(file, bytes);
			Assert.Throws<SecurityException>(() => validator.IsLockedOut());
		}

		[Fact]
		public void CommandArgsReadsEveryForm()
		{
			// Covers "-a b" with a separate value, "/c:d" with a colon, "--e=f" with an equals
			// sign, a single-quoted value that loses its quotes, and a path whose colon and
			// backslashes stay intact. A bare "--flag" reads as "true", and an absent key reads as
			// null.
			CommandArgs args = new CommandArgs(new[] { "-a", "b", "/c:d", "--e=f", "-g", "'quoted value'", "-path", @"C:\Talks\a.ppt", "--flag" });
			Assert.Equal("b", args["a"]);
			Assert.Equal("d", args["c"]);
			Assert.Equal("f", args["e"]);
			Assert.Equal("quoted value", args["g"]);
			Assert.Equal(@"C:\Talks\a.ppt", args["path"]);
			Assert.Equal("true", args["flag"]);
			Assert.Null(args["missing"]);
		}

		[Fact]
		public void PathsAndUrlsJoinWithOneSeparator()
		{
			// Forward slashes become backslashes, and the doubled separator between the parts
			// collapses to one.
			Assert.Equal("a\\b\\c", PathUtil.Combine("a/b/", "/c"));
			// A leading part that repeats the base's last segment is dropped: "Docs/" + "Docs/A"
			// gives ".../Docs/A", and "Docs" alone or "" returns the base. "OldDocs" is not a
			// whole-segment match, so it is appended.
			Assert.Equal("http://h/site/Docs/A", SyncUtil.CombineUrl("http://h/site/Docs/", "Docs/A"));
			Assert.Equal("http://h/site/Docs/A", SyncUtil.CombineUrl("http://h/site/Docs", "A"));
			Assert.Equal("http://h/site/Docs", SyncUtil.CombineUrl("http://h/site/Docs", ""));
			Assert.Equal("http://h/site/Docs", SyncUtil.CombineUrl("http://h/site/Docs", "Docs"));
			Assert.Equal("http://h/Docs/OldDocs/A", SyncUtil.CombineUrl("http://h/Docs", "OldDocs/A"));
			Assert.Equal("http://h/x/f.ppt", SyncUtil.CombineUrlToFilename("http://h/x/", "f.ppt"));
			// The first URL segment "Docs" is dropped, and the rest becomes backslash path parts
			// under the library folder.
			Assert.Equal(Path.Combine("/lib", "A\\B"), SyncUtil.CombinePathWithUrl("/lib", "Docs/A/B"));
		}
	}
}
