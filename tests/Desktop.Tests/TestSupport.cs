using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.Desktop.Properties;
using Valbetro.PPTshare.Server;
using Xunit;

// The tests share Context.Current and the server's port, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Valbetro.PPTshare.Desktop.Tests
{
	/// <summary>A new library made from Template.PPTshare in a temporary folder, set as the program's current one.</summary>
	public static class TestLibrary
	{
		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "pptshare-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static PPTshareLibrary New()
		{
			PPTshareLibrary library = PPTshareLibrary.OpenNew(Path.Combine(NewFolder(), "Test.PPTshare"));
			Context.Current = new Context(library);
			return library;
		}
	}

	/// <summary>The tests' App.config settings (the service URLs), put into Settings.Default.</summary>
	public static class TestSettings
	{
		// Mono's settings provider reads the entry program's config, never the tests' (under the runner: none), and Reload()
		// takes the values from there again: each test applies them, read from the file (saving settings drops the
		// section from the loaded configuration).
		public static void Apply()
		{
			XmlDocument config = new XmlDocument();
			config.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
			foreach (XmlElement setting in config.SelectNodes("//applicationSettings/*/setting"))
				Settings.Default[setting.GetAttribute("name")] = setting.InnerText.Trim();
		}
	}

	/// <summary>Answers the modal windows (dialogs, message boxes) that a call opens.</summary>
	public static class Dialogs
	{
		// Answers the modal windows that open while the action runs, one step per window, in order; one more is closed and fails the test.
		public static void Answer(Action action, params Action<Form>[] steps)
		{
			int next = 0, more = 0;
			Form current = null;
			Timer timer = new Timer { Interval = 150 };
			timer.Tick += delegate
			{
				if (current != null && current.Visible) return;
				current = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal);
				if (current != null && next < steps.Length) steps[next++](current);
				else if (current != null) { more++; current.Close(); }
			};
			timer.Start();
			try { action(); }
			finally { timer.Dispose(); }
			Assert.Equal(steps.Length, next);
			Assert.Equal(0, more);
		}
	}

	/// <summary>The stand-in server on the port that the tests' App.config names, with a site user.</summary>
	public class ServerFixture : IDisposable
	{
		public readonly string Root = TestLibrary.NewFolder();
		private readonly StandInServer _server;

		public ServerFixture()
		{
			File.WriteAllText(Path.Combine(Root, "users.txt"), "alice:secret\ntransfer@example.com:<PASSWORD>\n");
			_server = new StandInServer(18090, 12525, Root);
			_server.Start();
		}

		public void Dispose()
		{
			_server.Stop();
		}
	}
}
