/*
 * Stores a share and then mails its link: AddLibraryShare writes one [LibraryShares] row and one
 * [LibraryShareFiles] row per basket row, closes the connection and only then builds and sends the
 * e-mail. So a failed send leaves the share stored, and a failed insert sends nothing. Load reads
 * the share and its files back by the same GUID, and the Position column keeps the files in basket
 * order.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using Valbetro.PPTshare.Core.Web;

namespace Valbetro.PPTshare.Core.Data
{
    /// <summary>
    /// A library share stored in the SQL database ([LibraryShares] and its files in [LibraryShareFiles]); the
    /// recipients open it by its ID on ViewLibraryShare.aspx.
    /// </summary>
    public class LibraryShare
    {
        /// <summary>
        /// These fields are set only by Load; AddLibraryShare is static and never fills an
        /// instance.
        /// </summary>
        private string _id;
        private bool _downloadeable;
        private DateTime _expireDate;
        private DataTable _shareFiles;

        public string ID
        {
            get { return this._id; }
        }

        public bool Downloadeable
        {
            get { return this._downloadeable; }
        }

        public DateTime ExpireDate
        {
            get { return this._expireDate; }
        }

        /// <summary>
        /// Title and Filename (the file's URL) of each shared file, in the order they were shared.
        /// </summary>
        public DataTable ShareFiles
        {
            get { return this._shareFiles; }
        }

        /// <summary>
        /// Stores the share and its files (the basket rows: ItemId, ListId, Title, Url), then e-mails the recipients
        /// on behalf of the sender with the template's body carrying the share link, and returns the text the page shows.
        /// </summary>
        public static string AddLibraryShare(NameValueCollection AppSettings, string WebUrl, DataTable ShareFiles, string SenderEmail, bool IsDownloadeable, DateTime ExpireDate, string SenderName, string ToAddresses, string Subject, string Body, string TemplateFile)
        {
            // An empty basket throws before any connection is opened, so no share row is left
            // without files.
            if (ShareFiles.Rows.Count == 0)
            {
                throw new ApplicationException("No files to share");
            }
            // The ID is kept as text for the link, but each insert passes it as a Guid parameter.
            string id = Guid.NewGuid().ToString();
            SqlConnection sqlConn = new SqlConnection(ConfigUtil.GetConnectionString());
            sqlConn.Open();
            try
            {
                SqlCommand sqlComm = new SqlCommand("INSERT INTO [LibraryShares] (Id, SenderEmail, SenderName, ToAddresses, Subject, Body, Downloadeable, ExpireDate, ShareDate) VALUES (@Id, @SenderEmail, @SenderName, @ToAddresses, @Subject, @Body, @Downloadeable, @ExpireDate, @ShareDate)", sqlConn);
                sqlComm.Parameters.AddWithValue("@Id", new Guid(id));
                sqlComm.Parameters.AddWithValue("@SenderEmail", SenderEmail);
                sqlComm.Parameters.AddWithValue("@SenderName", SenderName);
                sqlComm.Parameters.AddWithValue("@ToAddresses", ToAddresses);
                sqlComm.Parameters.AddWithValue("@Subject", Subject);
                sqlComm.Parameters.AddWithValue("@Body", Body);
                sqlComm.Parameters.AddWithValue("@Downloadeable", IsDownloadeable);
                sqlComm.Parameters.AddWithValue("@ExpireDate", ExpireDate);
                sqlComm.Parameters.AddWithValue("@ShareDate", DateTime.Now);
                sqlComm.ExecuteNonQuery();
                // Position counts 0, 1, 2… in the basket's row order; Load sorts by it, so the
                // stored order comes back.
                int position = 0;
                foreach (DataRow row in ShareFiles.Rows)
                {
                    sqlComm = new SqlCommand("INSERT INTO [LibraryShareFiles] (ShareId, Position, ItemId, ListId, Title, Filename) VALUES (@ShareId, @Position, @ItemId, @ListId, @Title, @Filename)", sqlConn);
                    sqlComm.Parameters.AddWithValue("@ShareId", new Guid(id));
                    sqlComm.Parameters.AddWithValue("@Position", position++);
                    sqlComm.Parameters.AddWithValue("@ItemId", row["ItemId"].ToString());
                    sqlComm.Parameters.AddWithValue("@ListId", row["ListId"].ToString());
                    sqlComm.Parameters.AddWithValue("@Title", row["Title"].ToString());
                    // The file's Url from the basket is stored in the Filename column, and Load
                    // returns it under that name.
                    sqlComm.Parameters.AddWithValue("@Filename", row["Url"].ToString());
                    sqlComm.ExecuteNonQuery();
                }
            }
            finally
            {
                // Runs on success and when any insert throws, so the connection is closed before
                // an exception leaves the method.
                sqlConn.Close();
            }
            string shareUrl = WebUrl + "/ViewLibraryShare.aspx?Id=" + id;
            Email email = new Email();
            string html = email.SetLibraryShareEmailBody(Body, TemplateFile, shareUrl);
            // The service's own account gets a blind copy of every share.
            email.SendOnBehalf(SenderEmail, SenderName, ToAddresses, AppSettings["SmtpAccount"], Subject, html);
            // The returned text ends with the share link, so everything after "Id=" is the share's
            // ID.
            return "Your library share of " + ShareFiles.Rows.Count + " file(s) was sent to " + ToAddresses + ". Share link: " + shareUrl;
        }

        /// <summary>
        /// Reads a stored share back; an unknown ID or an expired share throws.
        /// </summary>
        public static LibraryShare Load(string ShareId)
        {
            SqlConnection sqlConn = new SqlConnection(ConfigUtil.GetConnectionString());
            SqlCommand sqlComm = new SqlCommand("SELECT Downloadeable, ExpireDate FROM [LibraryShares] WHERE Id = @Id", sqlConn);
            // A ShareId that is not a GUID throws a FormatException here, before the connection
            // opens, instead of the "not found" error.
            sqlComm.Parameters.AddWithValue("@Id", new Guid(ShareId));
            DataTable share = new DataTable();
            LibraryShare s = new LibraryShare();
            // The files table is created empty up front, so a share with no file rows still gets
            // an empty table rather than null.
            s._shareFiles = new DataTable("ShareFiles");
            sqlConn.Open();
            try
            {
                new SqlDataAdapter(sqlComm).Fill(share);
                if (share.Rows.Count == 0)
                {
                    throw new ApplicationException("Library share not found");
                }
                // The second query reuses the open connection and runs only after the share row
                // was found.
                sqlComm = new SqlCommand("SELECT Title, Filename FROM [LibraryShareFiles] WHERE ShareId = @ShareId ORDER BY Position", sqlConn);
                sqlComm.Parameters.AddWithValue("@ShareId", new Guid(ShareId));
                new SqlDataAdapter(sqlComm).Fill(s._shareFiles);
            }
            finally
            {
                sqlConn.Close();
            }
            // Round-tripping through Guid stores the ID in the Guid's standard hyphenated form,
            // whatever casing or braces the caller passed.
            s._id = new Guid(ShareId).ToString();
            s._downloadeable = Convert.ToBoolean(share.Rows[0]["Downloadeable"]);
            s._expireDate = Convert.ToDateTime(share.Rows[0]["ExpireDate"]);
            // Expiry is checked after the data is read and the connection closed; a share whose
            // ExpireDate equals the current time still loads.
            if (s._expireDate < DateTime.Now)
            {
                throw new ApplicationException("Library share has expired");
            }
            return s;
        }
    }
}
