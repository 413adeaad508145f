using System;
using System.Collections.Generic;
using System.IO;

namespace LorvaVia.Sync
{
	/// <summary>
	/// A local folder read from disk with its files and sub-folders, keyed by name. A folder that
	/// does not exist yet is empty.
	/// </summary>
	public class LocalLibraryFolder
	{
		private string _path;
		private string _name;
		private Dictionary<string, LocalLibraryFile> _files = new Dictionary<string, LocalLibraryFile>();
		private Dictionary<string, LocalLibraryFolder> _subFolders = new Dictionary<string, LocalLibraryFolder>();

		public string Path
		{
			get { return _path; }
		}

		public string Name
		{
			get { return _name; }
		}

		public Dictionary<string, LocalLibraryFile> Files
		{
			get { return _files; }
		}

		public Dictionary<string, LocalLibraryFolder> SubFolders
		{
			get { return _subFolders; }
		}

		public LocalLibraryFolder(string path)
		{
			DirectoryInfo dir = new DirectoryInfo(path);
			_path = dir.FullName;
			_name = dir.Name;
			if (!dir.Exists) return;

			foreach (FileInfo file in dir.GetFiles())
				_files[file.Name] = new LocalLibraryFile(file);
			foreach (DirectoryInfo subDir in dir.GetDirectories())
				_subFolders[subDir.Name] = new LocalLibraryFolder(subDir.FullName);
		}
	}
}
