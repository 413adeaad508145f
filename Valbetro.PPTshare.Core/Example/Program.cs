// Example host: does ASP.NET's part for Core (an HttpContext per page request, with query string, a response written
// to a buffer and one session across requests) and calls Core's jobs in turn, printing what each returns or writes.
// Needs the stand-in server (stubs/Server) running on the URLs of App.config.
using System;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using Mono.Data.Sqlite;
using Valbetro.PPTshare.Core;
using Valbetro.PPTshare.Core.Data;
using Valbetro.PPTshare.Core.WSS;
using CoreWeb = Valbetro.PPTshare.Core.Web;

namespace Valbetro.PPTshare.Example
{
    /// <summary>
    /// Main runs the jobs in a fixed order on one thread. They share a single session, and shareId
    /// carries a value from one job to the next. Each job that throws adds 1 to the result, and
    /// that result is the exit code.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Setup copies the template to this path before any job runs; the Email job passes the
        /// same path to SetLibraryShareEmailBody.
        /// </summary>
        private const string TemplateFile = @"C:\Program Files\PPTshare\Templates\LibraryShareEmailTemplate.xml";
        /// <summary>
        /// One in-process session with a 20-minute timeout, not read-only, attached to every
        /// context Request builds; so what one request stores, such as the basket, is there for the
        /// next.
        /// </summary>
        private static readonly HttpSessionStateContainer Session = new HttpSessionStateContainer("example-session", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
        /// <summary>
        /// Each Request call replaces _text and _body, so PrintResponse must run before the next
        /// Request or it prints the wrong request's output.
        /// </summary>
        private static StringWriter _text;
        private static MemoryStream _body;

        public static int Main()
        {
            // Without this, Mono's event log has no local store; the EventLog job later strips the
            // 6-character "local:" prefix from this value to count the files.
            if (Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE") == null)
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.GetFullPath("eventlog"));
            }
            string site = ConfigurationManager.AppSettings["SharePointSiteFolder"];
            // root is the parent folder of the site folder; the mail sink folder and errors.log
            // are read from it. For example, site "data/site" gives the full path of "data".
            string root = Path.GetDirectoryName(Path.GetFullPath(site));
            // Setup runs before the jobs because they need the database, the template and the
            // sample files.
            Setup(site);
            int failed = 0;
            // Only the AddLibraryShare job sets this. If that job fails, it stays null and
            // RenderShares throws in LibraryShare.Load, where new Guid(null) fails.
            string shareId = null;

            failed += Job("Library-share basket", delegate
            {
                string deleteId = null;
                // Items 1, 2 and 3 are added, then 1 again; the printed count after the repeat
                // shows how the basket treats a duplicate.
                foreach (string itemId in new string[] { "1", "2", "3", "1" })
                {
                    LibraryShareUtil u = new LibraryShareUtil(Request("ListId=Documents&ItemId=" + itemId));
                    u.UpdateShareFiles();
                    Console.WriteLine("add item {0}: basket has {1} file(s)", itemId, u.Shares.Rows.Count);
                    // After the loop, deleteId holds the ItemId of the basket's last row, which
                    // the next request removes.
                    deleteId = u.Shares.Rows[u.Shares.Rows.Count - 1]["ItemId"].ToString();
                }
                LibraryShareUtil d = new LibraryShareUtil(Request("DeleteItemId=" + deleteId));
                d.UpdateShareFiles();
                Console.WriteLine("delete {0}: basket has {1} file(s)", deleteId, d.Shares.Rows.Count);
                new LibraryShareUtil(Request("ListId=Documents&ItemId=3")).UpdateShareFiles();
                // With an empty query, the rows printed are the basket the shared session has
                // built up over the earlier requests.
                foreach (DataRow r in new LibraryShareUtil(Request("")).Shares.Rows)
                {
                    Console.WriteLine("  {0} | {1} | {2}", r["Title"], r["Filename"], r["Url"]);
                }
            });
            failed += Job("AddLibraryShare", delegate
            {
                // The mail file count is taken before sharing, so WaitForMail waits for at least
                // one more file.
                int mails = Directory.GetFiles(Path.Combine(root, "mail")).Length;
                LibraryShareUtil u = new LibraryShareUtil(Request(""));
                // The arguments are not downloadable and expiring seven days from now.
                string result = u.AddLibraryShare("alice@pptshare.example", false, DateTime.Now.AddDays(7), "Alice", "bob@pptshare.example", "Slides for Monday", "Here are the slides.");
                Console.WriteLine(result);
                // Takes everything after the first "Id=". For a result ending
                // "...ViewLibraryShare.aspx?Id=" plus a GUID, that is the GUID.
                shareId = result.Substring(result.IndexOf("Id=") + 3);
                Console.WriteLine("basket after sharing: {0} file(s)", new LibraryShareUtil(Request("")).Shares.Rows.Count);
                WaitForMail(root, mails);
            });
            // The URL points at Sales.ppt, which Setup creates under Documents; the loader job and
            // the Live job both use it.
            string pptUrl = ConfigurationManager.AppSettings["SharePointSiteUrl"] + "/Documents/Sales.ppt";
            failed += Job("Loader links and LoadShareFile", delegate
            {
                LibraryShareUtil u = new LibraryShareUtil(Request(""));
                string error = null;
                foreach (bool download in new bool[] { false, true })
                {
                    string link = u.GetLoaderUrl(pptUrl, download);
                    Console.WriteLine("GetLoaderUrl({0}) = {1}", download ? "download" : "view", link);
                    // The loader link's query, after its first '?', becomes the new request's
                    // query. With no '?', IndexOf gives −1, so the whole link is used.
                    HttpContext ctx = Request(link.Substring(link.IndexOf('?') + 1));
                    try
                    {
                        Page(ctx, delegate { new LibraryShareUtil(ctx).LoadShareFile(); });
                    }
                    catch (System.Net.WebException e)
                    {
                        // LoadShareFile fetches from the Windows-auth host (SetWinAuthUrlImpl adds "2" before the first dot of the host name).
                        error = e.Message;
                        Console.WriteLine("  fetch failed: " + e.Message);
                    }
                }
                // The error is kept rather than thrown inside the loop, so both the view and the
                // download pass print before the job fails.
                if (error != null)
                {
                    throw new ApplicationException("LoadShareFile could not fetch the file: " + error);
                }
            });
            failed += Job("RenderShares", delegate
            {
                // Reads back the share stored by AddLibraryShare and prints one line per row of
                // the rendered table.
                DataTable t = new LibraryShareUtil(Request("")).RenderShares(LibraryShare.Load(shareId));
                foreach (DataRow r in t.Rows)
                {
                    Console.WriteLine("  {0}: View={1} Download={2}", r["File"], r["View"], r["Download"]);
                }
            });
            failed += Job("DesktopUtil", delegate
            {
                // The token is made from the file's full path and sent back as the ShareFile query
                // value, as a page link would carry it.
                string token = new CoreWeb.DesktopUtil(Request("")).GetEncryptedShareFile(Path.GetFullPath(Path.Combine(site, "Documents", "Notes.doc")));
                Console.WriteLine("share-file token: " + token);
                HttpContext ctx = Request("ShareFile=" + token);
                Page(ctx, delegate { new CoreWeb.DesktopUtil(ctx).LoadShareFile(); });
                // Logo.bmp is written by Setup on every run.
                string image = new CoreWeb.DesktopUtil(Request("")).GetEncryptedShareFile(Path.GetFullPath(Path.Combine(site, "Images", "Logo.bmp")));
                ctx = Request("ImageFile=" + image);
                Page(ctx, delegate { new CoreWeb.DesktopUtil(ctx).LoadImageFile(); });
            });
            failed += Job("GoLiveService", delegate
            {
                int mails = Directory.GetFiles(Path.Combine(root, "mail")).Length;
                foreach (string itemId in new string[] { "3", "1" })
                {
                    HttpContext ctx = Request("ListId=Documents&ItemId=" + itemId);
                    // Gives the request an authenticated GenericPrincipal with no roles.
                    ctx.User = new GenericPrincipal(new GenericIdentity("alice"), null);
                    GoLiveService g = new GoLiveService(ctx);
                    Console.WriteLine("{0}: IsValid={1} ItemUrl={2}", g.ItemFilename, g.IsValid, g.ItemUrl);
                    // Only a valid item calls GoLive. mails is not refreshed between items, so
                    // once one mail has arrived, a later wait ends at once.
                    if (g.IsValid)
                    {
                        g.GoLive();
                        Console.WriteLine("go-live request sent");
                        WaitForMail(root, mails);
                    }
                }
            });
            failed += Job("Email", delegate
            {
                int mails = Directory.GetFiles(Path.Combine(root, "mail")).Length;
                CoreWeb.Email email = new CoreWeb.Email();
                email.Send("alice@pptshare.example", "bob@pptshare.example", "carol@pptshare.example", "Hello", "<b>Sent</b> by Email.Send");
                email.SendOnBehalf("alice@pptshare.example", "Alice", "bob@pptshare.example", "carol@pptshare.example", "Hello", "Sent by Email.SendOnBehalf");
                Console.WriteLine("template body: " + email.SetLibraryShareEmailBody("A message", TemplateFile, "http://share/link"));
                // Waits until the count passes mails + 1, meaning two new files, one from each
                // send. For example, starting at 5, it waits for 7 or more.
                WaitForMail(root, mails + 1);
            });
            failed += Job("EventLog", delegate
            {
                // The source is registered before the first LogError, which writes under it.
                EventLogBase.RegisterEventSource();
                Exception error = new ApplicationException("Example error", new InvalidOperationException("inner example"));
                new CoreWeb.EventLog().LogError(error);
                Console.WriteLine("logged locally; event log files: " + Directory.GetFiles(Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE").Substring(6), "*", SearchOption.AllDirectories).Length);
                // The second call passes true and goes through the web service; the job then reads
                // errors.log from root.
                new CoreWeb.EventLog().LogError(error, true);
                string[] log = File.ReadAllLines(Path.Combine(root, "errors.log"));
                // Prints the third-from-last line. A log with fewer than three lines throws
                // IndexOutOfRangeException and fails the job.
                Console.WriteLine("logged through the web service; errors.log ends: " + log[log.Length - 3]);
            });
            failed += Job("AppInfo.Load", delegate
            {
                // Finds the row that Setup seeded with version 2.1.0.
                AppInfo a = AppInfo.Load("PPTshare Desktop", ConfigUtil.GetConnectionString());
                Console.WriteLine("{0} {1} {2}", a.Name, a.Version, a.DownloadUrl);
                // An unknown product is expected to come back as null, not to throw.
                Console.WriteLine("missing product: " + (AppInfo.Load("No Such Product", ConfigUtil.GetConnectionString()) == null ? "null" : "found"));
            });
            failed += Job("Live", delegate
            {
                Live l = Live.CreateNew(pptUrl);
                // Loads the Live back by the new Id, so the printed values come from storage and
                // not from the created object.
                Live back = Live.Load(l.Id);
                Console.WriteLine("created {0}; loaded FileUrl={1}", l.Id, back.FileUrl);
                Console.WriteLine("LoaderUrl: " + back.LoaderUrl);
            });
            Console.WriteLine(failed == 0 ? "All Core jobs ran." : failed + " job(s) failed.");
            return failed;
        }

        /// <summary>
        /// The host's set-up: the database from Schema.sql, the e-mail template where Core reads it, the site's
        /// sample files and the membership file.
        /// </summary>
        private static void Setup(string site)
        {
            // The database file path is read from the connection string. Schema and seed run only
            // when that file is missing, so a rerun keeps earlier data.
            string db = new SqliteConnectionStringBuilder(ConfigUtil.GetConnectionString()).DataSource;
            if (!File.Exists(db))
            {
                using (SqliteConnection c = new SqliteConnection(ConfigUtil.GetConnectionString()))
                {
                    c.Open();
                    // The whole of Schema.sql runs as one command.
                    new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")), c).ExecuteNonQuery();
                    // This is the one AppInfo row that the AppInfo.Load job looks up by product
                    // name.
                    SqliteCommand seed = new SqliteCommand("INSERT INTO [AppInfo] (ProductName, Version, DownloadUrl) VALUES (@p, '2.1.0', @u)", c);
                    seed.Parameters.AddWithValue("@p", "PPTshare Desktop");
                    seed.Parameters.AddWithValue("@u", ConfigurationManager.AppSettings["SharePointSiteUrl"] + "/Downloads/PPTshareSetup.exe");
                    seed.ExecuteNonQuery();
                }
            }
            // Under Mono this Windows path is a file of that name in the working directory.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LibraryShareEmailTemplate.xml"), TemplateFile, true);
            Directory.CreateDirectory(Path.Combine(site, "Documents"));
            Directory.CreateDirectory(Path.Combine(site, "Images"));
            // Sample documents are written only when missing, so edited copies survive a rerun.
            foreach (string f in new string[] { "Notes.doc", "Report.pdf", "Sales.ppt" })
            {
                if (!File.Exists(Path.Combine(site, "Documents", f)))
                {
                    File.WriteAllText(Path.Combine(site, "Documents", f), "Example file " + f);
                }
            }
            // The 32×24 bitmap is filled with one colour and rewritten on every run.
            using (Bitmap bm = new Bitmap(32, 24))
            {
                Graphics.FromImage(bm).Clear(Color.SteelBlue);
                bm.Save(Path.Combine(site, "Images", "Logo.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
            }
            // members.txt is overwritten on every run with a single name:e-mail line in the
            // working directory.
            File.WriteAllText("members.txt", "alice:alice@pptshare.example\n");
        }

        /// <summary>
        /// A page request: the query string, a response whose text goes to _text and whose body to _body, the session.
        /// </summary>
        private static HttpContext Request(string query)
        {
            // Fresh buffers per request keep earlier output out of this request's printout.
            _text = new StringWriter();
            _body = new MemoryStream();
            // Every request is for the site URL plus "/Page.aspx"; only the query string differs.
            HttpContext ctx = new HttpContext(new HttpRequest("", ConfigurationManager.AppSettings["SharePointSiteUrl"] + "/Page.aspx", query), new HttpResponse(_text));
            // Body bytes pass through the filter into _body when the response is flushed.
            ctx.Response.Filter = _body;
            // Attaches the shared container, so each context sees the same session items.
            SessionStateUtility.AddHttpSessionStateToContext(ctx, Session);
            return ctx;
        }

        /// <summary>
        /// Runs a page's work as ASP.NET does (Response.End ends it), flushes and prints the response.
        /// </summary>
        private static void Page(HttpContext ctx, ThreadStart work)
        {
            try
            {
                work();
            }
            catch (ThreadAbortException)
            {
                // Response.End aborts the thread. ResetAbort cancels that, so Main continues after
                // the page ends as ASP.NET would.
                Thread.ResetAbort();
            }
            finally
            {
                // The response is printed even when the work throws another exception, which then
                // propagates on to Job.
                PrintResponse(ctx);
            }
        }

        private static void PrintResponse(HttpContext ctx)
        {
            // The flush pushes the buffered body through the filter; before it, _body may be
            // empty.
            ctx.Response.Flush();
            byte[] body = _body.ToArray();
            // Bytes 1–3 "PNG" are part of the PNG signature, and such a body is shown as "(PNG)".
            // Any other body shows its first 40 bytes as UTF-8, followed by the text writer's
            // output.
            Console.WriteLine("  response: Content-Type={0} Content-Disposition={1} body={2} byte(s) {3}{4}", ctx.Response.ContentType, ctx.Response.Headers["Content-Disposition"], body.Length,
                body.Length > 4 && body[1] == 'P' && body[2] == 'N' && body[3] == 'G' ? "(PNG)" : "\"" + Encoding.UTF8.GetString(body, 0, Math.Min(body.Length, 40)) + "\"", _text.ToString());
        }

        private static void WaitForMail(string root, int before)
        {
            // Polls up to 50 times, 100 ms apart, about 5 seconds in all. It stops once the count
            // passes before and never throws on timeout; it only prints the count.
            for (int i = 0; i < 50 && Directory.GetFiles(Path.Combine(root, "mail")).Length <= before; i++)
            {
                Thread.Sleep(100);
            }
            Console.WriteLine("e-mails in the SMTP sink ({0}): {1}", Path.Combine(root, "mail"), Directory.GetFiles(Path.Combine(root, "mail")).Length);
        }

        /// <summary>
        /// Returns 1 for a job that throws and 0 otherwise, so Main's sum counts the failed jobs;
        /// the exception ends only that job.
        /// </summary>
        private static int Job(string name, ThreadStart job)
        {
            Console.WriteLine("== " + name);
            try
            {
                job();
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("FAILED: " + e.GetType().Name + ": " + e.Message);
                return 1;
            }
        }
    }
}
