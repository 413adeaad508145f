/*
 * Carries one file to import: its path, an optional target folder id, and whether to copy it,
 * which is true unless a constructor sets it.
 */
using System.IO;

namespace Valbetro.PPTshare.Desktop
{
	public class ImportFile
	{
		#region private fields
		private string _filename;
		private string _folderId;
		private bool _doCopy = true;
		#endregion

		#region public properties
		public string Filename 
		{
			get
			{
				return _filename;
			}

			set
			{
				_filename = value;
			}
		}
		public string FolderId 
		{
			get
			{
				return _folderId;
			}

			set
			{
				_folderId = value;
			}
		}
		public bool DoCopy
		{
			get
			{
				return _doCopy;
			}

			set
			{
				_doCopy = value;
			}
		}
		#endregion

		#region constructors
		public ImportFile( string filename,string folderId)
		{
			_filename = filename;
			_folderId = folderId;
		}
		public ImportFile( string filename,string folderId, bool doCopy)
		{
			_filename = filename;
			_folderId = folderId;
			_doCopy = doCopy;
		}
		#endregion

		/// <summary>
		/// Returns only the last path component; for example, C:\decks\q1.ppt gives q1.ppt.
		/// </summary>
		public override string ToString()
		{
			return Path.GetFileName(Filename);
		}

		/// <summary>
		/// Chains to the constructor below with a null folder id. In that constructor the bool
		/// comes before the folder id, the reverse of the other three-argument constructor.
		/// </summary>
		public ImportFile(string Filename, bool DoCopy) : this(Filename,DoCopy,null){}

		public ImportFile(string filename, bool docopy, string folderId) 
		{
			this.Filename = filename;
			this.DoCopy = docopy;
			this.FolderId = folderId;
		}
	}
}
