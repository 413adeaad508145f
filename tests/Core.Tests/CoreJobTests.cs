/*
 * These tests drive Core's share basket, library shares, loader links, desktop downloads, Go Live,
 * e-mail, event log, application info and live files the way a page calls them, using requests
 * built by the collection's CoreFixture. All of those requests share one static session, so the
 * constructor clears its "ShareFiles" entry and each test starts with an empty basket. Basket adds
 * items one request at a time, and Share builds on Basket and cuts the new share's id out of the
 * returned link. Tests that send mail read MailCount first and pass it to LastMail, which then
 * waits for a newer message file.
 */
using System;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Text;
using Valbetro.PPTshare.Core;
using Valbetro.PPTshare.Core.Data;
using Valbetro.PPTshare.Core.Security;
using Valbetro.PPTshare.Core.WSS;
using Xunit;
using CoreWeb = Valbetro.PPTshare.Core.Web;

namespace Valbetro.PPTshare.Core.Tests
{
    /// <summary>One test per Core job (basket, shares, loader links, downloads, Go Live, e-mail, event log, application info, live files), through Core's classes as a page calls them.</summary>
    [Collection("Core")]
    public class CoreJobTests
    {
        /// <summary>
        /// Fixture shared by every class in the "Core" collection, so its folder, database and
        /// server are set up once for all of them.
        /// </summary>
        private readonly CoreFixture _f;
        /// <summary>
        /// Expected file URLs in these tests are built from this configured site URL followed by
        /// "/Documents/" and a file name.
        /// </summary>
        private static readonly string SiteUrl = ConfigurationManager.AppSettings["SharePointSiteUrl"];

        public CoreJobTests(CoreFixture f)
        {
            this._f = f;
            // Every Page shares one static session. Setting ShareFiles to null drops any basket an
            // earlier test left behind. xUnit builds a new instance for each test, so this runs
            // before every test.
            f.Request("").Context.Session["ShareFiles"] = null;
        }

        /// <summary>
        /// Each id is added by its own request carrying ListId=Documents and ItemId, just as a page
        /// would add one item. The util returned is built on a request with an empty query, so its
        /// Shares shows only what the shared session kept.
        /// </summary>
        internal static LibraryShareUtil Basket(CoreFixture f, params int[] itemIds)
        {
            foreach (int id in itemIds)
            {
                new LibraryShareUtil(f.Request("ListId=Documents&ItemId=" + id).Context).UpdateShareFiles();
            }
            return new LibraryShareUtil(f.Request("").Context);
        }

        internal static string Share(CoreFixture f, bool downloadeable, params int[] itemIds)
        {
            string result = Basket(f, itemIds).AddLibraryShare("alice@pptshare.example", downloadeable, DateTime.Now.AddDays(1), "Alice", "bob@pptshare.example", "Slides", "See these");
            // Everything after the first "Id=" in the returned text is the share id. For
            // "...ViewLibraryShare.aspx?Id=abc" the index of "Id=" plus 3 points at "abc".
            return result.Substring(result.IndexOf("Id=") + 3);
        }

        /// <summary>
        /// Ids 1 and 3 come back as Notes.doc and Sales.ppt, in the order they were added, and each
        /// row's Url is the site URL plus the file's path.
        /// </summary>
        [Fact]
        public void BasketKeepsAddedItems()
        {
            DataTable shares = Basket(this._f, 1, 3).Shares;
            Assert.Equal(new[] { "Notes.doc", "Sales.ppt" }, new[] { shares.Rows[0]["Filename"], shares.Rows[1]["Filename"] });
            Assert.Equal(SiteUrl + "/Documents/Sales.ppt", shares.Rows[1]["Url"]);
        }

        [Fact]
        public void AddLibraryShareStoresSendsAndClearsBasket()
        {
            // The count taken before sending lets LastMail wait for a file beyond it instead of
            // reading an older message.
            int mails = this._f.MailCount;
            string id = Share(this._f, false, 2, 3);
            string mail = this._f.LastMail(mails);
            Assert.Contains("Subject: Slides", mail);
            Assert.Contains("See these", mail);
            Assert.Contains("ViewLibraryShare.aspx?Id=" + id, mail);
            // Sharing empties the basket, so a fresh request sees no rows, while the stored share
            // loaded by id still holds both files.
            Assert.Equal(0, new LibraryShareUtil(this._f.Request("").Context).Shares.Rows.Count);
            Assert.Equal(2, LibraryShare.Load(id).ShareFiles.Rows.Count);
        }

