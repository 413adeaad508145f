/*
 * Keeps the application's shared state: one PowerPoint automation instance, the current user, the
 * library passed to the constructor, a slideshow built from it, a transfer dialog created on
 * demand, and per-user folders. Presentations opened through OpenPPTPresentation are cached by
 * file name, so later calls reuse the same COM object. InitPowerPoint runs before any new or
 * opened presentation and starts a fresh PowerPoint when there is none or it has no windows left.
 * ClosePresentation, CloseAllPPTPresentations, ClosePowerPoint and Dispose release single
 * presentations, groups of them, or the whole application.
 */
using System;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;

using Microsoft.Win32;

using _PowerPoint = Microsoft.Office.Interop.PowerPoint;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Valbetro.PPTshare.Desktop.Data
{
	public class Context
	{
		public const string NEED_FULL_VERSION_TEXT = "This feature is not supported in the free version.  Please purchase a license and activate this copy of PPTshare Desktop.";

		/// <summary>
		/// Static slot for a shared instance; nothing in this class assigns it.
		/// </summary>
		public static Context Current;
		public static bool FullAppVersion = true;
		private PowerPoint.Application _pptApp;
		private TransferManager _transferManager;
		private string _user;
		private string _userID;

		private PPTshareLibrary _library;
		/// <summary>
		/// Static, but filled by the constructor, so TempFolder returns null until the first
		/// Context is created.
		/// </summary>
		private static string _tempPath;

		private Slideshow _slideshow;
		/// <summary>
		/// Keyed by the exact file name string given to OpenPPTPresentation, so two spellings of
		/// one path get separate entries.
		/// </summary>
		private Dictionary<String, PowerPoint.Presentation> _pptPresentationsCache = new Dictionary<String, PowerPoint.Presentation>();

		public TransferManager TransferManager
		{
			get
			{
				// Created on first read; unlike ShowTransferManager, this does not replace an
				// instance that was already disposed.
				if(_transferManager == null)
					_transferManager = new TransferManager();

				return _transferManager;
			}
		}

		public string User
		{
			get
			{
				return _user;
			}
		}

		public string UserID
		{
			get
			{
				return _userID;
			}

			set
			{
				_userID = value;
			}
		}

		public PPTshareLibrary Library
		{
			get
			{
				return _library;
			}
		}

		static public string HomeFolder
		{
			get
			{
				string documentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				string rootFolder = Path.Combine(documentsFolder, "My PPTshare");

				// The folder under the user's documents is created on every read if it is missing,
				// so callers can write to the returned path at once.
				if(!Directory.Exists(rootFolder))
					Directory.CreateDirectory(rootFolder);

				return rootFolder;
			}
		}

		static public string TempFolder
		{
			get
			{
				return _tempPath;
			}
		}

		public Slideshow Slideshow
		{
			get
			{
				return _slideshow;
			}

			set
			{
				_slideshow = value;
			}
		}

		public Context(PPTshareLibrary Library)
		{
			_tempPath = GetTempFolder();

			_user = Environment.UserName;

			_library = Library;

			_slideshow = new Slideshow(_library);
		}

		/// <summary>
		/// A per-user subfolder of local application data, created if it is missing.
		/// </summary>
		static private string GetTempFolder()
		{
			string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			string tempFolder = System.IO.Path.Combine(appDataFolder, "PPTshare");

			if(!System.IO.Directory.Exists(tempFolder))
				System.IO.Directory.CreateDirectory(tempFolder);


			return tempFolder;
		}

		public PowerPoint.Presentation NewPPTPresentation(Boolean WindowVisible)
		{
			InitPowerPoint();

			// The tri-state argument decides whether the new presentation gets a window.
			if(WindowVisible)
				return _pptApp.Presentations.Add(Microsoft.Office.Core.MsoTriState.msoTrue);

			return _pptApp.Presentations.Add(Microsoft.Office.Core.MsoTriState.msoFalse);
		}

		public PowerPoint.Presentation OpenPPTPresentation(string Filename, Boolean Hidden, Boolean ReadOnly)
		{
			// ReadOnly true opens the file read-only, and Hidden true opens it without a window;
			// for example, Hidden=true with ReadOnly=false gives mode msoFalse and window
			// msoFalse.
			Microsoft.Office.Core.MsoTriState mode = Microsoft.Office.Core.MsoTriState.msoTrue;
			if(!ReadOnly)
				mode = Microsoft.Office.Core.MsoTriState.msoFalse;

			Microsoft.Office.Core.MsoTriState window = Microsoft.Office.Core.MsoTriState.msoTrue;
			if(Hidden)
				window = Microsoft.Office.Core.MsoTriState.msoFalse;

			PowerPoint.Slides s;
			// A cached presentation is probed by reading its Slides. A COMException means the COM
			// object no longer answers, so PowerPoint is restarted if needed and the file is
			// reopened in place of the old entry, using this call's mode and window settings
			// rather than those of the first open.
			if (this._pptPresentationsCache.ContainsKey(Filename))
			{
				try
				{
					s = this._pptPresentationsCache[Filename].Slides;
				}
				catch (System.Runtime.InteropServices.COMException)
				{
					// if you get here, it probably means the presentation was open
					// in PowerPoint, but then it was closed
					this.InitPowerPoint();
					this._pptPresentationsCache[Filename] =
						_pptApp.Presentations.Open(Filename, mode, Microsoft.Office.Core.MsoTriState.msoFalse, window);
				}
			}
			else
			{
				this.InitPowerPoint();
				this._pptPresentationsCache.Add(Filename,
						_pptApp.Presentations.Open(Filename, mode,
						Microsoft.Office.Core.MsoTriState.msoFalse, window));
			}
			PowerPoint.Presentation pres = this._pptPresentationsCache[Filename];

			// Puts PowerPoint in a normal window, activates each window that shows this
			// presentation, then activates the application itself.
			if (!Hidden)
			{
				// bring to front!!
				_pptApp.WindowState = PowerPoint.PpWindowState.ppWindowNormal;
				foreach (PowerPoint.DocumentWindow dw in _pptApp.Windows)
				{
					if (dw.Presentation == pres)
						dw.Activate();
				}
				_pptApp.Activate();
			}

			return pres;
		}

		public void ClosePresentation(string Filename)
		{
			// File names that are not in the cache are ignored.
			if (this._pptPresentationsCache.ContainsKey(Filename))
			{
				this._pptPresentationsCache[Filename].Close();
				this._pptPresentationsCache.Remove(Filename);
			}
		}
		
		public void CloseAllPPTPresentations()
		{
			// Runs only when PowerPoint has presentations open. Only read-only or already saved
			// presentations are closed, so unsaved edits are not thrown away, and an error on one
			// presentation is swallowed so the loop goes on. The whole cache is cleared
			// afterwards, so presentations that were left open are no longer tracked.
			if(_pptApp != null && _pptApp.Presentations.Count > 0)
			{
				foreach(PowerPoint.Presentation pres in _pptPresentationsCache.Values)
				{
					try
					{
						if(pres.ReadOnly == Microsoft.Office.Core.MsoTriState.msoTrue
							|| pres.Saved == Microsoft.Office.Core.MsoTriState.msoTrue)
						{
							pres.Close();
						}
					}
					catch
					{}
				}
				_pptPresentationsCache.Clear();
			}
		}

		public void ClosePowerPoint()
		{
			// Quits only when PowerPoint has no presentations open at all, counting those this
			// class did not open.
			if( _pptApp != null && _pptApp.Presentations.Count == 0)
			{
				_pptApp.Quit();
			}
		}

		public void InitPowerPoint()
		{
			// A running instance with no windows counts as gone; the replacement is made visible
			// but starts minimized.
			if(_pptApp == null || _pptApp.Windows.Count < 1)
			{
				_pptApp = new PowerPoint.Application();
				_pptApp.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;

				_pptApp.WindowState = PowerPoint.PpWindowState.ppWindowMinimized;
			}
		}

		public void ShowTransferManager()
		{
			// Recreates the dialog when it is missing or already disposed, then shows it modally.
			if(_transferManager == null || _transferManager.IsDisposed)
				_transferManager = new TransferManager();

			_transferManager.ShowDialog();
		}

		public void Dispose()
		{
			// Unlike ClosePowerPoint, this quits even with presentations still open, then drops
			// the reference so the next InitPowerPoint starts a new instance.
			if(_pptApp != null)
			{
				_pptApp.Quit();
				_pptApp = null;
			}
		}
	}
}
