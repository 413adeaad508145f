using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Configuration;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using Mono.Data.Sqlite;
using Valbetro.PPTshare.Core;
using Valbetro.PPTshare.Server;
using Xunit;

namespace Valbetro.PPTshare.Core.Tests
{
    /// <summary>
    /// The host's part for all Core tests: a fresh working folder with the database, the e-mail template where Core
    /// reads it, the site's files and the members file, and the stand-in server on the config's ports.
    /// </summary>
    public class CoreFixture : IDisposable
    {
        public const string TemplateFile = @"C:\Program Files\PPTshare\Templates\LibraryShareEmailTemplate.xml";
        public readonly string Root;
        private readonly StandInServer _server;

        public CoreFixture()
        {
            string bin = Path.GetDirectoryName(new Uri(typeof(CoreFixture).Assembly.CodeBase).LocalPath);
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pptshare-core-tests-" + Guid.NewGuid().ToString("N"))).FullName);
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.GetFullPath("eventlog"));
            using (SqliteConnection c = new SqliteConnection(ConfigUtil.GetConnectionString()))
            {
                c.Open();
                new SqliteCommand(File.ReadAllText(Path.Combine(bin, "Schema.sql")) + "INSERT INTO [AppInfo] VALUES ('PPTshare Desktop', '2.1.0', 'setup.exe');", c).ExecuteNonQuery();
            }
            File.Copy(Path.Combine(bin, "LibraryShareEmailTemplate.xml"), TemplateFile);
            string site = ConfigurationManager.AppSettings["SharePointSiteFolder"];
            Directory.CreateDirectory(Path.Combine(site, "Documents"));
            foreach (string f in new string[] { "Notes.doc", "Report.pdf", "Sales.ppt", "Show.pps" })
            {
                File.WriteAllText(Path.Combine(site, "Documents", f), "content of " + f);
            }
            File.WriteAllText("members.txt", "alice:alice@pptshare.example\n");
            this.Root = Path.GetFullPath(Path.GetDirectoryName(site));
            SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            // The site's name and its Windows sign-in host, the name with "2" before the first dot (LibraryShareUtilBase).
            string host = new Uri(ConfigurationManager.AppSettings["SharePointSiteUrl"]).Host;
            this._server = new StandInServer(new Uri(ConfigUtil.GetWebServiceUrl()).Port, smtp.Network.Port, this.Root, host, host.Insert(host.IndexOf('.'), "2"));
            this._server.Start();
        }

        public void Dispose()
        {
            this._server.Stop();
        }

        /// <summary>A page request with its own response (text and body) and the one shared session.</summary>
        public Page Request(string query)
        {
            return new Page(query);
        }

        /// <summary>Text of the newest message in the SMTP sink after a send, waiting for it to arrive.</summary>
        public string LastMail(int before)
        {
            string dir = Path.Combine(this.Root, "mail");
            for (int i = 0; i < 50 && Directory.GetFiles(dir).Length <= before; i++)
            {
                Thread.Sleep(100);
            }
            return File.ReadAllText(Directory.GetFiles(dir).OrderBy(f => File.GetLastWriteTimeUtc(f)).ThenBy(f => f.Length).ThenBy(f => f).Last());
        }

        public int MailCount
        {
            get { return Directory.GetFiles(Path.Combine(this.Root, "mail")).Length; }
        }
    }

    public class Page
    {
        private static readonly HttpSessionStateContainer Session = new HttpSessionStateContainer("test-session", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
        public readonly HttpContext Context;
        public readonly StringWriter Text = new StringWriter();
        private readonly MemoryStream _body = new MemoryStream();

        public Page(string query)
        {
            this.Context = new HttpContext(new HttpRequest("", ConfigurationManager.AppSettings["SharePointSiteUrl"] + "/Page.aspx", query), new HttpResponse(this.Text));
            this.Context.Response.Filter = this._body;
            SessionStateUtility.AddHttpSessionStateToContext(this.Context, Session);
        }

        /// <summary>Runs the page's work as ASP.NET does (Response.End ends it) and returns the body written.</summary>
        public byte[] Run(Action work)
        {
            try
            {
                work();
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            this.Context.Response.Flush();
            return this._body.ToArray();
        }
    }

    [CollectionDefinition("Core")]
    public class CoreCollection : ICollectionFixture<CoreFixture>
    {
    }
}
