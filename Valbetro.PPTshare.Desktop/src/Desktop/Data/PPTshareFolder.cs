using System;
using System.Collections.Generic;
using System.Data;

namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// A sub-folder of an online library (a Folders row). RelativePath is relative to the online
	/// library's local folder; its presentations are the library's PPTs whose FolderId is its Id.
	/// </summary>
	public class PPTshareFolder
	{
		protected string _id;
		protected string _name;
		protected bool _display = true;
		protected string _relativePath;
		protected string _onlineLibraryId;
		protected string _parentId;
		protected PPTshareLibrary _data;
		private Dictionary<string, PPTshareFolder> _subFolders = new Dictionary<string, PPTshareFolder>();

		public PPTshareFolder(DataRow Row, PPTshareLibrary Library)
		{
			_data = Library;
			_id = Row["Id"].ToString();
			_name = Row["Name"].ToString();
			_display = Convert.ToBoolean(Row["Display"]);
			_relativePath = Row["RelativePath"] is DBNull ? string.Empty : Row["RelativePath"].ToString();
			_onlineLibraryId = Row["OnlineLibraryId"] is DBNull ? null : Row["OnlineLibraryId"].ToString();
			_parentId = Row["ParentId"] is DBNull ? null : Row["ParentId"].ToString();
		}

		protected PPTshareFolder(PPTshareLibrary Library)
		{
			_data = Library;
		}

		public string Id
		{
			get { return _id; }
		}

		public string Name
		{
			get { return _name; }
		}

		public bool Display
		{
			get { return _display; }
		}

		public string RelativePath
		{
			get { return _relativePath; }
		}

		/// <summary>The Id of the online library the folder belongs to; null for an online library itself.</summary>
		public string OnlineLibraryId
		{
			get { return _onlineLibraryId; }
		}

		/// <summary>The Id of the parent folder; null for a folder directly under its online library.</summary>
		public string ParentId
		{
			get { return _parentId; }
		}

		public PPTshareLibrary Data
		{
			get { return _data; }
		}

		public Dictionary<string, PPT> PPTs
		{
			get
			{
				Dictionary<string, PPT> ppts = new Dictionary<string, PPT>();
				foreach (PPT ppt in _data.PPTs.Values)
				{
					if (ppt.FolderId == _id) ppts.Add(ppt.Id, ppt);
				}
				return ppts;
			}
		}

		/// <summary>Sub-folders by Id.</summary>
		public Dictionary<string, PPTshareFolder> SubFolders
		{
			get { return _subFolders; }
		}
	}
}
