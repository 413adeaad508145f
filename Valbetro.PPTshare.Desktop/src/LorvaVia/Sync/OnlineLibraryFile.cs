using System;

namespace LorvaVia.Sync
{
	/// <summary>
	/// An online file and, once OnlineLocation.Compare has run, how it stands against the local copy.
	/// </summary>
	public class OnlineLibraryFile
	{
		public enum SyncStatus
		{
			New,
			Updated,
			Older,
			Current
		}

		private string _name;
		private string _url;
		private DateTime _timeLastModified;
		private DateTime _localTimeLastModified;
		private SyncStatus _status = SyncStatus.New;

		public string Name
		{
			get { return _name; }
		}

		public string Url
		{
			get { return _url; }
		}

		public DateTime TimeLastModified
		{
			get { return _timeLastModified; }
		}

		public DateTime LocalTimeLastModified
		{
			get { return _localTimeLastModified; }
			set { _localTimeLastModified = value; }
		}

		public SyncStatus Status
		{
			get { return _status; }
			set { _status = value; }
		}

		public OnlineLibraryFile(Valbetro.PPTshare.Desktop.LorvaViaService.OnlineLibraryFile file)
		{
			_name = file.Name;
			_url = file.Url;
			// Local file times are local, so a UTC time from the service is turned into local time.
			// It is cut to whole seconds: the downloaded copy is given this time, and a file system
			// keeping less than 100 ns would otherwise read it back as older.
			DateTime time = file.TimeLastModified.Kind == DateTimeKind.Utc ? file.TimeLastModified.ToLocalTime() : file.TimeLastModified;
			_timeLastModified = new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond, time.Kind);
		}
	}
}
