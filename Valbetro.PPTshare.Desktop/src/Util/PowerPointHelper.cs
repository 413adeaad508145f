/*
 * Wraps PowerPoint automation for slide images, linked media, slide copying and slide shows.
 * ImportSlideImage and CopySlide both write a PNG to the same temp path fixed in the constructor,
 * so calls on one instance must not overlap. ExportLinkedMedia copies a slide's linked media into
 * a target folder, relinks the shapes to the copies and records them on a PPT object. CopySlide
 * pastes a slide into another presentation and, without a design template, rebuilds its look shape
 * by shape. ViewSlideShow opens a file for viewing according to its extension.
 */
using System;
using System.Diagnostics;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Valbetro.PPTshare.Desktop.Util;
using System.IO;
using Valbetro.PPTshare.Desktop.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Valbetro.PPTshare.Util
{
    // * This class provides convenient methods to access the PowerPoint object model.
    public class PowerPointHelper
    {
        /// <summary>
        /// Temp PNG path shared by ImportSlideImage and the picture-background case of CopySlide;
        /// each export overwrites it.
        /// </summary>
        String _tempExportImageFilename;

        public PowerPointHelper(String TempWorkingFolder)
        {
            _tempExportImageFilename = Path.Combine(TempWorkingFolder, "slide.png");
        }

        /// <summary>
        /// Renders the slide at the requested pixel size through the temp file and returns a Bitmap
        /// that the caller owns and must dispose.
        /// </summary>
        public System.Drawing.Image ImportSlideImage(PowerPoint.Slide SourceSlide, System.Drawing.Size ImageSize)
        {
            // export the image to a temp file in the TempWorkingFolder
            SourceSlide.Export(_tempExportImageFilename, "png", ImageSize.Width, ImageSize.Height);

            // read in the exported image
            FileStream imageFile = new FileStream(_tempExportImageFilename, FileMode.Open, FileAccess.Read);
            // The image is copied, so the returned Image does not depend on the stream, which is
            // closed right after loading.
            Image streamImage = Image.FromStream(imageFile);
            Image returnImage = new Bitmap(streamImage);

            // clean up
            streamImage.Dispose();
            imageFile.Close();

            return returnImage;
        }

        /// <summary>
        /// For each media shape on the slide, finds its linked file, copies it into TargetFolder
        /// (asking before it overwrites), points the shape at the copy and adds the copy to
        /// TargetPPT's media list. TargetPPT may be null, and then only the copy and relink happen.
        /// </summary>
        public void ExportLinkedMedia(PPT TargetPPT, PowerPoint.Slide SourceSlide, string SourceFolder, string TargetFolder)
        {
            // * export media linked to master ppt to export folder
            foreach (PowerPoint.Shape shape in SourceSlide.Shapes)
            {
                if (shape.Type == Microsoft.Office.Core.MsoShapeType.msoMedia)
                {
                    try
                    {
                        string filename = shape.LinkFormat.SourceFullName;
                        string shortname = Path.GetFileName(filename);
                        try
                        {
                            // If the linked path no longer exists, looks for a file of the same
                            // name in SourceFolder; if neither exists, or the check throws, the
                            // shape is skipped.
                            if (!File.Exists(filename))
                            {
                                filename = Path.Combine(SourceFolder, shortname);
                                if (!File.Exists(filename))
                                {
                                    continue;
                                }
                            }
                        }
                        catch
                        {
                            continue;
                        }

                        string fullpathdest = Path.Combine(TargetFolder, shortname);
                        // When the file already sits at the destination (compared ignoring case),
                        // nothing is copied or relinked, but it is still added to the media list
                        // below.
                        if (!filename.Equals(fullpathdest, StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (File.Exists(fullpathdest))
                            {
                                DialogResult res = MessageBox.Show(String.Format("The media file, {0}, already exists in the library. This file may be used by other presentations.  Do you wish to overwrite?", shortname), "File already exists", MessageBoxButtons.YesNo);
                                // Answering Yes keeps the same path, and the copy overwrites the
                                // existing file; answering No switches the destination to the name
                                // returned by FileIOHelper.ResolveConflictingFileName.
                                if (res == DialogResult.No)
                                    fullpathdest = FileIOHelper.ResolveConflictingFileName(fullpathdest);
                            }

                            try
                            {
                                // Overwrite is true so that a Yes answer takes effect; a failed
                                // copy skips the shape without relinking or listing it.
                                System.IO.File.Copy(filename, fullpathdest, true);
                            }
                            catch
                            {
                                continue;
                            }

                            // Relinks only after a successful copy, so the shape points at a file
                            // that now exists.
                            shape.LinkFormat.SourceFullName = fullpathdest;
                        }

                        // * add to media file list if not already there
                        if (TargetPPT != null && !TargetPPT.MediaFiles.ContainsKey(fullpathdest))
                        {
                            // Keys are full destination paths with null values; NeedToSave marks
                            // the PPT object as changed.
                            TargetPPT.MediaFiles.Add(fullpathdest, null);
                            TargetPPT.NeedToSave = true;
                        }

                    }
                    catch (System.Runtime.InteropServices.COMException coe)
                    {
                        // A COM failure on one shape is written to debug output, and the loop
                        // moves on to the next shape.
                        Debug.WriteLine(coe.Message);
                    }
                }
            }

        }


        // * copy a source slide to a target ppt
        public void CopySlide(PowerPoint.Slide SourceSlide, PowerPoint.Presentation TargetPPT, int TargetSlideNumber, PowerPoint.Design DesignTemplate)
        {

            // Copy puts the slide on the clipboard and Paste inserts it at TargetSlideNumber, so
            // this replaces the clipboard contents.
            SourceSlide.Copy();
            PowerPoint.SlideRange newslides = TargetPPT.Slides.Paste(
                        TargetSlideNumber);

            // A supplied design template is applied on its own; none of the shape, color or
            // background copying below runs.
            if (DesignTemplate != null)
            {
                newslides.Design = DesignTemplate;
            }
            else
            {
                // apply master design to shapes
                newslides.Design = SourceSlide.Design;
                // Pairs pasted shapes with source shapes by index, which relies on the paste
                // keeping the same shape order and count; e.g. pasted shape 3 takes the font size
                // and geometry of source shape 3.
                for (int i = 1; i <= newslides.Shapes.Count; i++)
                {
                    PowerPoint.Shape shape = newslides.Shapes[i];
                    PowerPoint.Shape sourcemasterShape = SourceSlide.Shapes[i];

                    switch (shape.Type)
                    {
                        case Microsoft.Office.Core.MsoShapeType.msoPlaceholder:
                        case Microsoft.Office.Core.MsoShapeType.msoTextBox:
                            try
                            {
                                // Only positive font sizes are copied; errors are swallowed so one
                                // text shape does not stop the others.
                                if (sourcemasterShape.TextFrame.TextRange.Font.Size > 0)
                                    shape.TextFrame.TextRange.Font.Size = sourcemasterShape.TextFrame.TextRange.Font.Size;
                            }
                            catch
                            {
                            }
                            break;
                        case Microsoft.Office.Core.MsoShapeType.msoTable:
                            try
                            {
                                // Copies font size cell by cell, using the pasted table's row and
                                // column counts to index the source table; any error abandons the
                                // rest of this table.
                                for (int rowcount = 1; rowcount <= shape.Table.Rows.Count; rowcount++)
                                {
                                    for (int colcount = 1; colcount <= shape.Table.Columns.Count; colcount++)
                                    {
                                        PowerPoint.Cell cell = shape.Table.Cell(rowcount, colcount);
                                        PowerPoint.Cell sourceCell = sourcemasterShape.Table.Cell(rowcount, colcount);
                                        if (sourceCell.Shape.TextFrame.TextRange.Font.Size > 0)
                                            cell.Shape.TextFrame.TextRange.Font.Size = sourceCell.Shape.TextFrame.TextRange.Font.Size;
                                    }
                                }
                            }
                            catch
                            {
                            }
                            break;
                        case Microsoft.Office.Core.MsoShapeType.msoScriptAnchor:
                            break;
                    }

                    // Position and size are copied for every shape type, including those the
                    // switch leaves alone.
                    shape.Top = sourcemasterShape.Top;
                    shape.Left = sourcemasterShape.Left;
                    shape.Height = sourcemasterShape.Height;
                    shape.Width = sourcemasterShape.Width;
                }

                // * apply color scheme
                newslides.ColorScheme = SourceSlide.ColorScheme;

                // When the source uses the master background there is no slide-specific background
                // to copy, so the method ends here.
                if (SourceSlide.FollowMasterBackground == Microsoft.Office.Core.MsoTriState.msoTrue)
                    return;

                //         * apply background
                newslides.FollowMasterBackground = Microsoft.Office.Core.MsoTriState.msoFalse;
                newslides.Background.Fill.Visible = SourceSlide.Background.Fill.Visible;

                newslides.Background.Fill.ForeColor = SourceSlide.Background.Fill.ForeColor;
                newslides.Background.Fill.BackColor = SourceSlide.Background.Fill.BackColor;
                switch (SourceSlide.Background.Fill.Type)
                {
                    case Microsoft.Office.Core.MsoFillType.msoFillTextured:
                        switch (SourceSlide.Background.Fill.TextureType)
                        {
                            case Microsoft.Office.Core.MsoTextureType.msoTexturePreset:
                                newslides.Background.Fill.PresetTextured(SourceSlide.Background.Fill.PresetTexture);
                                break;
                            // User-defined textures, like msoFillBackground further down, keep
                            // only the visibility and colors set above.
                            case Microsoft.Office.Core.MsoTextureType.msoTextureUserDefined:
                                break;
                        }
                        break;
                    case Microsoft.Office.Core.MsoFillType.msoFillSolid:
                        // Transparency is reset to 0 before Solid, so a solid source background
                        // comes out fully opaque.
                        newslides.Background.Fill.Transparency = 0;
                        newslides.Background.Fill.Solid();
                        break;
                    case Microsoft.Office.Core.MsoFillType.msoFillPicture:
                        // Picture fills are copied by exporting the source background as a PNG
                        // sized to the target's slide master, loading it as the new fill's picture
                        // and then deleting the temp file.
                        SourceSlide.Background.Export(_tempExportImageFilename, 
                            PowerPoint.PpShapeFormat.ppShapeFormatPNG, 
                            Convert.ToInt32(TargetPPT.SlideMaster.Width), 
                            Convert.ToInt32(TargetPPT.SlideMaster.Height), 
                            PowerPoint.PpExportMode.ppRelativeToSlide);
                        newslides.Background.Fill.UserPicture(_tempExportImageFilename);
                        File.Delete(_tempExportImageFilename);
                        break;
                    case Microsoft.Office.Core.MsoFillType.msoFillPatterned:
                        newslides.Background.Fill.Patterned(SourceSlide.Background.Fill.Pattern);
                        break;
                    case Microsoft.Office.Core.MsoFillType.msoFillGradient:
                        switch (SourceSlide.Background.Fill.GradientColorType)
                        {
                            case Microsoft.Office.Core.MsoGradientColorType.msoGradientTwoColors:
                                newslides.Background.Fill.TwoColorGradient(SourceSlide.Background.Fill.GradientStyle, SourceSlide.Background.Fill.GradientVariant);
                                break;
                            case Microsoft.Office.Core.MsoGradientColorType.msoGradientPresetColors:
                                newslides.Background.Fill.PresetGradient(SourceSlide.Background.Fill.GradientStyle, SourceSlide.Background.Fill.GradientVariant, SourceSlide.Background.Fill.PresetGradientType);
                                break;
                            case Microsoft.Office.Core.MsoGradientColorType.msoGradientOneColor:
                                newslides.Background.Fill.OneColorGradient(SourceSlide.Background.Fill.GradientStyle, SourceSlide.Background.Fill.GradientVariant, SourceSlide.Background.Fill.GradientDegree);
                                break;
                        }
                        break;
                    case Microsoft.Office.Core.MsoFillType.msoFillBackground:
                        break;
                }
            }
        }

        // This method opens up a ppt file as a slide show and lets the user view it.
        public static void ViewSlideShow(string Filename)
        {
            PowerPoint.Presentation showPres;
            if (File.Exists(Filename))
            {
                switch (Path.GetExtension(Filename).ToLower())
                {
                    case ".ppt":
                        // A .ppt is opened through the shared Context and its slide show is
                        // started; a .pps is handed to the shell's file association.
                        showPres = Context.Current.OpenPPTPresentation(Filename, true, true);
                        showPres.SlideShowSettings.Run();
                        break;
                    case ".pps":
                        Process.Start(Filename);
                        break;
                }
            }
        }
    }
}
