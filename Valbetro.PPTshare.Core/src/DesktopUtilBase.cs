/*
 * Serves files to the HTTP response using a path carried inside a SecureQueryString in the
 * request. LoadShareFile streams the file as a download attachment, and LoadImageFile re-encodes
 * an image as PNG. GetEncryptedShareFile produces the text both loaders parse. All three use the
 * ShareFile key and the configured encryption key, so a value made by GetEncryptedShareFile can be
 * read back by either loader.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.IO;
using Valbetro.PPTshare.Core;
using Valbetro.PPTshare.Core.Security;

namespace Valbetro.PPTshare.Core
{
    public class DesktopUtilBase
    {
        /// <summary>
        /// Names both the request parameter that LoadShareFile reads and the key inside the
        /// SecureQueryString that holds the file path.
        /// </summary>
        private const string SHARE_FILE_TOKEN = "ShareFile";

        private HttpContext _context;
        private string _encryptionKey;
        private EventLogBase _eventLog;

        public DesktopUtilBase(HttpContext Context)
        {
            this._context = Context;

            this._encryptionKey = ConfigUtil.GetEncyptionKey();
            this._eventLog = new EventLogBase();
        }

        public virtual void LoadShareFile()
        {

            string sQs = _context.Request.QueryString[SHARE_FILE_TOKEN];
            if (sQs == null)
            {
                // Don't throw an error, otherwise this breaks shared slides! 
                return;
            }

            // Use Replace() because HttpUtility.UrlDecode() doesn't handle illegal URL characters
            sQs = sQs.Replace(' ', '+');

            // Parses the text with the configured key, so it has to come from a SecureQueryString
            // built with that same key, such as GetEncryptedShareFile's output.
            Valbetro.PPTshare.Core.Security.SecureQueryString qs = 
                new Security.SecureQueryString(ConfigUtil.GetEncyptionKey(), sQs);

            Stream iStream = null;

            // Buffer to read 10K bytes in chunk:
            byte[] buffer = new Byte[10000];

            // Length of the file:
            int length;

            // Total bytes to read:
            long dataToRead;

            string strFilename = qs[SHARE_FILE_TOKEN];
            // Only the file-name part of the path goes into the Content-Disposition header, so the
            // client never sees the server's directory.
            string sFile = Path.GetFileName(strFilename);

            try
            {
                // Open the file.
                iStream = new FileStream(strFilename, 
                    FileMode.Open, 
                    FileAccess.Read, 
                    FileShare.Read);

                // Total bytes to read:
                dataToRead = iStream.Length;

                _context.Response.ContentType = "application/octet-stream";
                _context.Response.AddHeader("Content-Disposition", 
                    "attachment; filename=\"" + sFile + "\"");

                // Read the bytes.
                while (dataToRead > 0) {
                    // Verify that the client is connected.
                    if (_context.Response.IsClientConnected) {
                        // Read the data in buffer.
                        length = iStream.Read(buffer, 0, 10000);

                        // Write the data to the current output stream.
                        _context.Response.OutputStream.Write(buffer, 0, length);

                        // Flush the data to the HTML output.
                        _context.Response.Flush();

                        buffer = new byte[10000];
                        // The remaining count drops by the bytes actually read. For example, a
                        // 25,000-byte file is sent as reads of 10,000, 10,000 and 5,000 before
                        // dataToRead reaches zero.
                        dataToRead = dataToRead - length;
                    }
                    else 
                    {
                        //prevent infinite loop if user disconnects
                        dataToRead = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and then rethrown with its original stack, and the finally
                // block still closes the file stream.
                _eventLog.LogError(ex);
                throw;
            }
            finally
            {
                if (iStream != null)
                {
                    iStream.Close();
                }
            }
        }
        /// <summary>
        /// Produces the query-string text that both loaders expect, with the path stored under the
        /// ShareFile key.
        /// </summary>
        public virtual string GetEncryptedShareFile(string ShareFile)
        {
            Valbetro.PPTshare.Core.Security.SecureQueryString qs = new Security.SecureQueryString(this._encryptionKey);
            qs[SHARE_FILE_TOKEN] = ShareFile;

            return qs.ToString();
       }
        /// <summary>
        /// Reads the ImageFile request value, but the path inside it is still stored under the
        /// ShareFile key. A missing request value is logged as a warning and nothing is written. A
        /// query string without that key also writes nothing. The image is copied into a Bitmap,
        /// encoded into a MemoryStream, and then copied to the response output.
        /// </summary>
        public virtual void LoadImageFile()
        {
            string ImageFile = _context.Request["ImageFile"];

            if (ImageFile == null)
            {
                _eventLog.LogEvent("LoadImageFile failed.  Image File not specified", 
                    System.Diagnostics.EventLogEntryType.Warning);
                return;
            }

            // Use Replace() because HttpUtility.UrlDecode() doesn't handle illegal URL characters
            ImageFile = ImageFile.Replace(' ', '+');

            Valbetro.PPTshare.Core.Security.SecureQueryString qs = new Security.SecureQueryString(this._encryptionKey, ImageFile);
            MemoryStream ms = new MemoryStream();

            string s = qs[SHARE_FILE_TOKEN];
            if (s != null)
            {
                using (System.Drawing.Image img = System.Drawing.Image.FromFile(s))
                using (System.Drawing.Bitmap bm = new System.Drawing.Bitmap(img))
                {
                    _context.Response.ContentType = "image/png";
                    bm.Save(ms, ImageFormat.Png);
                    ms.WriteTo(_context.Response.OutputStream);
                }
            }
        }
    }
}
