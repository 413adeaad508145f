// Stand-in for the servers PPTshare talks to, on 127.0.0.1 only:
// - the SharePoint site: _vti_bin/authentication.asmx (forms Login, sets the cookie), the LorvaVia site service
//   _vti_bin/LorvaViaService.asmx (GetFolder, DoesFolderExists, CreateSubFolder) and the site's files over GET,
//   all over the folder <root>/site (URL path /site/... maps to it), users from <root>/users.txt (user:password);
// - the PPTshare web services /PPTshareService.asmx (AppUpdate against <root>/version.txt, CreateShare, SendFeedback, LogError);
// - the share upload target PUT/POST /upload/<id> and its download GET /shares/<id>/<file> (<root>/shares);
// - an SMTP server, as a sink keeping each received message as <root>/mail/<n>.eml.
// SOAP 1.1 document/literal envelopes are read and written with System.Xml.
// Host names given (--host-names a,b) are served too; they must resolve to 127.0.0.1 (e.g. through /etc/hosts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace Valbetro.PPTshare.Server
{
	public class StandInServer
	{
		public const string AuthNs = "http://schemas.microsoft.com/sharepoint/soap/";
		public const string LorvaViaNs = "urn:LorvaVia";
		public const string PPTshareNs = "urn:PPTshare";
		public const string CookieName = ".ASPXAUTH";
		const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

		readonly int port;
		readonly int smtpPort;
		readonly string root;
		readonly string siteDir;
		readonly string[] hostNames;
		readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
		readonly object fileLock = new object();
		HttpListener http;
		TcpListener smtp;

		public StandInServer(int port, int smtpPort, string root, params string[] hostNames)
		{
			this.port = port;
			this.smtpPort = smtpPort;
			this.root = Path.GetFullPath(root);
			this.siteDir = Path.Combine(this.root, "site");
			this.hostNames = hostNames;
		}

		public static void Main(string[] args)
		{
			int port = 8090, smtpPort = 2525;
			string root = "server-data";
			string[] hostNames = new string[0];
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--smtp-port") smtpPort = int.Parse(args[i + 1]);
				else if (args[i] == "--root") root = args[i + 1];
				else if (args[i] == "--host-names") hostNames = args[i + 1].Split(',');
				else throw new ArgumentException("unknown option " + args[i]);
			}
			StandInServer server = new StandInServer(port, smtpPort, root, hostNames);
			server.Start();
			Console.WriteLine("PPTshare stand-in server listening on http://127.0.0.1:{0}/ and SMTP 127.0.0.1:{1}, root {2}", port, smtpPort, server.root);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			foreach (string dir in new string[] { "site", "mail", "shares", "feedback" })
				Directory.CreateDirectory(Path.Combine(root, dir));
			http = new HttpListener();
			http.Prefixes.Add("http://127.0.0.1:" + port + "/");
			foreach (string name in hostNames)
			{
				// Mono's listener binds a name's first address (any address when unresolved), so only loopback names are taken.
				if (!Array.TrueForAll(Dns.GetHostAddresses(name), IPAddress.IsLoopback))
					throw new ArgumentException(name + " does not resolve to 127.0.0.1");
				http.Prefixes.Add("http://" + name + ":" + port + "/");
			}
			http.Start();
			smtp = new TcpListener(IPAddress.Loopback, smtpPort);
			smtp.Start();
			new Thread(HttpLoop) { IsBackground = true }.Start();
			new Thread(SmtpLoop) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			http.Close();
			smtp.Stop();
		}

		void HttpLoop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = http.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(delegate { Handle(ctx); });
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
			try
			{
				if (req.HttpMethod == "POST" && path.EndsWith("/_vti_bin/authentication.asmx", StringComparison.OrdinalIgnoreCase))
					Soap(ctx, AuthNs, Login);
				else if (req.HttpMethod == "POST" && path.EndsWith("/_vti_bin/LorvaViaService.asmx", StringComparison.OrdinalIgnoreCase))
				{
					if (IsAuthenticated(req))
						Soap(ctx, LorvaViaNs, LorvaVia);
					else
					{
						ctx.Response.StatusCode = 401;
						ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"site\"");
						ctx.Response.Close();
					}
				}
				else if (req.HttpMethod == "POST" && path.Equals("/PPTshareService.asmx", StringComparison.OrdinalIgnoreCase))
					Soap(ctx, PPTshareNs, PPTshareService);
				else if ((req.HttpMethod == "PUT" || req.HttpMethod == "POST") && path.StartsWith("/upload/"))
					Upload(ctx, path.Substring("/upload/".Length));
				else if (req.HttpMethod == "GET" && path.StartsWith("/shares/"))
					SendFile(ctx, Inside(Path.Combine(root, "shares"), path.Substring("/shares/".Length)));
				else if (req.HttpMethod == "GET" && path.StartsWith("/site/"))
					SendFile(ctx, Inside(siteDir, path.Substring("/site/".Length)));
				else
					Status(ctx, 404, "Not found: " + req.HttpMethod + " " + path);
			}
			catch (Exception ex)
			{
				try { Status(ctx, 500, ex.Message); }
				catch (Exception) { }
			}
		}

		static void Status(HttpListenerContext ctx, int code, string text)
		{
			ctx.Response.StatusCode = code;
			byte[] body = Encoding.UTF8.GetBytes(text);
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		// A path below dir; anything that leaves dir is refused.
		static string Inside(string dir, string relative)
		{
			string full = Path.GetFullPath(Path.Combine(dir, relative.Replace('\\', '/').TrimStart('/')));
			if (full != dir && !full.StartsWith(dir + Path.DirectorySeparatorChar))
				throw new ArgumentException("Path outside the served folder: " + relative);
			return full;
		}

		static void SendFile(HttpListenerContext ctx, string file)
		{
			if (!File.Exists(file))
			{
				Status(ctx, 404, "No such file");
				return;
			}
			byte[] body = File.ReadAllBytes(file);
			ctx.Response.ContentType = System.Web.MimeMapping.GetMimeMapping(file);
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.Headers["Last-Modified"] = File.GetLastWriteTimeUtc(file).ToString("R");
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		// ---- SOAP ----

		delegate void SoapMethod(string method, Dictionary<string, string> args, HttpListenerRequest req, HttpListenerResponse resp, XmlWriter result);

		// Reads the envelope, calls the method named by the body's element and answers <MethodResponse>, or a SOAP fault.
		void Soap(HttpListenerContext ctx, string ns, SoapMethod method)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(ctx.Request.InputStream);
			XmlElement call = null;
			foreach (XmlNode n in doc.DocumentElement.ChildNodes)
				if (n.LocalName == "Body")
					foreach (XmlNode c in n.ChildNodes)
						if (c is XmlElement && call == null) call = (XmlElement)c;
			Dictionary<string, string> args = new Dictionary<string, string>();
			foreach (XmlNode a in call.ChildNodes)
				if (a is XmlElement) args[a.LocalName] = a.InnerText;

			MemoryStream buffer = new MemoryStream();
			XmlWriter w = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
			w.WriteStartDocument();
			w.WriteStartElement("soap", "Envelope", SoapNs);
			w.WriteStartElement("soap", "Body", SoapNs);
			try
			{
				if (call.NamespaceURI != ns) throw new InvalidOperationException("Unknown namespace " + call.NamespaceURI);
				MemoryStream inner = new MemoryStream();
				XmlWriter r = XmlWriter.Create(inner, new XmlWriterSettings { Encoding = new UTF8Encoding(false), OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment });
				r.WriteStartElement(call.LocalName + "Response", ns);
				method(call.LocalName, args, ctx.Request, ctx.Response, r);
				r.WriteEndElement();
				r.Flush();
				w.WriteRaw(Encoding.UTF8.GetString(inner.ToArray()));
			}
			catch (Exception ex)
			{
				ctx.Response.StatusCode = 500;
				w.WriteStartElement("soap", "Fault", SoapNs);
				w.WriteElementString("faultcode", "soap:Server");
				w.WriteElementString("faultstring", ex.Message);
				w.WriteElementString("detail", "");
				w.WriteEndElement();
			}
			w.WriteEndDocument();
			w.Flush();
			byte[] body = buffer.ToArray();
			ctx.Response.ContentType = "text/xml; charset=utf-8";
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		static string Arg(Dictionary<string, string> args, string name)
		{
			string value;
			return args.TryGetValue(name, out value) ? value : null;
		}

		static string BaseUrl(HttpListenerRequest req)
		{
			return req.Url.GetLeftPart(UriPartial.Authority);
		}

		// users.txt lines user:password; null when the site has no users file (not in forms mode).
		Dictionary<string, string> Users()
		{
			string file = Path.Combine(root, "users.txt");
			if (!File.Exists(file)) return null;
			Dictionary<string, string> users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string line in File.ReadAllLines(file))
				if (line.IndexOf(':') > 0)
					users[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1);
			return users;
		}

		bool CheckUser(string user, string password)
		{
			Dictionary<string, string> users = Users();
			string known;
			return users != null && user != null && users.TryGetValue(user, out known) && known == password;
		}

		void Login(string method, Dictionary<string, string> args, HttpListenerRequest req, HttpListenerResponse resp, XmlWriter w)
		{
			if (method != "Login") throw new InvalidOperationException("Unknown method " + method);
			string error = "NoError";
			if (Users() == null) error = "NotInFormsAuthenticationMode";
			else if (!CheckUser(Arg(args, "username"), Arg(args, "password"))) error = "PasswordNotMatch";
			w.WriteStartElement("LoginResult", AuthNs);
			if (error == "NoError")
			{
				string token = Guid.NewGuid().ToString("N");
				lock (sessions) sessions[token] = Arg(args, "username");
				resp.AddHeader("Set-Cookie", CookieName + "=" + token + "; path=/");
				w.WriteElementString("CookieName", AuthNs, CookieName);
			}
			w.WriteElementString("ErrorCode", AuthNs, error);
			// TimeoutSeconds is always 1800, and a token put in sessions stays valid for as long
			// as the process runs. SharePoint instead reports its configured forms timeout, and
			// its cookie lapses when that timeout passes.
			w.WriteElementString("TimeoutSeconds", AuthNs, "1800");
			w.WriteEndElement();
		}

		// The login cookie, or Basic credentials (user or domain\user) of a users.txt user.
		bool IsAuthenticated(HttpListenerRequest req)
		{
			Cookie cookie = req.Cookies[CookieName];
			if (cookie != null)
				lock (sessions)
					if (sessions.ContainsKey(cookie.Value)) return true;
			string auth = req.Headers["Authorization"];
			if (auth == null || !auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return false;
			string pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
			int colon = pair.IndexOf(':');
			if (colon < 0) return false;
			string user = pair.Substring(0, colon);
			user = user.Substring(user.LastIndexOf('\\') + 1);
			return CheckUser(user, pair.Substring(colon + 1));
		}

		// A folder URL (absolute, or a path) to its folder under site/; "/site" at its start is the site itself.
		string SiteFolder(string folderUrl)
		{
			if (folderUrl == null) throw new ArgumentException("No folder URL");
			string path = folderUrl;
			Uri uri;
			if (Uri.TryCreate(folderUrl, UriKind.Absolute, out uri)) path = Uri.UnescapeDataString(uri.AbsolutePath);
			path = path.Replace('\\', '/').Trim('/');
			if (path.Equals("site", StringComparison.OrdinalIgnoreCase) || path.StartsWith("site/", StringComparison.OrdinalIgnoreCase))
				path = path.Substring(4);
			return Inside(siteDir, path);
		}

		string SiteUrl(HttpListenerRequest req, string dir)
		{
			return BaseUrl(req) + "/site" + dir.Substring(siteDir.Length).Replace(Path.DirectorySeparatorChar, '/');
		}

		void LorvaVia(string method, Dictionary<string, string> args, HttpListenerRequest req, HttpListenerResponse resp, XmlWriter w)
		{
			if (method == "GetFolder")
			{
				string dir = SiteFolder(Arg(args, "folderUrl"));
				if (!Directory.Exists(dir)) throw new DirectoryNotFoundException("The folder " + Arg(args, "folderUrl") + " does not exist.");
				WriteFolder(w, "GetFolderResult", dir, req);
			}
			else if (method == "DoesFolderExists")
			{
				bool exists;
				try { exists = Directory.Exists(SiteFolder(Arg(args, "folderUrl"))); }
				catch (ArgumentException) { exists = false; }
				w.WriteElementString("DoesFolderExistsResult", LorvaViaNs, XmlConvert.ToString(exists));
			}
			else if (method == "CreateSubFolder")
			{
				string name = Arg(args, "folderName");
				if (string.IsNullOrEmpty(name) || name.IndexOfAny(new char[] { '/', '\\' }) >= 0 || name == "..")
					throw new ArgumentException("Invalid folder name: " + name);
				Directory.CreateDirectory(Path.Combine(SiteFolder(Arg(args, "folderUrl")), name));
			}
			else throw new InvalidOperationException("Unknown method " + method);
		}

		void WriteFolder(XmlWriter w, string element, string dir, HttpListenerRequest req)
		{
			w.WriteStartElement(element, LorvaViaNs);
			w.WriteElementString("Name", LorvaViaNs, dir == siteDir ? "site" : Path.GetFileName(dir));
			w.WriteElementString("Url", LorvaViaNs, SiteUrl(req, dir));
			w.WriteStartElement("Files", LorvaViaNs);
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				// Whole seconds, local time with its offset: a copy stamped with it compares equal.
				DateTime t = File.GetLastWriteTime(file);
				t = new DateTime(t.Ticks - t.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Local);
				w.WriteStartElement("OnlineLibraryFile", LorvaViaNs);
				w.WriteElementString("Name", LorvaViaNs, Path.GetFileName(file));
				w.WriteElementString("Url", LorvaViaNs, SiteUrl(req, file));
				w.WriteElementString("TimeLastModified", LorvaViaNs, XmlConvert.ToString(t, XmlDateTimeSerializationMode.RoundtripKind));
				w.WriteEndElement();
			}
			w.WriteEndElement();
			w.WriteStartElement("SubFolders", LorvaViaNs);
			string[] dirs = Directory.GetDirectories(dir);
			Array.Sort(dirs, StringComparer.Ordinal);
			foreach (string sub in dirs)
				WriteFolder(w, "OnlineLibraryFolder", sub, req);
			w.WriteEndElement();
			w.WriteEndElement();
		}

		// Next free <dir>/<n><ext>, made empty so no other caller takes it.
		string NextFile(string dir, string ext)
		{
			lock (fileLock)
			{
				Directory.CreateDirectory(dir);
				int n = 1;
				while (File.Exists(Path.Combine(dir, n + ext))) n++;
				string file = Path.Combine(dir, n + ext);
				File.WriteAllText(file, "");
				return file;
			}
		}

		void PPTshareService(string method, Dictionary<string, string> args, HttpListenerRequest req, HttpListenerResponse resp, XmlWriter w)
		{
			if (method == "AppUpdate")
			{
				// version.txt: line 1 the current version, line 2 its download URL.
				string file = Path.Combine(root, "version.txt");
				string url = "";
				if (File.Exists(file))
				{
					string[] lines = File.ReadAllLines(file);
					Version current = new Version(lines[0].Trim());
					Version asked = new Version(int.Parse(Arg(args, "major")), int.Parse(Arg(args, "minor")), int.Parse(Arg(args, "build")));
					if (asked < new Version(current.Major, current.Minor, Math.Max(current.Build, 0)))
						url = lines.Length > 1 ? lines[1].Trim() : "";
				}
				w.WriteElementString("AppUpdateResult", PPTshareNs, url);
			}
			else if (method == "CreateShare")
			{
				string id = Guid.NewGuid().ToString("N");
				string fileName = Path.GetFileName(Arg(args, "fileName") ?? "");
				if (fileName == "") throw new ArgumentException("No file name");
				string dir = Path.Combine(root, "shares", id);
				Directory.CreateDirectory(dir);
				File.WriteAllLines(Path.Combine(dir, "share.txt"), new string[] {
					"PptName: " + Arg(args, "pptName"), "Title: " + Arg(args, "title"), "Author: " + Arg(args, "author"),
					"FileName: " + fileName, "Created: " + DateTime.Now.ToString("s") });
				string escaped = Uri.EscapeDataString(fileName);
				w.WriteStartElement("CreateShareResult", PPTshareNs);
				w.WriteElementString("ID", PPTshareNs, id);
				w.WriteElementString("UploadUrl", PPTshareNs, BaseUrl(req) + "/upload/" + id);
				w.WriteElementString("DownloadUrl", PPTshareNs, BaseUrl(req) + "/shares/" + id + "/" + escaped);
				w.WriteEndElement();
			}
			else if (method == "SendFeedback")
				File.WriteAllText(NextFile(Path.Combine(root, "feedback"), ".txt"), Arg(args, "message") ?? "");
			else if (method == "LogError")
			{
				lock (fileLock)
					File.AppendAllText(Path.Combine(root, "errors.log"), string.Format("{0:s} {1}: {2}{3}{4}{3}{3}",
						DateTime.Now, Arg(args, "source"), Arg(args, "message"), Environment.NewLine, Arg(args, "stackTrace")));
			}
			else throw new InvalidOperationException("Unknown method " + method);
		}

		// /upload/<id>: the body (or a multipart form's first part) becomes shares/<id>/<file> of an existing share, under
		// the file name that CreateShare recorded.
		void Upload(HttpListenerContext ctx, string rest)
		{
			string dir = Inside(Path.Combine(root, "shares"), rest);
			if (rest == "" || rest.Contains("/") || !File.Exists(Path.Combine(dir, "share.txt")))
			{
				Status(ctx, 404, "No such share: " + rest);
				return;
			}
			MemoryStream body = new MemoryStream();
			ctx.Request.InputStream.CopyTo(body);
			byte[] data = body.ToArray();
			string type = ctx.Request.ContentType ?? "";
			int b = type.IndexOf("boundary=");
			if (type.StartsWith("multipart/form-data") && b > 0)
			{
				Encoding latin = Encoding.GetEncoding(28591);
				string text = latin.GetString(data);
				int start = text.IndexOf("\r\n\r\n") + 4;
				int end = text.IndexOf("\r\n--" + type.Substring(b + 9).Trim('"'), start);
				data = latin.GetBytes(text.Substring(start, end - start));
			}
			string fileName = Array.Find(File.ReadAllLines(Path.Combine(dir, "share.txt")), l => l.StartsWith("FileName: ")).Substring(10);
			File.WriteAllBytes(Path.Combine(dir, fileName), data);
			Status(ctx, 200, "Stored " + data.Length + " bytes");
		}

		// ---- SMTP sink ----

		void SmtpLoop()
		{
			while (true)
			{
				TcpClient client;
				try { client = smtp.AcceptTcpClient(); }
				catch (Exception) { return; }
				new Thread(delegate () { SmtpSession(client); }) { IsBackground = true }.Start();
			}
		}

		void SmtpSession(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
				writer.WriteLine("220 127.0.0.1 PPTshare stand-in SMTP ready");
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string verb = line.Split(' ')[0].ToUpperInvariant();
					if (verb == "EHLO")
					{
						writer.WriteLine("250-127.0.0.1");
						writer.WriteLine("250 AUTH LOGIN PLAIN");
					}
					else if (verb == "AUTH")
					{
						// Any AUTH is accepted. The credentials read for LOGIN or PLAIN are
						// discarded and 235 always follows, where a real SMTP server checks them
						// and refuses bad ones.
						string[] words = line.Split(' ');
						if (words.Length > 1 && words[1].ToUpperInvariant() == "LOGIN")
						{
							if (words.Length < 3)
							{
								writer.WriteLine("334 VXNlcm5hbWU6");
								reader.ReadLine();
							}
							writer.WriteLine("334 UGFzc3dvcmQ6");
							reader.ReadLine();
						}
						else if (words.Length == 2)
						{
							writer.WriteLine("334 ");
							reader.ReadLine();
						}
						writer.WriteLine("235 Authentication accepted");
					}
					else if (verb == "DATA")
					{
						writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
						StringBuilder message = new StringBuilder();
						while ((line = reader.ReadLine()) != null && line != ".")
							message.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
						// The message is stored even if no MAIL or RCPT came first, where a real
						// SMTP server answers such a DATA with a bad-sequence error.
						File.WriteAllText(NextFile(Path.Combine(root, "mail"), ".eml"), message.ToString());
						writer.WriteLine("250 Message stored");
					}
					else if (verb == "QUIT")
					{
						writer.WriteLine("221 Bye");
						return;
					}
					else if (verb == "HELO" || verb == "MAIL" || verb == "RCPT" || verb == "RSET" || verb == "NOOP")
						writer.WriteLine("250 OK");
					else
						writer.WriteLine("502 Command not implemented");
				}
			}
		}
	}
}
