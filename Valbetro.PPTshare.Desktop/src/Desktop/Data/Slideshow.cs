/*
 * Builds a new presentation from an ordered list of slides picked from other presentations, behind
 * one placeholder entry that the constructor puts first. Save asks for a target .ppt path. When
 * that path lies in the library folder, Save hands the list's own slide objects to a new PPT,
 * renumbering them from 1 and giving them new ids before SavePPTFile runs. SavePPTFile drives
 * PowerPoint to copy each slide or build a video slide, refreshes thumbnails on those same objects
 * and writes the file. The library record is saved only after that, so it carries the new
 * thumbnails. RemovePPTSlides drops entries taken from a given presentation.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.PowerPoint;

using Valbetro.PPTshare.Util;
using Valbetro.PPTshare.Desktop.Data;

namespace Valbetro.PPTshare.Desktop.Data
{
    public class Slideshow
    {
        #region Static initializers
        static Slideshow()
        {
            // Loaded once per type from the embedded resource and shared by every instance through
            // the static property.
            _templatePlaceholderImage =
                GraphicsHelper.GetResourceImage("Valbetro.PPTshare.Desktop.Resources.Template_DragAndDrop.png",
                                                System.Reflection.Assembly.GetExecutingAssembly());
        }
        #endregion Static initializers

        private Slide _templateSlide = null;
        private static Image _templatePlaceholderImage;
        private List<SlideshowSlide> _slides = new List<SlideshowSlide>();
        private Boolean _needToSave = false;
        private string _filename;

        #region Public properties
        public Slide TemplateSlide
        {
            get { return _templateSlide; }
            set { _templateSlide = value; }
        }

        public static Image TemplatePlaceholderImage
        {
            get { return _templatePlaceholderImage; }
            set { _templatePlaceholderImage = value; }
        }

        public List<SlideshowSlide> Slides
        {
            get { return _slides; }
            set { _slides = value; }
        }

        public Boolean NeedToSave
        {
            get { return _needToSave; }
            set { _needToSave = value; }
        }
        #endregion Public properties

        // Constructor initializes a bare Slideshow, with one placeholder slide
        public Slideshow(PPTshareLibrary Library)
        {
            #region Add "empty" slide
            // Save and SavePPTFile skip this placeholder, but it still counts in _slides.Count,
            // which is why Save treats fewer than two entries as having no real slide.
            _slides.Add(new PlaceholderSlide(null));
            #endregion Add "empty" slide
        }

        /// <summary>
        /// Produce a .ppt file, add it to the Library, and return the PPT object.
        /// </summary>
        public PPT Save()
        {
            // If there are no slides, then nothing to do
            if (_slides.Count < 2)
            {
                MessageBox.Show("The new presentation should include at least one slide", "Nothing to save");
                return null;
            }

            // See what file we want to save the new presentation to
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "PowerPoint Files (*.ppt)|*.ppt";
            fileDialog.InitialDirectory = Context.Current.Library.LibraryPath;
            Boolean check = true;
            do
            {
                // The return value of ShowDialog is ignored; an empty FileName is what ends the
                // method. The rejected-path branch clears FileName, so cancelling the re-shown
                // dialog still returns null.
                fileDialog.ShowDialog();                
                if (fileDialog.FileName == string.Empty) return null;
                
                // A case-sensitive substring test: any chosen path whose text contains the
                // templates path is refused, and the dialog is shown again.
                if (fileDialog.FileName.Contains(Context.Current.Library.TemplatesPath))
                {
                    MessageBox.Show("Templates folder is only for PowerPoint Templates" + 
                                    " (.pot) files.\nPlease choose another location.", 
                                    "Folder Not Allowed", 
                                    MessageBoxButtons.OK, 
                                    MessageBoxIcon.Warning);
                    fileDialog.FileName = string.Empty;
                    check = false;
                }
                else
                    check = true;
            } while (!check);

            Cursor.Current = Cursors.WaitCursor;

            _filename = fileDialog.FileName;
            PPT newPPT = null;

            // Only files inside the library folder get a PPT object and a database record; a file
            // saved elsewhere is just written, and Save then returns null.
            if (Context.Current.Library.IsFileInLibraryFolder(_filename))
            {
                // Create new PPT object to represent the new file
                newPPT = new PPT(Context.Current.Library);
                newPPT.NeedToSave = true;
                newPPT.Filename = _filename;
                newPPT.FolderId = Context.Current.Library.HomeId;

                // Add slides to the PPT object
                int newSlideNumber = 1;
                // These are the slideshow's own objects, not copies. After this loop their Parent,
                // Id and Number point to newPPT, and the same objects sit in newPPT.Slides keyed
                // by the new id.
                foreach (Slide slide in _slides)
                {
                    if (slide is PlaceholderSlide) continue;

                    // Set the slideshow's media files collection
                    if (slide is SlideshowSlide)
                    {
                        if (((SlideshowSlide)slide).SourceSlide is VideoSlide)
                        {
                            VideoSlide vs = (VideoSlide)((SlideshowSlide)slide).SourceSlide;
                            // Each video slide's file name is recorded in the new PPT's media
                            // collection with a null value.
                            newPPT.MediaFiles.Add(vs.VideoFilename, null);
                        }
                    }    
                    
                    slide.Parent = newPPT;
                    slide.Id = Guid.NewGuid().ToString();
                    slide.Number = newSlideNumber;
                    newSlideNumber ++;
                    newPPT.Slides.Add(slide.Id, slide);
                }

                // Save the new presentation
                SavePPTFile(_filename, newPPT);

                // Add new PPT to database
                Context.Current.Library.SavePptToLibrary(newPPT, null);
            }
            else
            {
                // With no target PPT, SavePPTFile skips the presentation thumbnail but still
                // refreshes each slide's thumbnail.
                SavePPTFile(_filename, null);
            }

            _needToSave = false;
            Cursor.Current = Cursors.Default;

            return newPPT;
        }

        /// <summary>
        /// Builds the file in PowerPoint by copying each source slide in list order, optionally
        /// applying the template slide's design. It then saves the file and closes every open
        /// presentation, also when a step fails.
        /// </summary>
        private void SavePPTFile(string Filename, PPT TargetPPT)
        {
            PowerPoint.Presentation pptShow = Context.Current.NewPPTPresentation(false);
            try
            {
                PowerPoint.Design slideDesign = null;
                // Only the Design object of the template slide is used; the template presentation
                // itself is not closed in this block.
                if (_templateSlide != null)
                {
                    PowerPoint.Presentation pptTemplate = Context.Current.OpenPPTPresentation(_templateSlide.Parent.Filename, true, true);
                    PowerPoint.Slide slide = pptTemplate.Slides[_templateSlide.Number];
                    slideDesign = slide.Design;
                }

                int count = 1;
                bool firstSlide = true;
                PowerPointHelper helper = new PowerPointHelper(Context.TempFolder);
                // The count starts at 1 and advances only for real slides. For a list of
                // placeholder, A, B, the slides get Numbers 1 and 2 and are inserted at those
                // positions, which keeps Slides[count] pointing at the slide just added.
                foreach (SlideshowSlide slide in _slides)
                {
                    // Skip "empty" slide
                    if (slide is PlaceholderSlide) continue;

                    // Set number which equals position in ppt
                    slide.Number = count;

                    // Copy slide from source ppt to temp ppt
                    Slide src = slide.SourceSlide;

                    string folder = Path.GetDirectoryName(Filename);

                    if (src is VideoSlide == false)
                    {
                        PowerPoint.Presentation pptView = Context.Current.OpenPPTPresentation(src.Parent.Filename, true, true);
                        PowerPoint.Slide slideView = pptView.Slides[src.Number];
                        // Linked media files are exported from the source presentation's folder to
                        // the output file's folder before the slide is copied in at position
                        // count.
                        helper.ExportLinkedMedia(TargetPPT, slideView, Path.GetDirectoryName(src.Parent.Filename), folder);
                        helper.CopySlide(slideView, pptShow, count, slideDesign);
                    }
                    else
                    {
                        VideoSlide video = (VideoSlide)src;

                        // The video goes next to the output file: path is the output folder plus
                        // the video's own file name.
                        string path = Path.Combine(folder, Path.GetFileName(video.VideoFilename));
                        // No copy is made when the video already lives at that path (compared
                        // ignoring case), and an existing file with the same name there is kept,
                        // not overwritten.
                        if (path.Equals(video.VideoFilename, StringComparison.CurrentCultureIgnoreCase) == false)
                        {
                            if (File.Exists(path) == false) File.Copy(video.VideoFilename, path);
                        }

                        // A title-layout slide is inserted at the slide's position; its first
                        // shape takes the video title, and the media object spans the full slide
                        // master width and height.
                        PowerPoint.Slide newSlide = pptShow.Slides.Add(slide.Number, PpSlideLayout.ppLayoutTitle);
                        newSlide.Shapes[1].TextFrame.TextRange.Text = video.Title;
                        PowerPoint.Shape media = newSlide.Shapes.AddMediaObject(path, 0, 0, pptShow.SlideMaster.Width, pptShow.SlideMaster.Height);
                        media.AnimationSettings.AdvanceMode = PpAdvanceMode.ppAdvanceOnTime;
                        media.AnimationSettings.AdvanceTime = 0;
                        media.AnimationSettings.Animate = Microsoft.Office.Core.MsoTriState.msoTrue;
                    }

                    // Capture a snapshot of the first slide as a summary
                    if (firstSlide && TargetPPT != null)
                    {
                        // The presentation thumbnail comes from the first real slide only, at a
                        // fixed 400 by 300 size, and only when a library PPT is being built.
                        TargetPPT.ThumbImage = helper.ImportSlideImage(pptShow.Slides[count], new Size(400, 300));
                        firstSlide = false;
                    }

                    // Always refresh the thumbnails
                    slide.ThumbImage = helper.ImportSlideImage(pptShow.Slides[count], global::Valbetro.PPTshare.Desktop.Properties.Settings.Default.LargeThumbSize);
                
                    // Next
                    count++;
                }

                // Save the new presentation to .ppt
                pptShow.SaveAs(Filename, PowerPoint.PpSaveAsFileType.ppSaveAsPresentation, Microsoft.Office.Core.MsoTriState.msoTrue);
            }
            finally
            {
                pptShow.Close();

                Context.Current.CloseAllPPTPresentations();
            }
        }

        public void View()
        {
            // Opens the file written by the last Save that got past the dialog; before any such
            // Save, _filename is null.
            PowerPointHelper.ViewSlideShow(_filename);
        }

        public bool RemovePPTSlides(string PPTId)
        {
            bool slideRemoved = false;
            
            // Matches are gathered first and removed afterwards, because removing from a List
            // while a foreach walks it throws InvalidOperationException. Entries with no source
            // slide are never matched.
            List<SlideshowSlide> tempSlides = new List<SlideshowSlide>();
            foreach(SlideshowSlide slide in _slides)
            {
                if (slide.SourceSlide != null)
                {
                    if (slide.SourceSlide.Parent.Id == PPTId)
                    {
                        tempSlides.Add(slide);
                    }
                }
            }

            if (tempSlides.Count > 0)
            {
                slideRemoved = true;

                foreach (SlideshowSlide slide in tempSlides)
                {
                    _slides.Remove(slide);
                }
            }

            // True when at least one slide was removed, false when none came from that
            // presentation.
            return slideRemoved;
        }
    }
}
