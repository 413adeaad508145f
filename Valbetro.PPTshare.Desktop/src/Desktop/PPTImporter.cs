/*
 * Imports the PowerPoint and video files listed in ImportFiles, starting the first time the form
 * is activated. ProcessImportFiles sorts the list by file extension and hands each group to
 * ImportPPTFiles and then ImportVideoFiles. Those methods work out a target path, ask the user
 * about open or conflicting files, then register or copy each file. For each presentation that is
 * not read-only, every slide's thumbnail, title, notes and text are read through PowerPoint
 * automation into a PPT object, and the presentation is saved to the target path. All work runs
 * synchronously on the UI thread, so the progress helpers repaint the form after each update.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.IO;
using System.Drawing;

using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Core = Microsoft.Office.Core;

using Valbetro.PPTshare.Util;
using Valbetro.PPTshare.Desktop.Data;

namespace Valbetro.PPTshare.Desktop
{
    public partial class PPTImporter : Form
    {
        /// <summary>
        /// Set when the form is first activated, so that later activations do not start a second
        /// import.
        /// </summary>
        private bool _importStarted = false;
        /// <summary>
        /// Must be assigned through ImportFiles before the form is activated, because
        /// ProcessImportFiles enumerates it without a null check.
        /// </summary>
        private List<ImportFile> _importFiles = null;

        public PPTImporter()
        {
            InitializeComponent();

            // Clears the designer's placeholder texts so that the labels stay blank until a file
            // or slide is being processed.
            lblImportFile.Text = string.Empty;
            lblSlideNumber.Text = string.Empty;
            lblSlideTitle.Text = string.Empty;
            lblStatus.Text = string.Empty;
            // Finish stays hidden until ProcessImportFiles reaches its end, so the user cannot
            // close the form partway through an import.
            btnFinishImport.Visible = false;
        }

        private void ImportProgress_Load(object sender, EventArgs e)
        {
            // Resets the guard on load, so that the next Activated event triggers the import.
            _importStarted = false;
        }

        public List<ImportFile> ImportFiles 
        {
            get { return _importFiles; }
            set { _importFiles = value; }
        }

        public void ProcessImportFiles()
        {
            // The wait cursor and the Refresh are needed because this method blocks the UI thread
            // until every file is processed.
            Cursor.Current = Cursors.WaitCursor;
            this.Refresh();

            // Extensions are compared in lower case, so ".PPT" is treated as a presentation; files
            // with any other extension fall through the switch and are ignored.
            List<ImportFile> PPTList = new List<ImportFile>();
            List<ImportFile> VideoList = new List<ImportFile>();
            foreach (ImportFile file in _importFiles)
            {
                switch (Path.GetExtension(file.Filename).ToLower())
                {
                    case ".ppt":
                    case ".pps":
                    case ".pot":
                        PPTList.Add(file);
                        break;

                    case ".wmv":
                    case ".mp4":
                    case ".mpeg":
                    case ".mpg":
                    case ".avi":
                        VideoList.Add(file);
                        break;
                };
            }

            // Presentations are imported before videos, and the title bar shows which phase is
            // running.
            this.Text = "Importing PPTs";
            ImportPPTFiles(PPTList);

            this.Text = "Importing Videos";
            ImportVideoFiles(VideoList);

            this.Text = "Import Complete";
            // Fills the bar on completion, whatever value the per-slide counting reached.
            progressBar1.Value = progressBar1.Maximum;
            lblStatus.Text = "Import Complete";
            btnFinishImport.Visible = true;
            Cursor.Current = Cursors.Default;
        }

        ////////////////////
        //
		private void ImportPPTFiles(List<ImportFile> SourceFiles)
        {
            if (SourceFiles.Count == 0)
                return;

            // Allows 20 progress steps per presentation as an estimate; ImportSlideProgress raises
            // the maximum when a deck has more slides.
            InitializeProgress(SourceFiles.Count * 20);

			string path = String.Empty;
			// Temporary path for thumbnails generation
			PowerPointHelper pptHelper = new PowerPointHelper(Context.TempFolder);

			PPTshareLibrary library = Context.Current.Library;
            foreach (ImportFile file in SourceFiles)
            {
                // Only .pot files count as templates; they are registered with AddNewTemplate and
                // stored under TemplatesPath.
                bool isTemplate = Path.GetExtension(file.Filename).Equals(".pot", StringComparison.CurrentCultureIgnoreCase);

                lblImportFile.Text = StringUtility.ShowPathSubString(file.Filename, 70);

                // validate target folder
                string sourcepath = Path.GetDirectoryName(file.Filename);
				// Files that are not copied stay in their own folder, so targetPath ends up equal
				// to the source path, and the overwrite prompt and the copy below are skipped.
				if (!file.DoCopy)
                    path = sourcepath;
                else
                {
                    if (isTemplate)
                        path = library.TemplatesPath;
                    else
                        path = library.LibraryPath;
                }

                // validate target filename
                string filename = Path.GetFileName(file.Filename);
                string targetPath = Path.Combine(path, filename);

                // Verify file is not locked.
                bool processFile = true;
                bool fileIsLocked = false;
                // Keeps prompting while the file is open and the user chooses Retry; choosing
                // Cancel leaves fileIsLocked true, and the file is skipped.
                while (processFile)
                {
                    if (FileIOHelper.IsFileOpen(file.Filename))
                    {
                        fileIsLocked = true;
                        DialogResult rs = MessageBox.Show(file.ToString() + " can not be processed because it is currently open.  Please close the file and click Retry", "File cannot be imported", MessageBoxButtons.RetryCancel);
                        if (rs == DialogResult.Retry)
                            processFile = true;
                        else
                            processFile = false;
                    }
                    else
                    {
                        processFile = false;
                        fileIsLocked = false;
                    }
                }
                if (fileIsLocked)
                    continue;

				// Check if file already exists, ask to overwrite
                // Skip it if it is shared at the same slot.
                if (!targetPath.Equals(file.Filename, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Yes keeps targetPath and overwrites the existing file, No switches to a
                    // non-conflicting name, and Cancel skips this file entirely.
                    if (File.Exists(targetPath))
                    {
                        DialogResult rs = MessageBox.Show(
							string.Format("The file, {0}, already exists in the library. Do you wish to overwrite?", filename),
							"File already exists", MessageBoxButtons.YesNoCancel);
                        if (rs == DialogResult.No)  //No - change name and copy file
                            targetPath = FileIOHelper.ResolveConflictingFileName(targetPath);
                        else if (rs == DialogResult.Cancel) //Cancel - skip copying file
                            continue;
                    }
                }
                ProgressMessage("Registering slides into library...");

                // Create the PPT object in the library
                PPT ppt = null;
                // The title passed to AddNewTemplate comes from the final target name, which may
                // have been renamed after a conflict.
                string safeTitle = Path.GetFileNameWithoutExtension(targetPath);
				if(isTemplate) ppt = Context.Current.Library.AddNewTemplate(safeTitle, true);
				else ppt = Context.Current.Library.AddNewPPT(targetPath, true, file.FolderId);
                ppt.Filename = targetPath;
                ppt.NeedToSave = true;
				// Opens the source file rather than the target, which is written later by SaveAs
				// or File.Copy.
				PowerPoint.Presentation presentation = Context.Current.OpenPPTPresentation(file.Filename, true, false);

                bool generateThumb = true;

                // Check whether PPT is locked or not
                if (presentation.ReadOnly == Core.MsoTriState.msoTrue)
                    ppt.IsLocked = true;
                else
                {
                    // Preprocess PPT file to export linked media
                    // And walk over all slides in the presentation
                    foreach (PowerPoint.Slide slide in presentation.Slides)
                    {
                        // Linked media for each slide are exported from the source folder into the
                        // target folder, so the links still resolve at the new location.
                        pptHelper.ExportLinkedMedia(ppt, slide, sourcepath, path);

						// Only the first slide supplies the presentation's own 400x300 thumbnail.
						if (generateThumb)
						{
							ppt.ThumbImage = pptHelper.ImportSlideImage(slide, new Size(400, 300));
							generateThumb = false;
						}

                        Data.Slide swiftSlide = new Data.Slide(ppt);
                        swiftSlide.Number = slide.SlideNumber;
                        swiftSlide.ThumbImage = pptHelper.ImportSlideImage(slide, Desktop.Properties.Settings.Default.LargeThumbSize);
                        // The slide is keyed by its Id; title, notes and content are filled in
                        // after it has been added.
                        ppt.Slides.Add(swiftSlide.Id, swiftSlide);
                        swiftSlide.Title = this.GetSlideTitle(slide);
                        swiftSlide.SpeakerNotes = this.GetSpeakerNotes(slide);
                        swiftSlide.Content = this.GetContent(slide);
						
						// Each slide advances the progress bar by one step and shows its title,
						// number and thumbnail.
						ImportSlideProgress(swiftSlide.Title, swiftSlide.Number, swiftSlide.ThumbImage);
                    }
                }

                // For files that are not copied, the source's last write time is read before
                // SaveAs rewrites the file, so it can be restored at the end.
                DateTime fileDate = DateTime.Now;
                if (!file.DoCopy){
                    FileInfo fi = new FileInfo(file.Filename);
                    fileDate = fi.LastWriteTime;
                }

                if (!ppt.IsLocked)
                {
                    // The third argument asks PowerPoint to embed TrueType fonts in the saved
                    // file.
                    presentation.SaveAs(targetPath, PowerPoint.PpSaveAsFileType.ppSaveAsPresentation, Core.MsoTriState.msoTrue);
                    Context.Current.CloseAllPPTPresentations();

                }
                else
                {
                    // Unable to save the repaired PPT, so close it and take the original 
                    Context.Current.CloseAllPPTPresentations();

                    // A read-only presentation is copied unchanged, and only when it is going into
                    // the library and not onto its own path.
                    if(file.DoCopy){

                        // Copy the original only to library path only if source file is locked
                        // and not being shared at the same slot.
                        if (!targetPath.Equals(file.Filename, StringComparison.CurrentCultureIgnoreCase))
                            File.Copy(file.Filename, targetPath, true);
                    }
                }

                // Restores the timestamp captured above, so saving in place does not show the file
                // as modified.
                if (!file.DoCopy)
                    File.SetLastWriteTime(file.Filename, fileDate);
            }
        }

        private void ImportVideoFiles(List<ImportFile> SourceFiles)
        {
            if (SourceFiles.Count == 0)
                return;

            InitializeProgress(SourceFiles.Count);

            // Videos always go to LibraryPath; the DoCopy flag plays no part here.
            string path = Context.Current.Library.LibraryPath;
            foreach (ImportFile file in SourceFiles)
            {
                lblImportFile.Text = file.Filename;

                string sourcepath = Directory.GetParent(file.Filename).ToString();
                string filename = Path.GetFileName(file.Filename);
                string targetPath = Path.Combine(path, filename);

				// A video that is already at its library path needs no copy and no prompt.
				if (!file.Filename.Equals(targetPath, StringComparison.CurrentCultureIgnoreCase))
				{
					ProgressMessage("Copying video file into library...");
					if (File.Exists(targetPath))
					{
						DialogResult rs = MessageBox.Show(
							string.Format("The file, {0}, already exists in the library. Do you wish to overwrite?", filename),
							"File already exists", MessageBoxButtons.YesNoCancel);
						// Same choices as for presentations: No renames the target, Cancel skips
						// the file, and Yes lets the copy below overwrite it.
						if (rs == DialogResult.No)
							targetPath = FileIOHelper.ResolveConflictingFileName(targetPath);
						else if (rs == DialogResult.Cancel)
							continue;
					}

					File.Copy(file.Filename, targetPath, true);
				}
            }
        }

        #region Get Slide Information
        // Get Title from slide
        private string GetSlideTitle(PowerPoint.Slide Slide)
        {
            // Each MsoTriState check guards the next property access, so the title text is read
            // only when a title with text exists; otherwise an empty string is returned.
            if (Slide.Shapes.HasTitle == Core.MsoTriState.msoTrue &&
                Slide.Shapes.Title.HasTextFrame == Core.MsoTriState.msoTrue &&
                Slide.Shapes.Title.TextFrame.HasText == Core.MsoTriState.msoTrue)
                return Slide.Shapes.Title.TextFrame.TextRange.Text.Replace('\v', '\n');
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns the text of the first body placeholder on the notes page that has text, or an
        /// empty string if there is none.
        /// </summary>
        private string GetSpeakerNotes(PowerPoint.Slide Slide)
        {
            foreach (PowerPoint.Shape shape in Slide.NotesPage.Shapes)
            {
                if (shape.Type == Core.MsoShapeType.msoPlaceholder && shape.PlaceholderFormat.Type == PowerPoint.PpPlaceholderType.ppPlaceholderBody)
                {
                    if (shape.HasTextFrame == Core.MsoTriState.msoTrue && shape.TextFrame.HasText == Core.MsoTriState.msoTrue)
                        return shape.TextFrame.TextRange.Text.Replace('\v', '\n');
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Concatenates the text of placeholders, text boxes and tables, adding a space after each
        /// piece; all other shape types add nothing.
        /// </summary>
        private string GetContent(PowerPoint.Slide Slide)
        {
            StringBuilder content = new StringBuilder();

            foreach (PowerPoint.Shape shape in Slide.Shapes)
            {
                switch (shape.Type)
                {
                    case Core.MsoShapeType.msoPlaceholder:
                    case Core.MsoShapeType.msoTextBox:
                        try
                        {
                            if (shape.HasTextFrame == Core.MsoTriState.msoTrue)
                                content.Append(shape.TextFrame.TextRange.Text.Replace('\v', '\n') + " ");
                        }
                        catch { }
                        break;

                    // Table cells are read row by row with PowerPoint's 1-based indices, so a 2x2
                    // table holding a, b, c and d yields "a b c d ".
                    case Core.MsoShapeType.msoTable:
                        try 
                        {
                            for (int row = 1; row <= shape.Table.Rows.Count; row++)
                            {
                                for (int col = 1; col <= shape.Table.Columns.Count; col++)
                                {
                                    PowerPoint.Cell cell = shape.Table.Cell(row, col);
                                    // Unlike the other text, cell text keeps its vertical tabs; if
                                    // a cell throws, the catch keeps the cells already appended
                                    // and skips the rest of that table.
                                    content.Append(cell.Shape.TextFrame.TextRange.Text + " ");
                                } //for cell
                            } //for row
                        }
                        catch { }
                        break;

                    case Core.MsoShapeType.msoScriptAnchor:
                        break;

                    default:
                        break;
                }
            }
            return content.ToString();
        }
        #endregion
        //
        ////////////////////

        /////////////////////
        //
        internal void InitializeProgress(int MaxValue)
        {
            // Sets only the maximum; the current value is left as it is.
            progressBar1.Maximum = MaxValue;
            this.Refresh();
        }

        internal void ImportSlideProgress(string SlideTitle, int SlideNumber, Image SlideThumbnail)
        {
            lblSlideTitle.Text = "Title: " + SlideTitle;
            lblSlideNumber.Text = "Slide " + SlideNumber.ToString();
            picBoxThumbnail.Image = SlideThumbnail;
			// If a deck has more slides than estimated, the maximum grows by 10 beyond the new
			// value: with a maximum of 40, step 41 raises it to 51.
			int newValue = progressBar1.Value + 1;
			if (newValue > progressBar1.Maximum)
				progressBar1.Maximum = newValue + 10;
			progressBar1.Value = newValue;
            this.Refresh();
        }

        internal void ProgressMessage(string Message)
        {
            lblStatus.Text = Message;
            this.Refresh();
        }
        //
        /////////////////////////

        private void ImportProgress_Activated(object sender, EventArgs e)
        {
            // Activated fires each time the form regains focus, so this flag lets the import run
            // only once.
            if(!_importStarted){
                _importStarted = true;
                ProcessImportFiles();
            }
        }

        private void btnFinishImport_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
