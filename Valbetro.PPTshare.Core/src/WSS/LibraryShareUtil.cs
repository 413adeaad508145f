/*
 * Public face of LibraryShareUtilBase. Each method forwards to the matching protected member, so
 * all session, encryption and response handling lives in the base class. Construction throws, as
 * the base does, when the context or its session is null.
 */
namespace Valbetro.PPTshare.Core.WSS
{
    using System;
    using System.Data;
    using System.Web;

    public class LibraryShareUtil : LibraryShareUtilBase
    {
        public LibraryShareUtil(HttpContext Context) : base(Context)
        {
        }

        public string AddLibraryShare(string SenderEmail, bool IsDownloadeable, DateTime ExpireDate, string SenderName, string ToAddresses, string Subject, string Body)
        {
            return this.AddLibraryShareImpl(SenderEmail, IsDownloadeable, ExpireDate, SenderName, ToAddresses, Subject, Body);
        }

        public string GetLoaderUrl(string Filename, bool DownloadMode)
        {
            return this.GetLoaderUrlImpl(Filename, DownloadMode);
        }

        public override void LoadShareFile()
        {
            base.LoadShareFile();
        }

        public DataTable RenderShares(Data.LibraryShare Share)
        {
            return this.RenderSharesImpl(Share);
        }

        public void UpdateShareFiles()
        {
            this.UpdateShareFilesImpl();
        }

        /// <summary>
        /// This is the same table object the class edits, so changes made through it are saved to
        /// session by the next UpdateShareFiles.
        /// </summary>
        public DataTable Shares
        {
            get
            {
                return this._shares;
            }
        }
    }
}
