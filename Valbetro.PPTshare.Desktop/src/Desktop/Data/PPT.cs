using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// A presentation of the library: its PPTs row (Filename is the file's full path), its slides
	/// (Slides rows) and the media files linked from it (MediaFiles rows). The first slide's picture
	/// is kept beside the file as PreviewImageFile ("deck.ppt" -> "deck.png").
	/// </summary>
	public class PPT
	{
		private PPTshareLibrary _library;
		private string _id;
		private string _filename;
		private string _folderId;
		private bool _needToSave = true;
		private bool _isLocked = false;
		private Image _thumbImage;
		private Dictionary<string, Slide> _slides = new Dictionary<string, Slide>();
		private Dictionary<string, string> _mediaFiles = new Dictionary<string, string>();

		public PPT(PPTshareLibrary Library)
		{
			_library = Library;
			_id = Guid.NewGuid().ToString();
		}

		public string Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>The file name without folder and extension.</summary>
		public string Name
		{
			get { return _filename == null ? string.Empty : Path.GetFileNameWithoutExtension(_filename); }
		}

		public string Filename
		{
			get { return _filename; }
			set { _filename = value; }
		}

		public string FolderId
		{
			get { return _folderId; }
			set { _folderId = value; }
		}

		/// <summary>True for a new entry until it is saved.</summary>
		public bool NeedToSave
		{
			get { return _needToSave; }
			set { _needToSave = value; }
		}

		public bool IsLocked
		{
			get { return _isLocked; }
			set { _isLocked = value; }
		}

		/// <summary>The first slide's picture; written to PreviewImageFile by Save.</summary>
		public Image ThumbImage
		{
			get { return _thumbImage; }
			set { _thumbImage = value; }
		}

		public string PreviewImageFile
		{
			get { return _filename == null ? string.Empty : Path.ChangeExtension(_filename, ".png"); }
		}

		public Dictionary<string, Slide> Slides
		{
			get { return _slides; }
		}

		/// <summary>Keys are the media files' full paths; values are not used.</summary>
		public Dictionary<string, string> MediaFiles
		{
			get { return _mediaFiles; }
		}

		protected virtual bool IsTemplate
		{
			get { return false; }
		}

		#region Database I/O
		/// <summary>
		/// Reads a PPTs row, then this entry's Slides rows (in slide order) and MediaFiles rows.
		/// </summary>
		public void Load(DataRow Row)
		{
			_id = Row["ID"].ToString();
			_filename = Row["Filename"].ToString();
			_folderId = Row["FolderId"] is DBNull ? null : Row["FolderId"].ToString();
			_isLocked = Convert.ToBoolean(Row["IsLocked"]);

			_slides.Clear();
			OleDbCommand cmd = new OleDbCommand("SELECT * FROM [Slides] WHERE PPTID = ? ORDER BY [Number]", _library.Connection);
			cmd.Parameters.AddWithValue("?", _id);
			DataTable slides = new DataTable();
			new OleDbDataAdapter(cmd).Fill(slides);
			foreach (DataRow slideRow in slides.Rows)
			{
				Slide slide = new Slide(this);
				slide.Load(slideRow);
				_slides.Add(slide.Id, slide);
			}

			_mediaFiles.Clear();
			cmd = new OleDbCommand("SELECT Filename FROM [MediaFiles] WHERE PPTID = ?", _library.Connection);
			cmd.Parameters.AddWithValue("?", _id);
			OleDbDataReader reader = cmd.ExecuteReader();
			while (reader.Read())
			{
				if (!_mediaFiles.ContainsKey(reader[0].ToString())) _mediaFiles.Add(reader[0].ToString(), null);
			}
			reader.Close();

			_needToSave = false;
		}

		/// <summary>
		/// Writes this entry's rows anew (its old rows are deleted first) when it has unsaved changes,
		/// and the preview image when there is one.
		/// </summary>
		public void Save(OleDbTransaction Transaction)
		{
			if (!_needToSave) return;

			DeleteRows(Transaction);

			OleDbCommand cmd = new OleDbCommand("INSERT INTO [PPTs] (ID, Filename, FolderId, IsTemplate, IsLocked) VALUES (?, ?, ?, ?, ?)", Transaction.Connection);
			cmd.Transaction = Transaction;
			cmd.Parameters.AddWithValue("?", _id);
			cmd.Parameters.AddWithValue("?", _filename);
			cmd.Parameters.AddWithValue("?", _folderId);
			cmd.Parameters.AddWithValue("?", IsTemplate);
			cmd.Parameters.AddWithValue("?", _isLocked);
			cmd.ExecuteNonQuery();

			foreach (Slide slide in _slides.Values)
			{
				if (slide.Deleted) continue;
				slide.Parent = this;
				slide.Save(Transaction);
			}

			foreach (string mediaFile in _mediaFiles.Keys)
			{
				cmd = new OleDbCommand("INSERT INTO [MediaFiles] (PPTID, Filename) VALUES (?, ?)", Transaction.Connection);
				cmd.Transaction = Transaction;
				cmd.Parameters.AddWithValue("?", _id);
				cmd.Parameters.AddWithValue("?", mediaFile);
				cmd.ExecuteNonQuery();
			}

			if (_thumbImage != null)
				_thumbImage.Save(PreviewImageFile, ImageFormat.Png);

			_needToSave = false;
		}

		/// <summary>
		/// Deletes this entry's rows. With DeleteFiles, also deletes its preview image and the media
		/// files in the library folder that no other entry of the library uses; the presentation file
		/// itself is kept.
		/// </summary>
		public void Delete(OleDbTransaction Transaction, bool DeleteFiles)
		{
			DeleteRows(Transaction);

			if (!DeleteFiles) return;
			if (File.Exists(PreviewImageFile) && !_library.IsFileUsedInLibrary(PreviewImageFile))
				File.Delete(PreviewImageFile);
			foreach (string mediaFile in _mediaFiles.Keys)
			{
				if (File.Exists(mediaFile) && _library.IsFileInLibraryFolder(mediaFile) && !_library.IsFileUsedInLibrary(mediaFile))
					File.Delete(mediaFile);
			}
		}

		private void DeleteRows(OleDbTransaction Transaction)
		{
			foreach (string sql in new string[] { "DELETE FROM [Slides] WHERE PPTID = ?", "DELETE FROM [MediaFiles] WHERE PPTID = ?", "DELETE FROM [PPTs] WHERE ID = ?" })
			{
				OleDbCommand cmd = new OleDbCommand(sql, Transaction.Connection);
				cmd.Transaction = Transaction;
				cmd.Parameters.AddWithValue("?", _id);
				cmd.ExecuteNonQuery();
			}
		}
		#endregion Database I/O

		/// <summary>
		/// Opens the presentation in PowerPoint (read-only) and shows the slide alone as a slide show,
		/// from a new presentation the slide is copied into.
		/// </summary>
		public void PreviewSlide(string SlideId)
		{
			Slide slide = _slides[SlideId];
			PowerPoint.Presentation presentation = Context.Current.OpenPPTPresentation(_filename, true, true);
			PowerPoint.Presentation preview = Context.Current.NewPPTPresentation(false);
			presentation.Slides[slide.Number].Copy();
			preview.Slides.Paste(1);
			preview.SlideShowSettings.Run();
		}
	}
}