        [Fact]
        public void LoaderLinkCarriesEncryptedUrlAndMode()
        {
            // With download set to true, the token after the "LibraryFileLoader.aspx?Id=" prefix
            // decrypts with the configured key into Mode "Download" and the file's URL.
            string link = new LibraryShareUtil(this._f.Request("").Context).GetLoaderUrl(SiteUrl + "/Documents/Sales.ppt", true);
            SecureQueryString qs = new SecureQueryString(ConfigUtil.GetEncyptionKey(), link.Substring("LibraryFileLoader.aspx?Id=".Length));
            Assert.Equal("Download", qs["Mode"]);
            Assert.EndsWith("/Documents/Sales.ppt", qs["ShareFileUrl"]);
            // A URL whose host is "intranet" comes back from the token with host "intranet2". The
            // site's Windows sign-in host is the site's host name with "2" added.
            link = new LibraryShareUtil(this._f.Request("").Context).GetLoaderUrl("http://intranet/Documents/Sales.ppt", true);
            Assert.Equal("http://intranet2/Documents/Sales.ppt", new SecureQueryString(ConfigUtil.GetEncyptionKey(), link.Substring("LibraryFileLoader.aspx?Id=".Length))["ShareFileUrl"]);
        }

        [Fact]
        public void RenderSharesGivesLinksPerFile()
        {
            string id = Share(this._f, false, 3);
            // The stored share has one file, so it gets a View link to ViewLibraryShare.aspx with
            // ViewFile=0. The "&" in that link is HTML-encoded as "&amp;".
            DataTable t = new LibraryShareUtil(this._f.Request("").Context).RenderShares(LibraryShare.Load(id));
            Assert.Equal("Sales.ppt", t.Rows[0]["File"]);
            Assert.Equal("<a href=ViewLibraryShare.aspx?Id=" + id + "&amp;ViewFile=0><img src=\"images/share_view.gif\"></a>", t.Rows[0]["View"]);
        }

        [Fact]
        public void DesktopUtilSendsFileAndImage()
        {
            // The relative path resolves inside the fixture's working folder, where the configured
            // site folder holds Report.pdf.
            string file = Path.GetFullPath("server/site/Documents/Report.pdf");
            string token = new CoreWeb.DesktopUtil(this._f.Request("").Context).GetEncryptedShareFile(file);
            Page p = this._f.Request("ShareFile=" + token);
            // Run catches the ThreadAbortException that Response.End raises, then flushes, so the
            // bytes returned are the body written through the response filter.
            Assert.Equal(File.ReadAllBytes(file), p.Run(() => new CoreWeb.DesktopUtil(p.Context).LoadShareFile()));
            Assert.Equal("attachment; filename=\"Report.pdf\"", p.Context.Response.Headers["Content-Disposition"]);

            // An 8-by-8 BMP is written to disk. LoadImageFile must send it back converted to PNG.
            // Bytes 1 to 3 of a PNG signature spell "PNG" in ASCII.
            using (Bitmap bm = new Bitmap(8, 8))
            {
                bm.Save("image.bmp");
            }
            p = this._f.Request("ImageFile=" + new CoreWeb.DesktopUtil(this._f.Request("").Context).GetEncryptedShareFile(Path.GetFullPath("image.bmp")));
            byte[] png = p.Run(() => new CoreWeb.DesktopUtil(p.Context).LoadImageFile());
            Assert.Equal("image/png", p.Context.Response.ContentType);
            Assert.Equal("PNG", Encoding.ASCII.GetString(png, 1, 3));
        }

