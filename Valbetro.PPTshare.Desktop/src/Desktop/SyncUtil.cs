/*
 * Helpers for pulling library files from an online location: a forms login that yields a cookie
 * container, a cookie-carrying file download into a local folder, string joins between URLs, file
 * names and local paths, and a lookup of a folder's id in the library database. The cookies
 * returned by AuthenticateUser can be passed as DownloadFile's Cookies argument.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Data.OleDb;

using LorvaVia.Sync;

using Valbetro.PPTshare.Desktop.Data;
using Valbetro.PPTshare.Desktop.LorvaViaService;
using Valbetro.PPTshare.Desktop.WSSAuthentication;

namespace Valbetro.PPTshare.Desktop
{
    public class SyncUtil
    {
        private Boolean _isAuthenticated;
        private CookieContainer _cookies;

        public Boolean IsAuthenticated
        {
            get { return _isAuthenticated; }
        }

        public CookieContainer Cookies
        {
            get { return _cookies; }
        }

        public SyncUtil()
        { 
        }

        private SyncUtil(Boolean isAuthenticated, CookieContainer cookies)
        {
            _isAuthenticated = isAuthenticated;
            _cookies = cookies;
        }

        public static SyncUtil AuthenticateUser(string Username, string Password)
        {
            Authentication authen = new Authentication();
            authen.CookieContainer = new System.Net.CookieContainer();
            authen.AllowAutoRedirect = true;

            LoginResult result = authen.Login(Username, Password);
            // On failure the result has IsAuthenticated false and no cookie container.
            if (result.ErrorCode == LoginErrorCode.NoError)
            {
                return new SyncUtil(true, authen.CookieContainer);
            }
            else
            {
                return new SyncUtil(false, null);
            }
        }

        public static void DownloadFile(string RemoteUri, string LocalPath, 
                string Filename, CookieContainer Cookies, DateTime TimeLastModified)
        {
            if (Directory.Exists(LocalPath) == false) Directory.CreateDirectory(LocalPath);

            string remoteFileUri = SyncUtil.CombineUrlToFilename(RemoteUri, Filename);
            string localFilePath = Path.Combine(LocalPath, Filename);

            // The trailing separator stops a sibling such as C:\Lib2 from passing as inside
            // C:\Lib. With LocalPath C:\Lib, a Filename like ..\a.ppt resolves to C:\a.ppt and is
            // refused.
            string fullBasePath = Path.GetFullPath(LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(localFilePath).StartsWith(fullBasePath, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The file name refers to a location outside the local folder.", "Filename");

            CookieAwareWebClient client = new CookieAwareWebClient();
            client.cookieContainer = Cookies;
            client.DownloadFile(remoteFileUri, localFilePath);
            // Stamps the local copy with the remote modification time instead of the download
            // time.
            File.SetLastWriteTime(localFilePath, TimeLastModified);
        }

        public static string CombineUrl(string url1, string url2)
        {
            if (url2 == string.Empty) return url1;

            url1 = url1.Replace("%20", " ");

            // Remove last '/' in url1 if it exists
            if (url1.LastIndexOf("/") == url1.Length - 1)
                url1 = url1.Substring(0, url1.Length-1);

            string lastElement = url1.Substring(url1.LastIndexOf("/") + 1);

            if (url2 == "") return url1;
            else if (url2 == lastElement || url2.StartsWith(lastElement + "/")) return url1 + url2.Substring(lastElement.Length);
            else if (url2[0] != '/') return url1 + "/" + url2;
            else return url1 + url2;
        }

        public static string CombineUrlToFilename(string url, string filename)
        {
            // Adds a slash only when url does not already end with one; an empty url throws
            // IndexOutOfRangeException.
            if (url[url.Length-1] != '/') return url + "/" + filename;
            else return url + filename;
        }

        public static string CombinePathWithUrl(string path, string url)
        {
            // Everything up to and including the first slash is dropped. Path C:\Lib with url
            // Lib/Docs/a.ppt gives C:\Lib\Docs\a.ppt, and a url with no slash is kept whole.
            url = url.Substring(url.IndexOf("/") + 1);
            url = url.Replace("/", "\\");
            return Path.Combine(path, url);
        }

        public static string GetFolderId(string path)
        {
            // path must begin with Context.HomeFolder; only the part after it is matched against
            // RelativePath.
            string shortenedPath = path.Remove(0, Context.HomeFolder.Length);
            string cmdText = "SELECT * FROM [Folders] WHERE RelativePath = ?";
            OleDbCommand cmd = new OleDbCommand(cmdText, Context.Current.Library.Connection);
            cmd.Parameters.AddWithValue("?", shortenedPath);
            OleDbDataReader reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                string id = Convert.ToString(reader["Id"]);
                reader.Close();
                cmd.Dispose();
                return id;
            }
            else
            {
                reader.Close();
                cmd.Dispose();
                // When no row matches, the folder is created on disk if missing, and a fixed
                // string comes back instead of an id.
                DirectoryInfo info = new DirectoryInfo(path);
                if (!info.Exists)
                    info.Create();

                return "YES";
            }
        }

        public static void AddPPT(string filename, string folderId)
        {
            string cmdText = "SELECT * FROM [PPTs] WHERE Filename = ?";
            OleDbCommand cmd = new OleDbCommand(cmdText, Context.Current.Library.Connection);
            cmd.Parameters.AddWithValue("?", filename);
        }
    }
}
