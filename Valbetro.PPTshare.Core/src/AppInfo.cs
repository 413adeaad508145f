/*
 * Looks up one product's release record in the AppInfo table by product name. It returns the
 * record as an object holding the name, a parsed Version and a download URL, or null when no row
 * matches.
 */
using System;

namespace Valbetro.PPTshare.Core
{
    public class AppInfo
    {
        private string _name;
        private Version _version;
        private string _downloadUrl;

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        public Version Version
        {
            get { return this._version; }
            set { this._version = value; }
        }
        public string DownloadUrl
        {
            get { return this._downloadUrl; }
            set { this._downloadUrl = value; }
        }

        public AppInfo()
        {
        }

        /// <summary>
        /// Runs a parameterized query on a connection opened from the given string. Only the first
        /// row is read, even when several rows match the name. The finally block closes the reader
        /// before the connection on both the found and not-found paths.
        /// </summary>
        public static AppInfo Load(string ProductName, string ConnectionString)
        {
            System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(
                "SELECT Version, DownloadUrl FROM [AppInfo] WHERE ProductName = @ProductName",
                new System.Data.SqlClient.SqlConnection(ConnectionString));
            sqlComm.Parameters.AddWithValue("@ProductName", ProductName);

            sqlComm.Connection.Open();
            System.Data.SqlClient.SqlDataReader dr = null;
            try
            {
                dr = sqlComm.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();

                    AppInfo ai = new AppInfo();
                    ai.Name = ProductName;
                    // Text such as "1.2.3" becomes a Version with Major 1, Minor 2 and Build 3.
                    // Text the Version constructor rejects throws here, and the finally block
                    // still closes the reader and the connection.
                    ai.Version = new Version(dr.GetString(0));
                    ai.DownloadUrl = dr.GetString(1);

                    return ai;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
                sqlComm.Connection.Close();
            }
        }
    }
}
