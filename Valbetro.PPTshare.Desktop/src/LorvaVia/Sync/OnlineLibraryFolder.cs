using System;
using System.Collections.Generic;

namespace LorvaVia.Sync
{
	/// <summary>
	/// An online folder and its files and sub-folders, keyed by name. Built from a URL alone
	/// (empty until the service is asked) or from the folder tree the LorvaVia service returns.
	/// </summary>
	public class OnlineLibraryFolder
	{
		private string _url;
		private string _name;
		private Dictionary<string, OnlineLibraryFile> _files = new Dictionary<string, OnlineLibraryFile>();
		private Dictionary<string, OnlineLibraryFolder> _subFolders = new Dictionary<string, OnlineLibraryFolder>();

		public string Url
		{
			get { return _url; }
		}

		public string Name
		{
			get { return _name; }
		}

		public Dictionary<string, OnlineLibraryFile> Files
		{
			get { return _files; }
		}

		public Dictionary<string, OnlineLibraryFolder> SubFolders
		{
			get { return _subFolders; }
		}

		public OnlineLibraryFolder(string url)
		{
			_url = url;
			// The name is the last element of the URL.
			_name = url.TrimEnd('/');
			_name = _name.Substring(_name.LastIndexOf('/') + 1);
		}

		public OnlineLibraryFolder(Valbetro.PPTshare.Desktop.LorvaViaService.OnlineLibraryFolder folder)
		{
			_url = folder.Url;
			_name = folder.Name;
			// The service may leave an empty list out, which arrives as null.
			if (folder.Files != null)
				foreach (Valbetro.PPTshare.Desktop.LorvaViaService.OnlineLibraryFile file in folder.Files)
					_files[file.Name] = new OnlineLibraryFile(file);
			if (folder.SubFolders != null)
				foreach (Valbetro.PPTshare.Desktop.LorvaViaService.OnlineLibraryFolder subFolder in folder.SubFolders)
					_subFolders[subFolder.Name] = new OnlineLibraryFolder(subFolder);
		}
	}
}
