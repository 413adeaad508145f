/*
 * Records a presentation file URL in the Live table under a GUID id and reads it back by that id.
 * It also builds a loader-page link whose SecureQueryString carries the file URL and a View mode
 * under the configured key. CreateNew makes the id and inserts the row, and Load rebuilds an
 * instance from an existing id. LoaderUrl is read afterwards to link to either one.
 */
using System;
using Valbetro.PPTshare.Core;
using Valbetro.PPTshare.Core.Data;
using Valbetro.PPTshare.Core.Security;

namespace Valbetro.PPTshare.Core.Data
{
    public class Live
    {
        private string _id;
        private string _fileUrl;
        public string Id
        {
            get { return _id; }
        }
        public string FileUrl
        {
            get { return _fileUrl; }
            set { _fileUrl = value; }
        }
        /// <summary>
        /// The link is rebuilt on every read from the current FileUrl, so changing FileUrl changes
        /// the next link. The SecureQueryString text is appended after "Id=" unchanged.
        /// </summary>
        public string LoaderUrl
        {
            get
            {
                
                SecureQueryString qs = new SecureQueryString(ConfigUtil.GetEncyptionKey());
                qs["ShareFileUrl"] = _fileUrl;
                qs["Mode"] = "View";

                return "LibraryFileLoader.aspx?Id=" + qs.ToString();
            }
        }

        /// <summary>
        /// A new instance gets a random GUID in string form, which CreateNew parses back into a
        /// Guid for the insert parameter.
        /// </summary>
        public Live()
        {
            this._id = System.Guid.NewGuid().ToString();
        }
        public Live(string Id)
        {
            this._id = Id;
        }

        public static Live CreateNew(string LibraryFileUrl)
        {
            Live l = new Live();
            l.FileUrl = LibraryFileUrl;

            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(ConfigUtil.GetConnectionString());
            System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand("INSERT INTO [Live] (Id, FileUrl) VALUES (@Id, @FileUrl)", sqlConn);
            sqlComm.Parameters.AddWithValue("@Id", new System.Guid(l.Id));
            sqlComm.Parameters.AddWithValue("@FileUrl", l.FileUrl);

            try
            {
                sqlComm.Connection.Open();
                sqlComm.ExecuteNonQuery();
                sqlComm.Connection.Close();
                return l;
            }
            catch (Exception ex)
            {
                sqlComm.Connection.Close();
                throw ex;
            }
        }
        /// <summary>
        /// LiveId must be GUID text, or the Guid constructor throws before any connection opens.
        /// ExecuteScalar returns null when no row matches, and that becomes the not-found
        /// exception. The catch then closes the connection a second time and rethrows.
        /// </summary>
        public static Live Load(string LiveId)
        {
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(ConfigUtil.GetConnectionString());
            System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand("SELECT FileUrl FROM [Live] WHERE Id = @Id", sqlConn);
            sqlComm.Parameters.AddWithValue("@Id", new System.Guid(LiveId));

            try
            {
                sqlComm.Connection.Open();
                object o = sqlComm.ExecuteScalar();
                sqlComm.Connection.Close();

                if (o == null)
                {
                    throw new Exception("Live presentation not found");
                }

                Live l = new Live(LiveId);
                l.FileUrl = (string)o;

                return l;
            }
            catch (Exception ex)
            {
                sqlComm.Connection.Close();
                throw ex;
            }

        }
    }
}
