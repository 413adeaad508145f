-- Core's SQL database (SQL Server; the stand-in keeps it in a SQLite file, which reads this text as it is).
CREATE TABLE [AppInfo] (
    ProductName nvarchar(100) NOT NULL PRIMARY KEY,
    Version nvarchar(50) NOT NULL,
    DownloadUrl nvarchar(500) NOT NULL
);

CREATE TABLE [Live] (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    FileUrl nvarchar(1000) NOT NULL
);

CREATE TABLE [LibraryShares] (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    SenderEmail nvarchar(255) NOT NULL,
    SenderName nvarchar(255) NULL,
    ToAddresses nvarchar(2000) NOT NULL,
    Subject nvarchar(255) NULL,
    Body ntext NULL,
    Downloadeable bit NOT NULL,
    ExpireDate datetime NOT NULL,
    ShareDate datetime NOT NULL
);

CREATE TABLE [LibraryShareFiles] (
    ShareId uniqueidentifier NOT NULL REFERENCES [LibraryShares] (Id),
    Position int NOT NULL,
    ItemId nvarchar(50) NOT NULL,
    ListId nvarchar(255) NOT NULL,
    Title nvarchar(255) NULL,
    Filename nvarchar(1000) NOT NULL,
    PRIMARY KEY (ShareId, Position)
);
