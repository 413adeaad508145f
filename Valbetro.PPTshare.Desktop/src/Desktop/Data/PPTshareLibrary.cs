/*
 * Loads a presentation library from its database file into in-memory dictionaries keyed by Id
 * (presentations, templates, shares, online library folders and folders), tracks unsaved changes,
 * and writes them back in a single transaction in Save. Open builds the object, whose base
 * constructor opens the connection and which creates the library folder beside the database, then
 * loads shares, presentations, templates and online libraries in that order. Folders are filled
 * only by RefreshFolders. Deletions are queued in _pptsToDelete and applied during Save, before
 * the remaining presentations and templates are written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Valbetro.PPTshare.Desktop.Data
{
	public class PPTshareLibrary : Data
	{
		private string _homeId = "a5c2bfad-296a-4ad3-8c51-eb4d9de77301";
		public string HomeId
		{
			get { return _homeId; }
		}

		private bool _needToSave = false;
		public bool NeedToSave
		{
			// True if the library's own flag is set or any presentation or share reports unsaved
			// changes.
			get
			{
				if (_needToSave) return true;
				foreach (PPT ppt in _ppts.Values)
				{
					if (ppt.NeedToSave) return true;
				}
				foreach (BITS.Share share in _shares.Values)
				{
					if (share.NeedToSave) return true;
				}
				return false;
			}
			// Sets only the library's own flag; setting false leaves the item flags alone, so the
			// getter can still return true.
			set
			{
				_needToSave = value;
			}
		}


		/// <summary>
		/// Presentations and templates removed by DeletePPT or DeleteTemplate, keyed by Id, waiting
		/// for Save to delete them from the database.
		/// </summary>
		private Dictionary<string, PPT> _pptsToDelete = new Dictionary<string, PPT>();

		private string _libraryPath;
		public string LibraryPath
		{
			get { return _libraryPath; }
			set { _libraryPath = value; }
		}

		private string _templatesPath;
		public string TemplatesPath
		{
			get { return _templatesPath; }
		}

		private Dictionary<string, PPT> _ppts = new Dictionary<string, PPT>();
		public Dictionary<string, PPT> PPTs
		{
			get { return _ppts; }
			set { _ppts = value; }
		}

		private Dictionary<string, POT> _pots = new Dictionary<string, POT>();
		public Dictionary<string, POT> POTs
		{
			get { return _pots; }
			set { _pots = value; }
		}

		private Dictionary<string, BITS.Share> _shares = new Dictionary<string, BITS.Share>();
		public Dictionary<string, BITS.Share> Shares
		{
			get { return _shares; }
			set { _shares = value; }
		}

		private Dictionary<string, PPTshareOnlineFolder> _onlineLibraryFolders = new Dictionary<string, PPTshareOnlineFolder>();
		public Dictionary<string, PPTshareOnlineFolder> OnlineLibraryFolders
		{
			get { return _onlineLibraryFolders; }
			set { _onlineLibraryFolders = value; }
		}

		private Dictionary<string, PPTshareFolder> _folders = new Dictionary<string, PPTshareFolder>();
		public Dictionary<string, PPTshareFolder> Folders
		{
			get { return _folders; }
			set { _folders = value; }
		}
				  
		private string _videoPPTFile;
		private PPT _videoPPT;
		public PPT VideoPPT
		{
			get
			{
				// Created on first use when LoadPpts found no record for this file: an empty
				// presentation is saved to Videos.ppt and registered in _ppts, so the next Save
				// writes it to the database.
				if (_videoPPT == null)
				{
					PPT newPPT = new PPT(this);
					newPPT.Filename = _videoPPTFile;
					PowerPoint.Presentation presentation = Context.Current.NewPPTPresentation(false);
					presentation.SaveAs(newPPT.Filename, PowerPoint.PpSaveAsFileType.ppSaveAsPresentation, MsoTriState.msoTrue);
					presentation.Close();
					
					_ppts.Add(newPPT.Id, newPPT);
					_videoPPT = newPPT;
				}
				return _videoPPT; 
			}
		}

		/// <summary>
		/// The base constructor opens the connection first. For example, "C:\Docs\Lib.PPTshare"
		/// gives the library path "C:\Docs\Lib_PPTshare", templates in
		/// "C:\Docs\Lib_PPTshare\Templates" and the video file "C:\Docs\Lib_PPTshare\Videos.ppt".
		/// </summary>
		public PPTshareLibrary(string DbFilename) : base(DbFilename)
		{
			_libraryPath = SetLibraryPath(DbFilename);
			_templatesPath = SetLibrarySubPath("Templates");
			_videoPPTFile = Path.Combine(_libraryPath, "Videos.ppt");
		}

		public static PPTshareLibrary Open(string LibraryFilename)
		{
			PPTshareLibrary library = new PPTshareLibrary(LibraryFilename);
			// Dictionary.Add in each loader throws if two records share an Id, which stops the
			// open.
			library.LoadShares();
			library.LoadPpts();
			library.LoadPots();
			library.LoadOnlineLibraries();
			return library;
		}
		public static PPTshareLibrary OpenDefault()
		{
			// Tries the saved default path, then a file of the same name in Context.HomeFolder,
			// and otherwise creates a new library at that home-folder path.
			string libraryFilename = Properties.Settings.Default.DefaultLibrary;
			if (File.Exists(libraryFilename)) return Open(libraryFilename);
			libraryFilename = Path.Combine(Context.HomeFolder, Path.GetFileName(libraryFilename));
			if (File.Exists(libraryFilename)) return Open(libraryFilename);
			return OpenNew(libraryFilename);
		}
		public static PPTshareLibrary OpenNew(string LibraryFilename)
		{
			// Creates the library folder ahead of the copy; the returned path is not needed here
			// because the constructor computes it again.
			SetLibraryPath(LibraryFilename);
			string templateFilename = Path.Combine(Application.StartupPath, "Template.PPTshare");
			// Copies the bundled template database from the application's startup folder;
			// File.Copy without overwrite throws if the target already exists.
			File.Copy(templateFilename, LibraryFilename);
			return Open(LibraryFilename);
		}

		protected void LoadFolders()
		{
			string SQL = "SELECT * FROM [Folders]";
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(SQL, _connection);
			DataSet dataset = new DataSet();
			dataAdapter.Fill(dataset);
			PPTshareFolder f;
			foreach (DataRow row in dataset.Tables[0].Rows)
			{
				f = new PPTshareFolder(row, this);
				_folders.Add(f.Id, f);
			}
		}
		protected void LoadPpts()
		{
			// IsTemplate splits the PPTs table: rows with false load here as PPT, rows with true
			// load in LoadPots as POT.
			string SQL = "SELECT * FROM [PPTs] WHERE IsTemplate = false";
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(SQL, _connection);
			DataSet dataset = new DataSet();
			dataAdapter.Fill(dataset);
			PPT ppt;
			foreach (DataRow row in dataset.Tables[0].Rows)
			{
				ppt = new PPT(this);
				ppt.Load(row);
				// Picks up the stored video presentation by comparing paths case-insensitively, so
				// the VideoPPT getter does not create it again.
				if (ppt.Filename.Equals(_videoPPTFile, StringComparison.OrdinalIgnoreCase))
					_videoPPT = ppt;
				_ppts.Add(ppt.Id, ppt);
			}
		}
		protected void LoadPots()
		{
			string SQL = "SELECT * FROM [PPTs] WHERE IsTemplate = true";
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(SQL, _connection);
			DataSet dataset = new DataSet();
			dataAdapter.Fill(dataset);
			POT pot;
			foreach (DataRow row in dataset.Tables[0].Rows)
			{
				pot = new POT(this);
				pot.Load(row);
				_pots.Add(pot.Id, pot);
			}
		}
		protected void LoadShares()
		{
			string SQL = "SELECT * FROM [Shares] ORDER BY ShareDate";
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(SQL, _connection);
			DataSet dataset = new DataSet();
			dataAdapter.Fill(dataset);
			BITS.Share share;
			foreach (DataRow row in dataset.Tables[0].Rows)
			{
				share = new BITS.Share();
				share.Load(row);
				_shares.Add(share.ID, share);
			}
		}
		protected void LoadOnlineLibraries()
		{
			string SQL = "SELECT * FROM [Online_Libraries] ORDER BY Name";
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter(SQL, _connection);
			DataSet dataset = new DataSet();
			dataAdapter.Fill(dataset);
			PPTshareOnlineFolder libraryFolder;
			foreach (DataRow row in dataset.Tables[0].Rows)
			{
				libraryFolder = new PPTshareOnlineFolder(row, this);
				_onlineLibraryFolders.Add(libraryFolder.Id, libraryFolder);
			}
		}

		public void RefreshFolders()
		{
			// Discards the in-memory folders and reloads both folder dictionaries from the
			// database, then has each online folder load its subfolders.
			_folders.Clear();
			LoadFolders();
			
			_onlineLibraryFolders.Clear();
			LoadOnlineLibraries();

			foreach (PPTshareOnlineFolder of in _onlineLibraryFolders.Values)
			{
				of.LoadSubFolders();
			}
		}

		public void Save()
		{
			// Shares are saved first, then queued deletions run before presentations and templates
			// are written, all in one transaction.
			OleDbTransaction trans = _connection.BeginTransaction();
			try
			{
				foreach (BITS.Share share in _shares.Values)
				{
					share.Save(trans);
				}
				foreach (PPT ppt in _pptsToDelete.Values)
				{
					ppt.Delete(trans, true);
				}

				foreach (PPT ppt in _ppts.Values)
				{
					ppt.Save(trans);
				}

				foreach (POT pot in _pots.Values)
				{
					pot.Save(trans);
				}

				trans.Commit();
				trans.Dispose();
				// Cleared only once the commit succeeds; after a rollback the deletions stay
				// pending for the next Save.
				_pptsToDelete.Clear();
				_needToSave = false;
			}
			catch (Exception exc)
			{
				// Rollback leaves every in-memory collection and flag as it was, so the same Save
				// can be retried.
				trans.Rollback();
				trans.Dispose();
				throw exc;
			}
		}

		private void DeleteSlideFromDB(string SlideName)
		{
			// OleDb binds "?" placeholders by position, not by name.
			string SQL = "DELETE FROM [Pages] WHERE PageName = ?";
			OleDbCommand cmd = new OleDbCommand(SQL);
			cmd.Parameters.Add("?", OleDbType.VarChar).Value = SlideName;
			cmd.Connection = _connection;
			cmd.ExecuteNonQuery();
		}

		private bool SlideExists(string SlideName)
		{
			OleDbCommand cmd = new OleDbCommand("SELECT PageName FROM [Pages] WHERE PageName = ?");
			cmd.Parameters.Add("?", OleDbType.VarChar).Value = SlideName;
			cmd.Connection = _connection;
			// ExecuteScalar returns null when no row matches, so any matching row gives true.
			return (cmd.ExecuteScalar() != null);
		}

		public void DeletePPT(PPT ppt)
		{
			DeletePPT(ppt.Id);
		}
		public void DeletePPT(string pptID)
		{
			// For an Id that is neither loaded nor queued, the _ppts indexer throws
			// KeyNotFoundException; for an Id that is already queued, nothing is added and Remove
			// does nothing.
			if (!_pptsToDelete.ContainsKey(pptID)) _pptsToDelete.Add(pptID, _ppts[pptID]);
			_ppts.Remove(pptID);
			_needToSave = true;
		}
		public void DeleteTemplate(POT Template)
		{
			DeleteTemplate(Template.Id);
		}
		public void DeleteTemplate(string TemplateID)
		{
			// Templates go into the same queue as presentations, so Save deletes both in one pass.
			if (!_pptsToDelete.ContainsKey(TemplateID)) _pptsToDelete.Add(TemplateID, _pots[TemplateID]);
			_pots.Remove(TemplateID);
			_needToSave = true;
		}

		public void PreviewSlide(string SlideId)
		{
			// Previews in the first presentation that holds the slide Id; if none holds it,
			// nothing happens.
			foreach (PPT ppt in _ppts.Values)
			{
				if (ppt.Slides.ContainsKey(SlideId))
				{
					ppt.PreviewSlide(SlideId);
					return;
				}
			}
		}

		private static string SetLibraryPath(string LibraryFilename)
		{
			// Static so OpenNew can create the folder before any instance exists; the folder name
			// is the file name without its extension plus "_PPTshare".
			string LibraryFolderName = Path.GetFileNameWithoutExtension(LibraryFilename) + "_PPTshare";
			string LibraryPath = Path.Combine(Directory.GetParent(LibraryFilename).ToString(), LibraryFolderName);
			if (!Directory.Exists(LibraryPath)) Directory.CreateDirectory(LibraryPath);
			return LibraryPath;
		}

		private string SetLibrarySubPath(string SubFolderName)
		{
			string path = Path.Combine(_libraryPath, SubFolderName);
			if (!Directory.Exists(path)) Directory.CreateDirectory(path);
			return path;
		}

		public bool IsFileInLibraryFolder(string Filename)
		{
			// The folder's name is matched with its closing separator, so "C:\lib\x_PPTshare"
			// does not match "C:\lib\x_PPTshare2\a.ppt".
			return Filename.ToLower().Contains(_libraryPath.ToLower() + Path.DirectorySeparatorChar);
		}

		public PPT GetPptByNameAndFolderId(string Name, string FolderId)
		{
			foreach (PPT ppt in _ppts.Values)
			{
				// The name is compared case-insensitively under the current culture, while
				// FolderId must match exactly; the first match in enumeration order is returned.
				if (ppt.Name.Equals(Name, StringComparison.CurrentCultureIgnoreCase))
				{
					if (ppt.FolderId == FolderId)
						return ppt;
				}
			}
			return null;
		}
		public PPT GetPptByFilename(string Filename)
		{
			foreach (PPT ppt in _ppts.Values)
			{
				if (ppt.Filename.Equals(Filename, StringComparison.CurrentCultureIgnoreCase))
					return ppt;
			}
			return null;
		}

		public POT GetTemplateByName(string Name)
		{
			foreach (POT pot in _pots.Values)
			{
				if (pot.Name.Equals(Name, StringComparison.CurrentCultureIgnoreCase))
					return pot;
			}
			return null;
		}

		public void SavePptToLibrary(PPT ppt, OleDbTransaction Transaction)
		{
			// The match is by file name, so a new object for a file already in the library
			// replaces the old entry.
			PPT existingPpt = GetPptByFilename(ppt.Filename);
			// A transaction passed in is committed or rolled back, and disposed, here, so the
			// caller must not commit it again.
			if (Transaction == null) Transaction = _connection.BeginTransaction();
			try
			{
				if (existingPpt != null)
				{
					// The earlier entry with the same file name is removed from the database, and
					// from the dictionary once the new one is committed.
					existingPpt.Delete(Transaction, false);
				}

				ppt.Save(Transaction);
				Transaction.Commit();
				Transaction.Dispose();
				// The dictionary changes only after commit, so a rollback leaves _ppts unchanged.
				if (existingPpt != null) _ppts.Remove(existingPpt.Id);
				ppt.NeedToSave = false;
				// Added only after commit, replacing an entry of the same Id.
				_ppts[ppt.Id] = ppt;
			}
			catch (Exception ex)
			{
				Transaction.Rollback();
				Transaction.Dispose();
				throw ex;
			}
		}
		public PPT AddNewPPT(string Filename, bool OverwriteExisting, string FolderId)
		{
			PPT newPPT = new PPT(this);
			PPT existingPPT = GetPptByFilename(Filename);
			if ((!OverwriteExisting) && (existingPPT != null)) throw new Exception(string.Format("PPT named {0} already exists.", Filename));
			if (existingPPT != null)
			{
				// When an existing entry is overwritten, the new object inherits its Id and
				// folder, and the FolderId argument is ignored.
				newPPT.Id = existingPPT.Id;
				newPPT.FolderId = existingPPT.FolderId;
				if (_ppts.ContainsKey(newPPT.Id)) _ppts[newPPT.Id] = newPPT;
			}
			else
			{
				newPPT.FolderId = FolderId;
				_ppts.Add(newPPT.Id, newPPT);
			}
			return newPPT;
		}
		public POT AddNewTemplate(string Name, bool OverwriteExisting)
		{
			POT newPOT = new POT(this);
			POT existingPOT = GetTemplateByName(Name);
			if ((!OverwriteExisting) && (existingPOT != null)) throw new Exception(string.Format("Template named {0} already exists.", Name));
			if (existingPOT != null)
			{
				newPOT.Id = existingPOT.Id;
				// The replacement keeps the old Id, so Save writes it over the existing template
				// record.
				_pots[newPOT.Id] = newPOT;
			}
			else _pots.Add(newPOT.Id, newPOT);
			return newPOT;
		}

		public void AddShare(BITS.Share NewShare)
		{
			// A share whose Id is already present is not replaced, but the library is still marked
			// as needing a save.
			if (!_shares.ContainsKey(NewShare.ID)) _shares.Add(NewShare.ID, NewShare);
			_needToSave = true;
		}

		public bool IsFileUsedInLibrary(string Filename)
		{
			foreach (PPT ppt in _ppts.Values)
			{
				// File and preview paths are compared case-insensitively; media files are looked
				// up by key with the comparer of that dictionary.
				if (ppt.Filename.Equals(Filename, StringComparison.CurrentCultureIgnoreCase)) return true;
				if (ppt.PreviewImageFile.Equals(Filename, StringComparison.CurrentCultureIgnoreCase)) return true;
				if (ppt.MediaFiles.ContainsKey(Filename)) return true;
			}
			foreach (POT pot in _pots.Values)
			{
				if (pot.Filename.Equals(Filename, StringComparison.CurrentCultureIgnoreCase)) return true;
				if (pot.PreviewImageFile.Equals(Filename, StringComparison.CurrentCultureIgnoreCase)) return true;
				if (pot.MediaFiles.ContainsKey(Filename)) return true;
			}
			return false;
		}

		public static bool IsCompatibleDB(string DbFilename)
		{
			// Opens a connection to the file, closed again once read, which also creates the
			// library folders if they are missing.
			PPTshareLibrary library = new PPTshareLibrary(DbFilename);
			string SQL = "SELECT Value FROM [AppVars] WHERE Name = 'DBVersion'";
			OleDbCommand cmd = new OleDbCommand(SQL, library.Connection);
			OleDbDataReader reader = cmd.ExecuteReader();
			try
			{
				if (reader.HasRows)
				{
					reader.Read();
					try
					{
						// A value such as "2.0.5" gives false and "3.0" gives true; text that is
						// not a version throws here and gives false, as does a missing DBVersion
						// row.
						Version v = new Version(reader[0].ToString());
						if (v < new Version("2.1.0")) return false;
						return true;
					}
					catch
					{
						return false;
					}
				}
				else return false;
			}
			finally
			{
				reader.Close();
				// Closes the shared connection, so this temporary library object cannot be used
				// afterwards.
				library.Connection.Close();
			}
		}
	}
}
