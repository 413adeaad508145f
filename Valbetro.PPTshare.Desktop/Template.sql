-- Schema of Template.PPTshare, the empty library a new library is copied from (built beside the exe at
-- build time). The library file is a SQLite database read through the Jet stand-in (stubs/Jet).
-- Ids are GUID strings. Booleans are stored as 0/1 (true/false in the SQL).

-- Library settings; DBVersion below 2.1.0 marks a library as incompatible.
CREATE TABLE [AppVars] (
	Name TEXT NOT NULL PRIMARY KEY,
	Value TEXT
);
INSERT INTO [AppVars] (Name, Value) VALUES ('DBVersion', '2.1.0');

-- Presentations (IsTemplate = false) and templates (IsTemplate = true) of the library.
-- Filename is the full path of the file; FolderId is the library's HomeId, an Online_Libraries Id or a Folders Id.
CREATE TABLE [PPTs] (
	ID TEXT NOT NULL PRIMARY KEY,
	Filename TEXT NOT NULL,
	FolderId TEXT,
	IsTemplate BOOLEAN NOT NULL DEFAULT 0,
	IsLocked BOOLEAN NOT NULL DEFAULT 0
);

-- Slides of a presentation; Thumbnail is a PNG.
CREATE TABLE [Slides] (
	ID TEXT NOT NULL PRIMARY KEY,
	PPTID TEXT NOT NULL,
	Title TEXT,
	[Number] INT NOT NULL,
	SpeakerNotes TEXT,
	Content TEXT,
	Thumbnail BLOB
);
CREATE INDEX Slides_PPTID ON [Slides] (PPTID);

-- Media files linked from a presentation (full paths).
CREATE TABLE [MediaFiles] (
	PPTID TEXT NOT NULL,
	Filename TEXT NOT NULL
);

-- Presentations shared (uploaded) from the library.
CREATE TABLE [Shares] (
	ID TEXT NOT NULL PRIMARY KEY,
	PptName TEXT,
	Author TEXT,
	Title TEXT,
	ShareDate DATETIME,
	DownloadUrl TEXT,
	UploadUrl TEXT,
	ThumbFile TEXT
);

-- Online library locations. RelativePath: the local folder, relative to the home folder ("My PPTshare").
-- AuthenticationType: SyncTypes.Authentication (0 Windows, 1 Forms); LocationType: SyncTypes.Location
-- (0 SecureWorksite, 1 SharePoint, 2 Network).
CREATE TABLE [Online_Libraries] (
	Id TEXT NOT NULL PRIMARY KEY,
	Name TEXT NOT NULL,
	Url TEXT,
	FolderUrl TEXT,
	Username TEXT,
	[Password] TEXT,
	Domain TEXT,
	AuthenticationType INT NOT NULL DEFAULT 0,
	LocationType INT NOT NULL DEFAULT 1,
	RelativePath TEXT
);

-- Sub-folders of an online library. RelativePath: relative to the online library's local folder;
-- ParentId: the parent Folders Id, or null for a folder directly under the online library.
CREATE TABLE [Folders] (
	Id TEXT NOT NULL PRIMARY KEY,
	Name TEXT NOT NULL,
	RelativePath TEXT,
	OnlineLibraryId TEXT,
	ParentId TEXT,
	Display BOOLEAN NOT NULL DEFAULT 1
);

-- Files downloaded from an online library and their import state (SyncOnlineLibraryFile).
-- RelativePath: the folder below the online library's local folder, with '/' separators;
-- Status: 0 New, 1 Updated, 2 Current (imported).
CREATE TABLE [SyncFiles] (
	Id TEXT NOT NULL PRIMARY KEY,
	OnlineLibraryId TEXT NOT NULL,
	FolderId TEXT,
	RelativePath TEXT,
	Filename TEXT NOT NULL,
	Status INT NOT NULL DEFAULT 0,
	TimeLastModified DATETIME
);

-- Page names (PPTshareLibrary.DeleteSlideFromDB / SlideExists).
CREATE TABLE [Pages] (
	PageName TEXT NOT NULL
);
