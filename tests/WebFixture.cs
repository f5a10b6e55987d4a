using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// Starts the whole program with README's start command (engine stand-in, remoting host, web host) on free
	// ports, serving a copy of web/ that also holds the tests' own sign-in page (tests/web).
	public class WebFixture : IDisposable
	{
		/// <summary>
		/// Set only after the start script has returned. Requests resolve their paths against it,
		/// so it must keep its trailing slash: without it, "login/x" would replace "admin" instead
		/// of going under it.
		/// </summary>
		public string Base;
		private string m_Dir;
		private Hashtable m_Env = new Hashtable();

		/// <summary>
		/// Copies a tree into another, overwriting files of the same name. This lets a second copy
		/// into the same folder replace the first one's files.
		/// </summary>
		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
			foreach (string dir in Directory.GetDirectories(from))
			{
				// a link stays a link (brandingFiles/es names its own folder)
				if ((File.GetAttributes(dir) & FileAttributes.ReparsePoint) != 0)
					System.Diagnostics.Process.Start("cp", "-P \"" + dir + "\" \"" + to + "\"").WaitForExit();
				else
					Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
			}
		}

		public WebFixture()
		{
			// A new folder for each fixture, so its copy, run files and store never mix with
			// another run's.
			m_Dir = Path.Combine(Path.GetTempPath(), "minonex-web-" + Guid.NewGuid().ToString("N"));
			Copy(Path.Combine(ProgramTests.Root, "web"), Path.Combine(m_Dir, "web"));
			// This must come after the copy of web/, so the tests' files win where names clash.
			Copy(Path.Combine(ProgramTests.Root, "tests/web"), Path.Combine(m_Dir, "web"));
			int http = EngineFixture.FreePort();
			m_Env["MINONEX_HTTP_PORT"] = http.ToString();
			m_Env["MINONEX_FASTCGI_PORT"] = EngineFixture.FreePort().ToString();
			m_Env["MINONEX_PROVENGINE_PORT"] = EngineFixture.FreePort().ToString();
			m_Env["MINONEX_REMOTING_PORT"] = EngineFixture.FreePort().ToString();
			m_Env["MINONEX_RUN"] = Path.Combine(m_Dir, "run");
			m_Env["MINONEX_WEB"] = Path.Combine(m_Dir, "web");
			m_Env["MINONEX_NO_BUILD"] = "1";
			// Every variable must be in m_Env before this, since the script only sees what is set
			// at this point.
			Script("start.sh");
			Base = "http://127.0.0.1:" + http + "/admin/";
		}

		/// <summary>
		/// Adds a site "name.site.test" with its administrator "adm-name" (password "pw") through
		/// the engine as the ISP administrator.
		/// </summary>
		public void AddSite(string name)
		{
			SiteInfo site = new SiteInfo();
			site.Site = new SiteData();
			site.Site.Name = name + ".site.test";
			site.Site.ContactName = "Contact " + name;
			site.Site.ContactEmail = "contact@" + name + ".site.test";
			Engine("admin", "minonex").AddSite(site, EngineFixture.Admin(name));
		}

		/// <summary>
		/// Adds a site with Web Hosting and this component of it, its administrator "adm-" + admin (password
		/// "pw"), through the engine as the ISP administrator; returns the component's key on the site.
		/// </summary>
		public VirtualServiceComponentKey AddSite(string siteName, string admin, VirtualServiceComponentData component)
		{
			IProvEngineConn isp = Engine("admin", "minonex");
			SiteInfo site = EngineFixture.Site(siteName, "WebHosting");
			site.Services[0].VirtualServiceComponents = new VirtualServiceComponentData[] { component };
			isp.AddSite(site, EngineFixture.Admin(admin));
			// The engine assigns the component's key, so it is read back from the site by
			// component name. Null when no component of that name came back.
			foreach (VirtualServiceComponentData data in isp.GetSiteInfo(new OUKey(siteName)).Services[0].VirtualServiceComponents)
			{
				if (data.ComponentName == component.ComponentName)
					return data.VirtualServiceComponentID;
			}
			return null;
		}

		/// <summary>The remoting host's address (tcp://localhost:port/), where its servers are reached by URI.</summary>
		public string HostUrl
		{
			// Ends with "/" so a server's URI can be appended, as in HostUrl + "WebHosting".
			get { return "tcp://localhost:" + m_Env["MINONEX_REMOTING_PORT"] + "/"; }
		}

		/// <summary>A browser signed in as the ISP administrator, behind the licence check.</summary>
		public Browser Isp()
		{
			Browser browser = new Browser(Base).Get("login/testlogin.aspx?user=admin&password=minonex");
			// Fails here when sign-in did not work, rather than later on some unrelated page.
			Assert.Contains("signed in as ispadmin", browser.Text);
			return browser;
		}

		/// <summary>A connection to the fixture's engine as the given login.</summary>
		public Minonex.PEConnection.ProvEngineConn Engine(string user, string password)
		{
			// Process-wide, so it holds for every connection made afterwards in this process, not
			// only this one.
			Environment.SetEnvironmentVariable("MINONEX_PROVENGINE_URL",
				"tcp://localhost:" + m_Env["MINONEX_PROVENGINE_PORT"] + "/MinonexProvEngineService");
			Minonex.PEConnection.ProvEngineConn conn = new Minonex.PEConnection.ProvEngineConn();
			conn.SetLoginInfo(user, password, null, true);
			return conn;
		}

		/// <summary>
		/// The stand-ins' store file of that name (stubs/HostStore) as the fixture's processes keep it: in the
		/// folder the tests run with (MINONEX_HOST_STORE), else the start command's run/hosts.
		/// </summary>
		public System.Xml.XmlDocument Store(string name)
		{
			return ReadStore(Path.Combine((string) m_Env["MINONEX_RUN"], "hosts"), name);
		}

		/// <summary>
		/// The stand-ins' store file of that name in the folder the tests run with (MINONEX_HOST_STORE), else in
		/// dir (null: the one the stand-ins take by default, run/hosts of the checkout); empty when absent.
		/// </summary>
		public static System.Xml.XmlDocument ReadStore(string dir, string name)
		{
			// An empty value counts as unset, the same as null.
			string store = Environment.GetEnvironmentVariable("MINONEX_HOST_STORE");
			if (store == null || store == "")
				store = dir != null ? dir : Path.Combine(Path.Combine(ProgramTests.Root, "run"), "hosts");
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			string file = Path.Combine(store, name + ".xml");
			// under the stand-ins' lock on the file, which they replace when they write it
			using (FileStream lockFile = new FileStream(file + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
				// Lock throws IOException while another process holds byte 0. This retries every 5
				// ms with no limit.
				while (true) { try { lockFile.Lock(0, 1); break; } catch (IOException) { System.Threading.Thread.Sleep(5); } }
				// An absent file gives an empty document, on which a selection finds no node and
				// OuterXml is "".
				if (File.Exists(file))
					doc.Load(file);
				lockFile.Unlock(0, 1);
			}
			return doc;
		}

		void Script(string name)
		{
			ProcessStartInfo info = new ProcessStartInfo("bash", Path.Combine(ProgramTests.Root, "scripts", name));
			// Needed both to set EnvironmentVariables and to redirect the output.
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			foreach (DictionaryEntry e in m_Env)
				info.EnvironmentVariables[(string) e.Key] = (string) e.Value;
			using (Process p = Process.Start(info))
			{
				// The output is drained before waiting, so the script cannot block on a full pipe
				// while this waits for it to exit.
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
			}
		}

		public void Dispose()
		{
			// Stop first so the processes no longer use files in m_Dir. An IOException from a
			// leftover file does not fail the teardown.
			Script("stop.sh");
			try
			{
				Directory.Delete(m_Dir, true);
			}
			catch (IOException)
			{
			}
		}
	}

	/// <summary>
	/// One WebFixture is shared by every class in the "Web" collection, and xUnit runs those
	/// classes one after another, never side by side.
	/// </summary>
	[CollectionDefinition("Web")]
	public class WebCollection : ICollectionFixture<WebFixture>
	{
	}

	// A browser's side: cookies kept, redirects reported rather than followed, forms posted back with their
	// hidden state.
	public class Browser
	{
		/// <summary>
		/// Kept across requests so the sign-in session carries over to later pages.
		/// </summary>
		private CookieContainer m_Cookies = new CookieContainer();
		private string m_Base;
		public int Status;
		public string Location;
		public string Page;
		/// <summary>The page the requests say they come from (none when null).</summary>
		public string Referer;

		public Browser(string baseUrl)
		{
			m_Base = baseUrl;
		}

		public Browser Get(string path)
		{
			return Send(path, null, null);
		}

		/// <summary>Posts the form of the last page with its hidden fields and these values.</summary>
		public Browser Post(string path, params string[] fieldsAndValues)
		{
			StringBuilder body = new StringBuilder();
			// Reads Page, so the form's page must be fetched first. Values are HTML-decoded here
			// because Add URL-encodes them again.
			foreach (Match m in Regex.Matches(Page, "<input[^>]*type=\"hidden\"[^>]*>"))
			{
				Match name = Regex.Match(m.Value, "name=\"([^\"]*)\"");
				Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
				if (name.Success)
					Add(body, name.Groups[1].Value, value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : "");
			}
			// Takes name/value pairs, so an odd count throws. A name given here that is also a
			// hidden field is posted twice.
			for (int i = 0; i < fieldsAndValues.Length; i += 2)
				Add(body, fieldsAndValues[i], fieldsAndValues[i + 1]);
			return Send(path, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(body.ToString()));
		}

		/// <summary>
		/// Posts the form of the last page as a browser uploads files (multipart): its hidden fields, these files
		/// (in threes: the file field's id, the file's name, its content), the fields given by id and value, and
		/// the submit button with this label.
		/// </summary>
		public Browser Upload(string path, string button, string[] files, params string[] idsAndValues)
		{
			// A random boundary so it cannot occur inside any part's content.
			string boundary = "----minonex" + Guid.NewGuid().ToString("N");
			StringBuilder body = new StringBuilder();
			foreach (Match m in Regex.Matches(Page, "<input[^>]*type=\"hidden\"[^>]*>"))
			{
				Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
				Part(body, boundary, Regex.Match(m.Value, "name=\"([^\"]*)\"").Groups[1].Value, null,
					value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : "");
			}
			// Button asserts that the label is on the page. The button part goes before the fields
			// and the files.
			Part(body, boundary, Button(button), null, button);
			for (int i = 0; i < idsAndValues.Length; i += 2)
				Part(body, boundary, Field(idsAndValues[i]), null, idsAndValues[i + 1]);
			// Files come in threes; a count that is not a multiple of three throws.
			for (int i = 0; i < files.Length; i += 3)
				Part(body, boundary, Field(files[i]), files[i + 1], files[i + 2]);
			body.Append("--").Append(boundary).Append("--\r\n");
			// The whole body is encoded as UTF-8 text, so file contents are passed as strings.
			return Send(path, "multipart/form-data; boundary=" + boundary, Encoding.UTF8.GetBytes(body.ToString()));
		}

		static void Part(StringBuilder body, string boundary, string name, string fileName, string value)
		{
			body.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"").Append(name).Append("\"");
			if (fileName != null)
				body.Append("; filename=\"").Append(fileName).Append("\"\r\nContent-Type: application/octet-stream");
			body.Append("\r\n\r\n").Append(value).Append("\r\n");
		}

		/// <summary>
		/// Posts the form as a browser does: its text boxes and chosen radio buttons as the page shows them,
		/// these fields (full names) with these values instead, and the submit button with this label.
		/// </summary>
		public Browser Submit(string path, string button, params string[] fieldsAndValues)
		{
			ArrayList fields = new ArrayList(fieldsAndValues);
			// Matches only the exact attribute order in which the pages render text boxes and
			// checked radio buttons. Inputs written any other way are not picked up.
			foreach (Match m in Regex.Matches(Page, "<input type=\"text\" value=\"(?<value>[^\"]*)\" name=\"(?<name>[^\"]*)\""
				+ "|<input value=\"(?<value>[^\"]*)\" id=\"[^\"]*\" type=\"radio\" name=\"(?<name>[^\"]*)\" checked=\"checked\""))
			{
				string name = m.Groups["name"].Value;
				// Fields the caller gave win over what the page shows.
				if (!fields.Contains(name))
				{
					fields.Add(name);
					fields.Add(HttpUtility.HtmlDecode(m.Groups["value"].Value));
				}
			}
			fields.Add(Button(button));
			fields.Add(button);
			// Post adds the page's hidden fields ahead of these.
			return Post(path, (string[]) fields.ToArray(typeof(string)));
		}

		/// <summary>Posts the page back as its script does for a link or list action (__doPostBack).</summary>
		public Browser PostBack(string path, string target, string argument)
		{
			// The page's own empty event fields are removed so only the target and argument given
			// here are posted. This changes Page itself.
			Page = Regex.Replace(Page, "<input[^>]*name=\"__EVENT(TARGET|ARGUMENT)\"[^>]*>", "");
			return Post(path, "__EVENTTARGET", target, "__EVENTARGUMENT", argument);
		}

		static void Add(StringBuilder body, string name, string value)
		{
			// '&' goes only between pairs.
			if (body.Length > 0)
				body.Append('&');
			body.Append(HttpUtility.UrlEncode(name)).Append('=').Append(HttpUtility.UrlEncode(value));
		}

		protected Browser Send(string path, string contentType, byte[] data)
		{
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(new Uri(new Uri(m_Base), path));
			request.CookieContainer = m_Cookies;
			// Redirects are not followed, so tests read Status and Location themselves.
			request.AllowAutoRedirect = false;
			request.Referer = Referer;
			if (data != null)
			{
				request.Method = "POST";
				request.ContentType = contentType;
				using (Stream stream = request.GetRequestStream())
					stream.Write(data, 0, data.Length);
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse) request.GetResponse();
			}
			catch (WebException e)
			{
				// Error statuses arrive as a WebException. Its response is read like any other, so
				// Status and Page hold the error page.
				response = (HttpWebResponse) e.Response;
			}
			using (response)
			{
				Status = (int) response.StatusCode;
				// Null when the response has no Location header. Status, Location and Page are
				// replaced on every request.
				Location = response.Headers["Location"];
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					Page = reader.ReadToEnd();
			}
			return this;
		}

		/// <summary>The full name of the page's form field whose own id is this.</summary>
		public string Field(string id)
		{
			// Matches the first name ending in "$" plus the id. For example, "ip" finds
			// "ctl00$Main$ip".
			Match m = Regex.Match(Page, "name=\"([^\"]*\\$" + id + ")\"");
			Assert.True(m.Success, id);
			return m.Groups[1].Value;
		}

		/// <summary>The name of the page's submit button with this label.</summary>
		public string Button(string label)
		{
			// Relies on the attribute order type, name, value as the pages render submit buttons.
			Match m = Regex.Match(Page, "<input type=\"submit\" name=\"([^\"]*)\" value=\"" + label + "\"");
			Assert.True(m.Success, label);
			return m.Groups[1].Value;
		}

		/// <summary>The page's text without its markup.</summary>
		public string Text
		{
			// Tags are stripped before decoding, so encoded text such as "&lt;b&gt;" survives as
			// "<b>" instead of being removed as a tag. "<b>a</b>&amp;<i>b</i>" becomes " a & b ".
			get { return Regex.Replace(HttpUtility.HtmlDecode(Regex.Replace(Page, "<[^>]*>", " ")), "\\s+", " "); }
		}
	}
}
