/*
 * Keeps a per-session list of SharePoint items picked for sharing, turns it into a stored share,
 * and later serves the shared files. The list is a DataTable kept in session under ShareFiles. The
 * constructor loads it or starts an empty one, UpdateShareFilesImpl adds and removes rows from
 * request values and saves it back, and AddLibraryShareImpl hands it to
 * Data.LibraryShare.AddLibraryShare and then clears it. RenderSharesImpl adds link columns to a
 * stored share. Its download and PDF links point at LibraryFileLoader.aspx with an encrypted Id,
 * which LoadShareFile decodes to fetch the file and stream it into the response.
 */
namespace Valbetro.PPTshare.Core
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using Valbetro.PPTshare.Core.Data;
    using Valbetro.PPTshare.Core.Security;
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Data;
    using System.IO;
    using System.Net;
    using System.Security.Principal;
    using System.Web;
    using System.Web.SessionState;

    public class LibraryShareUtilBase
    {
        private NameValueCollection _appSettings;
        private HttpContext _context;
        private string _connectionString = ConfigUtil.GetConnectionString();
        /// <summary>
        /// Key for SecureQueryString. GetLoaderUrlImpl encrypts with it and LoadShareFile decrypts
        /// with it, so both must see the same value or loader links won't decode.
        /// </summary>
        private string _encryptionKey = ConfigUtil.GetEncyptionKey();
        private EventLogBase _eventLog = new EventLogBase();
        /// <summary>
        /// Rows are keyed by the ItemId column, and PersistShareFilesImpl puts this same table back
        /// into session.
        /// </summary>
        protected DataTable _shares;
        private const string SESSION_TOKEN = "ShareFiles";
        /// <summary>
        /// Fixed folder holding the e-mail template that AddLibraryShareImpl passes on.
        /// </summary>
        private const string TEMPLATES_PATH = @"C:\Program Files\PPTshare\Templates";

        public LibraryShareUtilBase(HttpContext Context)
        {
            // Field initialisers run before this body, so _eventLog already exists and can log
            // either failure before it is rethrown.
            if (Context == null)
            {
                NullReferenceException e = new NullReferenceException("HttpContext is null");
                this._eventLog.LogError(e);
                throw e;
            }
            if (Context.Session == null)
            {
                NullReferenceException e = new NullReferenceException("HttpContext.Session is null");
                this._eventLog.LogError(e);
                throw e;
            }
            this._context = Context;
            // Loading the table needs only the session, so it can run before _appSettings is set.
            this._shares = this.GetShareFilesImpl(Context.Session);
            this._appSettings = ConfigurationManager.AppSettings;
        }

        /// <summary>
        /// The add runs before the delete, so a request carrying both for the same key ends without
        /// that row. The table is saved to session only after both steps.
        /// </summary>
        protected void UpdateShareFilesImpl()
        {
            this.AddShareFileImpl();
            this.DeleteShareFileImpl();
            this.PersistShareFilesImpl();
        }

        private void AddShareFileImpl()
        {
            string listId = this._context.Request["ListId"];
            // Both ListId and ItemId must be present. Otherwise nothing is added and no error is
            // raised.
            if ((listId != null) && (this._context.Request["ItemId"] != null))
            {
                // Throws FormatException on a non-numeric ItemId.
                int itemId = Convert.ToInt32(this._context.Request["ItemId"]);
                if (!this._shares.Rows.Contains(itemId))
                {
                    WSSUtil util = new WSSUtil();
                    SPWeb contextWeb = SPControl.GetContextWeb(this._context);
                    SPList list = util.GetSPList(contextWeb, listId);
                    SPListItem itemById = list.GetItemById(itemId);
                    // The row is keyed by the item's UniqueId, not the numeric request id. The
                    // Find on that value is the duplicate check before the row is added.
                    if ((itemById != null) && (this._shares.Rows.Find(itemById.UniqueId) == null))
                    {
                        DataRow row = this._shares.NewRow();
                        row["ItemId"] = itemById.UniqueId;
                        row["ListId"] = listId;
                        row["Title"] = itemById.Title;
                        row["Filename"] = itemById.Name;
                        // GetShareUrls reads this Url column.
                        row["Url"] = util.GetItemUrl(contextWeb, list, itemById);
                        this._shares.Rows.Add(row);
                    }
                }
            }
        }

        private void ClearShareFiles()
        {
            // With the entry null, the next GetShareFilesImpl starts from an empty table.
            this._context.Session[SESSION_TOKEN] = null;
        }

        protected string[] DataTableToArraysImpl(DataTable Table, string ColumnName)
        {
            // Each cell is cast to string, so a DBNull cell throws InvalidCastException. An empty
            // table gives an empty array.
            int count = Table.Rows.Count;
            string[] strArray = new string[count];
            for (int i = 0; i < count; i++)
            {
                strArray[i] = (string) Table.Rows[i][ColumnName];
            }
            return strArray;
        }

        private void DeleteShareFileImpl()
        {
            string deleteItemId = this._context.Request["DeleteItemId"];
            if (deleteItemId != null)
            {
                // The lookup is by primary key, so DeleteItemId must carry the UniqueId value
                // stored in ItemId. An unknown key is ignored.
                DataRow row = this._shares.Rows.Find(deleteItemId);
                if (row != null)
                {
                    this._shares.Rows.Remove(row);
                }
            }
        }

        private DataTable GetShareFilesImpl(HttpSessionState Session)
        {
            // A missing entry gives a fresh empty table. A session value that is not a DataTable
            // would throw InvalidCastException at the cast below.
            if (Session[SESSION_TOKEN] == null)
            {
                return this.CreateShareDataTable();
            }
            DataTable table = (DataTable) Session[SESSION_TOKEN];
            if (table == null)
            {
                return this.CreateShareDataTable();
            }
            return table;
        }

        private string[] GetShareUrls()
        {
            return this.DataTableToArraysImpl(this._shares, "Url");
        }

        protected string GetLoaderUrlImpl(string Filename, bool DownloadMode)
        {
            // The URL is rewritten by SetWinAuthUrlImpl first, so LoadShareFile later fetches from
            // the changed host name.
            string shareFileUrl = this.SetWinAuthUrlImpl(Filename);
            // URL and mode travel together in one encrypted value. LoadShareFile treats any mode
            // other than download, compared case-insensitively, as view.
            SecureQueryString qs = new SecureQueryString(this._encryptionKey);
            qs["ShareFileUrl"] = shareFileUrl;
            if (DownloadMode)
            {
                qs["Mode"] = "Download";
            }
            else
            {
                qs["Mode"] = "View";
            }
            return ("LibraryFileLoader.aspx?Id=" + qs.ToString());
        }

        private void PersistShareFilesImpl()
        {
            this._context.Session[SESSION_TOKEN] = this._shares;
        }

        private string SetWinAuthUrlImpl(string Url)
        {
            // new Uri throws UriFormatException for a relative or malformed URL.
            string host = new Uri(Url).Host;
            // The result is the end of the host's first dot-separated label. Example: with the
            // scheme and // taking indexes 0 to 6, the host portal.local is found at 7, and 7 +
            // "portal".Length 6 gives 13. The 2 is then inserted there, turning portal.local into
            // portal2.local. A host without dots gets the 2 after the whole host.
            int index = Url.IndexOf(host, Url.IndexOf("//") + 2, StringComparison.OrdinalIgnoreCase) + host.Split('.')[0].Length;
            return (Url.Substring(0, index) + "2" + Url.Substring(index, Url.Length - index));
        }

        private DataTable CreateShareDataTable()
        {
            DataTable table = new DataTable("ShareFiles");
            // ItemId is the only key column. All five columns get Columns.Add's default string
            // type.
            DataColumn[] columnArray = new DataColumn[] { table.Columns.Add("ItemId") };
            table.Columns.Add("ListId");
            table.Columns.Add("Title");
            table.Columns.Add("Filename");
            table.Columns.Add("Url");
            table.PrimaryKey = columnArray;
            return table;
        }

        protected string AddLibraryShareImpl(string SenderEmail, bool IsDownloadeable, DateTime ExpireDate, string SenderName, string ToAddresses, string Subject, string Body)
        {
            string url = SPControl.GetContextWeb(this._context).Url;
            string templateFile = Path.Combine(TEMPLATES_PATH, "LibraryShareEmailTemplate.xml");
            string result = Data.LibraryShare.AddLibraryShare(this._appSettings, url, this._shares, SenderEmail, IsDownloadeable, ExpireDate, SenderName, ToAddresses, Subject, Body, templateFile);
            // Cleared only after AddLibraryShare returns, so if it throws, the selection stays in
            // session.
            this.ClearShareFiles();
            return result;
        }

        protected DataTable RenderSharesImpl(Data.LibraryShare Share)
        {
            ConfigUtil.GetEncyptionKey();
            // viewFile is the row's position, so the link depends on the row
            // order of ShareFiles.
            int viewFile = 0;
            // The four columns are added to the share's own table, so rendering the same share
            // twice throws DuplicateNameException.
            Share.ShareFiles.Columns.Add("View");
            Share.ShareFiles.Columns.Add("Download");
            Share.ShareFiles.Columns.Add("Size");
            Share.ShareFiles.Columns.Add("File");
            foreach (DataRow row in Share.ShareFiles.Rows)
            {
                row["File"] = Path.GetFileName(row["Filename"].ToString());
                // Media, image, .pot, .ppt and .swf files get a positional View link, and .pdf
                // gets an inline loader link. Every other extension, .pps included, gets only a
                // Download link, whatever Downloadeable says.
                switch (Path.GetExtension(row["Filename"].ToString()).ToLower())
                {
                    case ".mp3":
                    case ".wav":
                    case ".wma":
                    case ".wmv":
                    case ".avi":
                    case ".mpg":
                    case ".mov":
                    case ".gif":
                    case ".jpg":
                    case ".bmp":
                    case ".png":
                    case ".pot":
                    case ".ppt":
                    case ".swf":
                        // ViewFile is the zero-based row position. For example, the third row
                        // links with ViewFile=2.
                        row["View"] = "<a href=ViewLibraryShare.aspx?Id=" + Share.ID + "&amp;ViewFile=" + viewFile + "><img src=\"images/share_view.gif\"></a>";
                        break;
                    case ".pdf":
                        row["View"] = "<a href=\"" + this.GetLoaderUrlImpl(row["Filename"].ToString(), false) + "\"><img src=\"images/share_view.gif\"></a>";
                        break;

                    default:
                        row["Download"] = "<a href=\"" + this.GetLoaderUrlImpl(row["Filename"].ToString(), true) + "\"><img src=\"images/share_download.gif\"></a>";
                        break;
                }
                // A downloadable share gives every row a download link. For default-case rows this
                // writes the same value again.
                if (Share.Downloadeable)
                {
                    row["Download"] = "<a href=\"" + this.GetLoaderUrlImpl(row["Filename"].ToString(), true) + "\"><img src=\"images/share_download.gif\"></a>";
                }
                viewFile++;
            }
            return Share.ShareFiles;
        }

        public virtual void LoadShareFile()
        {
            string input = this._context.Request["Id"];
            if (input != null)
            {
                // Plus signs in the encrypted text can arrive as spaces after query-string
                // decoding, so they are restored before decrypting.
                input = input.Replace(' ', '+');
                SecureQueryString qs = new SecureQueryString(this._encryptionKey, input);
                string shareFileUrl = qs["ShareFileUrl"];
                // Only a warning is logged. Nothing is written to the response.
                if (shareFileUrl == null)
                {
                    this._eventLog.LogEvent("View library share failed.  ShareFileUrl not found.", System.Diagnostics.EventLogEntryType.Warning);
                }
                else
                {
                    string mode = qs["Mode"];
                    bool download = false;
                    if ((mode != null) && (mode.ToLower() == "download"))
                    {
                        download = true;
                    }
                    string fileName = Path.GetFileName(shareFileUrl);
                    if (download)
                    {
                        // Download mode only appends an attachment header. It leaves the content
                        // type and any earlier headers and buffered output in place.
                        this._context.Response.AppendHeader("Content-Disposition", "attachment;filename=\"" + fileName + "\"");
                    }
                    else
                    {
                        // View mode clears the response first. Extensions with no case below, such
                        // as .gif or .jpg, keep whatever ContentType the response already has.
                        this._context.Response.Clear();
                        this._context.Response.ClearHeaders();
                        this._context.Response.AddHeader("Content-Disposition", "inline;filename=\"" + fileName + "\"");
                        switch (Path.GetExtension(shareFileUrl).ToLower())
                        {
                            case ".mp3":
                                this._context.Response.ContentType = "audio/mpeg";
                                break;

                            case ".wav":
                                this._context.Response.ContentType = "audio/x-wav";
                                break;

                            case ".wma":
                                this._context.Response.ContentType = "audio/x-ms-wma";
                                break;

                            case ".avi":
                                this._context.Response.ContentType = "video/x-msvideo";
                                break;

                            case ".mpg":
                            case ".mpeg":
                                this._context.Response.ContentType = "video/mpeg";
                                break;

                            case ".wmv":
                                this._context.Response.ContentType = "video/x-ms-wmv";
                                break;

                            case ".pdf":
                                this._context.Response.ContentType = "application/pdf";
                                break;

                            case ".png":
                                this._context.Response.ContentType = "image/png";
                                break;

                            case ".pot":
                            case ".pps":
                            case ".ppt":
                                this._context.Response.ContentType = "application/vnd.ms-powerpoint";
                                break;

                            case ".swf":
                                this._context.Response.ContentType = "application/x-shockwave-flash";
                                break;
                        }
                    }
                    byte[] buffer;
                    using (WebClient client = new WebClient {
                        Credentials = CredentialCache.DefaultCredentials
                    })
                    {
                        // DownloadData reads the whole file into memory before any byte is written
                        // out.
                        buffer = client.DownloadData(shareFileUrl);
                    }
                    this._context.Response.BinaryWrite(buffer);
                    this._context.Response.Flush();
                    // Response.End raises ThreadAbortException in ASP.NET, so no code after a call
                    // to this method runs.
                    this._context.Response.End();
                }
            }
        }
    }
}
