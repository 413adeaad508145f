using System;
using System.IO;

namespace LorvaVia.Sync
{
	/// <summary>
	/// A local file; OnlineLocation's reverse pass marks it Delete when it is no longer online.
	/// </summary>
	public class LocalLibraryFile
	{
		public enum SyncStatus
		{
			Current,
			Delete
		}

		private string _name;
		private DateTime _timeLastModified;
		private SyncStatus _status = SyncStatus.Current;

		public string Name
		{
			get { return _name; }
		}

		public DateTime TimeLastModified
		{
			get { return _timeLastModified; }
		}

		public SyncStatus Status
		{
			get { return _status; }
			set { _status = value; }
		}

		public LocalLibraryFile(FileInfo file)
		{
			_name = file.Name;
			_timeLastModified = file.LastWriteTime;
		}
	}
}
