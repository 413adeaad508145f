/*
 * Runs the main window of a desktop tool that keeps a library of slide decks, templates and video
 * files and builds a slideshow out of their slides. Main checks the license and runs the form. Its
 * Load handler opens the most recent library, and OpenLibrary installs a new Context.Current,
 * which the handlers then read for the library, the slideshow and the transfer manager. Selecting
 * a tree node calls DrawFiles to fill the file list. Selecting a file there fills the slide list
 * and the details panel, or loads a video into the preview player. Slides reach the footer grid by
 * drag and drop inside a SlideWrapper; each slide sits on an even grid column, and the drop
 * handlers turn columns back into list indexes. The NeedToSave flags on the library and the
 * slideshow drive the save prompts shown when opening or creating a library, starting a new
 * slideshow and exiting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Specialized;
using System.Threading;

using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.Licensing;
using Valbetro.PPTshare.Util;

using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Grid;
using WMPLib;

namespace Valbetro.PPTshare.Desktop
{
    public class PPTshareDesktop : Form
    {
        /// <summary>
        /// Used as the caption of the warning shown when a video is dropped on the template box.
        /// </summary>
        private const string APPNAME = "PPTshare Desktop";
        /// <summary>
        /// Chooses which rows DisplayFileDetails shows: Ppt shows the slide count, number, title
        /// and notes rows, and Video hides them all.
        /// </summary>
        private enum FileType { Ppt, Video }

        #region Properties

        private string _lastFileWatched;
        private DateTime _lastTimeWatched;
        /// <summary>
        /// One watcher instance shared by every StartPowerPointFileWatcher call, so each call
        /// replaces the Path set by the one before.
        /// </summary>
        private FileSystemWatcher _watcher = new FileSystemWatcher();
        private XPTaskBarItem _templateListSelectedItem;
        /// <summary>
        /// The single sorter used by the slide list. ColumnClick changes its column, order and sort
        /// type, and DrawSlideLibrary detaches it while filling the list and reattaches it
        /// afterwards.
        /// </summary>
        private ListViewColumnSorter _lvColumnSorter = new ListViewColumnSorter();
        #endregion

        #region Controls

        /// <summary>
        /// One dialog instance serves both opening a library and importing files, which is why
        /// OpenLibrary resets it and OpenImportFile clears its FileName before use.
        /// </summary>
        private OpenFileDialog openFileDialog1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem uploadLinearPresentationToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem mnuAboutApp;
        private ToolStrip toolStripMain;
        private ToolStripButton toolStripBtnFileOpen;
        private ImageList imageList2;
        private Panel FooterPanel;
        private StatusStrip statusStrip1;
        private XPTaskBar xpTaskBar1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStrip toolStripSlideShow;
        private ContextMenuStrip contextMenuSlideview;
        private ToolStripMenuItem contextViewLargeThumbs;
        private ToolStripMenuItem importFilesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ImageList imageList1;
        private ImageList imageList3;
        private XPTaskBarBox taskbarBoxPPTFiles;
        private XPTaskBarBox taskBoxHowTo;
        private ContextMenuStrip contextMenuLinearList;
        private ToolStripMenuItem mnuDeleteLinearSlide;
        private ToolStripButton btnSave;
        private ToolStripMenuItem contextViewDetails;
        private ContextMenuStrip TemplatesMenuStrip;
        private ToolStripMenuItem importTemplateFile;
        private ContextMenuStrip contextPPTFiles;
        private ToolStripMenuItem mnuRefreshPPTFile;
        private ToolStripMenuItem menuEditPPT;
        private ListView lvSlideLibrary;
        private ToolStripMenuItem menuRecent;
        private ToolStripMenuItem mnuNewLibrary;
        private ToolStripButton btnNewSlideshow;
        private ToolStripButton btnSaveSlideshow;
        private ToolStripDropDownButton toolView;
        private ToolStripMenuItem toolViewLargeThumbs;
        private ToolStripMenuItem toolViewDetails;
        private ToolStripTextBox tbSearch;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem mnuDeletePPT;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mnuViewInPowerPoint;
        private XPTaskBarBox xpTaskBarBox1;
        private GradientPanel importDropPanel;
        private Panel panelPPTFileLibrary;
        private ListView lvPPTFileLibrary;
        private ToolStripMenuItem mnuSearchPPTs;
        private ToolStripButton btnViewSlideshow;
        private ToolStripMenuItem mnuViewSlideThumbnails;
        private ToolStripMenuItem mnuViewSlideDetails;
        /// <summary>
        /// The slideshow strip in the footer. Column 0 is the row header, slide k is drawn on
        /// column 2k+2, the odd columns between slides are spacers, and only row 2 holds pictures.
        /// </summary>
        private GridControl gridLinearList;
        private Panel TemplateDropPanel;
        private Panel panelDropTemplateInner;
        private XPTaskBarBox taskBarBoxTemplates;
        private Panel panel2;
        private ListView lvTemplatesLibrary;
        private Panel panel1;
        private ListView listView1;
        private ContextMenuStrip contextPOTLibrary;
        private ToolStripMenuItem mnuRefreshTemplate;
        private ToolStripMenuItem mnuEditTemplate;
        private ToolStripMenuItem mnuDeleteTemplate;
        private ContextMenuStrip contextTemplateBox;
        private ToolStripMenuItem mnuClearTemplateBox;
        private ToolStripButton btnClearTemplate;
        private ToolStripMenuItem mnuProvideFeedback;
        private ToolStripMenuItem mnuSharePPT;
        private ToolStripMenuItem mnuViewTransferManager;
        private ToolStripButton btnShare;
        private ToolStripMenuItem mnuViewShareHistory;
        private ToolStripButton btnViewShareHistory;
        private ToolStripMenuItem mnuViewSlideshow;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem mnuOnlineHelp;
        private ToolStripMenuItem mnuCheckForUpdate;
        private ToolStripButton btnOnlineLibrary;
        /// <summary>
        /// The library tree. The handlers find its built-in nodes by their Name values, and they
        /// read online folders from each node's Tag.
        /// </summary>
        private TreeView tvLibraries;
        private ToolStrip toolStrip1;
        private ToolStripButton btnCheckForUpdates;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton btnAddLocation;
        private ToolStripButton btnEditLocation;
        private ToolStripButton btnDeleteLocation;
        /// <summary>
        /// The file list for the selected tree node. Each real item has a subitem named FileType
        /// (PPT, POT or MEDIA) that the selection, drag and right-click handlers switch on.
        /// </summary>
        private ListView lvFiles;
        private ImageList ilFolders;
        private ImageList ilFiles;
        private ColumnHeader Filename;
        private ContextMenuStrip cmOnlineLocations;
        private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private ToolStripMenuItem goToSiteFolderToolStripMenuItem;
        private ToolStripMenuItem editLocationToolStripMenuItem;
        private ToolStripMenuItem deleteLocationToolStripMenuItem;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private Splitter splitter1;
        private ImageList ilSlideTypes;
        private ContextMenuStrip contextVideoFile;
        private ToolStripMenuItem mnuViewVideo;
        private ToolStripMenuItem mnuDeleteVideo;
        private Panel panel3;
        private Label label1;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private PictureBox pictureBox1;
        private Panel panelInfo;
        private ToolStripMenuItem synchronizationOptionsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSplitButton btnSearch;
        private ToolStripMenuItem btnMatchCase;
        private ToolStripMenuItem btnSearchFilename;
        private ToolStripMenuItem btnSearchTitle;
        private ToolStripMenuItem btnSearchSlideContent;
        private ToolStripMenuItem btnSearchSpeakerNotes;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem btnSearchAll;
        private ToolStripSeparator toolStripSeparator10;
        /// <summary>
        /// Video preview that shares its panel with lvSlideLibrary. Whichever of the two was last
        /// brought to the front is the one the user sees.
        /// </summary>
        private AxWMPLib.AxWindowsMediaPlayer wmpPreview;
        private Panel panelDetailSlider;
        private PictureBox pictureBox2;
        private Label lblSlideNumber;
        private Label lblFileSize;
        private Label lblSlideTitle;
        private Label lblFilename;
        private Label lblSlides;
        private Label lblSpeakerNotes;
        private PictureBox pbFilename;
        private PictureBox pbInformationTitle;
        private PictureBox pbSlideNumber;
        private PictureBox pbSpeakerNotes;
        private PictureBox pbSlideTitle;
        private PictureBox pbSlideInformation;
        private PictureBox pbTotalSlides;
        private PictureBox pbSize;
        private PictureBox pbFileIcon;
        private PictureBox pbClearTemplate;
        private ToolTip ttRemoveTemplate;
        private IContainer components;
        #endregion

        #region Application Event Handlers

        /// <summary>
        /// Only builds the controls. No library is open until the Load event runs
        /// OpenMostRecentLibrary.
        /// </summary>
        public PPTshareDesktop()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The image lists, context menus and tooltip are created with this.components as their
        /// container, so disposing it releases them. Controls in the Controls collection are
        /// disposed by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, suspends layout on each container and calls BeginInit on the
        /// controls that support it, sets properties, wires events and then resumes layout. Layout
        /// therefore runs once, with the final sizes. The form's controls are docked in reverse
        /// order of addition, so the menu and toolbars take the top edge, the status strip, footer
        /// and splitter take the bottom, and splitContainer1, added first, fills the space that is
        /// left.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PPTshareDesktop));
            this.openFileDialog1 = new OpenFileDialog();
            this.menuStrip1 = new MenuStrip();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.mnuNewLibrary = new ToolStripMenuItem();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.mnuSearchPPTs = new ToolStripMenuItem();
            this.importFilesToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.menuRecent = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.viewToolStripMenuItem = new ToolStripMenuItem();
            this.mnuViewSlideThumbnails = new ToolStripMenuItem();
            this.mnuViewSlideDetails = new ToolStripMenuItem();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.mnuViewTransferManager = new ToolStripMenuItem();
            this.mnuViewShareHistory = new ToolStripMenuItem();
            this.toolsToolStripMenuItem = new ToolStripMenuItem();
            this.uploadLinearPresentationToolStripMenuItem = new ToolStripMenuItem();
            this.optionsToolStripMenuItem = new ToolStripMenuItem();
            this.synchronizationOptionsToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.mnuOnlineHelp = new ToolStripMenuItem();
            this.mnuCheckForUpdate = new ToolStripMenuItem();
            this.mnuProvideFeedback = new ToolStripMenuItem();
            this.mnuAboutApp = new ToolStripMenuItem();
            this.toolStripMain = new ToolStrip();
            this.toolStripBtnFileOpen = new ToolStripButton();
            this.btnSave = new ToolStripButton();
            this.toolView = new ToolStripDropDownButton();
            this.toolViewLargeThumbs = new ToolStripMenuItem();
            this.toolViewDetails = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.btnShare = new ToolStripButton();
            this.btnViewShareHistory = new ToolStripButton();
            this.btnOnlineLibrary = new ToolStripButton();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.btnSearch = new ToolStripSplitButton();
            this.btnMatchCase = new ToolStripMenuItem();
            this.toolStripSeparator10 = new ToolStripSeparator();
            this.btnSearchFilename = new ToolStripMenuItem();
            this.btnSearchTitle = new ToolStripMenuItem();
            this.btnSearchSlideContent = new ToolStripMenuItem();
            this.btnSearchSpeakerNotes = new ToolStripMenuItem();
            this.toolStripSeparator9 = new ToolStripSeparator();
            this.btnSearchAll = new ToolStripMenuItem();
            this.tbSearch = new ToolStripTextBox();
            this.imageList2 = new ImageList(this.components);
            this.FooterPanel = new Panel();
            this.gridLinearList = new GridControl();
            this.contextMenuLinearList = new ContextMenuStrip(this.components);
            this.mnuDeleteLinearSlide = new ToolStripMenuItem();
            this.TemplateDropPanel = new Panel();
            this.pbClearTemplate = new PictureBox();
            this.panelDropTemplateInner = new Panel();
            this.contextTemplateBox = new ContextMenuStrip(this.components);
            this.mnuClearTemplateBox = new ToolStripMenuItem();
            this.toolStripSlideShow = new ToolStrip();
            this.btnNewSlideshow = new ToolStripButton();
            this.btnSaveSlideshow = new ToolStripButton();
            this.btnViewSlideshow = new ToolStripButton();
            this.btnClearTemplate = new ToolStripButton();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.xpTaskBar1 = new XPTaskBar();
            this.xpTaskBarBox1 = new XPTaskBarBox();
            this.importDropPanel = new GradientPanel();
            this.taskbarBoxPPTFiles = new XPTaskBarBox();
            this.panelPPTFileLibrary = new Panel();
            this.lvPPTFileLibrary = new ListView();
            this.contextPPTFiles = new ContextMenuStrip(this.components);
            this.mnuRefreshPPTFile = new ToolStripMenuItem();
            this.menuEditPPT = new ToolStripMenuItem();
            this.mnuDeletePPT = new ToolStripMenuItem();
            this.mnuSharePPT = new ToolStripMenuItem();
            this.mnuViewSlideshow = new ToolStripMenuItem();
            this.imageList1 = new ImageList(this.components);
            this.imageList3 = new ImageList(this.components);
            this.taskBarBoxTemplates = new XPTaskBarBox();
            this.panel2 = new Panel();
            this.lvTemplatesLibrary = new ListView();
            this.contextPOTLibrary = new ContextMenuStrip(this.components);
            this.mnuRefreshTemplate = new ToolStripMenuItem();
            this.mnuEditTemplate = new ToolStripMenuItem();
            this.mnuDeleteTemplate = new ToolStripMenuItem();
            this.TemplatesMenuStrip = new ContextMenuStrip(this.components);
            this.importTemplateFile = new ToolStripMenuItem();
            this.lvSlideLibrary = new ListView();
            this.contextMenuSlideview = new ContextMenuStrip(this.components);
            this.contextViewLargeThumbs = new ToolStripMenuItem();
            this.contextViewDetails = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.mnuViewInPowerPoint = new ToolStripMenuItem();
            this.taskBoxHowTo = new XPTaskBarBox();
            this.panel1 = new Panel();
            this.listView1 = new ListView();
            this.tvLibraries = new TreeView();
            this.ilFolders = new ImageList(this.components);
            this.lvFiles = new ListView();
            this.Filename = new ColumnHeader();
            this.ilFiles = new ImageList(this.components);
            this.toolStrip1 = new ToolStrip();
            this.btnCheckForUpdates = new ToolStripButton();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.btnAddLocation = new ToolStripButton();
            this.btnEditLocation = new ToolStripButton();
            this.btnDeleteLocation = new ToolStripButton();
            this.cmOnlineLocations = new ContextMenuStrip(this.components);
            this.checkForUpdatesToolStripMenuItem = new ToolStripMenuItem();
            this.goToSiteFolderToolStripMenuItem = new ToolStripMenuItem();
            this.editLocationToolStripMenuItem = new ToolStripMenuItem();
            this.deleteLocationToolStripMenuItem = new ToolStripMenuItem();
            this.splitContainer1 = new SplitContainer();
            this.splitContainer2 = new SplitContainer();
            this.panel3 = new Panel();
            this.label1 = new Label();
            this.pictureBox1 = new PictureBox();
            this.splitter1 = new Splitter();
            this.panelDetailSlider = new Panel();
            this.panelInfo = new Panel();
            this.pbFileIcon = new PictureBox();
            this.pbSlideNumber = new PictureBox();
            this.pbSpeakerNotes = new PictureBox();
            this.pbSlideTitle = new PictureBox();
            this.pbSlideInformation = new PictureBox();
            this.pbTotalSlides = new PictureBox();
            this.pbSize = new PictureBox();
            this.pbFilename = new PictureBox();
            this.pbInformationTitle = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.lblSlideNumber = new Label();
            this.lblFileSize = new Label();
            this.lblSlideTitle = new Label();
            this.lblFilename = new Label();
            this.lblSlides = new Label();
            this.lblSpeakerNotes = new Label();
            this.wmpPreview = new AxWMPLib.AxWindowsMediaPlayer();
            this.ilSlideTypes = new ImageList(this.components);
            this.contextVideoFile = new ContextMenuStrip(this.components);
            this.mnuViewVideo = new ToolStripMenuItem();
            this.mnuDeleteVideo = new ToolStripMenuItem();
            this.ttRemoveTemplate = new ToolTip(this.components);
            this.menuStrip1.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.FooterPanel.SuspendLayout();
            this.contextMenuLinearList.SuspendLayout();
            this.TemplateDropPanel.SuspendLayout();
            ((ISupportInitialize)(this.pbClearTemplate)).BeginInit();
            this.contextTemplateBox.SuspendLayout();
            this.toolStripSlideShow.SuspendLayout();
            ((ISupportInitialize)(this.gridLinearList)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.xpTaskBar1.SuspendLayout();
            this.xpTaskBarBox1.SuspendLayout();
            this.taskbarBoxPPTFiles.SuspendLayout();
            this.panelPPTFileLibrary.SuspendLayout();
            this.contextPPTFiles.SuspendLayout();
            this.taskBarBoxTemplates.SuspendLayout();
            this.panel2.SuspendLayout();
            this.contextPOTLibrary.SuspendLayout();
            this.TemplatesMenuStrip.SuspendLayout();
            this.taskBoxHowTo.SuspendLayout();
            this.panel1.SuspendLayout();
            this.contextMenuSlideview.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.cmOnlineLocations.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelInfo.SuspendLayout();
            ((ISupportInitialize)(this.pbFileIcon)).BeginInit();
            ((ISupportInitialize)(this.pbSlideNumber)).BeginInit();
            ((ISupportInitialize)(this.pbSpeakerNotes)).BeginInit();
            ((ISupportInitialize)(this.pbSlideTitle)).BeginInit();
            ((ISupportInitialize)(this.pbSlideInformation)).BeginInit();
            ((ISupportInitialize)(this.pbTotalSlides)).BeginInit();
            ((ISupportInitialize)(this.pbSize)).BeginInit();
            ((ISupportInitialize)(this.pbFilename)).BeginInit();
            ((ISupportInitialize)(this.pbInformationTitle)).BeginInit();
            ((ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.contextVideoFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripMenuItem1,
            this.viewToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1200, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnuNewLibrary,
            this.openToolStripMenuItem,
            this.mnuSearchPPTs,
            this.importFilesToolStripMenuItem,
            this.toolStripSeparator2,
            this.saveToolStripMenuItem,
            this.toolStripSeparator3,
            this.menuRecent,
            this.toolStripSeparator4,
            this.exitToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(37, 20);
            this.toolStripMenuItem1.Text = "&File";
            // 
            // mnuNewLibrary
            // 
            this.mnuNewLibrary.Name = "mnuNewLibrary";
            this.mnuNewLibrary.Size = new Size(220, 22);
            this.mnuNewLibrary.Text = "&New Library...";
            this.mnuNewLibrary.Click += new EventHandler(this.mnuNewLibrary_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.O)));
            this.openToolStripMenuItem.Size = new Size(220, 22);
            this.openToolStripMenuItem.Text = "&Open Library...";
            this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripMenuItem_Click);
            // 
            // mnuSearchPPTs
            // 
            this.mnuSearchPPTs.Name = "mnuSearchPPTs";
            this.mnuSearchPPTs.Size = new Size(220, 22);
            this.mnuSearchPPTs.Text = "Search for &PowerPoints...";
            this.mnuSearchPPTs.Click += new EventHandler(this.mnuSearchPPTs_Click);
            // 
            // importFilesToolStripMenuItem
            // 
            this.importFilesToolStripMenuItem.Name = "importFilesToolStripMenuItem";
            this.importFilesToolStripMenuItem.Size = new Size(220, 22);
            this.importFilesToolStripMenuItem.Text = "&Import Files...";
            this.importFilesToolStripMenuItem.Click += new EventHandler(this.importFilesToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(217, 6);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
            this.saveToolStripMenuItem.Size = new Size(220, 22);
            this.saveToolStripMenuItem.Text = "&Save Library";
            this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(217, 6);
            // 
            // menuRecent
            // 
            this.menuRecent.Name = "menuRecent";
            this.menuRecent.Size = new Size(220, 22);
            this.menuRecent.Text = "&Recent Libraries";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(217, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(220, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnuViewSlideThumbnails,
            this.mnuViewSlideDetails,
            this.toolStripSeparator6,
            this.mnuViewTransferManager,
            this.mnuViewShareHistory});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new Size(44, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // mnuViewSlideThumbnails
            // 
            this.mnuViewSlideThumbnails.Checked = true;
            this.mnuViewSlideThumbnails.CheckState = CheckState.Checked;
            this.mnuViewSlideThumbnails.Name = "mnuViewSlideThumbnails";
            this.mnuViewSlideThumbnails.Size = new Size(180, 22);
            this.mnuViewSlideThumbnails.Text = "Slide &Thumbnails";
            this.mnuViewSlideThumbnails.Click += new EventHandler(this.mnuViewSlideThumbnails_Click);
            // 
            // mnuViewSlideDetails
            // 
            this.mnuViewSlideDetails.Name = "mnuViewSlideDetails";
            this.mnuViewSlideDetails.Size = new Size(180, 22);
            this.mnuViewSlideDetails.Text = "Slide &Details";
            this.mnuViewSlideDetails.Click += new EventHandler(this.mnuViewSlideDetails_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new Size(177, 6);
            // 
            // mnuViewTransferManager
            // 
            this.mnuViewTransferManager.Name = "mnuViewTransferManager";
            this.mnuViewTransferManager.Size = new Size(180, 22);
            this.mnuViewTransferManager.Text = "Transfer &Manager";
            this.mnuViewTransferManager.Click += new EventHandler(this.mnuViewTransferManager_Click);
            // 
            // mnuViewShareHistory
            // 
            this.mnuViewShareHistory.Name = "mnuViewShareHistory";
            this.mnuViewShareHistory.Size = new Size(180, 22);
            this.mnuViewShareHistory.Text = "Share &History";
            this.mnuViewShareHistory.Click += new EventHandler(this.mnuViewShareHistory_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.uploadLinearPresentationToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.synchronizationOptionsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new Size(46, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // uploadLinearPresentationToolStripMenuItem
            // 
            this.uploadLinearPresentationToolStripMenuItem.Name = "uploadLinearPresentationToolStripMenuItem";
            this.uploadLinearPresentationToolStripMenuItem.Size = new Size(220, 22);
            this.uploadLinearPresentationToolStripMenuItem.Text = "&Share PowerPoint...";
            this.uploadLinearPresentationToolStripMenuItem.Click += new EventHandler(this.uploadLinearPresentationToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new Size(220, 22);
            this.optionsToolStripMenuItem.Text = "&Options...";
            this.optionsToolStripMenuItem.Click += new EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // synchronizationOptionsToolStripMenuItem
            // 
            this.synchronizationOptionsToolStripMenuItem.Name = "synchronizationOptionsToolStripMenuItem";
            this.synchronizationOptionsToolStripMenuItem.Size = new Size(220, 22);
            this.synchronizationOptionsToolStripMenuItem.Text = "S&ynchronization Options...";
            this.synchronizationOptionsToolStripMenuItem.Click += new EventHandler(this.synchronizationOptionsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnuOnlineHelp,
            this.mnuCheckForUpdate,
            this.mnuProvideFeedback,
            this.mnuAboutApp});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // mnuOnlineHelp
            // 
            this.mnuOnlineHelp.Name = "mnuOnlineHelp";
            this.mnuOnlineHelp.Size = new Size(220, 22);
            this.mnuOnlineHelp.Text = "Online &Help";
            this.mnuOnlineHelp.Click += new EventHandler(this.mnuOnlineHelp_Click);
            // 
            // mnuCheckForUpdate
            // 
            this.mnuCheckForUpdate.Name = "mnuCheckForUpdate";
            this.mnuCheckForUpdate.Size = new Size(220, 22);
            this.mnuCheckForUpdate.Text = "&Check for Update";
            this.mnuCheckForUpdate.Click += new EventHandler(this.mnuCheckForUpdate_Click);
            // 
            // mnuProvideFeedback
            // 
            this.mnuProvideFeedback.Name = "mnuProvideFeedback";
            this.mnuProvideFeedback.Size = new Size(220, 22);
            this.mnuProvideFeedback.Text = "Provide &Feedback...";
            this.mnuProvideFeedback.Click += new EventHandler(this.mnuProvideFeedback_Click);
            // 
            // mnuAboutApp
            // 
            this.mnuAboutApp.Name = "mnuAboutApp";
            this.mnuAboutApp.Size = new Size(220, 22);
            this.mnuAboutApp.Text = "&About PPTshare Desktop";
            this.mnuAboutApp.Click += new EventHandler(this.mnuAboutApp_Click);
            // 
            // toolStripMain
            // 
            this.toolStripMain.ImageList = this.imageList2;
            this.toolStripMain.Items.AddRange(new ToolStripItem[] {
            this.toolStripBtnFileOpen,
            this.btnSave,
            this.toolView,
            this.toolStripSeparator5,
            this.btnShare,
            this.btnViewShareHistory,
            this.btnOnlineLibrary,
            this.toolStripSeparator8,
            this.btnSearch,
            this.tbSearch});
            this.toolStripMain.Location = new Point(0, 24);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new Size(1200, 25);
            this.toolStripMain.TabIndex = 1;
            this.toolStripMain.Text = "toolStripMain";
            // 
            // toolStripBtnFileOpen
            // 
            this.toolStripBtnFileOpen.Name = "toolStripBtnFileOpen";
            this.toolStripBtnFileOpen.Size = new Size(82, 22);
            this.toolStripBtnFileOpen.Text = "Open Library";
            this.toolStripBtnFileOpen.Click += new EventHandler(this.toolStripBtnFileOpen_Click);
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(77, 22);
            this.btnSave.Text = "Save Library";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // toolView
            // 
            this.toolView.DropDownItems.AddRange(new ToolStripItem[] {
            this.toolViewLargeThumbs,
            this.toolViewDetails});
            this.toolView.Name = "toolView";
            this.toolView.Size = new Size(45, 22);
            this.toolView.Text = "View";
            // 
            // toolViewLargeThumbs
            // 
            this.toolViewLargeThumbs.Checked = true;
            this.toolViewLargeThumbs.CheckState = CheckState.Checked;
            this.toolViewLargeThumbs.Name = "toolViewLargeThumbs";
            this.toolViewLargeThumbs.Size = new Size(160, 22);
            this.toolViewLargeThumbs.Text = "Thumbnails";
            this.toolViewLargeThumbs.Click += new EventHandler(this.toolViewLargeThumbs_Click);
            // 
            // toolViewDetails
            // 
            this.toolViewDetails.Name = "toolViewDetails";
            this.toolViewDetails.Size = new Size(160, 22);
            this.toolViewDetails.Text = "Details";
            this.toolViewDetails.Click += new EventHandler(this.toolViewDetails_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(6, 25);
            // 
            // btnShare
            // 
            this.btnShare.Name = "btnShare";
            this.btnShare.Size = new Size(40, 22);
            this.btnShare.Text = "Share";
            this.btnShare.Click += new EventHandler(this.btnShare_Click);
            // 
            // btnViewShareHistory
            // 
            this.btnViewShareHistory.Name = "btnViewShareHistory";
            this.btnViewShareHistory.Size = new Size(82, 22);
            this.btnViewShareHistory.Text = "Share History";
            this.btnViewShareHistory.Click += new EventHandler(this.btnViewShareHistory_Click);
            // 
            // btnOnlineLibrary
            // 
            this.btnOnlineLibrary.Name = "btnOnlineLibrary";
            this.btnOnlineLibrary.Size = new Size(84, 22);
            this.btnOnlineLibrary.Text = "Online Library";
            this.btnOnlineLibrary.Click += new EventHandler(this.btnOnlineLibrary_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new Size(6, 25);
            // 
            // btnSearch
            // 
            this.btnSearch.DropDownItems.AddRange(new ToolStripItem[] {
            this.btnMatchCase,
            this.toolStripSeparator10,
            this.btnSearchFilename,
            this.btnSearchTitle,
            this.btnSearchSlideContent,
            this.btnSearchSpeakerNotes,
            this.toolStripSeparator9,
            this.btnSearchAll});
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(58, 22);
            this.btnSearch.Text = "Search";
            // 
            // btnMatchCase
            // 
            this.btnMatchCase.Name = "btnMatchCase";
            this.btnMatchCase.Size = new Size(160, 22);
            this.btnMatchCase.Text = "Match Case";
            this.btnMatchCase.Click += new EventHandler(this.btnMatchCase_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new Size(157, 6);
            // 
            // btnSearchFilename
            // 
            this.btnSearchFilename.Checked = true;
            this.btnSearchFilename.CheckState = CheckState.Checked;
            this.btnSearchFilename.Name = "btnSearchFilename";
            this.btnSearchFilename.Size = new Size(160, 22);
            this.btnSearchFilename.Text = "File Name";
            this.btnSearchFilename.Click += new EventHandler(this.btnSearchFilename_Click);
            // 
            // btnSearchTitle
            // 
            this.btnSearchTitle.Checked = true;
            this.btnSearchTitle.CheckState = CheckState.Checked;
            this.btnSearchTitle.Name = "btnSearchTitle";
            this.btnSearchTitle.Size = new Size(160, 22);
            this.btnSearchTitle.Text = "Title";
            this.btnSearchTitle.Click += new EventHandler(this.btnSearchTitle_Click);
            // 
            // btnSearchSlideContent
            // 
            this.btnSearchSlideContent.Checked = true;
            this.btnSearchSlideContent.CheckState = CheckState.Checked;
            this.btnSearchSlideContent.Name = "btnSearchSlideContent";
            this.btnSearchSlideContent.Size = new Size(160, 22);
            this.btnSearchSlideContent.Text = "Slide Content";
            this.btnSearchSlideContent.Click += new EventHandler(this.btnSearchSlideContent_Click);
            // 
            // btnSearchSpeakerNotes
            // 
            this.btnSearchSpeakerNotes.Checked = true;
            this.btnSearchSpeakerNotes.CheckState = CheckState.Checked;
            this.btnSearchSpeakerNotes.Name = "btnSearchSpeakerNotes";
            this.btnSearchSpeakerNotes.Size = new Size(160, 22);
            this.btnSearchSpeakerNotes.Text = "Speaker Notes";
            this.btnSearchSpeakerNotes.Click += new EventHandler(this.btnSearchSpeakerNotes_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new Size(157, 6);
            // 
            // btnSearchAll
            // 
            this.btnSearchAll.Checked = true;
            this.btnSearchAll.CheckState = CheckState.Checked;
            this.btnSearchAll.Name = "btnSearchAll";
            this.btnSearchAll.Size = new Size(160, 22);
            this.btnSearchAll.Text = "All";
            this.btnSearchAll.Click += new EventHandler(this.btnSearchAll_Click);
            // 
            // tbSearch
            // 
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new Size(180, 25);
            // Mono sizes a tool strip text box to its text; the minimum keeps the empty box visible
            this.tbSearch.TextBox.MinimumSize = new Size(180, 0);
            this.tbSearch.ToolTipText = "Search slides";
            this.tbSearch.TextChanged += new EventHandler(this.tbSearch_TextChanged);
            // 
            // imageList2
            // 
            this.imageList2.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList2.ImageSize = new Size(16, 16);
            this.imageList2.TransparentColor = Color.Transparent;
            // 
            // FooterPanel
            // 
            this.FooterPanel.Controls.Add(this.gridLinearList);
            this.FooterPanel.Controls.Add(this.TemplateDropPanel);
            this.FooterPanel.Controls.Add(this.toolStripSlideShow);
            this.FooterPanel.Dock = DockStyle.Bottom;
            this.FooterPanel.Location = new Point(0, 633);
            this.FooterPanel.Name = "FooterPanel";
            this.FooterPanel.Size = new Size(1200, 145);
            this.FooterPanel.TabIndex = 4;
            // 
            // gridLinearList
            // 
            this.gridLinearList.AllowDrop = true;
            this.gridLinearList.ColCount = 1;
            this.gridLinearList.ContextMenuStrip = this.contextMenuLinearList;
            this.gridLinearList.Dock = DockStyle.Fill;
            this.gridLinearList.Location = new Point(120, 25);
            this.gridLinearList.Name = "gridLinearList";
            this.gridLinearList.NumberedRowHeaders = false;
            this.gridLinearList.RowCount = 2;
            this.gridLinearList.Size = new Size(1080, 120);
            this.gridLinearList.SmartSizeBox = false;
            this.gridLinearList.TabIndex = 2;
            this.gridLinearList.Text = "gridLinearList";
            this.gridLinearList.CellDoubleClick += new GridCellClickEventHandler(this.gridLinearList_CellDoubleClick);
            this.gridLinearList.DragDrop += new DragEventHandler(this.gridLinearList_DragDrop);
            this.gridLinearList.DragEnter += new DragEventHandler(this.gridLinearList_DragEnter);
            this.gridLinearList.MouseDown += new MouseEventHandler(this.gridLinearList_MouseDown);
            // 
            // contextMenuLinearList
            // 
            this.contextMenuLinearList.Items.AddRange(new ToolStripItem[] {
            this.mnuDeleteLinearSlide});
            this.contextMenuLinearList.Name = "contextMenuLinearList";
            this.contextMenuLinearList.Size = new Size(150, 26);
            // 
            // mnuDeleteLinearSlide
            // 
            this.mnuDeleteLinearSlide.Name = "mnuDeleteLinearSlide";
            this.mnuDeleteLinearSlide.Size = new Size(150, 22);
            this.mnuDeleteLinearSlide.Text = "Delete Slide";
            this.mnuDeleteLinearSlide.Click += new EventHandler(this.mnuDeleteLinearSlide_Click);
            // 
            // TemplateDropPanel
            // 
            this.TemplateDropPanel.AllowDrop = true;
            this.TemplateDropPanel.ContextMenuStrip = this.contextTemplateBox;
            this.TemplateDropPanel.Controls.Add(this.pbClearTemplate);
            this.TemplateDropPanel.Controls.Add(this.panelDropTemplateInner);
            this.TemplateDropPanel.Dock = DockStyle.Left;
            this.TemplateDropPanel.Location = new Point(0, 25);
            this.TemplateDropPanel.Name = "TemplateDropPanel";
            this.TemplateDropPanel.Size = new Size(120, 120);
            this.TemplateDropPanel.TabIndex = 1;
            this.TemplateDropPanel.DragDrop += new DragEventHandler(this.TemplatePanel_DragDrop);
            this.TemplateDropPanel.DragEnter += new DragEventHandler(this.TemplatePanel_DragEnter);
            // 
            // pbClearTemplate
            // 
            this.pbClearTemplate.Cursor = Cursors.Hand;
            this.pbClearTemplate.Location = new Point(98, 6);
            this.pbClearTemplate.Name = "pbClearTemplate";
            this.pbClearTemplate.Size = new Size(16, 16);
            this.pbClearTemplate.TabIndex = 1;
            this.pbClearTemplate.TabStop = false;
            this.ttRemoveTemplate.SetToolTip(this.pbClearTemplate, "Remove the template slide");
            this.pbClearTemplate.Visible = false;
            this.pbClearTemplate.Click += new EventHandler(this.pbClearTemplate_Click);
            // 
            // panelDropTemplateInner
            // 
            this.panelDropTemplateInner.AllowDrop = true;
            this.panelDropTemplateInner.BackgroundImageLayout = ImageLayout.Stretch;
            this.panelDropTemplateInner.BorderStyle = BorderStyle.FixedSingle;
            this.panelDropTemplateInner.ContextMenuStrip = this.contextTemplateBox;
            this.panelDropTemplateInner.Location = new Point(10, 20);
            this.panelDropTemplateInner.Name = "panelDropTemplateInner";
            this.panelDropTemplateInner.Size = new Size(100, 75);
            this.panelDropTemplateInner.TabIndex = 0;
            this.panelDropTemplateInner.DragDrop += new DragEventHandler(this.TemplatePanel_DragDrop);
            this.panelDropTemplateInner.DragEnter += new DragEventHandler(this.TemplatePanel_DragEnter);
            // 
            // contextTemplateBox
            // 
            this.contextTemplateBox.Items.AddRange(new ToolStripItem[] {
            this.mnuClearTemplateBox});
            this.contextTemplateBox.Name = "contextTemplateBox";
            this.contextTemplateBox.Size = new Size(160, 26);
            // 
            // mnuClearTemplateBox
            // 
            this.mnuClearTemplateBox.Name = "mnuClearTemplateBox";
            this.mnuClearTemplateBox.Size = new Size(160, 22);
            this.mnuClearTemplateBox.Text = "Clear Template";
            this.mnuClearTemplateBox.Click += new EventHandler(this.mnuClearTemplateBox_Click);
            // 
            // toolStripSlideShow
            // 
            this.toolStripSlideShow.Items.AddRange(new ToolStripItem[] {
            this.btnNewSlideshow,
            this.btnSaveSlideshow,
            this.btnViewSlideshow,
            this.btnClearTemplate});
            this.toolStripSlideShow.Location = new Point(0, 0);
            this.toolStripSlideShow.Name = "toolStripSlideShow";
            this.toolStripSlideShow.Size = new Size(1200, 25);
            this.toolStripSlideShow.TabIndex = 0;
            this.toolStripSlideShow.Text = "Slideshow";
            // 
            // btnNewSlideshow
            // 
            this.btnNewSlideshow.Name = "btnNewSlideshow";
            this.btnNewSlideshow.Size = new Size(92, 22);
            this.btnNewSlideshow.Text = "New Slideshow";
            this.btnNewSlideshow.Click += new EventHandler(this.btnNewSlideshow_Click);
            // 
            // btnSaveSlideshow
            // 
            this.btnSaveSlideshow.Name = "btnSaveSlideshow";
            this.btnSaveSlideshow.Size = new Size(93, 22);
            this.btnSaveSlideshow.Text = "Save Slideshow";
            this.btnSaveSlideshow.Click += new EventHandler(this.btnSaveSlideshow_Click);
            // 
            // btnViewSlideshow
            // 
            this.btnViewSlideshow.Name = "btnViewSlideshow";
            this.btnViewSlideshow.Size = new Size(93, 22);
            this.btnViewSlideshow.Text = "View Slideshow";
            this.btnViewSlideshow.Click += new EventHandler(this.btnViewSlideshow_Click);
            // 
            // btnClearTemplate
            // 
            this.btnClearTemplate.Name = "btnClearTemplate";
            this.btnClearTemplate.Size = new Size(90, 22);
            this.btnClearTemplate.Text = "Clear Template";
            this.btnClearTemplate.Click += new EventHandler(this.btnClearTemplate_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new Point(0, 778);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(1200, 22);
            this.statusStrip1.TabIndex = 5;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new Size(39, 17);
            this.toolStripStatusLabel1.Text = "Ready";
            // 
            // xpTaskBar1
            // 
            this.xpTaskBar1.Controls.Add(this.xpTaskBarBox1);
            this.xpTaskBar1.Controls.Add(this.taskbarBoxPPTFiles);
            this.xpTaskBar1.Controls.Add(this.taskBarBoxTemplates);
            this.xpTaskBar1.Controls.Add(this.taskBoxHowTo);
            this.xpTaskBar1.Dock = DockStyle.Bottom;
            this.xpTaskBar1.Location = new Point(0, 306);
            this.xpTaskBar1.Name = "xpTaskBar1";
            this.xpTaskBar1.Size = new Size(240, 278);
            this.xpTaskBar1.TabIndex = 3;
            // 
            // xpTaskBarBox1
            // 
            this.xpTaskBarBox1.Controls.Add(this.importDropPanel);
            this.xpTaskBarBox1.Name = "xpTaskBarBox1";
            this.xpTaskBarBox1.Size = new Size(224, 80);
            this.xpTaskBarBox1.TabIndex = 0;
            this.xpTaskBarBox1.Text = "Import Files";
            // 
            // importDropPanel
            // 
            this.importDropPanel.AllowDrop = true;
            this.importDropPanel.BackColor = SystemColors.Window;
            this.importDropPanel.Dock = DockStyle.Fill;
            this.importDropPanel.Name = "importDropPanel";
            this.importDropPanel.Size = new Size(216, 49);
            this.importDropPanel.TabIndex = 0;
            this.importDropPanel.DragDrop += new DragEventHandler(this.importDropPanel_DragDrop);
            this.importDropPanel.DragOver += new DragEventHandler(this.importDropPanel_DragOver);
            // 
            // taskbarBoxPPTFiles
            // 
            this.taskbarBoxPPTFiles.Controls.Add(this.panelPPTFileLibrary);
            this.taskbarBoxPPTFiles.Name = "taskbarBoxPPTFiles";
            this.taskbarBoxPPTFiles.Size = new Size(224, 110);
            this.taskbarBoxPPTFiles.TabIndex = 1;
            this.taskbarBoxPPTFiles.Text = "PowerPoint Files";
            // 
            // panelPPTFileLibrary
            // 
            this.panelPPTFileLibrary.Controls.Add(this.lvPPTFileLibrary);
            this.panelPPTFileLibrary.Dock = DockStyle.Fill;
            this.panelPPTFileLibrary.Name = "panelPPTFileLibrary";
            this.panelPPTFileLibrary.Size = new Size(216, 79);
            this.panelPPTFileLibrary.TabIndex = 0;
            // 
            // lvPPTFileLibrary
            // 
            this.lvPPTFileLibrary.AllowDrop = true;
            this.lvPPTFileLibrary.Dock = DockStyle.Fill;
            this.lvPPTFileLibrary.Name = "lvPPTFileLibrary";
            this.lvPPTFileLibrary.Size = new Size(216, 79);
            this.lvPPTFileLibrary.SmallImageList = this.ilFiles;
            this.lvPPTFileLibrary.TabIndex = 0;
            this.lvPPTFileLibrary.UseCompatibleStateImageBehavior = false;
            this.lvPPTFileLibrary.View = View.List;
            this.lvPPTFileLibrary.DragDrop += new DragEventHandler(this.lvPPTFileLibrary_DragDrop);
            this.lvPPTFileLibrary.DragOver += new DragEventHandler(this.lvPPTFileLibrary_DragOver);
            this.lvPPTFileLibrary.MouseClick += new MouseEventHandler(this.lvPPTFileLibrary_MouseClick);
            // 
            // contextPPTFiles
            // 
            this.contextPPTFiles.Items.AddRange(new ToolStripItem[] {
            this.mnuRefreshPPTFile,
            this.menuEditPPT,
            this.mnuDeletePPT,
            this.mnuSharePPT,
            this.mnuViewSlideshow});
            this.contextPPTFiles.Name = "contextPPTFiles";
            this.contextPPTFiles.Size = new Size(180, 114);
            // 
            // mnuRefreshPPTFile
            // 
            this.mnuRefreshPPTFile.Name = "mnuRefreshPPTFile";
            this.mnuRefreshPPTFile.Size = new Size(180, 22);
            this.mnuRefreshPPTFile.Text = "Refresh";
            this.mnuRefreshPPTFile.Click += new EventHandler(this.mnuRefreshPPTFile_Click);
            // 
            // menuEditPPT
            // 
            this.menuEditPPT.Name = "menuEditPPT";
            this.menuEditPPT.Size = new Size(180, 22);
            this.menuEditPPT.Text = "Edit in PowerPoint";
            this.menuEditPPT.Click += new EventHandler(this.mnuOpenPPTFile_Click);
            // 
            // mnuDeletePPT
            // 
            this.mnuDeletePPT.Name = "mnuDeletePPT";
            this.mnuDeletePPT.Size = new Size(180, 22);
            this.mnuDeletePPT.Text = "Delete";
            this.mnuDeletePPT.Click += new EventHandler(this.mnuDeletePPT_Click);
            // 
            // mnuSharePPT
            // 
            this.mnuSharePPT.Name = "mnuSharePPT";
            this.mnuSharePPT.Size = new Size(180, 22);
            this.mnuSharePPT.Text = "Share...";
            this.mnuSharePPT.Click += new EventHandler(this.mnuSharePPT_Click);
            // 
            // mnuViewSlideshow
            // 
            this.mnuViewSlideshow.Name = "mnuViewSlideshow";
            this.mnuViewSlideshow.Size = new Size(180, 22);
            this.mnuViewSlideshow.Text = "View Slideshow";
            this.mnuViewSlideshow.Click += new EventHandler(this.mnuViewSlideshow_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new Size(160, 120);
            this.imageList1.TransparentColor = Color.Transparent;
            // 
            // imageList3
            // 
            this.imageList3.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList3.ImageSize = new Size(48, 36);
            this.imageList3.TransparentColor = Color.Transparent;
            // 
            // taskBarBoxTemplates
            // 
            this.taskBarBoxTemplates.ContextMenuStrip = this.TemplatesMenuStrip;
            this.taskBarBoxTemplates.Controls.Add(this.panel2);
            this.taskBarBoxTemplates.Name = "taskBarBoxTemplates";
            this.taskBarBoxTemplates.Size = new Size(224, 110);
            this.taskBarBoxTemplates.TabIndex = 2;
            this.taskBarBoxTemplates.Text = "Templates";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lvTemplatesLibrary);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(216, 79);
            this.panel2.TabIndex = 0;
            // 
            // lvTemplatesLibrary
            // 
            this.lvTemplatesLibrary.AllowDrop = true;
            this.lvTemplatesLibrary.ContextMenuStrip = this.contextPOTLibrary;
            this.lvTemplatesLibrary.Dock = DockStyle.Fill;
            this.lvTemplatesLibrary.MultiSelect = false;
            this.lvTemplatesLibrary.Name = "lvTemplatesLibrary";
            this.lvTemplatesLibrary.Size = new Size(216, 79);
            this.lvTemplatesLibrary.SmallImageList = this.ilFiles;
            this.lvTemplatesLibrary.TabIndex = 0;
            this.lvTemplatesLibrary.UseCompatibleStateImageBehavior = false;
            this.lvTemplatesLibrary.View = View.List;
            this.lvTemplatesLibrary.DragDrop += new DragEventHandler(this.lvTemplatesLibrary_DragDrop);
            this.lvTemplatesLibrary.DragOver += new DragEventHandler(this.lvTemplatesLibrary_DragOver);
            this.lvTemplatesLibrary.MouseClick += new MouseEventHandler(this.lvTemplatesLibrary_MouseClick);
            // 
            // contextPOTLibrary
            // 
            this.contextPOTLibrary.Items.AddRange(new ToolStripItem[] {
            this.mnuRefreshTemplate,
            this.mnuEditTemplate,
            this.mnuDeleteTemplate});
            this.contextPOTLibrary.Name = "contextPOTLibrary";
            this.contextPOTLibrary.Size = new Size(160, 70);
            // 
            // mnuRefreshTemplate
            // 
            this.mnuRefreshTemplate.Name = "mnuRefreshTemplate";
            this.mnuRefreshTemplate.Size = new Size(160, 22);
            this.mnuRefreshTemplate.Text = "Refresh";
            this.mnuRefreshTemplate.Click += new EventHandler(this.mnuRefreshTemplate_Click);
            // 
            // mnuEditTemplate
            // 
            this.mnuEditTemplate.Name = "mnuEditTemplate";
            this.mnuEditTemplate.Size = new Size(160, 22);
            this.mnuEditTemplate.Text = "Edit in PowerPoint";
            this.mnuEditTemplate.Click += new EventHandler(this.mnuEditTemplate_Click);
            // 
            // mnuDeleteTemplate
            // 
            this.mnuDeleteTemplate.Name = "mnuDeleteTemplate";
            this.mnuDeleteTemplate.Size = new Size(160, 22);
            this.mnuDeleteTemplate.Text = "Delete";
            this.mnuDeleteTemplate.Click += new EventHandler(this.mnuDeleteTemplate_Click);
            // 
            // TemplatesMenuStrip
            // 
            this.TemplatesMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.importTemplateFile});
            this.TemplatesMenuStrip.Name = "TemplatesMenuStrip";
            this.TemplatesMenuStrip.Size = new Size(180, 26);
            // 
            // importTemplateFile
            // 
            this.importTemplateFile.Name = "importTemplateFile";
            this.importTemplateFile.Size = new Size(180, 22);
            this.importTemplateFile.Text = "Import Template File...";
            // 
            // taskBoxHowTo
            // 
            this.taskBoxHowTo.Controls.Add(this.panel1);
            this.taskBoxHowTo.Name = "taskBoxHowTo";
            this.taskBoxHowTo.Size = new Size(224, 90);
            this.taskBoxHowTo.TabIndex = 3;
            this.taskBoxHowTo.Text = "How To";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.listView1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(216, 59);
            this.panel1.TabIndex = 0;
            // 
            // listView1
            // 
            this.listView1.Dock = DockStyle.Fill;
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(216, 59);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.List;
            // 
            // lvSlideLibrary
            // 
            this.lvSlideLibrary.ContextMenuStrip = this.contextMenuSlideview;
            this.lvSlideLibrary.Dock = DockStyle.Fill;
            this.lvSlideLibrary.HideSelection = false;
            this.lvSlideLibrary.LargeImageList = this.imageList1;
            this.lvSlideLibrary.Location = new Point(0, 0);
            this.lvSlideLibrary.Name = "lvSlideLibrary";
            this.lvSlideLibrary.ShowItemToolTips = true;
            this.lvSlideLibrary.Size = new Size(710, 376);
            this.lvSlideLibrary.SmallImageList = this.imageList3;
            this.lvSlideLibrary.TabIndex = 0;
            this.lvSlideLibrary.UseCompatibleStateImageBehavior = false;
            this.lvSlideLibrary.ColumnClick += new ColumnClickEventHandler(this.lvSlideLibrary_ColumnClick);
            this.lvSlideLibrary.ItemDrag += new ItemDragEventHandler(this.lvSlideLibrary_ItemDrag);
            this.lvSlideLibrary.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.lvSlideLibrary_ItemSelectionChanged);
            this.lvSlideLibrary.SelectedIndexChanged += new EventHandler(this.lvSlideLibrary_SelectedIndexChanged);
            this.lvSlideLibrary.MouseClick += new MouseEventHandler(this.lvSlideLibrary_MouseClick);
            this.lvSlideLibrary.MouseDoubleClick += new MouseEventHandler(this.lvSlideLibrary_MouseDoubleClick);
            // 
            // contextMenuSlideview
            // 
            this.contextMenuSlideview.Items.AddRange(new ToolStripItem[] {
            this.contextViewLargeThumbs,
            this.contextViewDetails,
            this.toolStripSeparator1,
            this.mnuViewInPowerPoint});
            this.contextMenuSlideview.Name = "contextMenuSlideview";
            this.contextMenuSlideview.Size = new Size(180, 76);
            // 
            // contextViewLargeThumbs
            // 
            this.contextViewLargeThumbs.Checked = true;
            this.contextViewLargeThumbs.CheckState = CheckState.Checked;
            this.contextViewLargeThumbs.Name = "contextViewLargeThumbs";
            this.contextViewLargeThumbs.Size = new Size(180, 22);
            this.contextViewLargeThumbs.Text = "Thumbnails";
            this.contextViewLargeThumbs.Click += new EventHandler(this.contextViewLargeThumbs_Click);
            // 
            // contextViewDetails
            // 
            this.contextViewDetails.Name = "contextViewDetails";
            this.contextViewDetails.Size = new Size(180, 22);
            this.contextViewDetails.Text = "Details";
            this.contextViewDetails.Click += new EventHandler(this.contextViewDetails_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(177, 6);
            // 
            // mnuViewInPowerPoint
            // 
            this.mnuViewInPowerPoint.Name = "mnuViewInPowerPoint";
            this.mnuViewInPowerPoint.Size = new Size(180, 22);
            this.mnuViewInPowerPoint.Text = "View in PowerPoint";
            this.mnuViewInPowerPoint.Click += new EventHandler(this.mnuViewInPowerPoint_Click);
            // 
            // tvLibraries
            // 
            this.tvLibraries.Dock = DockStyle.Fill;
            this.tvLibraries.HideSelection = false;
            this.tvLibraries.ImageKey = "Folder";
            this.tvLibraries.ImageList = this.ilFolders;
            this.tvLibraries.Location = new Point(0, 51);
            this.tvLibraries.Name = "tvLibraries";
            this.tvLibraries.SelectedImageKey = "Folder";
            this.tvLibraries.ShowNodeToolTips = true;
            this.tvLibraries.Size = new Size(240, 255);
            this.tvLibraries.TabIndex = 2;
            this.tvLibraries.AfterSelect += new TreeViewEventHandler(this.tvLibraries_AfterSelect);
            this.tvLibraries.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.tvLibraries_NodeMouseClick);
            // 
            // ilFolders
            // 
            this.ilFolders.ColorDepth = ColorDepth.Depth32Bit;
            this.ilFolders.ImageSize = new Size(16, 16);
            this.ilFolders.TransparentColor = Color.Transparent;
            this.ilFolders.Images.Add("Home", ((Image)(resources.GetObject("ilFolders.Home"))));
            this.ilFolders.Images.Add("Folder", ((Image)(resources.GetObject("ilFolders.Folder"))));
            this.ilFolders.Images.Add("OnlineLibraries", ((Image)(resources.GetObject("ilFolders.OnlineLibraries"))));
            this.ilFolders.Images.Add("OnlineLocation", ((Image)(resources.GetObject("ilFolders.OnlineLocation"))));
            // 
            // lvFiles
            // 
            this.lvFiles.Columns.AddRange(new ColumnHeader[] {
            this.Filename});
            this.lvFiles.Dock = DockStyle.Fill;
            this.lvFiles.FullRowSelect = true;
            this.lvFiles.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvFiles.HideSelection = false;
            this.lvFiles.LargeImageList = this.ilFiles;
            this.lvFiles.Location = new Point(0, 0);
            this.lvFiles.MultiSelect = false;
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.ShowItemToolTips = true;
            this.lvFiles.Size = new Size(956, 180);
            this.lvFiles.SmallImageList = this.ilFiles;
            this.lvFiles.TabIndex = 0;
            this.lvFiles.UseCompatibleStateImageBehavior = false;
            this.lvFiles.View = View.Details;
            this.lvFiles.ItemDrag += new ItemDragEventHandler(this.lvFiles_ItemDrag);
            this.lvFiles.SelectedIndexChanged += new EventHandler(this.lvFiles_SelectedIndexChanged);
            this.lvFiles.MouseClick += new MouseEventHandler(this.lvFiles_MouseClick);
            // 
            // Filename
            // 
            this.Filename.Text = "Filename";
            this.Filename.Width = 600;
            // 
            // ilFiles
            // 
            this.ilFiles.ColorDepth = ColorDepth.Depth32Bit;
            this.ilFiles.ImageSize = new Size(16, 16);
            this.ilFiles.TransparentColor = Color.Transparent;
            this.ilFiles.Images.Add("PPT", ((Image)(resources.GetObject("ilFiles.PPT"))));
            this.ilFiles.Images.Add("PPTL", ((Image)(resources.GetObject("ilFiles.PPTL"))));
            this.ilFiles.Images.Add("POT", ((Image)(resources.GetObject("ilFiles.POT"))));
            this.ilFiles.Images.Add("MEDIA", ((Image)(resources.GetObject("ilFiles.MEDIA"))));
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.btnCheckForUpdates,
            this.toolStripSeparator7,
            this.btnAddLocation,
            this.btnEditLocation,
            this.btnDeleteLocation});
            this.toolStrip1.Location = new Point(0, 26);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(240, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "Online Locations";
            // 
            // btnCheckForUpdates
            // 
            this.btnCheckForUpdates.Enabled = false;
            this.btnCheckForUpdates.Name = "btnCheckForUpdates";
            this.btnCheckForUpdates.Size = new Size(48, 22);
            this.btnCheckForUpdates.Text = "Update";
            this.btnCheckForUpdates.ToolTipText = "Check the online location for updates";
            this.btnCheckForUpdates.Click += new EventHandler(this.btnCheckForUpdates_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new Size(6, 25);
            // 
            // btnAddLocation
            // 
            this.btnAddLocation.Name = "btnAddLocation";
            this.btnAddLocation.Size = new Size(33, 22);
            this.btnAddLocation.Text = "Add";
            this.btnAddLocation.ToolTipText = "Add an online location";
            this.btnAddLocation.Click += new EventHandler(this.btnAddLocation_Click);
            // 
            // btnEditLocation
            // 
            this.btnEditLocation.Enabled = false;
            this.btnEditLocation.Name = "btnEditLocation";
            this.btnEditLocation.Size = new Size(31, 22);
            this.btnEditLocation.Text = "Edit";
            this.btnEditLocation.ToolTipText = "Edit the online location";
            this.btnEditLocation.Click += new EventHandler(this.btnEditLocation_Click);
            // 
            // btnDeleteLocation
            // 
            this.btnDeleteLocation.Enabled = false;
            this.btnDeleteLocation.Name = "btnDeleteLocation";
            this.btnDeleteLocation.Size = new Size(44, 22);
            this.btnDeleteLocation.Text = "Delete";
            this.btnDeleteLocation.ToolTipText = "Delete the online location";
            this.btnDeleteLocation.Click += new EventHandler(this.btnDeleteLocation_Click);
            // 
            // cmOnlineLocations
            // 
            this.cmOnlineLocations.Items.AddRange(new ToolStripItem[] {
            this.checkForUpdatesToolStripMenuItem,
            this.goToSiteFolderToolStripMenuItem,
            this.editLocationToolStripMenuItem,
            this.deleteLocationToolStripMenuItem});
            this.cmOnlineLocations.Name = "cmOnlineLocations";
            this.cmOnlineLocations.Size = new Size(180, 92);
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            this.checkForUpdatesToolStripMenuItem.Size = new Size(180, 22);
            this.checkForUpdatesToolStripMenuItem.Text = "Check for Updates";
            this.checkForUpdatesToolStripMenuItem.Click += new EventHandler(this.btnCheckForUpdates_Click);
            // 
            // goToSiteFolderToolStripMenuItem
            // 
            this.goToSiteFolderToolStripMenuItem.Name = "goToSiteFolderToolStripMenuItem";
            this.goToSiteFolderToolStripMenuItem.Size = new Size(180, 22);
            this.goToSiteFolderToolStripMenuItem.Text = "Go to Site Folder";
            this.goToSiteFolderToolStripMenuItem.Click += new EventHandler(this.goToSiteFolderToolStripMenuItem_Click);
            // 
            // editLocationToolStripMenuItem
            // 
            this.editLocationToolStripMenuItem.Name = "editLocationToolStripMenuItem";
            this.editLocationToolStripMenuItem.Size = new Size(180, 22);
            this.editLocationToolStripMenuItem.Text = "Edit Location...";
            this.editLocationToolStripMenuItem.Click += new EventHandler(this.btnEditLocation_Click);
            // 
            // deleteLocationToolStripMenuItem
            // 
            this.deleteLocationToolStripMenuItem.Name = "deleteLocationToolStripMenuItem";
            this.deleteLocationToolStripMenuItem.Size = new Size(180, 22);
            this.deleteLocationToolStripMenuItem.Text = "Delete Location";
            this.deleteLocationToolStripMenuItem.Click += new EventHandler(this.btnDeleteLocation_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Location = new Point(0, 49);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tvLibraries);
            this.splitContainer1.Panel1.Controls.Add(this.xpTaskBar1);
            this.splitContainer1.Panel1.Controls.Add(this.toolStrip1);
            this.splitContainer1.Panel1.Controls.Add(this.panel3);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new Size(1200, 581);
            this.splitContainer1.SplitterDistance = 240;
            this.splitContainer1.TabIndex = 2;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Location = new Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.lvFiles);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.lvSlideLibrary);
            this.splitContainer2.Panel2.Controls.Add(this.wmpPreview);
            this.splitContainer2.Panel2.Controls.Add(this.panelDetailSlider);
            this.splitContainer2.Panel2.Controls.Add(this.panelInfo);
            this.splitContainer2.Size = new Size(956, 581);
            this.splitContainer2.SplitterDistance = 180;
            this.splitContainer2.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.pictureBox1);
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(240, 26);
            this.panel3.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Dock = DockStyle.Fill;
            this.label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(214, 26);
            this.label1.TabIndex = 0;
            this.label1.Text = "Libraries";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = Cursors.Hand;
            this.pictureBox1.Dock = DockStyle.Right;
            this.pictureBox1.Location = new Point(214, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(26, 26);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
            // 
            // splitter1
            // 
            this.splitter1.Dock = DockStyle.Bottom;
            this.splitter1.Location = new Point(0, 630);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new Size(1200, 3);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // panelDetailSlider
            // 
            this.panelDetailSlider.BackColor = SystemColors.ControlDark;
            this.panelDetailSlider.BackgroundImageLayout = ImageLayout.Center;
            this.panelDetailSlider.Cursor = Cursors.Hand;
            this.panelDetailSlider.Dock = DockStyle.Right;
            this.panelDetailSlider.Location = new Point(710, 0);
            this.panelDetailSlider.Name = "panelDetailSlider";
            this.panelDetailSlider.Size = new Size(8, 397);
            this.panelDetailSlider.TabIndex = 2;
            this.panelDetailSlider.DoubleClick += new EventHandler(this.panelDetailSlider_DoubleClick);
            // 
            // panelInfo
            // 
            this.panelInfo.AutoScroll = true;
            this.panelInfo.BackColor = SystemColors.Window;
            this.panelInfo.Controls.Add(this.pbInformationTitle);
            this.panelInfo.Controls.Add(this.pbFileIcon);
            this.panelInfo.Controls.Add(this.pbFilename);
            this.panelInfo.Controls.Add(this.lblFilename);
            this.panelInfo.Controls.Add(this.pbSize);
            this.panelInfo.Controls.Add(this.lblFileSize);
            this.panelInfo.Controls.Add(this.pbTotalSlides);
            this.panelInfo.Controls.Add(this.lblSlides);
            this.panelInfo.Controls.Add(this.pictureBox2);
            this.panelInfo.Controls.Add(this.pbSlideInformation);
            this.panelInfo.Controls.Add(this.pbSlideNumber);
            this.panelInfo.Controls.Add(this.lblSlideNumber);
            this.panelInfo.Controls.Add(this.pbSlideTitle);
            this.panelInfo.Controls.Add(this.lblSlideTitle);
            this.panelInfo.Controls.Add(this.pbSpeakerNotes);
            this.panelInfo.Controls.Add(this.lblSpeakerNotes);
            this.panelInfo.Dock = DockStyle.Right;
            this.panelInfo.Location = new Point(718, 0);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new Size(238, 397);
            this.panelInfo.TabIndex = 3;
            this.panelInfo.Scroll += new ScrollEventHandler(this.panelInfo_Scroll);
            this.panelInfo.VisibleChanged += new EventHandler(this.panelInfo_VisibleChanged);
            // 
            // pbInformationTitle
            // 
            this.pbInformationTitle.Location = new Point(8, 8);
            this.pbInformationTitle.Name = "pbInformationTitle";
            this.pbInformationTitle.Size = new Size(200, 24);
            this.pbInformationTitle.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbInformationTitle.TabIndex = 0;
            this.pbInformationTitle.TabStop = false;
            // 
            // pbFileIcon
            // 
            this.pbFileIcon.Location = new Point(8, 40);
            this.pbFileIcon.Name = "pbFileIcon";
            this.pbFileIcon.Size = new Size(32, 32);
            this.pbFileIcon.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbFileIcon.TabIndex = 1;
            this.pbFileIcon.TabStop = false;
            // 
            // pbFilename
            // 
            this.pbFilename.Location = new Point(48, 40);
            this.pbFilename.Name = "pbFilename";
            this.pbFilename.Size = new Size(16, 16);
            this.pbFilename.TabIndex = 2;
            this.pbFilename.TabStop = false;
            // 
            // lblFilename
            // 
            this.lblFilename.AutoEllipsis = true;
            this.lblFilename.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.lblFilename.Location = new Point(68, 40);
            this.lblFilename.Name = "lblFilename";
            this.lblFilename.Size = new Size(150, 32);
            this.lblFilename.TabIndex = 3;
            // 
            // pbSize
            // 
            this.pbSize.Location = new Point(8, 80);
            this.pbSize.Name = "pbSize";
            this.pbSize.Size = new Size(16, 16);
            this.pbSize.TabIndex = 4;
            this.pbSize.TabStop = false;
            // 
            // lblFileSize
            // 
            this.lblFileSize.Location = new Point(28, 80);
            this.lblFileSize.Name = "lblFileSize";
            this.lblFileSize.Size = new Size(190, 16);
            this.lblFileSize.TabIndex = 5;
            // 
            // pbTotalSlides
            // 
            this.pbTotalSlides.Location = new Point(8, 102);
            this.pbTotalSlides.Name = "pbTotalSlides";
            this.pbTotalSlides.Size = new Size(16, 16);
            this.pbTotalSlides.TabIndex = 6;
            this.pbTotalSlides.TabStop = false;
            // 
            // lblSlides
            // 
            this.lblSlides.Location = new Point(28, 102);
            this.lblSlides.Name = "lblSlides";
            this.lblSlides.Size = new Size(190, 16);
            this.lblSlides.TabIndex = 7;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = SystemColors.ControlDark;
            this.pictureBox2.Location = new Point(8, 126);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(210, 1);
            this.pictureBox2.TabIndex = 8;
            this.pictureBox2.TabStop = false;
            // 
            // pbSlideInformation
            // 
            this.pbSlideInformation.Location = new Point(8, 134);
            this.pbSlideInformation.Name = "pbSlideInformation";
            this.pbSlideInformation.Size = new Size(200, 24);
            this.pbSlideInformation.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbSlideInformation.TabIndex = 9;
            this.pbSlideInformation.TabStop = false;
            // 
            // pbSlideNumber
            // 
            this.pbSlideNumber.Location = new Point(8, 166);
            this.pbSlideNumber.Name = "pbSlideNumber";
            this.pbSlideNumber.Size = new Size(16, 16);
            this.pbSlideNumber.TabIndex = 10;
            this.pbSlideNumber.TabStop = false;
            // 
            // lblSlideNumber
            // 
            this.lblSlideNumber.Location = new Point(28, 166);
            this.lblSlideNumber.Name = "lblSlideNumber";
            this.lblSlideNumber.Size = new Size(190, 16);
            this.lblSlideNumber.TabIndex = 11;
            // 
            // pbSlideTitle
            // 
            this.pbSlideTitle.Location = new Point(8, 188);
            this.pbSlideTitle.Name = "pbSlideTitle";
            this.pbSlideTitle.Size = new Size(16, 16);
            this.pbSlideTitle.TabIndex = 12;
            this.pbSlideTitle.TabStop = false;
            // 
            // lblSlideTitle
            // 
            this.lblSlideTitle.Location = new Point(28, 188);
            this.lblSlideTitle.Name = "lblSlideTitle";
            this.lblSlideTitle.Size = new Size(190, 40);
            this.lblSlideTitle.TabIndex = 13;
            // 
            // pbSpeakerNotes
            // 
            this.pbSpeakerNotes.Location = new Point(8, 234);
            this.pbSpeakerNotes.Name = "pbSpeakerNotes";
            this.pbSpeakerNotes.Size = new Size(16, 16);
            this.pbSpeakerNotes.TabIndex = 14;
            this.pbSpeakerNotes.TabStop = false;
            // 
            // lblSpeakerNotes
            // 
            this.lblSpeakerNotes.Location = new Point(28, 234);
            this.lblSpeakerNotes.Name = "lblSpeakerNotes";
            this.lblSpeakerNotes.Size = new Size(190, 150);
            this.lblSpeakerNotes.TabIndex = 15;
            // 
            // wmpPreview
            // 
            this.wmpPreview.Dock = DockStyle.Fill;
            this.wmpPreview.Location = new Point(0, 0);
            this.wmpPreview.Name = "wmpPreview";
            this.wmpPreview.Size = new Size(710, 397);
            this.wmpPreview.TabIndex = 1;
            // 
            // ilSlideTypes
            // 
            this.ilSlideTypes.ColorDepth = ColorDepth.Depth32Bit;
            this.ilSlideTypes.ImageSize = new Size(16, 16);
            this.ilSlideTypes.TransparentColor = Color.Transparent;
            this.ilSlideTypes.Images.Add("MEDIA", ((Image)(resources.GetObject("ilSlideTypes.MEDIA"))));
            // 
            // contextVideoFile
            // 
            this.contextVideoFile.Items.AddRange(new ToolStripItem[] {
            this.mnuViewVideo,
            this.mnuDeleteVideo});
            this.contextVideoFile.Name = "contextVideoFile";
            this.contextVideoFile.Size = new Size(140, 48);
            // 
            // mnuViewVideo
            // 
            this.mnuViewVideo.Name = "mnuViewVideo";
            this.mnuViewVideo.Size = new Size(140, 22);
            this.mnuViewVideo.Text = "View Video";
            this.mnuViewVideo.Click += new EventHandler(this.mnuViewVideo_Click);
            // 
            // mnuDeleteVideo
            // 
            this.mnuDeleteVideo.Name = "mnuDeleteVideo";
            this.mnuDeleteVideo.Size = new Size(140, 22);
            this.mnuDeleteVideo.Text = "Delete Video";
            this.mnuDeleteVideo.Click += new EventHandler(this.mnuDeleteVideo_Click);
            // 
            // PPTshareDesktop
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1024, 700);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.FooterPanel);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "PPTshareDesktop";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PPTshare Desktop";
            this.FormClosing += new FormClosingEventHandler(this.PPTshareDesktop_FormClosing);
            this.Load += new EventHandler(this.PPTshareDesktop_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.FooterPanel.ResumeLayout(false);
            this.FooterPanel.PerformLayout();
            this.contextMenuLinearList.ResumeLayout(false);
            this.TemplateDropPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.pbClearTemplate)).EndInit();
            this.contextTemplateBox.ResumeLayout(false);
            this.toolStripSlideShow.ResumeLayout(false);
            this.toolStripSlideShow.PerformLayout();
            ((ISupportInitialize)(this.gridLinearList)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.xpTaskBar1.ResumeLayout(false);
            this.xpTaskBarBox1.ResumeLayout(false);
            this.taskbarBoxPPTFiles.ResumeLayout(false);
            this.panelPPTFileLibrary.ResumeLayout(false);
            this.contextPPTFiles.ResumeLayout(false);
            this.taskBarBoxTemplates.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.contextPOTLibrary.ResumeLayout(false);
            this.TemplatesMenuStrip.ResumeLayout(false);
            this.taskBoxHowTo.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.contextMenuSlideview.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.cmOnlineLocations.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelInfo.ResumeLayout(false);
            ((ISupportInitialize)(this.pbFileIcon)).EndInit();
            ((ISupportInitialize)(this.pbSlideNumber)).EndInit();
            ((ISupportInitialize)(this.pbSpeakerNotes)).EndInit();
            ((ISupportInitialize)(this.pbSlideTitle)).EndInit();
            ((ISupportInitialize)(this.pbSlideInformation)).EndInit();
            ((ISupportInitialize)(this.pbTotalSlides)).EndInit();
            ((ISupportInitialize)(this.pbSize)).EndInit();
            ((ISupportInitialize)(this.pbFilename)).EndInit();
            ((ISupportInitialize)(this.pbInformationTitle)).EndInit();
            ((ISupportInitialize)(this.pictureBox2)).EndInit();
            this.contextVideoFile.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The single-threaded apartment is needed for Windows Forms drag and drop and for the COM
        /// media player control.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // When validation fails, Main returns before any window is created.
            if (!LicenseValidation.DoValidation()) return;
            // Run blocks until the main form closes. After it returns, Environment.Exit ends the
            // process even if foreground threads are still running, such as the update check
            // started by OpenLibrary.
            Application.Run(new PPTshareDesktop());

            // If the application doesn't terminate completely (Nice try Microsft.  We think you suck.)
            System.Environment.Exit(0);
        }
        #endregion

        #region LinearList
        /// <summary>
        /// Turns one grid cell into a stretched picture cell with a tooltip. DrawSlideshow calls it
        /// once per slide.
        /// </summary>
        private void SetCell(int Row, int Col, Image ThumbImage, string ToolTip)
        {
            GridStyleInfo gstyle = gridLinearList[Row, Col];

            // The cell type is set to PictureBox first, so the picture properties set through
            // pictureProp apply to a picture cell.
            gstyle.CellType = "PictureBox";
            PictureBoxStyleProperties pictureProp = new PictureBoxStyleProperties(gstyle);
            pictureProp.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureProp.Image = ThumbImage;
            gridLinearList[Row, Col].CellTipText = ToolTip;
        }
        #endregion

        #region Slide Library UI
        /// <summary>
        /// Draws the slide library.
        /// </summary>
        /// <param name="Slides">A list of slides that are in the slide library.</param>
        private void DrawSlideLibrary(Dictionary<string, Slide> Slides)
        {
            // Stopping the video and raising the list undoes what lvFiles_SelectedIndexChanged
            // does for MEDIA items, so the slides are visible again.
            StopVideo();
            lvSlideLibrary.BringToFront();

            Cursor.Current = Cursors.WaitCursor;
            // The refresh paints the wait cursor and any pending redraws before the slow loop
            // starts.
            this.Refresh();

            int index = 0;
            lvSlideLibrary.ListViewItemSorter = null;
            // ListView.Clear removes the columns as well as the items, which is why the four
            // columns are added again on every draw.
            ClearListView(lvSlideLibrary);

			
            // The first column is empty because it holds the item's own text, which is its slide
            // number. The visible Number column repeats it as a subitem.
            lvSlideLibrary.Columns.Add("", 50, HorizontalAlignment.Left);
            lvSlideLibrary.Columns.Add("Number", 50, HorizontalAlignment.Left);
			lvSlideLibrary.Columns.Add("Title", 200, HorizontalAlignment.Left);
			lvSlideLibrary.Columns.Add("Speaker Notes", 600, HorizontalAlignment.Left);
			// The slides are visited in dictionary enumeration order, and index rises in step with
			// them, so item i always points at image i.
			foreach (Slide s in Slides.Values)
			{
				AddSlideToSlideLibView(s, index);	
				index++;
			}
            // The sorter is removed while items are added, so the list is not re-sorted on every
            // insert, and is put back afterward.
            lvSlideLibrary.ListViewItemSorter = _lvColumnSorter;
            Cursor.Current = Cursors.Default;
            return;
        }

        /// <summary>
        /// Adds the slide to slide lib view.
        /// </summary>
        private void AddSlideToSlideLibView(Slide s, int Index)
        {

            // The item's image index matches its position only because the image lists are cleared
            // in ClearListView and added to in the same order.
            ListViewItem li = lvSlideLibrary.Items.Add(s.Id, s.Number.ToString(), Index);
            // The subitems must follow the column order: Number, Title, then Speaker Notes.
            // ColumnClick sorts column 1 numerically on that basis.
            li.SubItems.Add(s.Number.ToString());
            li.SubItems.Add(s.Title);
            li.SubItems.Add(s.SpeakerNotes);
            li.ToolTipText = s.Title;
            // The Tag holds the Slide object that the selection, drag, double-click and
            // context-menu handlers cast back.
            li.Tag = s;


            // Each thumbnail is appended to both image lists, so the LargeIcon and Details views
            // index the same image for an item.
            lvSlideLibrary.LargeImageList.Images.Add(s.ThumbImage);
            lvSlideLibrary.SmallImageList.Images.Add(s.ThumbImage);
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenLibrary();
        }

        /// <summary>
        /// Tries three sources in turn: the first recent entry if its file still exists, then the
        /// default library under the home folder, then a library from PPTshareLibrary.OpenDefault.
        /// </summary>
        private void OpenMostRecentLibrary()
        {
            // The setting can be null on a first run, before AddToRecentLibraryFiles has saved
            // anything.
            StringCollection recentLibraries = Valbetro.PPTshare.Desktop.Properties.Settings.Default.RecentLibraryFiles;
            // The most recent library is opened when it still exists; else the default one.
            if (recentLibraries != null && recentLibraries.Count > 0 && File.Exists(recentLibraries[0]))
                OpenLibrary(recentLibraries[0], true);
            else
            {
                string AppLibraryPath = Path.Combine(Context.HomeFolder, Properties.Settings.Default.DefaultLibrary);
                if (File.Exists(AppLibraryPath))
                    OpenLibrary(AppLibraryPath, true);
                else
                    OpenLibrary(PPTshareLibrary.OpenDefault());
            }
        }
        /// <summary>
        /// Offers to save a changed library before showing the dialog. Cancel stops here; No opens
        /// the new library without saving the old one.
        /// </summary>
        private void OpenLibrary()
        {
            DialogResult result;
            if (Context.Current != null && Context.Current.Library != null && Context.Current.Library.NeedToSave)
            {
                result = PromptToSave();
                if (result == DialogResult.Cancel)
                    return;

                if (result == DialogResult.Yes)
                    Context.Current.Library.Save();


            }

            openFileDialog1.Filter = "PPTshare Files (*.PPTshare)|*.PPTshare";
            openFileDialog1.InitialDirectory = Context.HomeFolder;
            // The result of ShowDialog is not checked. The FileName left in the dialog decides
            // what is opened.
            openFileDialog1.ShowDialog();

            // FileName is read before Reset, because Reset clears it.
            string LibraryFile = openFileDialog1.FileName;
            // The dialog is reset so that its filter, folder and file name do not carry over to
            // the import dialog, which shares the same instance.
            openFileDialog1.Reset();

            // SaveCurrent is false because the save prompt has already been shown above.
            OpenLibrary(LibraryFile, false);
        }

        /// <summary>
        /// Called with SaveCurrent true from the recent-library menu and from startup. In those
        /// cases this overload asks about unsaved changes itself.
        /// </summary>
        private void OpenLibrary(string LibraryFile, bool SaveCurrent)
        {
            if(SaveCurrent && Context.Current != null && Context.Current.Library != null && Context.Current.Library.NeedToSave)
            {
                DialogResult result = PromptToSave();
                if (result == DialogResult.Cancel)
                    return;

                if (result == DialogResult.Yes)
                    Context.Current.Library.Save();
            }

			// A cancelled dialog gives an empty FileName, which fails this check, so nothing is
			// opened.
			if (!File.Exists(LibraryFile))
				return;
            // The library's folder must be writable. A read-only folder only produces a message
            // and leaves the current library open.
            if (FileIOHelper.IsDirectoryReadOnly(Directory.GetParent(LibraryFile)))
            {
                MessageBox.Show("This library could not be opened.  You must have read and write access to the library folder");
            }
            else if (!PPTshareLibrary.IsCompatibleDB(LibraryFile))
            {
                // A library in an older format is refused with this message, and the current
                // library stays open.
                MessageBox.Show("The PPTshare Library is not compatible.\n\nThis file was created with an older version of the PPTshare Desktop.\nPlease send us your '.PPTshare' file to admin@presentations.example and we will upgrade your file to the latest format", "Library Not Compatible", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
                OpenLibrary(PPTshareLibrary.Open(LibraryFile));
        }

        private void OpenLibrary(PPTshareLibrary Library)
        {
			Cursor.Current = Cursors.WaitCursor;
			this.Refresh();

			// The new Context replaces the current one before anything below reads
			// Context.Current. The watcher setup and the redraws depend on it being the new
			// library.
			Context.Current = new Context(Library);
            // The registered user from the license check is stored on the new context.
            Context.Current.UserID = LicenseValidation.GetRegisteredUser();
            
            this.Text = "PPTshare Desktop - " + Library.DBFilename;
            // This moves the file to the front of the recent list and saves the setting, so the
            // next start reopens it.
            AddToRecentLibraryFiles(Library.DBFilename);
            EnableMainUI(true);

            // Both calls configure the same watcher instance, so the templates path replaces the
            // library path. Each call also adds another set of event handlers.
            StartPowerPointFileWatcher(Context.Current.Library.LibraryPath);
            StartPowerPointFileWatcher(Context.Current.Library.TemplatesPath);

            panelDropTemplateInner.BackgroundImage = Slideshow.TemplatePlaceholderImage;


            // The update check runs on a worker thread so that opening a library does not block
            // the UI while locations are contacted.
            Thread t = new Thread(new ThreadStart(CheckForUpdatesPopUp));
            // The thread is not marked as background, so it can outlive the window; Main's
            // Environment.Exit ends it.
            t.Start();

            // Draws the slideshow that belongs to the new Context, replacing whatever the grid
            // showed for the previous library.
            DrawSlideshow();
            // Rebuilding the tree selects My PowerPoints, which in turn fills the file list and
            // the slide list.
            RefreshLibraryList();
			Cursor.Current = Cursors.Default;
		}

        /// <summary>
        /// Runs on the worker thread started by OpenLibrary. It creates its own checker and touches
        /// no control of this form.
        /// </summary>
        private void CheckForUpdatesPopUp()
        {
            LocationsUpdateChecker luc = new LocationsUpdateChecker();
            luc.CheckForUpdates();

        }

        /// <summary>
        /// The empty id never matches a key, so the first listed PPT is selected.
        /// </summary>
        private void DrawLibraryPPTs(bool ShowSlides)
        {
            DrawLibraryPPTs(string.Empty, ShowSlides);
        }

        private void DrawLibraryPPTs(string PptIdToSelect, bool ShowSlides)
        {
            lvFiles.Items.Clear();
            // The list is enabled again here because CheckForEmptyListView disables it when it
            // only holds the placeholder.
            lvFiles.Enabled = true;

            ListViewItem li;
            foreach (PPT ppt in Context.Current.Library.PPTs.Values)
            {
                // Only PPTs in the home folder are listed here. PPTs in online folders are drawn
                // by DrawFiles(PPTshareFolder, ...).
                if (ppt.FolderId != Context.Current.Library.HomeId)
                    continue;
                // The key is the PPT id, so an item can later be found with lvFiles.Items[id]. A
                // locked PPT gets the PPTL icon on the next line.
                li = lvFiles.Items.Add(ppt.Id, ppt.Name, "PPT");
                if(ppt.IsLocked) li.ImageKey = "PPTL";
                li.SubItems.Add(ppt.Name);
                // The FileType subitem is named so that the handlers can read it by key, whatever
                // its position among the subitems.
                li.SubItems.Add("PPT").Name = "FileType";
                // The tooltip holds the full file path, which mnuOpenPPTFile_Click and
                // mnuEditTemplate_Click read back.
                li.ToolTipText = ppt.Filename;
                li.Tag = ppt;

            }
			// Manually refresh the library to clear out potentially any invalid slide thumbnails
			this.lvSlideLibrary.Refresh();

            if (lvFiles.Items.Count != 0)
            {

                // When the requested id is not in the library, including the empty string from the
                // short overload, the first item is selected instead.
                if (Context.Current.Library.PPTs.ContainsKey(PptIdToSelect))
                {
                    // An id can be in the library but absent from the list when its PPT lives in
                    // an online folder, so the list is checked as well.
                    if (lvFiles.Items.ContainsKey(PptIdToSelect))
                        lvFiles.Items[PptIdToSelect].Selected = true;
                }
                else
                {
                    try
                    {
                        // Setting Selected raises lvFiles_SelectedIndexChanged, which shows the
                        // file's details and draws its slides.
                        lvFiles.Items[0].Selected = true;
                    }
                    catch { return; }
                }
            }
        }

        private void DrawLibraryPOTs()
        {
            DrawLibraryPOTs(string.Empty, false);
        }

        /// <summary>
        /// Fills lvFiles with every template in the library, selects the requested one or else the
        /// first, and, when ShowSlides is true, draws that template's slides directly.
        /// </summary>
        private void DrawLibraryPOTs(string PotIdToSelect, bool ShowSlides)
        {
            lvFiles.Items.Clear();

            POT pot;
            ListViewItem li;
            foreach (POT p in Context.Current.Library.POTs.Values)
            {
                pot = p;
                li = lvFiles.Items.Add(pot.Id, pot.Name, "POT");
                li.SubItems.Add(pot.Name);
                // FileType POT sends a right-click to the template context menu instead of the PPT
                // one.
                li.SubItems.Add("POT").Name = "FileType";
                li.ToolTipText = pot.Filename;
                li.Tag = pot;

            }
			// Manually refresh the library to clear out potentially any invalid slide thumbnails
			this.lvSlideLibrary.Refresh();
            if (lvFiles.Items.Count != 0)
            {

                if (Context.Current.Library.POTs.ContainsKey(PotIdToSelect))
                {
                    lvFiles.Items[PotIdToSelect].Selected = true;
                    if (ShowSlides)
                        DrawSlideLibrary(Context.Current.Library.POTs[PotIdToSelect].Slides);
                }
                else
                {
                    lvFiles.Items[0].Selected = true;
                    if (ShowSlides)
                    {
                        pot = (POT)lvFiles.Items[0].Tag;
                        DrawSlideLibrary(pot.Slides);
                    }
                }
            }
            else
                ClearListView(lvSlideLibrary);
        }

        /// <summary>
        /// Turns the commands that need an open library on or off together: saving, importing,
        /// sharing, searching, the task bar and the slideshow strip.
        /// </summary>
        private void EnableMainUI(bool Enabled)
        {
            saveToolStripMenuItem.Enabled = Enabled;
            importFilesToolStripMenuItem.Enabled = Enabled;
            uploadLinearPresentationToolStripMenuItem.Enabled = Enabled;
            mnuSearchPPTs.Enabled = Enabled;
            xpTaskBar1.Enabled = Enabled;
            toolStripSlideShow.Enabled = Enabled;
            btnSave.Enabled = Enabled;
            gridLinearList.Enabled = Enabled;
        }

        #endregion

        #region Linear Presentation Methods
        /// <summary>
        /// The process is ended only when every exit prompt agrees. Environment.Exit does not raise
        /// FormClosing, so the prompts are not shown a second time.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ExitPPTDesktop())
                System.Environment.Exit(0);
        }

        private void uploadLinearPresentationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SharePPT();
        }

        #endregion

        #region Grid System Methods
        /// <summary>
        /// Rebuilds the whole footer grid from Context.Current.Slideshow, placing each slide's
        /// thumbnail and tooltip on its even column.
        /// </summary>
        private void DrawSlideshow()
        {
			Cursor.Current = Cursors.WaitCursor;
			Slideshow slideshow = Context.Current.Slideshow;
            gridLinearList.Clear(true);

            // Each slide takes a spacer column and a slide column, plus one leading column. For 3
            // slides that is 3*2+1 = 7 columns.
            gridLinearList.ColCount = (slideshow.Slides.Count * 2) + 1;

            // With 3 slides the pictures land on columns 2, 4 and 6 and index ends at 8; since 8
            // is less than 16, the column at 8 is widened to (16-8)*97 = 776 pixels.
            int index = 2;
            int Count = 1;
            Image img;
            string ToolTip;

            foreach (Slide s in slideshow.Slides)
            {

                    img = s.ThumbImage;

					// The tooltip is reset for every slide, so a placeholder slide gets an empty
					// tooltip instead of the previous slide's text.
					ToolTip = string.Empty;

					// Add a tool tip unless the slide is a PlaceHolderSlide
					if (!(s is PlaceholderSlide))
					{
			
						if(s.Title != "")
						{
							ToolTip = s.Title + "\n";
						}
						// The total is Slides.Count - 1, one less than the slides shown. Count
						// only advances for slides that are not placeholders.
						ToolTip = ToolTip + "Slide " + Count + " of " + (slideshow.Slides.Count - 1);
						Count++;
					}
                    // Start at column 2
                    SetCell(2, index, img, ToolTip);
                    // Row 2 is 75 pixels high and each slide column 100 pixels wide, which keeps
                    // the 4:3 shape of the 160x120 thumbnails.
                    gridLinearList.Model.Rows.Size[2] = 75;
                    gridLinearList.Model.Cols.Size[index] = 100;


                // Steps over the spacer column to the next slide column.
                index += 2;
            }
            //  Here we obtain the remaining empty column width for the 16 columns displayed
            if (index < 16)
				gridLinearList.Model.Cols.Size[index] = ((16 - index) * 97);

            gridLinearList.Visible = true;
			Cursor.Current = Cursors.Default;
		}

        private bool ThumbCallback()
        {
            return true;
        }

        /// <summary>
        /// Starts a move drag when the left button goes down on a slide column of the grid.
        /// </summary>
        private void gridLinearList_MouseDown(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {

                int rowIndex, colIndex;
                // MouseEventArgs coordinates are already relative to the grid, so unlike the drop
                // handler no offsets are subtracted here.
                gridLinearList.PointToRowCol(new Point(e.X, e.Y), out rowIndex, out colIndex);
                if(IsEven(colIndex) && colIndex > 0)
                {
                    // This maps a slide column back to its list index, the same way
                    // ReorderLinearList does. It is only reached for even columns past the row
                    // header (column 0), so spacers never start a move.
                    int index = (colIndex / 2) - 1;
                    Slide s = Context.Current.Slideshow.Slides[index];
                    // Move tells gridLinearList_DragDrop to reorder this slide, not to insert a
                    // copy of it.
                    s.Action = DragDropAction.Move;
                    // FromColumn is remembered on the slide itself. The drop handler uses it to
                    // reject a drop onto the slide's own column or either spacer beside it.
                    s.FromColumn = colIndex;
                    SlideWrapper w = new SlideWrapper();
                    w.Payload = new Slide[] { s };
                    // DoDragDrop blocks until the drop completes or is cancelled.
                    gridLinearList.DoDragDrop(w, DragDropEffects.Move | DragDropEffects.Copy);
                }
            }
        }


        private void gridLinearList_DragEnter(object sender, DragEventArgs e)
        {
            // Any data is offered as Copy on entry. The drop handler then ignores everything that
            // is not a SlideWrapper.
            e.Effect = DragDropEffects.Copy;
        }

        private void gridLinearList_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(typeof(SlideWrapper)) != null)
            {
                SlideWrapper Wrapper = (SlideWrapper)e.Data.GetData(typeof(SlideWrapper));
                // Emptiness is captured once before the loop, so every slide of a multi-slide drop
                // into an empty slideshow takes the empty-slideshow path.
                bool emptySlideshow = Context.Current.Slideshow.Slides.Count == 0;
                // The payload is walked from last to first because each slide is inserted at the
                // same target index. Going backwards leaves the dragged slides in their original
                // order.
                for (int i = Wrapper.Payload.Length - 1; i >= 0; i--)
                {

                    Slide s = Wrapper.Payload[i];
                    // A template slide anywhere in the payload stops the drop with a message.
                    // Because the loop runs backwards, slides later in the payload have already
                    // been inserted by then.
                    if (s.Parent is POT)
                    {
                        MessageBox.Show("A template slide may not be added to a slideshow");
                        return;
                    }

                    int rowIndex, colIndex;

                    // DragEventArgs coordinates are on the screen, so the form, footer and grid
                    // offsets are subtracted to get grid-local coordinates for PointToRowCol.
                    int x = e.X - (this.Left + FooterPanel.Left + gridLinearList.Left);
                    int y = e.Y - (this.Top + FooterPanel.Top + gridLinearList.Top + 25);  // The 25 is for the Linear List Title bar...ugly but works
                    gridLinearList.PointToRowCol(new Point(x, y), out rowIndex, out colIndex);
                    int fromcol;
                    fromcol = s.FromColumn;

                    // The effect is cleared before any branch runs, so every early return below
                    // leaves the drop as None.
                    e.Effect = DragDropEffects.None;
                    // With an empty slideshow there is no grid cell to hit-test. Each slide goes
                    // straight to column 2, the first slide position.
                    if (emptySlideshow)
                    {
                        InsertIntoLinearList(2, s);
                        continue;
                    }

                    // A drop outside the grid, or on the source column or either spacer beside it,
                    // would leave the order unchanged, so it is ignored.
                    if (colIndex == -1 || rowIndex == -1 || colIndex == fromcol || colIndex == (fromcol + 1) || colIndex == (fromcol - 1))
                        return;

                    // Move payloads come from the grid itself, whose slides are SlideshowSlide
                    // objects. Add payloads come from the slide and file lists and are wrapped by
                    // InsertIntoLinearList.
                    if (s.Action == DragDropAction.Move)
                        ReorderLinearList(fromcol, colIndex, s as SlideshowSlide);
                    else
                    {
                        InsertIntoLinearList(colIndex, s);
                    }
                }
            }
        }

        /// <summary>
        /// Moves one slide from its grid column to the slot under the drop column, then marks the
        /// slideshow changed and redraws it.
        /// </summary>
        private void ReorderLinearList(int FromColumn, int ToColumn, SlideshowSlide S)
        {
            // Slides sit on even grid columns only: column 0 is the row header, odd columns are
            // spacers, and slide k is at column 2k+2. Column 6 gives (6/2)-1 = 2, the third slide.
            int from = (FromColumn / 2) - 1;     // All slides are on the even columns....Eg: Col 0 is row header.  Col 1 is Spacer, Col 2 is Slide
            int to;

            // A drop on a spacer column (odd) going left is rounded up to the slide on its right,
            // so dropping on column 5 gives ((5+1)/2)-1 = 2. Going right, integer division rounds
            // down, so column 5 gives (5/2)-1 = 1.
            if (IsEven(ToColumn) || FromColumn < ToColumn)
                to = (ToColumn / 2) - 1;
            else
                to = ((ToColumn + 1) / 2) - 1;              // If the Column in question is odd, then we need to figure out which side of the slide they are hovering on


            List<SlideshowSlide> ls = Context.Current.Slideshow.Slides;
            // The slide is removed before it is inserted, so every index after it shifts down by
            // one. The target index is taken after that removal.
            ls.RemoveAt(from);   // At() is zero based so we need to subtract one to get the correct index
            // With 4 slides, moving from column 2 to spacer column 7 gives from 0 and, since 2 <
            // 7, to (7/2)-1 = 2. After the removal the slide is inserted third, between the slides
            // that were on columns 6 and 8.
            ls.Insert(to, S);

            // In order to decrease the memory footprint we'll go ahead and trim out the excess memory that is associated with the deletion
            ls.TrimExcess();

			// Marking the slideshow changed makes save, new slideshow, view and exit offer to save
			// it.
			Context.Current.Slideshow.NeedToSave = true;
            DrawSlideshow();

        }

        /// <summary>
        /// Wraps a library slide in a new SlideshowSlide and inserts it at the slot under the drop
        /// column.
        /// </summary>
        private void InsertIntoLinearList(int ToColumn, Slide S)
        {
            int to;
            // An odd column is a spacer between two slides. It maps to the slide on its right, so
            // the new slide goes in front of it: column 3 gives ((3+1)/2)-1 = 1.
            if (IsEven(ToColumn))
                to = (ToColumn / 2) - 1;
            else
                to = ((ToColumn + 1) / 2) - 1;              // If the Column in question is odd, then we need to figure out which side of the slide they are hovering on


            Slideshow slideshow = Context.Current.Slideshow;
            SlideshowSlide s = new SlideshowSlide(null);
            // The slideshow holds a wrapper that points at the library slide through SourceSlide,
            // not the library slide itself.
            s.SourceSlide = S;
            // List.Insert accepts an index equal to Count. With 2 slides on columns 2 and 4, a
            // drop on column 5 gives ((5+1)/2)-1 = 2 and appends the slide at the end.
            slideshow.Slides.Insert(to, s);


            slideshow.NeedToSave = true;
            DrawSlideshow();
        }




        /// <summary>
        /// In C#, -1 % 2 is -1, so a column index of -1 from a missed hit test counts as odd, and
        /// gridLinearList_MouseDown starts no drag for it.
        /// </summary>
        private bool IsEven(int Num)
        {
            return ((Num % 2) == 0);
        }

        #endregion

        #region Setup Library UI

        private void toolStripBtnFileOpen_Click(object sender, EventArgs e)
        {
            OpenLibrary();
        }

        /// <summary>
        /// Every dropped path is imported into the home folder. DragOver only decides whether the
        /// drop is allowed; it does not filter the list.
        /// </summary>
        private void importDropPanel_DragDrop(object sender, DragEventArgs e)
        {
            string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop);
            List<ImportFile> list = new List<ImportFile>();
            foreach (string s in FileList)
                list.Add(new ImportFile(s, Context.Current.Library.HomeId));

            ProcessImportFiles(list);
            // Rebuilding the tree reselects My PowerPoints, so the newly imported files show up in
            // the file list.
            RefreshLibraryList();
        }

        /// <summary>
        /// Imports a single file chosen in the import dialog into the home folder, then redraws the
        /// home PPT list with its first item selected.
        /// </summary>
        private void ProcessImportFile(string importFilePath)
        {
            List<ImportFile> list = new List<ImportFile>();
            list.Add(new ImportFile(importFilePath, Context.Current.Library.HomeId));
            ProcessImportFiles(list);
            DrawLibraryPPTs(true);
        }

        /// <summary>
        /// Runs the modal importer over a list of files. An empty list returns before the
        /// presentation program is started or the library is marked changed.
        /// </summary>
        private void ProcessImportFiles(List<ImportFile> ImportFiles)
        {
            if (ImportFiles.Count == 0)
                return;

            // Activate brings the window forward, for example after files were dropped onto it
            // from another program, so the importer opens on top.
            this.Activate();
            // The presentation program is started before the importer dialog opens.
            Context.Current.InitPowerPoint();
            this.Refresh();
            PPTImporter importer = new PPTImporter();
            importer.ImportFiles = ImportFiles;
            importer.ShowDialog(this);

            // The library is marked changed after the importer closes, whatever happened inside
            // it.
            Context.Current.Library.NeedToSave = true;
        }

        /// <summary>
        /// Reimports one PPT from its current file into the same folder. A missing file makes this
        /// return without any message.
        /// </summary>
        private void RefreshLibraryFile(PPT ppt)
        {
            if (!File.Exists(ppt.Filename))
                return;
              
            this.Activate();
            Context.Current.InitPowerPoint();
            this.Refresh();
            PPTImporter importer = new PPTImporter();

            ImportFile f = new ImportFile(ppt.Filename, ppt.FolderId);
            // DoCopy is cleared for a refresh. The drop and dialog imports keep the ImportFile
            // default.
            f.DoCopy = false;
            List<ImportFile> list = new List<ImportFile>();
            list.Add(f);
            importer.ImportFiles = list;
            importer.ShowDialog(this);

            Context.Current.Library.NeedToSave = true;
            DrawSlideLibrary(ppt.Slides);

        }

        /// <summary>
        /// Allows the drop when at least one file has a listed extension; lowercasing lets ".PPT"
        /// match as well. Dropping a.txt together with b.ppt is therefore allowed, and both paths
        /// reach the drop handler.
        /// </summary>
        private void importDropPanel_DragOver(object sender, DragEventArgs e)
        {
            string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Data that is not a file drop has no string array, so the effect is left at its
            // default of none.
            if (FileList == null) return;
            string Ext;
            foreach (string s in FileList)
            {
                Ext = Path.GetExtension(s).ToLower();
                switch (Ext)
                {
                    case ".ppt":
                    case ".pps":
                    case ".pot":
                    case ".wmv":
                    case ".mp4":
                    case ".mpeg":
                    case ".mpg":
                    case ".avi":
                        e.Effect = DragDropEffects.All;
                        break;
                }
            }

        }


        #endregion

        /// <summary>
        /// ListView.Clear removes items and columns, and both image lists are emptied so that new
        /// images start again at index 0. The list view must have both a large and a small image
        /// list set.
        /// </summary>
        private void ClearListView(ListView LV)
        {
            LV.Clear();
            LV.LargeImageList.Images.Clear();
            LV.SmallImageList.Images.Clear();
        }

        private void OpenImportFile()
        {
            // Two filter entries: deck and template files first, video files second.
            openFileDialog1.Filter = "PowerPoint Files (*.ppt,*.pps,*.pot)|*.ppt;*.pps;*.pot|Video Files(*.wmv,*.mp4,*.mpg,*.mpeg,*.avi)|*.wmv;*.mpg;*.mp4;*.mpeg;*.avi";
            openFileDialog1.Title = "Import File";
            // Cleared first, so that a cancelled dialog does not import the previous file again.
            openFileDialog1.FileName = string.Empty;
            openFileDialog1.ShowDialog();
            // A cancelled dialog leaves the cleared FileName, so nothing is imported.
            if (openFileDialog1.FileName != string.Empty)
                ProcessImportFile(openFileDialog1.FileName);
        }

        #region SlideView Events
        private void toolViewLargeThumbs_Click(object sender, EventArgs e)
        {
            SetListViewStyle(View.LargeIcon);
        }

        private void toolViewDetails_Click(object sender, EventArgs e)
        {
            SetListViewStyle(View.Details);
        }

        /// <summary>
        /// Keeps the three sets of view toggles in step: the toolbar drop-down, the slide list's
        /// context menu and the View menu. All six are unchecked first, then the two or three for
        /// the chosen view are checked; any other View value leaves all six unchecked.
        /// </summary>
        private void SetListViewStyle(View ViewStyle)
        {
            lvSlideLibrary.View = ViewStyle;
            toolViewLargeThumbs.Checked = false;
            toolViewDetails.Checked = false;
            contextViewLargeThumbs.Checked = false;
            contextViewDetails.Checked = false;
            mnuViewSlideThumbnails.Checked = false;
            mnuViewSlideDetails.Checked = false;
            switch (ViewStyle)
            {
                case View.LargeIcon:
                    toolViewLargeThumbs.Checked = true;
                    contextViewLargeThumbs.Checked = true;
                    mnuViewSlideThumbnails.Checked = true;
                    break;
                case View.Details:
                    toolViewDetails.Checked = true;
                    contextViewDetails.Checked = true;
                    mnuViewSlideDetails.Checked = true;
                    break;

            }
        }

        private void importFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenImportFile();
        }

        private void toolSelectAll_Click(object sender, EventArgs e)
        {
            SetAllChecked(lvSlideLibrary, true);
        }

        private void toolClearAll_Click(object sender, EventArgs e)
        {
            SetAllChecked(lvSlideLibrary, false);
        }

        private void SetAllChecked(ListView LV, bool AllChecked)
        {
            foreach (ListViewItem li in lvSlideLibrary.Items)
                li.Checked = AllChecked;
        }
        #endregion

        #region Save Library
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveLibrary();
        }

        /// <summary>
        /// A failed save shows the error and returns normally, so callers such as
        /// btnCheckForUpdates_Click carry on with the steps that follow.
        /// </summary>
        private void SaveLibrary()
        {
            if (Context.Current != null)
            {
                try
                {
                    Context.Current.Library.Save();
                }
                catch (Exception e)
                {
                    MessageBox.Show("Error Saving Library\n" + e.Message, "Save Error");
                }
            }
        }
        #endregion

        #region Sequence Library
        private void mnuDeleteLinearSlide_Click(object sender, EventArgs e)
        {

            int rowIndex, colIndex;
            // The menu's screen position is converted to grid coordinates the same way as in
            // gridLinearList_DragDrop, including the 25-pixel title bar, to find which slide was
            // right-clicked.
            int x = contextMenuLinearList.Left - (this.Left + FooterPanel.Left + gridLinearList.Left);
            // The menu's top-left corner stands in for the point that was right-clicked. The menu
            // opens at the cursor, so its corner lies over the clicked slide.
            int y = contextMenuLinearList.Top - (this.Top + FooterPanel.Top + gridLinearList.Top + 25);  // The 25 is for the Linear List Title bar...ugly but works
            gridLinearList.PointToRowCol(new Point(x, y), out rowIndex, out colIndex);
            // This is the same even-column mapping as ReorderLinearList: column 2k+2 is slide k.
            if (colIndex <= 0) return;   // the row header, or no cell
            int indexToRemove = (colIndex / 2) - 1;
            // Column 4 removes index 1, the second slide. The grid is redrawn right after, so the
            // columns stay in step with the list.
            Context.Current.Slideshow.Slides.RemoveAt(indexToRemove);
            Context.Current.Slideshow.Slides.TrimExcess();

            Context.Current.Slideshow.NeedToSave = true;
            DrawSlideshow();
        }



        #endregion

        private void lvSlideLibrary_MouseClick(object sender, MouseEventArgs e)
        {
            ListView.SelectedListViewItemCollection c = this.lvSlideLibrary.SelectedItems;
            if (e.Button == MouseButtons.Left && c.Count > 0)
            {
                Slide s = (Slide)c[0].Tag;
            }
        }

        private void lvSlideLibrary_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveLibrary();
        }

        /// <summary>
        /// Rebuilds the recent-library submenu, one item per stored path, each using the same click
        /// handler. A null setting disables the submenu; an empty collection enables it with no
        /// items.
        /// </summary>
        private void DrawRecentLibraryFiles()
        {
            StringCollection recentLibraries = Valbetro.PPTshare.Desktop.Properties.Settings.Default.RecentLibraryFiles;
            menuRecent.DropDownItems.Clear();
            if (recentLibraries == null)
                menuRecent.Enabled = false;
            else
            {
                foreach (string s in recentLibraries)
                {
                    menuRecent.DropDownItems.Add(s, null, new EventHandler(recentLibraryMenuItem_Click));
                }
                menuRecent.Enabled = true;
            }
        }

        /// <summary>
        /// SaveCurrent is true, so a changed library is offered for saving before the chosen one
        /// opens.
        /// </summary>
        private void recentLibraryMenuItem_Click(object sender, EventArgs e)
        {
            // A recent-file menu item's text is the library path, so the item's ToString is used
            // as the file to open.
            OpenLibrary(sender.ToString(), true);
        }

        private void AddToRecentLibraryFiles(string LibraryFileName)
        {
            if (LibraryFileName == string.Empty)
                return;

            StringCollection recentLibraries = Valbetro.PPTshare.Desktop.Properties.Settings.Default.RecentLibraryFiles;
            // With A, B, C, D, E stored, opening F removes D at index 3 because the count of 5 is
            // over 4, and the new list is F, A, B, C, E. Reopening B instead first removes B and
            // then, with 4 left, keeps them all: B, A, C, D, E.
            StringCollection newRecentLibraries = new StringCollection();
            if (recentLibraries == null)
                recentLibraries = new StringCollection();

            if (recentLibraries.Contains(LibraryFileName))
                recentLibraries.Remove(LibraryFileName);

            // This keeps the recent list short. Once more than four entries remain, the fourth
            // (index 3) is dropped before the new file is put in front.
            if (recentLibraries.Count > 4)
                recentLibraries.RemoveAt(3);

            // The file just opened always goes first. OpenMostRecentLibrary relies on this when it
            // opens entry 0.
            newRecentLibraries.Add(LibraryFileName);

            foreach (string s in recentLibraries)
            {
                newRecentLibraries.Add(s);
            }

            // A new collection is assigned, and Save writes the user settings to disk at once.
            Valbetro.PPTshare.Desktop.Properties.Settings.Default.RecentLibraryFiles = newRecentLibraries;
            Valbetro.PPTshare.Desktop.Properties.Settings.Default.Save();

            // The Recent Libraries submenu is rebuilt from the list just saved.
            DrawRecentLibraryFiles();
        }

        private void contextViewLargeThumbs_Click(object sender, EventArgs e)
        {
            SetListViewStyle(View.LargeIcon);
        }

        private void contextViewDetails_Click(object sender, EventArgs e)
        {
            SetListViewStyle(View.Details);
        }
        #region XPTaskbar UI Events

        private void taskBarPPTTemplates_ItemClick(object sender, XPTaskBarItemClickArgs e)
        {
            // The item's Tag is expected to be a path or URL string. Process.Start opens it with
            // its associated program.
            Process.Start((string)e.XPTaskBarItem.Tag);
        }
        private void lvSlideLibrary_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListView.SelectedListViewItemCollection c = this.lvSlideLibrary.SelectedItems;
            if (e.Button == MouseButtons.Left && c.Count > 0)
            {
                Slide s = (Slide)c[0].Tag;
                // The preview goes through the library by slide id, not through the local
                // PreviewSlide dialog used by the grid.
                Context.Current.Library.PreviewSlide(s.Id);
            }
        }

        /// <summary>
        /// Shows a modal preview of one slide. The grid's double-click handler is the caller.
        /// </summary>
        private void PreviewSlide(Slide s)
        {
            SlidePreview srp = new SlidePreview();
            srp.PreviewSlide = s;
            srp.ShowDialog();
        }

        /// <summary>
        /// Flips the order of whichever column the shared sorter last used, then sorts the slide
        /// list again.
        /// </summary>
        private void btnSlideViewSort_Click(object sender, EventArgs e)
        {
            ListViewColumnSorter sorter = (ListViewColumnSorter)lvSlideLibrary.ListViewItemSorter;
            if (sorter.Order == SortOrder.Ascending)
                sorter.Order = SortOrder.Descending;
            else
                sorter.Order = SortOrder.Ascending;
            lvSlideLibrary.Sort();
        }
        #endregion

        /// <summary>
        /// Points the shared watcher at a folder tree and enables events. A folder that does not
        /// exist leaves the watcher as it was, so when OpenLibrary's templates folder is missing,
        /// the library folder stays the watched one.
        /// </summary>
        public void StartPowerPointFileWatcher(string PptPath)
        {
            if (!Directory.Exists(PptPath))
                return;
            _watcher.Path = PptPath;
            _watcher.IncludeSubdirectories = true;
            // Renames, size changes, writes and access-time changes all raise events.
            _watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            // The pattern matches extensions such as .ppt and .pot, so slide decks and templates
            // are both watched.
            _watcher.Filter = "*.p*t";
            _watcher.Changed += new FileSystemEventHandler(OnChanged);
            _watcher.Created += new FileSystemEventHandler(OnChanged);
            _watcher.Deleted += new FileSystemEventHandler(OnChanged);
            _watcher.Renamed += new RenamedEventHandler(OnChanged);
            _watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// FileSystemWatcher raises events on a thread-pool thread unless SynchronizingObject is
        /// set, and it is not set here, so this handler does not run on the UI thread.
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
        }

        private Slide GetSlideFromCell(int Col)
        {
            // Same mapping as the grid handlers: column 2 is slide 0 and column 4 is slide 1.
            int index = (Col / 2) - 1;
            return Context.Current.Slideshow.Slides[index];

        }
        /// <summary>
        /// A double-click on a slide column opens that slide in the modal preview dialog.
        /// </summary>
        private void gridLinearList_CellDoubleClick(object sender, GridCellClickEventArgs e)
        {
            Slide s = GetSlideFromCell(e.ColIndex);
            if (s != null)
                this.PreviewSlide(s);
        }


        private void mnuOpenPPTFile_Click(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItems.Count == 1)
            {
                // The item's tooltip holds the full path that DrawLibraryPPTs and DrawFiles stored
                // there.
                this.OpenPPTFile(lvFiles.SelectedItems[0].ToolTipText);

            }
        }
        /// <summary>
        /// Opens the file with its associated program. A missing file only gets the not-found
        /// message.
        /// </summary>
        private void OpenPPTFile(string Filename)
        {
            if (File.Exists(Filename))
                Process.Start(Filename);
            else
                ShowFileNotFound(Filename);
        }

        private void mnuRefreshPPTFile_Click(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItems.Count == 1)
            {
                PPT thisPpt = (PPT)lvFiles.SelectedItems[0].Tag;
                // RefreshLibraryFile reimports the file; the library may then hold a new PPT
                // object for the same file name.
                RefreshLibraryFile(thisPpt); 
                
                // Need to refresh the ppt object after importing so the images show up

                PPT ppt = Context.Current.Library.GetPptByFilename(thisPpt.Filename);
                // The item's Tag is replaced with that new object, so later actions on this item
                // use the reimported slides.
                lvFiles.SelectedItems[0].Tag = ppt;
                DrawSlideLibrary(ppt.Slides);
            }
        }

        private void ShowFileNotFound(string MissingFile)
        {
            MessageBox.Show(MissingFile + " is no longer available.  It may have been renamed, moved or on a network location that is no longer available.", "File Not Found");
        }
        #region LibraryUI

        /// <summary>
        /// Drags every selected slide, in the order of the selection collection, marked as Add, so
        /// the grid inserts wrapped copies and the template box takes the first one.
        /// </summary>
        private void lvSlideLibrary_ItemDrag(object sender, ItemDragEventArgs e)
        {
            SlideWrapper w = new SlideWrapper();
            w.Payload = new Slide[lvSlideLibrary.SelectedItems.Count];

            int i = 0;
			Slide s;			
            foreach (ListViewItem li in lvSlideLibrary.SelectedItems)
            {
                s = (Slide)li.Tag;
                s.Action = DragDropAction.Add;
                w.Payload[i] = s;
                i++;
            }

            lvSlideLibrary.DoDragDrop(w, DragDropEffects.All);
        }



        /// <summary>
        /// Offers to save a changed library, asks for a new file name, then creates the library and
        /// opens it through the same path as any other library.
        /// </summary>
        private void mnuNewLibrary_Click(object sender, EventArgs e)
        {
            DialogResult result;
            if (Context.Current != null && Context.Current.Library != null && Context.Current.Library.NeedToSave)
            {
                result = PromptToSave();
                if (result == DialogResult.Cancel)
                    return;

                if (result == DialogResult.Yes)
                    Context.Current.Library.Save();


            }

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = "New Library";
            dlg.Filter = "PPTshare Files (*.PPTshare)|*.PPTshare";
            dlg.InitialDirectory = Context.HomeFolder;
            dlg.ShowDialog();
            // A cancelled save dialog leaves FileName empty, and the current library stays open.
            if (dlg.FileName == string.Empty)
                return;


            // The library is created at the chosen path and opened without the folder-access and
            // format checks that the file-path overload makes.
            OpenLibrary(PPTshareLibrary.OpenNew(dlg.FileName));

        }

        private void btnSaveSlideshow_Click(object sender, EventArgs e)
        {
            StopVideo();
            // ForceSave is true, so the slideshow is saved even when nothing has changed.
            SaveSlideshow(false, true);
        }

		/// <summary>
		/// Callers: the Save button (false, true), New Slideshow and exit (true, false), and View
		/// Slideshow after its own prompt (false, false).
		/// </summary>
		private void SaveSlideshow(bool PromptToSave, bool ForceSave)
		{

			// Without ForceSave, saving only happens when the slideshow has unsaved changes. The
			// Save button passes true to always save.
			if (!ForceSave && !Context.Current.Slideshow.NeedToSave)
				return;

			// Inside this method PromptToSave is the bool parameter, which hides the method of the
			// same name.
			if (PromptToSave)
			{
				DialogResult result;
				result = MessageBox.Show("Do you want to save the current slideshow?", "Save Slideshow", MessageBoxButtons.YesNo);
				if (result == DialogResult.No)
					return;
			}

			// Save returns the PPT it wrote, or null, in which case the file list is left as it
			// is.
			PPT SavedPPT = Context.Current.Slideshow.Save();
			if (SavedPPT != null)
			{
				// After a save the tree jumps to My PowerPoints (the first child of My PPTshare),
				// so the saved PPT can be selected in the file list.
				this.tvLibraries.SelectedNode = this.tvLibraries.Nodes[0].Nodes[0];
				// The library tree and the file list both land on the saved PPT, which is then
				// selected and its slides drawn.
				DrawLibraryPPTs(SavedPPT.Id, true);
			}
		}

        /// <summary>
        /// Offers to save a changed slideshow; both Yes and No go on, since there is no Cancel.
        /// Then it replaces the slideshow with an empty one for the same library.
        /// </summary>
        private void btnNewSlideshow_Click(object sender, EventArgs e)
        {
            SaveSlideshow(true, false);
            Context.Current.Slideshow = new Slideshow(Context.Current.Library);
            DrawSlideshow();
        }



        #endregion

        private void lvSlideLibrary_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Column 0 is the blank column that holds the item text, so clicks on it are ignored.
            if (e.Column == 0)
                return;

            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == _lvColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (_lvColumnSorter.Order == SortOrder.Ascending)
                    _lvColumnSorter.Order = SortOrder.Descending;
                else
                    _lvColumnSorter.Order = SortOrder.Ascending;
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                _lvColumnSorter.SortColumn = e.Column;
                _lvColumnSorter.Order = SortOrder.Ascending;
            }

            // Column 1 holds slide numbers and is compared as numbers, so 10 sorts after 9. A
            // textual comparison would put "10" before "9".
            if (e.Column == 1)
                _lvColumnSorter.TypeOfSort = SortType.Numeric;
            else
                _lvColumnSorter.TypeOfSort = SortType.Textual;

            // Perform the sort with these new sort options.
            lvSlideLibrary.Sort();

        }

        /// <summary>
        /// Asks twice: first to remove the PPT from the library, then, separately, whether to
        /// delete the file from disk. Answering No to the second keeps the file.
        /// </summary>
        private void mnuDeletePPT_Click(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItems.Count != 1)
                return;

            DialogResult result = MessageBox.Show("Are you sure you want to delete this ppt from the library?  Slides from this ppt will be removed from the current slideshow", "Delete PPT", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (result == DialogResult.Yes)
            {
                PPT ppt = (PPT)lvFiles.SelectedItems[0].Tag;
                // The PPT leaves the library and the current slideshow before any file is deleted.
                this.DeletePPTFromLibrary(ppt);

                result = MessageBox.Show("Do you want to delete the PowerPoint file perminantly from your machine?", "Delete PowerPoint Perminantly", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                	// The thumbnail next to the file has the same name with "png" in place of the
                	// last three characters, so "deck.ppt" becomes "deck.png".
                	File.Delete(ppt.Filename.Substring(0, ppt.Filename.Length - 3) + "png");
					File.Delete(ppt.Filename); 
                }
            }
        }

        /// <summary>
        /// Removes a PPT from the library, redraws the file list for the selected tree node, and
        /// redraws the grid only when slides were taken out of the slideshow.
        /// </summary>
        private void DeletePPTFromLibrary(PPT ppt)
        {
            Context.Current.Library.DeletePPT(ppt);
            DrawFiles();

            // Now we need to check the current Slideshow to make sure it doesn't contain any slides from this ppt
            if (Context.Current.Slideshow.RemovePPTSlides(ppt.Id))
                DrawSlideshow();
        }

        private void mnuViewInPowerPoint_Click(object sender, EventArgs e)
        {
            if (lvSlideLibrary.SelectedItems.Count > 0)
            {
                // Only the first selected slide is previewed.
                Slide s = (Slide)lvSlideLibrary.SelectedItems[0].Tag;
                Context.Current.Library.PreviewSlide(s.Id);
            }
        }

        private void lvPPTFileLibrary_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Lets the user pick a folder, runs the search dialog over it, and imports every file it
        /// returns into the home folder.
        /// </summary>
        private void mnuSearchPPTs_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = "Select a folder and the PPTshare Desktop will initiate a search for all PowerPoints within that folder.";
            dlg.ShowNewFolderButton = false;

            dlg.ShowDialog();

            // A cancelled folder dialog leaves SelectedPath empty, and Directory.Exists returns
            // false for an empty string.
            if (Directory.Exists(dlg.SelectedPath))
            {
                SearchForPPTs srch = new SearchForPPTs(dlg.SelectedPath);
                srch.ShowDialog();

                List<ImportFile> list = new List<ImportFile>();

                foreach (string s in srch.ImportFiles)
                {
                    list.Add(new ImportFile(s, Context.Current.Library.HomeId));
                }

                // An empty result list returns at once inside ProcessImportFiles.
                ProcessImportFiles(list);
            }
        }

        /// <summary>
        /// A slideshow with unsaved changes must be saved before it can be viewed. No stops here;
        /// Yes saves and then shows it.
        /// </summary>
        private void btnViewSlideshow_Click(object sender, EventArgs e)
        {
            StopVideo();
            if (Context.Current.Slideshow.NeedToSave)
            {
                DialogResult result = MessageBox.Show("You must save the slideshow before viewing it.  Do you wish to continue?", "View slideshow", MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                    return;
                else if (result == DialogResult.Yes)
                    SaveSlideshow(false, false);
            }

            Context.Current.Slideshow.View();
        }

        private void PPTshareDesktop_Load(object sender, EventArgs e)
        {
            // Load runs before the window is first shown, so the window appears with a library
            // already open.
            OpenMostRecentLibrary();
        }

        private void PPTshareDesktop_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled whenever one of the exit prompts was cancelled.
            e.Cancel = !ExitPPTDesktop();
        }

        /// <summary>
        /// Returns false when the user cancels either the active-upload question or the library
        /// save prompt; otherwise it closes everything down and returns true. With no open library
        /// it returns true at once.
        /// </summary>
        private bool ExitPPTDesktop()
        {
            Context context = Context.Current;
            if (context != null)
            {
                TransferManager tm = context.TransferManager;
                DialogResult result;
                // Cancel on this question keeps the window open and the uploads running.
                if (tm.HasActiveJobs())
                {
                    result = MessageBox.Show("There are shares currently being uploaded.  Exiting will cancel these shares.  Do you wish to continue?", "Cancel Shares", MessageBoxButtons.OKCancel);
                    if (result == DialogResult.Cancel)
                        return false;
                }
                // The slideshow prompt has only Yes and No, so it cannot stop the exit. The
                // library prompt below can.
                this.SaveSlideshow(true, false);
                if (Context.Current.Library.NeedToSave)
                {
                    result = this.PromptToSave();
                    if (result == DialogResult.Cancel)
                        return false;

                    if (result == DialogResult.Yes)
                        Context.Current.Library.Save();
                }
                // Jobs are cancelled only once no prompt can keep the program open.
                tm.CancelAllJobs();
                // PowerPoint is closed only after saving, since saving the slideshow may still
                // need the open presentations.
                context.CloseAllPPTPresentations();
                context.ClosePowerPoint();
            }
            return true;
        }

        /// <summary>
        /// Yes means save and continue, No means continue without saving, and Cancel means stop.
        /// Every caller handles the three answers this way.
        /// </summary>
        private DialogResult PromptToSave()
        {
            return MessageBox.Show("You have made changes to the current library.  Do you wish to save?", "Save Library", MessageBoxButtons.YesNoCancel);
        }

        private void mnuViewSlideThumbnails_Click(object sender, EventArgs e)
        {
            SetListViewStyle(View.LargeIcon);
        }

        private void mnuViewSlideDetails_Click(object sender, EventArgs e)
        {
            SetListViewStyle(View.Details);
        }

        /// <summary>
        /// Takes the first slide of a dropped SlideWrapper as the slideshow's template and shows
        /// its thumbnail in the template box.
        /// </summary>
        private void TemplatePanel_DragDrop(object sender, DragEventArgs e)
        {

            SlideWrapper Wrapper = (SlideWrapper)e.Data.GetData(typeof(SlideWrapper));
            // Only slides can become the template (files dragged in carry none).
            if (Wrapper == null) return;
            // Only the first slide of a multi-slide drag becomes the template.
            Slide s = Wrapper.Payload[0];

            if (s is VideoSlide)
            {
                MessageBox.Show("Video cannot be used as a slide template", APPNAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            panelDropTemplateInner.BackgroundImage = s.ThumbImage;
            // The library slide itself becomes the template, without the SlideshowSlide wrapper
            // that the grid uses. Template slides from a template file are accepted here even
            // though the grid refuses them.
            Context.Current.Slideshow.TemplateSlide = s;
            Context.Current.Slideshow.NeedToSave = true;
            // The small clear icon is shown only while a template is set. ClearSlideshowTemplate
            // hides it again.
            pbClearTemplate.Visible = true;
        }

        private void TemplatePanel_DragEnter(object sender, DragEventArgs e)
        {
            // Any data is offered as Copy; the drop handler ignores anything that is not a
            // SlideWrapper.
            e.Effect = DragDropEffects.Copy;
        }

        private void lvTemplatesLibrary_MouseClick(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
                DrawSlideLibrary(((POT)lvTemplatesLibrary.SelectedItems[0].Tag).Slides);
        }

        /// <summary>
        /// Reimports the selected template through the same path as a PPT refresh.
        /// </summary>
        private void mnuRefreshTemplate_Click(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItems.Count == 1)
                this.RefreshLibraryFile((PPT)lvFiles.SelectedItems[0].Tag);
        }

        private void mnuEditTemplate_Click(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItems.Count == 1)
                Context.Current.OpenPPTPresentation(lvFiles.SelectedItems[0].ToolTipText, false, false);
        }

        /// <summary>
        /// Warns more strongly when the template to be deleted supplies the current slideshow's
        /// template slide. In that case, after deletion, the template box is cleared too.
        /// </summary>
        private void mnuDeleteTemplate_Click(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItems.Count != 1)
                return;

            POT pot = (POT)lvFiles.SelectedItems[0].Tag;
            Slideshow show = Context.Current.Slideshow;

            string msg = "Are you sure you want to delete this template from the library?";
            bool SlideshowTemplate = false;

            if (show.TemplateSlide != null)
            {
                // The template slide belongs to this template file when the file's slide
                // dictionary has its id.
                if (pot.Slides.ContainsKey(show.TemplateSlide.Id))
                {
                    msg = "This template is being used in the current slideshow. " + msg;
                    SlideshowTemplate = true;
                }

            }

            DialogResult result = MessageBox.Show(msg, "Delete Template", MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                Context.Current.Library.DeleteTemplate(pot);
                if(SlideshowTemplate)
                    this.ClearSlideshowTemplate();
                // The file list is redrawn from the library's remaining templates, with the first
                // one selected.
                this.DrawLibraryPOTs();
            }
        }

        private void mnuClearTemplateBox_Click(object sender, EventArgs e)
        {
            ClearSlideshowTemplate();
        }

        /// <summary>
        /// Resets the template box, removes the template from the slideshow, marks the slideshow
        /// changed and hides the clear icon. The context menu, the strip button and the clear icon
        /// all call this.
        /// </summary>
        private void ClearSlideshowTemplate()
        {
            panelDropTemplateInner.BackgroundImage = Slideshow.TemplatePlaceholderImage;
            Context.Current.Slideshow.TemplateSlide = null;
            Context.Current.Slideshow.NeedToSave = true;
            pbClearTemplate.Visible = false;
        }

        private void btnClearTemplate_Click(object sender, EventArgs e)
        {
            ClearSlideshowTemplate();
        }

        private void mnuProvideFeedback_Click(object sender, EventArgs e)
        {
            ProvideFeedback();
        }

        private void mnuAboutApp_Click(object sender, EventArgs e)
        {
            AboutDialog about = new AboutDialog();
            about.ShowDialog();
        }

        private void btnBetaFeedback_Click(object sender, EventArgs e)
        {
            ProvideFeedback();
        }

        private void ProvideFeedback()
        {
            Feedback f = new Feedback();
            f.ShowDialog();

        }

        private void mnuSharePPT_Click(object sender, EventArgs e)
        {
            SharePPT();
        }

        /// <summary>
        /// Opens the share dialog for the one selected PPT, then the transfer manager when the
        /// dialog returns OK.
        /// </summary>
        private void SharePPT()
        {
            if (lvFiles.SelectedItems.Count != 1)
                return;
			// Video items and the "No Files Found" placeholder carry no PPT in Tag, so they cannot
			// be shared.
			if (!(lvFiles.SelectedItems[0].Tag is PPT))
				return;
            PPT ppt = (PPT)lvFiles.SelectedItems[0].Tag;
            if (File.Exists(ppt.Filename))
            {
                SharePPT s = new SharePPT(ppt);
                // Only OK opens the transfer manager; any other result just closes the dialog.
                if (s.ShowDialog() == DialogResult.OK)
                    Context.Current.ShowTransferManager();
            }
            else
            {
                MessageBox.Show(string.Format("This presentation, {0}, cannot be shared.  The file cannot be found.", ppt.Filename));
            }
        }

        private void mnuViewTransferManager_Click(object sender, EventArgs e)
        {
            Context.Current.ShowTransferManager();
        }

        private void btnShare_Click(object sender, EventArgs e)
        {
            SharePPT();
        }

        private void mnuViewShareHistory_Click(object sender, EventArgs e)
        {
            ViewShareHistory();
        }

        private void btnViewShareHistory_Click(object sender, EventArgs e)
        {
            ViewShareHistory();
        }

        private void ViewShareHistory()
        {
            ShareHistory sh = new ShareHistory();
            sh.ShowDialog();
        }

        private void mnuViewSlideshow_Click(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItems.Count != 1)
                return;

            PPT ppt = (PPT)lvFiles.SelectedItems[0].Tag;
            // Runs the deck's own slideshow from its file, not the slideshow being built in the
            // grid.
            PowerPointHelper.ViewSlideShow(ppt.Filename);

        }

        private void mnuOnlineHelp_Click(object sender, EventArgs e)
        {
            // Opens the online help page in the default browser.
            System.Diagnostics.Process.Start("http://www.presentations.example/product_services/desktop-onlinehelp.aspx");
        }

        /// <summary>
        /// Same check as importDropPanel_DragOver, except that template files are not in the list.
        /// </summary>
        private void lvPPTFileLibrary_DragOver(object sender, DragEventArgs e)
        {
            string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (FileList == null) return;
            string ext;
            foreach (string s in FileList)
            {
                ext = Path.GetExtension(s).ToLower();
                switch (ext)
                {
                    case ".ppt":
                    case ".pps":
                    case ".wmv":
                    case ".mp4":
                    case ".mpeg":
                    case ".mpg":
                    case ".avi":
                        e.Effect = DragDropEffects.All;
                        break;
                }
            }
        }

        /// <summary>
        /// Dropped files are imported into the home folder, as with the import panel, but the tree
        /// is not rebuilt afterwards.
        /// </summary>
        private void lvPPTFileLibrary_DragDrop(object sender, DragEventArgs e)
        {
            string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop);
            List<ImportFile> list = new List<ImportFile>();
            foreach (string s in FileList)
                list.Add(new ImportFile(s, Context.Current.Library.HomeId));

            ProcessImportFiles(list);
        }

        /// <summary>
        /// Template files dropped here also go to the home folder id; this handler makes no
        /// separate template destination.
        /// </summary>
        private void lvTemplatesLibrary_DragDrop(object sender, DragEventArgs e)
        {
            string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop);
            List<ImportFile> list = new List<ImportFile>();
            foreach (string s in FileList)
                list.Add(new ImportFile(s, Context.Current.Library.HomeId));

            ProcessImportFiles(list);

        }

        /// <summary>
        /// The drop is allowed as soon as one dropped file has the template extension.
        /// </summary>
        private void lvTemplatesLibrary_DragOver(object sender, DragEventArgs e)
        {
            string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop);
            string ext;
            foreach (string s in FileList)
            {
                ext = Path.GetExtension(s).ToLower();
                if (ext == ".pot")
                {
                    e.Effect = DragDropEffects.All;
                    return;
                }

            }
        }

        /// <summary>
        /// Asks the update web service whether a newer build exists and, if the user agrees, opens
        /// the returned link in the browser.
        /// </summary>
        private void mnuCheckForUpdate_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // The about dialog is never shown; it only supplies the product name and version
            // numbers.
            AboutDialog about = new AboutDialog();
            Valbetro.PPTshare.WebServices.Service s = new Valbetro.PPTshare.WebServices.Service();
            try
            {
                string url = s.AppUpdate(about.ProductName, about.AssemblyVersion.Major, about.AssemblyVersion.Minor, about.AssemblyVersion.Build);
                // An empty string from the service means this version is current.
                if (url != string.Empty)
                {
                    DialogResult result = MessageBox.Show("There's a new update available.  Would you like to visit the website to download the new version?", "New Version Available", MessageBoxButtons.OKCancel);
                    if (result == DialogResult.OK)
                    {
                        Uri updateUri;
                        // Only absolute http or https URLs returned by the update service are
                        // launched. Any other scheme is ignored silently.
                        if (Uri.TryCreate(url, UriKind.Absolute, out updateUri) &&
                            (updateUri.Scheme == Uri.UriSchemeHttp || updateUri.Scheme == Uri.UriSchemeHttps))
                            System.Diagnostics.Process.Start(updateUri.AbsoluteUri);
                    }
                }
                else
                    MessageBox.Show("Your version is up to date");
            }
            finally
            {
                // The finally block restores the cursor even when the web service call throws; the
                // exception still propagates.
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnOnlineLibrary_Click(object sender, EventArgs e)
        {
            // The Uri constructor throws for a setting that is not a URI at all. The well-formed
            // check only filters strings that parse.
            Uri Site = new Uri(Properties.Settings.Default.OnlineLibraryPath);
            if (Site.IsWellFormedOriginalString())
                System.Diagnostics.Process.Start(Site.ToString());
        }

        #region ListView

        /// <summary>
        /// Rebuilds the tree from scratch: a root node with My PowerPoints, My Videos and My
        /// Templates in that order, then an Online Libraries branch when the library has online
        /// folders.
        /// </summary>
        private void RefreshLibraryList()
        {
            tvLibraries.Nodes.Clear();

            // My PPTshare
            TreeNode myPPTshare = new TreeNode("My PPTshare");
            myPPTshare.ToolTipText = "Your personal files";
            // DrawFiles picks what to draw by these Name values, so they must not change.
            myPPTshare.Name = "MyPPTshare";
            myPPTshare.ImageKey = "Home";
            myPPTshare.SelectedImageKey = "Home";

            // My PPTS
            TreeNode myPPTs = new TreeNode("My PowerPoints");
            myPPTs.Name = "myPPTs";
            myPPTs.ImageKey = "Folder";
            myPPTs.SelectedImageKey = "Folder";

            // My Videos
            TreeNode myVideos = new TreeNode("My Videos");
            myVideos.Name = "myVideos";
            myVideos.ImageKey = "Folder";
            myVideos.SelectedImageKey = "Folder";

            // My POTS
            TreeNode myPOTs = new TreeNode("My Templates");
            myPOTs.Name = "myPOTs";
            myPOTs.ImageKey = "Folder";
            myPOTs.SelectedImageKey = "Folder";


            // The child order matters: SaveSlideshow selects Nodes[0].Nodes[0] and relies on it
            // being My PowerPoints.
            myPPTshare.Nodes.Add(myPPTs);
            myPPTshare.Nodes.Add(myVideos);
            myPPTshare.Nodes.Add(myPOTs);


            tvLibraries.Nodes.Add(myPPTshare);
            
    
            // Selecting My PowerPoints raises AfterSelect, which draws the file list.
            // RefreshFolders runs after that draw.
            tvLibraries.SelectedNode = myPPTs;
            // The online folders are refreshed after the home view has been drawn, and before the
            // online branch is built from them.
            Context.Current.Library.RefreshFolders();

            // Now check to see if there are any online libraries.  If so, create their nodes
            // along with all of their displayed sub folders

            if (Context.Current.Library.OnlineLibraryFolders.Count > 0)
            {
                TreeNode Online = new TreeNode("Online Libraries");
                // This name is how AfterSelect, NodeMouseClick and btnCheckForUpdates_Click
                // recognise a node as an online location.
                Online.Name = "OnlineLibraries";
                Online.ToolTipText = "Libraries located on a LorvaVia site";
                Online.ImageKey = "OnlineLibraries";
                Online.SelectedImageKey = "OnlineLibraries";

                TreeNode node;
                foreach (PPTshareOnlineFolder folder in Context.Current.Library.OnlineLibraryFolders.Values)
                {
                    node = new TreeNode(folder.Name);
                    node.ToolTipText = SyncUtil.CombineUrl(folder.Url, folder.FolderUrl);
                    // Edit, delete, update and go-to-site all read the online folder back from the
                    // selected node's Tag.
                    node.Tag = folder;
                    node.ImageKey = "OnlineLocation";
                    node.SelectedImageKey = "OnlineLocation";
                    RefreshLibraryListOnlineSubFolders(folder, node);
                    Online.Nodes.Add(node);
                }

                Online.Expand();
                tvLibraries.Nodes.Add(Online);
            }
        }

        /// <summary>
        /// Adds a node for every displayed subfolder, depth first, with the folder object in Tag so
        /// DrawFiles can draw it.
        /// </summary>
        private void RefreshLibraryListOnlineSubFolders(PPTshareFolder folder, TreeNode node)
        {
            TreeNode tn;
            foreach (PPTshareFolder f in folder.SubFolders.Values)
            {
                // Folders with Display off are skipped together with their whole subtree.
                if (!f.Display) continue;

                tn = new TreeNode(f.Name);
                tn.Name = f.Name;
                tn.ImageKey = "Folder";
                tn.SelectedImageKey = "Folder";
                tn.Tag=f;
                RefreshLibraryListOnlineSubFolders(f, tn);
                node.Nodes.Add(tn);
            }
        }
        #endregion

        private void btnAddLocation_Click(object sender, EventArgs e)
        {
            LocationEditor le = new LocationEditor();
            le.ShowDialog();

            // The tree is rebuilt whether the dialog was confirmed or cancelled.
            RefreshLibraryList();
        }

        private void btnEditLocation_Click(object sender, EventArgs e)
        {
            LocationEditor le = new LocationEditor();
            // The location buttons are enabled only for direct children of Online Libraries, whose
            // Tag is the online folder.
            le.RunInEditMode((PPTshareOnlineFolder)tvLibraries.SelectedNode.Tag);
            le.ShowDialog();

            RefreshLibraryList();
        }

        private void btnDeleteLocation_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you would like to remove this online location?", "Delete Location", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (result == DialogResult.Yes)
            {
                PPTshareOnlineFolder onlineFldr = (PPTshareOnlineFolder)this.tvLibraries.SelectedNode.Tag;
                // The relative path is read before Delete, so the local folder can still be found
                // afterwards.
                string path = onlineFldr.RelativePath;
                onlineFldr.Delete();
                RefreshLibraryList();
                result = MessageBox.Show("Would you like to delete the associated files off your computer?", "Delete Files", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                    Directory.Delete(Path.Combine(Context.HomeFolder, path), true);

            }
        }


        private void DrawFiles()
        {
            lvFiles.Items.Clear();
            lvFiles.Enabled = true;

			// The slide list is cleared first, so a node that draws no files leaves no stale
			// slides behind.
			ClearListView(lvSlideLibrary);

            // With no node selected, the file list stays empty and enabled and gets no
            // placeholder.
            if (tvLibraries.SelectedNode != null)
            {
                TreeNode node = tvLibraries.SelectedNode;
                // Built-in nodes are matched by Name. Any other node that has a parent is treated
                // as an online folder, and its Tag is cast to PPTshareFolder.
                if (node.Name == "myPPTs")
                    DrawLibraryPPTs(true);
                else if (node.Name == "myPOTs")
                    DrawLibraryPOTs();
                else if (node.Name == "myVideos")
                    DrawVideos(Context.Current.Library.LibraryPath);
                else if (node.Parent != null)
                    DrawFiles((PPTshareFolder)tvLibraries.SelectedNode.Tag, true);

                // An empty list gets a single placeholder item and is disabled, so the placeholder
                // cannot be selected or dragged.
                CheckForEmptyListView(lvFiles);
            }
        }

        private void DrawFiles(PPTshareFolder folder, bool ShowSlides)
        {
            DrawFiles(folder, string.Empty, ShowSlides);
        }

        /// <summary>
        /// Lists the PPTs that belong to this folder, selects the requested one or else the first,
        /// and draws its slides when ShowSlides is true. Then it appends the folder's video files.
        /// </summary>
        private void DrawFiles(PPTshareFolder folder, string PptIdToSelect, bool ShowSlides)
        {
            lvFiles.Items.Clear();

            PPT ppt;
            ListViewItem li;
            foreach (PPT p in folder.Data.PPTs.Values)
            {
                ppt = p;
                // folder.Data.PPTs can hold PPTs from other folders, so only those whose FolderId
                // matches are listed.
                if (ppt.FolderId != folder.Id)
                    continue;

                li = lvFiles.Items.Add(ppt.Id, ppt.Name, "PPT");
                if(ppt.IsLocked) li.ImageKey = "PPTL";
                li.SubItems.Add(ppt.Name);
                li.SubItems.Add("PPT").Name = "FileType";
                li.ToolTipText = ppt.Filename;
                li.Tag = ppt;

            }

			// Manually refresh the library to clear out potentially any invalid slide thumbnails
			this.lvSlideLibrary.Refresh();

            if (lvFiles.Items.Count == 0)
            {
                ClearListView(lvSlideLibrary);
            }
            else
            {


                if (folder.PPTs.ContainsKey(PptIdToSelect))
                {
                    lvFiles.Items[PptIdToSelect].Selected = true;
                    if (ShowSlides)
                        DrawSlideLibrary(folder.PPTs[PptIdToSelect].Slides);
                }
                else
                {
                    lvFiles.Items[0].Selected = true;
                    if (ShowSlides)
                    {
                        ppt = (PPT)lvFiles.Items[0].Tag;
                        DrawSlideLibrary(ppt.Slides);
                    }
                }
            }

            // Online folders are placed under the home folder, then under their online library's
            // relative path, then under their own relative path.
            string path = Context.HomeFolder;
            if (folder.OnlineLibraryId != null)
                 path = Path.Combine(path, Context.Current.Library.OnlineLibraryFolders[folder.OnlineLibraryId].RelativePath);
            // For a library under Sites and a folder under Docs, the videos are read from
            // HomeFolder\Sites\Docs.
            path = Path.Combine(path, folder.RelativePath);

            // Videos are appended after the slide list has been handled, so a folder with only
            // videos still lists them, with an empty slide list.
            DrawVideos(path);
		}

        /// <summary>
        /// Adds one MEDIA item per video file directly in the folder; subfolders are not searched.
        /// Each item keeps the full path in a subitem named Filename.
        /// </summary>
        private void DrawVideos(string folderPath)
        {
            if (!Directory.Exists(folderPath))
                return;
            DirectoryInfo dir = new DirectoryInfo(folderPath);
            ListViewItem li;
            foreach (FileInfo fi in dir.GetFiles())
            {
                switch (fi.Extension.ToLower())
                {
                    case ".avi":
                    case ".wmv":
                    case ".mp4":
                    case ".mpeg":
                    case ".mpg":
                        li = lvFiles.Items.Add(fi.Name, fi.Name, "MEDIA");
                        li.SubItems.Add("MEDIA").Name = "FileType";
                        // Video items add their subitems in a different order from PPT items. The
                        // handlers read them by Name, so the position does not matter.
                        li.SubItems.Add(fi.FullName).Name = "Filename";
                        break;

                }

            }
        }

        /// <summary>
        /// The placeholder item has no FileType subitem and no Tag. Disabling the list keeps the
        /// selection and drag handlers from receiving it.
        /// </summary>
        private void CheckForEmptyListView(ListView lv)
        {
            if (lv.Items.Count < 1)
            {
                ListViewItem li = new ListViewItem("No Files Found");
                lv.Items.Add(li);
                lv.Enabled = false;
            }
        }

        private void tvLibraries_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only direct children of the Online Libraries node enable the location buttons. The
            // two built-in locations can be deleted but not edited.
            if (tvLibraries.SelectedNode.Parent != tvLibraries.Nodes["OnlineLibraries"] ||
              tvLibraries.SelectedNode.Parent == null)
            {
                btnCheckForUpdates.Enabled = false;
                btnEditLocation.Enabled = false;
                btnDeleteLocation.Enabled = false;

            }
            else
            {
                // These two built-in locations are recognised by their display text.
                if (tvLibraries.SelectedNode.Text == "PPTshare Desktop Help Files" ||
                          tvLibraries.SelectedNode.Text == "Free PowerPoint Templates")
                {
                    btnCheckForUpdates.Enabled = true;
                    btnEditLocation.Enabled = false;
                    btnDeleteLocation.Enabled = true;
                }
                else
                {
                    btnCheckForUpdates.Enabled = true;
                    btnEditLocation.Enabled = true;
                    btnDeleteLocation.Enabled = true;
                }
            }
            // A new tree selection hides the details panel, stops any video and puts the slide
            // list back in front before the file list is redrawn.
            this.panelInfo.Visible = false;
            StopVideo();
			lvSlideLibrary.BringToFront();
            DrawFiles();
        }

        private void lvFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItems.Count > 0)
            {
                ListViewItem li = lvFiles.SelectedItems[0];
                PPT ppt;
                // The FileType subitem tells PPT/POT items, which carry a PPT in Tag, apart from
                // MEDIA items, which carry the file path in the Filename subitem.
                switch (li.SubItems["FileType"].Text)
                {
                    case "PPT":
                    case "POT":
                        ppt = (PPT)li.Tag;
                        if (File.Exists(ppt.Filename))
                        {
                            // The details panel shows the file's size and slide count, with no
                            // single slide selected yet.
                            DisplayFileDetails(FileType.Ppt, ppt.Filename, ppt.Slides.Count, string.Empty, string.Empty, 0, true);
                            DrawSlideLibrary(ppt.Slides);
                        }
                        else
                        {
                            // When the file is missing, Yes removes the PPT from the library and
                            // redraws the list; No still shows its stored slides.
                            DialogResult result = MessageBox.Show("The ppt associated with this library file appears to be missing.  Would you like to remove it from the library?", "PPT file missing", MessageBoxButtons.YesNo);
                            if (result == DialogResult.Yes)
                                this.DeletePPTFromLibrary(ppt);
                            else
                                DrawSlideLibrary(ppt.Slides);
                        }
                        break;

                    case "MEDIA":
                        ClearListView(lvSlideLibrary);
                        DisplayFileDetails(FileType.Video, li.SubItems["Filename"].Text, 0, string.Empty, string.Empty, 0, true);
                        // The refresh paints the cleared slide list and the video details before
                        // the player starts loading the file.
                        this.Refresh();
                        // Setting URL starts loading the preview. The player is brought to the
                        // front over the slide list, and StopVideo and DrawSlideLibrary reverse
                        // this.
                        wmpPreview.URL = li.SubItems["Filename"].Text;
                        wmpPreview.BringToFront();
                        break;
                    default:
                        ClearListView(lvSlideLibrary);
                        break;
                }

            }
        }

        /// <summary>
        /// Saves the library, synchronises the selected online location into its local folder,
        /// imports the files the sync reports for that folder, marks them current and saves again.
        /// </summary>
        private void btnCheckForUpdates_Click(object sender, EventArgs e)
        {
            if (tvLibraries.SelectedNode != null)
            {
                TreeNode node = tvLibraries.SelectedNode;
                // Only direct children of Online Libraries are synchronised; deeper folders do
                // nothing.
                if (node.Parent.Name == "OnlineLibraries")
                {
                    if (MessageBox.Show("You must first save your presentation before downloading updates.\nWould you like to save your work now?",
                        "Save presentation",
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        StopVideo();
                        SaveLibrary();
                        PPTshareOnlineFolder folder = (PPTshareOnlineFolder)node.Tag;
                        // The location's files are synchronised into HomeFolder combined with the
                        // folder's relative path.
                        string LocalFolderPath = Path.Combine(Context.HomeFolder, folder.RelativePath);
                        LorvaVia.Sync.OnlineLocation location = new LorvaVia.Sync.OnlineLocation(folder.Id, LocalFolderPath, folder.Url, folder.FolderUrl, folder.Username,
                                             folder.Password, folder.Domain, folder.AuthenticationType,
                                             folder.LocationType);
                        LorvaVia.Sync.Synchronization syncher = new LorvaVia.Sync.Synchronization();

                        Cursor.Current = Cursors.WaitCursor;
                        // The synchronisation runs on the UI thread, so the window does not
                        // respond until it finishes.
                        syncher.LoadSynchronization(location);
                        Cursor.Current = Cursors.Default;

                        // The files to import for this folder id, or null when there are none.
                        SyncOnlineLibraryFile[] importFiles = SyncOnlineLibraryFile.GetImportFiles(folder.Id);
                        if (importFiles != null)
                        {
                            List<ImportFile> list = new List<ImportFile>();
                            foreach (SyncOnlineLibraryFile synchedFile in importFiles)
                            {
                                // The synced relative path uses forward slashes, so it is turned
                                // into a Windows path and appended straight onto the local folder
                                // path.
                                list.Add(new ImportFile(
                                        Path.Combine(LocalFolderPath + synchedFile.RelativePath.Replace("/", "\\"), synchedFile.Filename),
                                        synchedFile.FolderId, false));
                            }
                            ProcessImportFiles(list);
							// Files are marked Current only after the import dialog returns, so a
							// failed import leaves them waiting for the next check.
							foreach (SyncOnlineLibraryFile synchedFile in importFiles)
							{
								synchedFile.Status = SyncOnlineLibraryFile.SyncStatus.Current;
								synchedFile.Save();
							}
                            // The library is saved again so the imported PPTs are stored together
                            // with the new sync statuses.
                            SaveLibrary();
                        }
                        // Rebuilding the tree reselects My PowerPoints and picks up any new online
                        // subfolders.
                        RefreshLibraryList();

                    }
                    else return;


                }
            }

        }

        /// <summary>
        /// Opens the location menu only for direct children of Online Libraries. Edit is hidden for
        /// the two built-in locations.
        /// </summary>
        private void tvLibraries_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (e.Node.Parent == tvLibraries.Nodes["OnlineLibraries"])
                {
                    if (e.Node.Text == "PPTshare Desktop Help Files" ||
                        e.Node.Text == "Free PowerPoint Templates")
                        editLocationToolStripMenuItem.Visible = false;
                    else
                        editLocationToolStripMenuItem.Visible = true;

                    // A right-click does not change the TreeView's SelectedNode by itself, so it
                    // is set here; the menu handlers read SelectedNode.
                    tvLibraries.SelectedNode = e.Node;
                    cmOnlineLocations.Show(tvLibraries, e.X, e.Y);
                }
            }
        }

        private void goToSiteFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Spaces are escaped before the URI is built, because IsWellFormedOriginalString
            // rejects an unescaped space.
            string sUri = ((PPTshareOnlineFolder)tvLibraries.SelectedNode.Tag).Url.Replace(" ","%20");
            System.Uri Site = new Uri(sUri);
            if (Site.IsWellFormedOriginalString())
                System.Diagnostics.Process.Start(Site.ToString());
        }

        /// <summary>
        /// Starts a drag for a file item: a PPT or template drags all of its slides, and a video
        /// drags one new VideoSlide.
        /// </summary>
        private void lvFiles_ItemDrag(object sender, ItemDragEventArgs e)
        {
            ListViewItem li = (ListViewItem)e.Item;
            PPT ppt;
            switch (li.SubItems["FileType"].Text)
            {
                case "PPT":
                case "POT":
                    ppt = (PPT)li.Tag;
                    SlideWrapper w = new SlideWrapper();
                    // Dragging a file drags all of its slides, in dictionary order, as Add
                    // actions.
                    w.Payload = new Slide[ppt.Slides.Count];
                    int i = 0;
                    foreach (Slide s in ppt.Slides.Values)
                    {
                        s.Action = DragDropAction.Add;
                        w.Payload[i] = s;
                        i++;
                    }
                    lvFiles.DoDragDrop(w, DragDropEffects.All);
                	break;
				case "MEDIA":
					// A video file is wrapped in a new VideoSlide so it can be dropped into the
					// slideshow like any other slide.
					VideoSlide v = new VideoSlide();
					v.VideoFilename = li.SubItems["Filename"].Text;
					// A file named talk.wmv gets the title "talk Video" and the generic media icon
					// as its thumbnail.
					v.Title = Path.GetFileNameWithoutExtension(li.SubItems["Filename"].Text) + " Video";
					v.ThumbImage = this.ilSlideTypes.Images["MEDIA"];
					SlideWrapper vw = new SlideWrapper();
					vw.Payload = new Slide[] { v };
					lvFiles.DoDragDrop(vw, DragDropEffects.All);
					break;
            }
        }

        /// <summary>
        /// Opens the context menu that matches the item's FileType. Edit is offered for a PPT only
        /// when the My PowerPoints node is selected.
        /// </summary>
        private void lvFiles_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                switch (lvFiles.SelectedItems[0].SubItems["FileType"].Text)
                {
                    case "PPT":
                        if (tvLibraries.SelectedNode.Name == "myPPTs")
                            menuEditPPT.Visible = true;
                        else
                            menuEditPPT.Visible = false;
                        contextPPTFiles.Show(lvFiles, e.X, e.Y);
                        break;
                    case "POT":
                        contextPOTLibrary.Show(lvFiles, e.X, e.Y);
                        break;
                    case "MEDIA":
                        contextVideoFile.Show(lvFiles, e.X, e.Y);
                        break;
                }
            }
        }

        /// <summary>
        /// Deletes the selected video file from disk after confirmation. The file list is redrawn
        /// either way.
        /// </summary>
        private void mnuDeleteVideo_Click(object sender, EventArgs e)
        {
            ListViewItem li = lvFiles.SelectedItems[0];
            string path = li.SubItems["Filename"].Text;

            DialogResult result = MessageBox.Show("Are you sure you would like to delete" + Path.GetFileName(path) + "?\nThis will permanently delete this file from your machine.", "Delete File", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == DialogResult.Yes)
                File.Delete(path);
            DrawFiles();
        }

        private void mnuViewVideo_Click(object sender, EventArgs e)
        {
            ListViewItem li = lvFiles.SelectedItems[0];
            string path = li.SubItems["Filename"].Text;
            // Opens the video with its associated program, outside the preview player.
            System.Diagnostics.Process.Start(path);
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Options options = new Options();
            options.ShowDialog();
        }

        private void synchronizationOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SyncLocationsManager sync = new SyncLocationsManager();
            sync.ShowDialog();
            // The tree is rebuilt after the dialog closes, since the synchronised locations may
            // have changed.
            RefreshLibraryList();
        }

        /// <summary>
        /// With exactly one slide selected, the details panel shows that slide and its parent file.
        /// Otherwise the slide count shows every item in the list, not the number selected, and the
        /// title and notes are hidden.
        /// </summary>
        private void lvSlideLibrary_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvSlideLibrary.SelectedItems.Count == 1)
            {
                Slide slide = (Slide)lvSlideLibrary.SelectedItems[0].Tag;
                DisplayFileDetails(FileType.Ppt, slide.Parent.Filename, slide.Parent.Slides.Count, slide.Title, slide.SpeakerNotes, slide.Number,true);
                lblSlideTitle.Visible = true;
                lblSpeakerNotes.Visible = true;
            }
            else
            {
                lblSlides.Text = lvSlideLibrary.Items.Count.ToString();
                lblSlideTitle.Visible = false;
                lblSpeakerNotes.Visible = false;
                
            }
        }

        private void tbSearch_TextChanged(object sender, EventArgs e)
        {
            // Every change to the text, each keystroke included, searches the whole library again.
            PerformSearch();
        }

        /// <summary>
        /// Searches every PPT in Library.PPTs, including PPTs in online folders that the home file
        /// list hides, then shows the matching slides and their count. Each PPT is first matched on
        /// its file name; only when that fails are its slides matched one by one.
        /// </summary>
        private void PerformSearch()
        {
            // An empty search box redraws the selected PPT's slides. With no PPT selected, the
            // search below runs with a single empty term, which matches nothing.
            if (tbSearch.Text == string.Empty)
            {
                ClearListView(lvSlideLibrary);
                if(lvFiles.SelectedItems.Count > 0)
                {
                    if (lvFiles.SelectedItems[0].Tag is PPT)
                    {
                        DrawSlideLibrary(((PPT)lvFiles.SelectedItems[0].Tag).Slides);
                        return;
                    }
                }
            }

            // Matches are keyed by slide id, and this dictionary becomes the slide list through
            // DrawSlideLibrary.
            Dictionary<string, Slide> slides = new Dictionary<string, Slide>();
            // Terms are split on single spaces, so two spaces in a row give an empty term. Both
            // passes skip empty terms.
            string[] items = tbSearch.Text.Split(' ');
            bool rejected;

            string text;
            bool found;
            string title, filename, desc;

            foreach (PPT ppt in Context.Current.Library.PPTs.Values)
            {
                // True until a term matches the file name. It decides whether the per-slide pass
                // runs for this PPT.
                rejected = true;

                foreach (string item in items)
                {
                    if (item.Trim() == string.Empty)
                        continue;

                    // Without Match Case both sides are lowercased, so "Budget" matches a file
                    // named "budget review".
                    if (!btnMatchCase.Checked)
                        text = item.ToLower();
                    else
                        text = item;

                    if (btnSearchFilename.Checked)
                    {
                        if (!btnMatchCase.Checked)
                            filename = ppt.Name.ToLower();
                        else
                            filename = ppt.Name;

                   
                        // One filename match adds every slide of the PPT and skips the per-slide
                        // search. Add throws if a slide id is already in the dictionary.
                        if (filename.Contains(text))
                        {
                            foreach (Slide slide in ppt.Slides.Values)
                            {
                                slides.Add(slide.Id, slide);
                            }
                            rejected = false;
                            break;

                           
                        }
                    }



                }

                // A slide matches when any term is found in any checked field. A term that does
                // not match causes no rejection.
                if (rejected)
                {
                    foreach (Slide slide in ppt.Slides.Values)
                    {
                        found = false;
                        foreach (string item in items)
                        {
                            if (found)
                                break;

                            if (item.Trim() == string.Empty)
                                continue;

                            if (!btnMatchCase.Checked)
                                text = item.ToLower();
                            else
                                text = item;

                            if (btnSearchTitle.Checked)
                            {
                                if (!btnMatchCase.Checked)
                                    title = slide.Title.ToLower();
                                else
                                    title = slide.Title;

                                if (title.Contains(text))
                                {
                                    found = true;
                                    // continue moves on to the next term, whose first check sees
                                    // found and leaves the loop, so the other fields are not
                                    // checked.
                                    continue;
                                }
                            }

                            if (btnSearchSlideContent.Checked)
                            {
                                if (!btnMatchCase.Checked)
                                    filename = slide.Content.ToLower();
                                else
                                    filename = slide.Content;
                                if (filename.Contains(text))
                                {
                                    found = true;
                                    continue;
                                }
                            }

                            if (btnSearchSpeakerNotes.Checked)
                            {
                                if (!btnMatchCase.Checked)
                                    desc = slide.SpeakerNotes.ToLower();
                                else
                                    desc = slide.SpeakerNotes;

                                if (desc.Contains(text))
                                {
                                    found = true;
                                    continue;
                                }
                            }
                        }

                        if (found)
                            slides.Add(slide.Id, slide);
                    }
                }
            }

            // The details panel shows only the number of matches, with no file name and no single
            // slide.
            this.DisplayFileDetails(FileType.Ppt, string.Empty, slides.Count, string.Empty, string.Empty, 0, true);
            DrawSlideLibrary(slides);
        }

        /// <summary>
        /// Flips one search field. Unchecking a field also unchecks All, and the search runs again
        /// when there is text in the box.
        /// </summary>
        private void ToggleAdvancedSearch(ToolStripMenuItem item)
        {
            if (item.Checked)
            {
                item.Checked = false;
                btnSearchAll.Checked = false;
            }
            else
            {
                item.Checked = true;
                // All is ticked again only when all four search fields are checked.
                if (btnSearchFilename.Checked &&
                    btnSearchTitle.Checked &&
                    btnSearchSlideContent.Checked &&
                    btnSearchSpeakerNotes.Checked)
                    btnSearchAll.Checked = true;
            }

            if (tbSearch.Text != string.Empty)
                PerformSearch();

        }

        private void btnSearchFilename_Click(object sender, EventArgs e)
        {
            this.ToggleAdvancedSearch(btnSearchFilename);
        }

        private void btnSearchTitle_Click(object sender, EventArgs e)
        {
            this.ToggleAdvancedSearch(btnSearchTitle);
        }

        private void btnSearchSlideContent_Click(object sender, EventArgs e)
        {
            this.ToggleAdvancedSearch(btnSearchSlideContent);
        }

        private void btnSearchSpeakerNotes_Click(object sender, EventArgs e)
        {
            this.ToggleAdvancedSearch(btnSearchSpeakerNotes);
        }

        /// <summary>
        /// Clicking All while it is unchecked turns every field on. Clicking it while already
        /// checked changes nothing.
        /// </summary>
        private void btnSearchAll_Click(object sender, EventArgs e)
        {
            if (btnSearchAll.Checked == false)
            {
                btnSearchFilename.Checked = true;
                btnSearchTitle.Checked = true;
                btnSearchSlideContent.Checked = true;
                btnSearchSpeakerNotes.Checked = true;
                btnSearchAll.Checked = true;
            }
            if (tbSearch.Text != string.Empty)
                PerformSearch();

        }

        private void btnMatchCase_Click(object sender, EventArgs e)
        {
            // Flips Match Case, then searches again if there is text, so the result follows the
            // new setting at once.
            if (btnMatchCase.Checked)
                btnMatchCase.Checked = false;
            else
                btnMatchCase.Checked = true;

            if (tbSearch.Text != string.Empty)
                PerformSearch();

        }

        /// <summary>
        /// Fills the details panel for a deck or a video. When visible is false it only hides the
        /// panel and leaves the labels untouched.
        /// </summary>
        private void DisplayFileDetails(FileType fileType, string filename, int slides, string slideTitle, string slideSpeakerNotes, int slideNumber, bool visible)
        {
            panelInfo.Visible = visible;
            if (visible)
            {
                // An empty filename from a search gives an empty label, and the file-size row is
                // then hidden by the check below.
                this.lblFilename.Text = Path.GetFileName(filename);
                if (File.Exists(filename))
                {
                    FileInfo fi = new FileInfo(filename);
                    pbSize.Visible = true;
                    lblFileSize.Visible = true;
                    // Whole kilobytes of 1024 bytes; a file under 1 KB shows "0 KB".
                    lblFileSize.Text = string.Format("{0:#,##0} KB", fi.Length/1024);
                }
                else
                {
                	pbSize.Visible = false;
                	lblFileSize.Visible = false;
                }

                switch (fileType)
                {
                    case FileType.Ppt:
                        // The header and icon images are loaded from resources embedded in this
                        // assembly, by their full resource names.
                        pbInformationTitle.Image = GraphicsHelper.GetResourceImage("Valbetro.PPTshare.Desktop.Resources.PowerPointInformation.png", Assembly.GetExecutingAssembly());

                        pbTotalSlides.Visible = true;
                        lblSlides.Visible = true;
                        lblSlides.Text = slides.ToString();

                        pbSlideInformation.Visible = true;

                        
                        pbSlideTitle.Visible = true;
                        lblSlideTitle.Visible = true;
                        // The title and notes are trimmed; callers pass string.Empty when there is
                        // no single slide.
                        lblSlideTitle.Text = slideTitle.Trim();

                        pbSpeakerNotes.Visible = true;
                        lblSpeakerNotes.Visible = true;
                        lblSpeakerNotes.Text = slideSpeakerNotes.Trim();

                        pbSlideNumber.Visible = true;
                        lblSlideNumber.Visible = true;
                        // Slide numbers start at 1. A 0 means no slide is selected, so the label
                        // is left blank.
                        if (slideNumber > 0)
                            lblSlideNumber.Text = slideNumber.ToString();
                        else
                            lblSlideNumber.Text = string.Empty;

                        pbFileIcon.Image = GraphicsHelper.GetResourceImage("Valbetro.PPTshare.Desktop.Resources.PowerPointIcon.png", Assembly.GetExecutingAssembly());
                        break;
                    case FileType.Video:
                        pbInformationTitle.Image = GraphicsHelper.GetResourceImage("Valbetro.PPTshare.Desktop.Resources.VideoInformation.png", Assembly.GetExecutingAssembly());

                        // Video files have no slide rows, so the slide count, title, notes and
                        // number rows are all hidden.
                        pbTotalSlides.Visible = false;
                        lblSlides.Visible = false;

                        pbSlideInformation.Visible = false;
                        pbSlideTitle.Visible = false;
                        lblSlideTitle.Visible = false;

                        pbSpeakerNotes.Visible = false;
                        lblSpeakerNotes.Visible = false;

                        pbSlideNumber.Visible = false;
                        lblSlideNumber.Visible = false;

                        pbFileIcon.Image = GraphicsHelper.GetResourceImage("Valbetro.PPTshare.Desktop.Resources.MediaPlayerIcon.png", Assembly.GetExecutingAssembly());
                        break;
                }

            }
        }

        /// <summary>
        /// Double-clicking the thin strip shows or hides the details panel; the change of
        /// visibility swaps the strip's arrow image.
        /// </summary>
        private void panelDetailSlider_DoubleClick(object sender, EventArgs e)
        {
            if (panelInfo.Visible)
                panelInfo.Visible = false;
            else
                panelInfo.Visible = true;
             
        }

        private void panelInfo_Scroll(object sender, ScrollEventArgs e)
        {
            // Repaints the panel on each scroll step so its labels redraw cleanly at the new
            // position.
            panelInfo.Refresh();
        }

        private void panelInfo_VisibleChanged(object sender, EventArgs e)
        {
            if (panelInfo.Visible)
            {
                // The strip shows a close arrow while the panel is open and an open arrow while it
                // is hidden.
                panelDetailSlider.BackgroundImage = GraphicsHelper.GetResourceImage("Valbetro.PPTshare.Desktop.Resources.vertical_close.png", Assembly.GetExecutingAssembly());
            }
            else
            {
                panelDetailSlider.BackgroundImage = GraphicsHelper.GetResourceImage("Valbetro.PPTshare.Desktop.Resources.vertical_open.png", Assembly.GetExecutingAssembly());
            }
        }

        private void pbClearTemplate_Click(object sender, EventArgs e)
        {
            ClearSlideshowTemplate();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Opens the product web site in the default browser.
            Process.Start("http://www.presentations.example");
        }

        /// <summary>
        /// Called before the slide list is redrawn, before a slideshow is saved or viewed, before a
        /// sync, and whenever the tree selection changes.
        /// </summary>
        private void StopVideo()
        {
            // Stop is called only when the player reports it available, because calling it with no
            // media loaded can throw.
            IWMPControls3 wmp = (IWMPControls3)wmpPreview.Ctlcontrols;

            if (wmp.isAvailable["stop"])
            {
                wmp.stop();
            }
        }

    }
}