        [Fact]
        public void GoLiveSendsRequestForPowerPointItem()
        {
            Page p = this._f.Request("ListId=Documents&ItemId=3");
            // Go Live needs a signed-in user. The mail names the address that the fixture's
            // members file gives this user name.
            p.Context.User = new GenericPrincipal(new GenericIdentity("alice"), null);
            GoLiveService g = new GoLiveService(p.Context);
            // Item 3 is Sales.ppt, a PowerPoint file, so the service accepts it.
            Assert.True(g.IsValid);
            int mails = this._f.MailCount;
            g.GoLive();
            Assert.Contains("User alice@pptshare.example requested for file " + SiteUrl + "/Documents/Sales.ppt", this._f.LastMail(mails));
        }

        [Fact]
        public void EmailSendsAndFillsTemplate()
        {
            CoreWeb.Email email = new CoreWeb.Email();
            int mails = this._f.MailCount;
            // Sending on behalf shows the sender's name in the display text and puts the sender's
            // address in Reply-To. A direct Send puts it in From.
            email.SendOnBehalf("alice@pptshare.example", "Alice", "bob@pptshare.example", "carol@pptshare.example", "Hi", "on behalf");
            string mail = this._f.LastMail(mails);
            Assert.Contains("PPTshare on behalf of Alice", mail);
            Assert.Contains("Reply-To: alice@pptshare.example", mail);
            mails = this._f.MailCount;
            email.Send("alice@pptshare.example", "bob@pptshare.example", "carol@pptshare.example", "Hi", "direct");
            Assert.Contains("From: alice@pptshare.example", this._f.LastMail(mails));
            // The template at TemplateFile is filled with the note and the link, and the link is
            // both the href and the anchor text. The last check shows the note is HTML-encoded, so
            // "1 < 2" becomes "1 &lt; 2" inside a paragraph.
            string body = email.SetLibraryShareEmailBody("My note", CoreFixture.TemplateFile, "http://link");
            Assert.Contains("My note", body);
            Assert.Contains("href=\"http://link\">http://link</a>", body);
            Assert.Contains("<p>1 &lt; 2</p>", email.SetLibraryShareEmailBody("1 < 2", CoreFixture.TemplateFile, "http://link"));
        }

        [Fact]
        public void EventLogWritesLocallyAndThroughService()
        {
            // The event source is registered before logging. Local entries land under the
            // "eventlog" folder that the fixture set through MONO_EVENTLOG_TYPE.
            EventLogBase.RegisterEventSource();
            // The message carries a new Guid so that entries left by earlier runs cannot satisfy
            // the search.
            Exception e = new ApplicationException("Test error " + Guid.NewGuid(), new Exception("inner"));
            new CoreWeb.EventLog().LogError(e);
            Assert.Contains(Directory.GetFiles("eventlog", "*.log", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains(e.Message));
            // Passing true sends the error through the service. The server writes it to errors.log
            // under Root, as the outer message followed by ": " and the inner message.
            new CoreWeb.EventLog().LogError(e, true);
            Assert.Contains(e.Message + ": inner", File.ReadAllText(Path.Combine(this._f.Root, "errors.log")));
        }

        [Fact]
        public void AppInfoLoadsProduct()
        {
            // The fixture inserted this product's row with version text "2.1.0", which is read
            // back as Version 2.1.0 with the download URL unchanged.
            AppInfo a = AppInfo.Load("PPTshare Desktop", ConfigUtil.GetConnectionString());
            Assert.Equal(new Version(2, 1, 0), a.Version);
            Assert.Equal("setup.exe", a.DownloadUrl);
        }

        [Fact]
        public void LiveCreatedLoadedAndLinked()
        {
            // CreateNew stores a live record for the file, and Load by its Id reads it back. The
            // record's loader link decrypts to the same URL in "View" mode.
            Live l = Live.Load(Live.CreateNew(SiteUrl + "/Documents/Show.pps").Id);
            Assert.Equal(SiteUrl + "/Documents/Show.pps", l.FileUrl);
            SecureQueryString qs = new SecureQueryString(ConfigUtil.GetEncyptionKey(), l.LoaderUrl.Substring("LibraryFileLoader.aspx?Id=".Length));
            Assert.Equal(l.FileUrl, qs["ShareFileUrl"]);
            Assert.Equal("View", qs["Mode"]);
        }
    }
}
