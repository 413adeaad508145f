/*
 * These tests pin down the rules beneath Core's jobs. They cover the encrypted query string's
 * round trip and its rejection of altered text or a wrong key, how the basket handles duplicate
 * adds and deletes, and which View or Download links RenderShares gives by file type and share
 * flag. They also cover the content type and disposition LoadShareFile sets in each mode, which
 * items Go Live accepts, and AppInfo's result for an unknown product. They share CoreFixture
 * through the "Core" collection and reuse CoreJobTests.Basket and Share.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using Valbetro.PPTshare.Core;
using Valbetro.PPTshare.Core.Data;
using Valbetro.PPTshare.Core.Security;
using Valbetro.PPTshare.Core.WSS;
using Xunit;

namespace Valbetro.PPTshare.Core.Tests
{
    /// <summary>The rules Core's jobs rest on.</summary>
    [Collection("Core")]
    public class CoreRuleTests
    {
        private readonly CoreFixture _f;

        public CoreRuleTests(CoreFixture f)
        {
            this._f = f;
            // All requests share one session, so the basket is cleared before each test.
            f.Request("").Context.Session["ShareFiles"] = null;
        }

        [Fact]
        public void SecureQueryStringRoundTrip()
        {
            SecureQueryString qs = new SecureQueryString("key");
            // The values include "&", "=" and spaces on purpose, because these would break a plain
            // query string.
            qs["A"] = "1 & 2=3";
            qs["B"] = "http://x/y z.ppt";
            SecureQueryString back = new SecureQueryString("key", qs.ToString());
            Assert.Equal("1 & 2=3", back["A"]);
            Assert.Equal("http://x/y z.ppt", back["B"]);
            // The encoded text holds only letters, digits, "_" and "-", so it can sit in a URL
            // without escaping.
            Assert.Matches("^[A-Za-z0-9_-]+$", qs.ToString());
        }

        [Fact]
        public void SecureQueryStringRejectsAlteredTextAndWrongKey()
        {
            SecureQueryString qs = new SecureQueryString("key");
            qs["A"] = "1";
            string text = qs.ToString();
            char[] altered = text.ToCharArray();
            // Position 30 is always changed: an 'A' becomes 'B' and anything else becomes 'A'.
            // This assumes the text is longer than 30 characters.
            altered[30] = altered[30] == 'A' ? 'B' : 'A';
            Assert.Throws<InvalidQueryStringException>(() => new SecureQueryString("key", new string(altered)));
            Assert.Throws<InvalidQueryStringException>(() => new SecureQueryString("other key", text));
        }

        [Fact]
        public void BasketIgnoresDuplicateAddAndDeletesByItemId()
        {
            // Item 2 is added twice but kept once, so ids 2, 2 and 4 give two rows.
            DataTable shares = CoreJobTests.Basket(this._f, 2, 2, 4).Shares;
            Assert.Equal(2, shares.Rows.Count);
            // The delete request names the first row's ItemId, which leaves only item 4, Show.pps.
            new LibraryShareUtil(this._f.Request("DeleteItemId=" + shares.Rows[0]["ItemId"]).Context).UpdateShareFiles();
            shares = new LibraryShareUtil(this._f.Request("").Context).Shares;
            Assert.Equal("Show.pps", Assert.Single(shares.Rows.Cast<DataRow>())["Filename"]);
        }

        [Fact]
        public void RenderSharesLinksByFileType()
        {
            // Without download rights, row 0 (item 1) has only a loader Download link and row 1
            // has only a loader View link. Row 2 (Sales.ppt) is viewed through
            // ViewLibraryShare.aspx.
            DataTable t = new LibraryShareUtil(this._f.Request("").Context).RenderShares(LibraryShare.Load(CoreJobTests.Share(this._f, false, 1, 2, 3)));
            Assert.True(t.Rows[0]["View"] is DBNull && t.Rows[0]["Download"].ToString().Contains("LibraryFileLoader.aspx?Id="));
            Assert.True(t.Rows[1]["View"].ToString().Contains("LibraryFileLoader.aspx?Id=") && t.Rows[1]["Download"] is DBNull);
            Assert.True(t.Rows[2]["View"].ToString().Contains("ViewLibraryShare.aspx") && t.Rows[2]["Download"] is DBNull);
        }

        [Fact]
        public void RenderSharesDownloadeableGivesDownloadOnEveryRow()
        {
            // When the share is downloadable, every row gets the download image regardless of file
            // type.
            DataTable t = new LibraryShareUtil(this._f.Request("").Context).RenderShares(LibraryShare.Load(CoreJobTests.Share(this._f, true, 1, 2, 3)));
            Assert.All(t.Rows.Cast<DataRow>(), r => Assert.Contains("share_download.gif", r["Download"].ToString()));
        }

        [Theory]
        [InlineData(false, "Report.pdf", "application/pdf", "inline;filename=\"Report.pdf\"")]
        [InlineData(false, "Show.pps", "application/vnd.ms-powerpoint", "inline;filename=\"Show.pps\"")]
        [InlineData(true, "Show.pps", "text/html", "attachment;filename=\"Show.pps\"")]
        public void LoadShareFileContentTypeAndDispositionByMode(bool download, string file, string contentType, string disposition)
        {
            string link = new LibraryShareUtil(this._f.Request("").Context).GetLoaderUrl(ConfigurationManager.AppSettings["SharePointSiteUrl"] + "/Documents/" + file, download);
            // The loader link's query, everything after "?", becomes the request query that
            // LoadShareFile reads.
            Page p = this._f.Request(link.Substring(link.IndexOf('?') + 1));
            // In view mode the file is served inline with its own content type. In download mode
            // the .pps is sent as text/html with an attachment disposition.
            Assert.Equal("content of " + file, Encoding.UTF8.GetString(p.Run(() => new LibraryShareUtil(p.Context).LoadShareFile())));
            Assert.Equal(contentType, p.Context.Response.ContentType);
            Assert.Equal(disposition, p.Context.Response.Headers["Content-Disposition"]);
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, false)]
        [InlineData(3, true)]
        [InlineData(4, true)]
        public void GoLiveValidOnlyForPowerPointFiles(int itemId, bool valid)
        {
            // Only ids 3 and 4 (Sales.ppt and Show.pps) are valid, and only valid items get an
            // ItemUrl.
            GoLiveService g = new GoLiveService(this._f.Request("ListId=Documents&ItemId=" + itemId).Context);
            Assert.Equal(valid, g.IsValid);
            Assert.Equal(valid, g.ItemUrl != null);
        }

        [Fact]
        public void AppInfoLoadOfMissingProductIsNull()
        {
            // An unknown product gives null rather than an exception.
            Assert.Null(AppInfo.Load("No Such Product", ConfigUtil.GetConnectionString()));
        }
    }
}
