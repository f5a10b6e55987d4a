using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using LanmeFen;
using LanmeFen.WVH;
using Minonex.Remoting.FileManager;
using Minonex.Services.FileManager;
using Minonex.Services.w3svc.Backend;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using SyteFen;
using Xunit;
using FileManagerVSC = Minonex.Services.FileManager.backend.PE.FileManagerVirtualServiceComponent;

namespace Minonex.Tests
{
	// The File Manager's service (FileManagerRemoteService, in-process as FMWeb and the plug-in use it): its
	// sessions, the rule that every path stays under the site's root, and NTFS permissions; WinNT:// users and the
	// IIS metabase are the stand-ins'.
	public class FileManagerServiceTests : IDisposable
	{
		private string m_Root = Path.Combine(Path.GetTempPath(), "minonex-fm-" + Guid.NewGuid().ToString("N"));
		private FileManagerRemoteService service = new FileManagerRemoteService();

		public FileManagerServiceTests()
		{
			Directory.CreateDirectory(m_Root);
		}

		public void Dispose()
		{
			Directory.Delete(m_Root, true);
		}

		string Session()
		{
			string sid = Guid.NewGuid().ToString("N");
			Assert.True(service.CreateSID(sid, "", m_Root, -1, -1));
			return sid;
		}

		[Fact]
		public void PathsOutsideTheSitesRootAreRefused()
		{
			string sid = Session();
			string docs = Path.Combine(m_Root, "docs");
			Assert.Equal(0, service.CreateFolder(docs, sid));
			Assert.Equal(1, service.CreateFolder(docs, sid));
			Assert.Equal(0, service.IsWithinFileSystem(Path.Combine(docs, "a.txt"), sid));
			Assert.Equal(-1, service.IsWithinFileSystem(m_Root + "-other/a.txt", sid));
			Assert.Throws<OutOfFileSystemException>(() => service.CreateFolder(Path.Combine(m_Root, "../escaped"), sid));
			Assert.Throws<OutOfFileSystemException>(() => service.ReadTextFromFile("/etc/hostname", sid));
			Assert.Throws<OutOfFileSystemException>(() => service.GetFiles("/etc", sid));
			Assert.Throws<OutOfFileSystemException>(() => service.DeleteFileFolder(m_Root + "/..", true, sid));
			Assert.False(Directory.Exists(Path.Combine(Path.GetDirectoryName(m_Root), "escaped")));
			// a session needs a root
			Assert.False(service.CreateSID(Guid.NewGuid().ToString("N"), "", "", -1, -1));
		}

		[Fact]
		public void ASessionExpiresAfterTwentyIdleMinutesAndAnUnknownOneIsRefused()
		{
			string sid = Session();
			Assert.Equal(m_Root + @"\", service.getSession(sid).FileSystemRoot);
			Hashtable sessions = (Hashtable) typeof(FileManagerRemoteService).GetField("FMSessionHt", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			FMSessionStruct idle = (FMSessionStruct) sessions[sid];
			idle.ModificationTime = DateTime.Now.AddMinutes(-21);
			sessions[sid] = idle;
			Assert.Equal("MSGID_WVH_93AC3EF", Assert.Throws<Exception>(() => service.getSession(sid)).Message);
			Assert.Equal("MSGID_WVH_20C89D06", Assert.Throws<Exception>(() => service.getSession(sid)).Message);
			Assert.Equal(-1, service.IsWithinFileSystem(Path.Combine(m_Root, "a.txt"), sid));
		}

		// A trustee's permissions on a file or folder are read and set through NTFS (a folder's go to what it
		// holds); with none of its own a trustee shows read-only. The organization's users are read through
		// WinNT://, which is not here.
		[Fact]
		public void PermissionsAreSetAndReadButTheOrganizationsUsersFailOnThisPlatform()
		{
			string sid = Session();
			string docs = Path.Combine(m_Root, "docs");
			Directory.CreateDirectory(docs);
			File.WriteAllText(Path.Combine(docs, "a.txt"), "");
			FMACEStruct none = service.getACE("Users", "Users", false, docs, sid);
			Assert.True(none.Read && !none.Write && !none.Execute && !none.FullControl);

			service.setACE(new FMACEStruct("Users", true, false, true, false), true, docs, sid);
			foreach (string path in new string[] { docs, Path.Combine(docs, "a.txt") })
			{
				FMACEStruct set = service.getACE("Users", "Users", false, path, sid);
				Assert.True(set.Read && !set.Write && set.Execute && !set.FullControl, path);
			}
			Assert.Null(service.getOrgUsers(sid));
		}

		// An upload may not take the site's folder past its administrator's disk quota on the folder's volume
		// (set through WMI, read through the volume's quota control). The File Manager reads it only for a folder
		// on a Windows volume ("C:\..."): here such a path names a file of the current folder, and so does the
		// administrator's name it joins beside the site's folder (..\Config\orgadminname).
		[Fact]
		public void AnUploadPastTheAdministratorsDiskQuotaIsRefused()
		{
			string id = Guid.NewGuid().ToString("N").Substring(0, 8);
			MinonexServiceBackend agent = new MinonexServiceBackend();
			agent.CreateUser("adm-" + id, "Pw-" + id, "", 0x10200);
			agent.SetDiskQuotaEntry("C:", "adm-" + id, 0.0001);
			string current = Path.Combine(m_Root, "site/ROOT");
			Directory.CreateDirectory(current);
			File.WriteAllText(Path.Combine(m_Root, @"site\Config\orgadminname"), "adm-" + id);
			string cwd = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(current);
			try
			{
				string root = @"C:\site\ROOT";
				Directory.CreateDirectory(root);
				string sid = Guid.NewGuid().ToString("N");
				Assert.True(service.CreateSID(sid, "", root, -1, -1));
				Assert.Throws<QuotaExceededException>(() => service.WriteByteArrayToFile(Path.Combine(root, "big.bin"), new byte[105], sid));
				service.WriteByteArrayToFile(Path.Combine(root, "small.bin"), new byte[104], sid);
				Assert.False(File.Exists(Path.Combine(root, "big.bin")));
				Assert.True(File.Exists(Path.Combine(root, "small.bin")));
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
			}
		}

		// The back-end plug-in as the engine's framework creates it: its File Manager address and its
		// Provision (the FMWeb virtual directory) need the site's web site (9999) in the IIS metabase, which
		// is not made here: both fail as IIS fails a missing key.
		[Fact]
		public void ThePlugInsAddressAndProvisionNeedTheSitesWebSite()
		{
			PluginWiring wiring = new PluginWiring();
			VirtualServiceComponentData webData = new VirtualServiceComponentData();
			webData.ComponentName = "w3svc";
			webData.ServerName = "localhost";
			webData.config = new EDictionary();
			webData.config["Index"] = 9999;
			SiteData site = new SiteData();
			site.Name = "fm.site.test";
			site.AdminUserName = "adm-fm";
			object web = wiring.Create("w3svc", typeof(W3svcVirtualServiceComponent), webData, null, site);
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = "filemanager";
			data.ServerName = "localhost";
			data.config = new EDictionary();
			FileManagerVSC fm = (FileManagerVSC) wiring.Create("filemanager", typeof(FileManagerVSC), data, null, site);
			wiring.Wire(web);
			wiring.Wire(fm);

			// (both wrap the metabase's error in a string id of their own)
			Assert.Equal("MSGID_651", Assert.ThrowsAny<Exception>(() => fm.Provision()).Message);
			Assert.Equal("MSGID_WVH_2395BB54", Assert.ThrowsAny<Exception>(() => fm.GetFileManagerUrl()).Message);
			// the address: the Default Web Site's protocol and bindings (":80:", no host name) from the metabase
			Assert.Equal("/FMWeb/FileManager.aspx?SID=x&ADPath=&FSTRoot=" + m_Root + "&w3svc=1&ftp=-1",
				new FileManagerRemoteService().CreateURL("x", "", m_Root, 1, -1));
		}
	}

	// FMWeb, the File Manager web application at /FMWeb, as a site administrator uses it after the control
	// panel opened it (FileManager.aspx with the session, the site's root and its web/FTP site indexes, the
	// control panel's page as the referrer): the site's folder is a folder of this machine.
	[Collection("Web")]
	public class FileManagerTests : IDisposable
	{
		private WebFixture web;
		private string m_Root = Path.Combine(Path.GetTempPath(), "minonex-fmweb-" + Guid.NewGuid().ToString("N"));

		public FileManagerTests(WebFixture web)
		{
			this.web = web;
			Directory.CreateDirectory(Path.Combine(m_Root, "sub"));
			File.WriteAllText(Path.Combine(m_Root, "index.html"), "<html>home</html>");
			File.WriteAllText(Path.Combine(m_Root, "sub/notes.txt"), "first notes");
		}

		public void Dispose()
		{
			Directory.Delete(m_Root, true);
		}

		// A browser that came from the control panel: the control panel as referrer.
		class FMBrowser : Browser
		{
			public string Sid = Guid.NewGuid().ToString("N");

			public FMBrowser(string adminBase) : base(adminBase.Replace("/admin/", "/FMWeb/"))
			{
				Referer = adminBase.Replace("/admin/", "/admin/siteadmin/services/FileManager/ViewFileFolder.aspx");
			}

			public string Url(string operation, string target)
			{
				return "FileManager.aspx?SID=" + Sid + "&target=" + HttpUtility.UrlEncode(target) + "&FileManagerAction=FOLDEROP&FolderOperations="
					+ operation + "&FullPath=&StatusBar_Message_Error=&StatusBar_Message_Warning=&StatusBar_Message_Succes=";
			}

			public FMBrowser Open(string root, string operation)
			{
				Get(Url(operation, @"\") + "&ADPath=&FSTRoot=" + HttpUtility.UrlEncode(root) + "&w3svc=-1&ftp=-1&orgadmin=adm-fm");
				return this;
			}

			/// <summary>Follows the last redirect.</summary>
			public FMBrowser Follow()
			{
				Get(Location.StartsWith("/FMWeb/") ? Location.Substring("/FMWeb/".Length) : Location);
				return this;
			}

			/// <summary>Posts the form with its hidden fields, the given ones in their place.</summary>
			public new FMBrowser Post(string path, params string[] fieldsAndValues)
			{
				StringBuilder body = new StringBuilder();
				foreach (DictionaryEntry field in Fields(fieldsAndValues))
				{
					if (body.Length > 0)
						body.Append('&');
					body.Append(HttpUtility.UrlEncode((string) field.Key)).Append('=').Append(HttpUtility.UrlEncode((string) field.Value));
				}
				Send(path, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(body.ToString()));
				return this;
			}

			/// <summary>Posts the form as multipart/form-data with one file.</summary>
			public FMBrowser Upload(string path, string fileField, string fileName, byte[] content, params string[] fieldsAndValues)
			{
				string boundary = "----fm" + Guid.NewGuid().ToString("N");
				MemoryStream body = new MemoryStream();
				foreach (DictionaryEntry field in Fields(fieldsAndValues))
					Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
				Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName
					+ "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
				body.Write(content, 0, content.Length);
				Write(body, "\r\n--" + boundary + "--\r\n");
				Send(path, "multipart/form-data; boundary=" + boundary, body.ToArray());
				return this;
			}

			static void Write(MemoryStream stream, string text)
			{
				byte[] data = Encoding.UTF8.GetBytes(text);
				stream.Write(data, 0, data.Length);
			}

			Hashtable Fields(string[] fieldsAndValues)
			{
				Hashtable fields = new Hashtable();
				foreach (Match m in Regex.Matches(Page, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
					fields[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
				for (int i = 0; i < fieldsAndValues.Length; i += 2)
					fields[fieldsAndValues[i]] = fieldsAndValues[i + 1];
				return fields;
			}
		}

		FMBrowser Open(string operation)
		{
			return new FMBrowser(web.Base).Open(m_Root, operation);
		}

		// A site with Web Hosting, its web server and the File Manager gets the FMWeb virtual directory on its IIS web
		// site. Its administrator opens the File Manager from the site's page (FMWeb's address from the site's plug-in,
		// with the site's session and folder), lists, uploads, edits, renames and deletes files in the site's folder,
		// gives the site's web visitor write permission on its Users folder (the site's accounts listed), and the
		// site's default permissions, set from its page (xcacls and setacl), take it away again.
		[Fact]
		public void TheSitesAdministratorKeepsTheSitesFilesFromTheFileManager()
		{
			web.Engine("admin", "minonex").AddSite(EngineFixture.Site("fm1.site.test", "WebHosting", "w3svc", "filemanager"), EngineFixture.Admin("fm1"));
			Assert.NotNull(web.Store("metabase").SelectSingleNode("/metabase/key[@name='W3SVC']/key[property[@name='ServerComment']/string='fm1.site.test']"
				+ "/key[@name='ROOT']/key[@name='FMWeb']"));

			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-fm1&password=pw").Get("siteadmin/shortcuts.aspx");
			string shortcuts = admin.Page;
			admin.Get(HttpUtility.HtmlDecode(Regex.Match(shortcuts, "href=\"/admin/(siteadmin/services/FileManager/ViewFileFolder.aspx[^\"]*)\"").Groups[1].Value));
			string address = HttpUtility.UrlDecode(Regex.Match(admin.Location, "DestUrl=(.*)$").Groups[1].Value);
			Assert.StartsWith("/FMWeb/FileManager.aspx?SID=", address);
			// the site admin's frame shows it, and its stylesheet is the organization's
			admin.Get(admin.Location.Substring("/admin/".Length));
			Assert.StartsWith(web.Base.Replace("/admin/", "/FMWeb/FileManager.aspx?SID="), Regex.Match(admin.Page, "<iframe src=\"([^\"]*)\"").Groups[1].Value);
			FMBrowser fm = new FMBrowser(web.Base);
			fm.Sid = Regex.Match(address, "SID=([^&]*)").Groups[1].Value;
			string root = Regex.Match(address, "FSTRoot=([^&]*)").Groups[1].Value.Replace('\\', '/');
			Assert.Contains("fm1.site.test", root);
			fm.Get(address.Substring("/FMWeb/".Length));
			Assert.Contains("Inetpub", fm.Text);
			string css = Regex.Match(fm.Page, "stylesheet\" type=\"text/css\" href=\"[^\"]*/admin/([^\"]*)\"").Groups[1].Value;
			Assert.Contains("OrganizationCss", css);
			Assert.Equal(200, new Browser(web.Base).Get("login/testlogin.aspx?user=adm-fm1&password=pw").Get(css).Status);
			Assert.Contains("Users", fm.Text);

			string url = fm.Url("UPLOAD", @"\");
			fm.Upload(url, "FolderOperationsCtl$UploadControl$filename1", "local.txt", Encoding.UTF8.GetBytes("uploaded"),
				"FolderOperationsCtl$UploadControl$savename1", "notes.txt", "FolderOperationsCtl$UploadControl$Save", "Upload");
			Assert.Equal("uploaded", File.ReadAllText(Path.Combine(root, "notes.txt")));
			fm.Get(fm.Url("EDIT", @"\") + "&file=notes.txt");
			string edit = fm.Location.Substring("/FMWeb/".Length);
			fm.Get(edit).Post(edit, "FolderOperationsCtl$FileContents$FileContent", "edited", "FolderOperationsCtl$FileContents$SaveButton", "Save");
			Assert.Equal("edited", File.ReadAllText(Path.Combine(root, "notes.txt")));
			url = fm.Url("RENAME", @"\");
			fm.Get(url).Post(url, "filelist", HttpUtility.UrlEncode(@"\") + @"\notes.txt", "FolderOperationsCtl$RenameFileFolderControl$RenameTo", "readme.txt",
				"FolderOperationsCtl$RenameFileFolderControl$Rename", "Rename");
			Assert.True(File.Exists(Path.Combine(root, "readme.txt")));
			url = fm.Url("DELETE", @"\");
			fm.Get(url).Post(url, "filelist", HttpUtility.UrlEncode(@"\") + @"\readme.txt", "FolderOperationsCtl$DeleteFileFolderControl$Delete", "Delete");
			Assert.False(File.Exists(Path.Combine(root, "readme.txt")));

			// the Users folder's permissions: the site administrator (full control) and the site's web visitor (read)
			string permissions = fm.Url("UPLOAD", @"\Users\").Replace("FileManagerAction=FOLDEROP", "FileManagerAction=PERMISSION");
			fm.Get(permissions);
			Assert.Contains("adm-fm1 Web Visitor", fm.Text);
			Assert.DoesNotContain("name=\"PermissionTable$aclw1\" checked", fm.Page);
			fm.Post(permissions, "PermissionTable$aclr0", "on", "PermissionTable$aclw0", "on", "PermissionTable$aclx0", "on", "PermissionTable$aclf0", "on",
				"PermissionTable$aclr1", "on", "PermissionTable$aclw1", "on", "PermissionTable$Apply", "Apply");
			Assert.Contains("name=\"PermissionTable$aclw1\" checked", fm.Get(permissions).Page);

			string defaults = HttpUtility.HtmlDecode(Regex.Match(shortcuts, "href=\"/admin/(siteadmin/services/FileManager/SetDefaultPermission.aspx[^\"]*)\"").Groups[1].Value);
			admin.Get(defaults).Post(defaults, admin.Button("Edit"), "Edit");
			Assert.Contains("The default permissions were set on the site's files and folders.", admin.Get(admin.Location).Text);
			Assert.Contains("name=\"PermissionTable$aclr1\" checked", fm.Get(permissions).Page);
			Assert.DoesNotContain("name=\"PermissionTable$aclw1\" checked", fm.Page);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("fm1.site.test"), false);
		}

		[Fact]
		public void BrowseTheSitesFolders()
		{
			FMBrowser fm = Open("UPLOAD");
			Assert.Contains("index.html", fm.Text);
			Assert.Contains("sub", fm.Text);
			Assert.DoesNotContain("notes.txt", fm.Text);
			fm.Get(fm.Url("UPLOAD", @"\sub\"));
			Assert.Contains("notes.txt", fm.Text);
			Assert.DoesNotContain("index.html", fm.Text);
			Assert.Contains(@"\sub\", fm.Page);
			// a target above the root shows the root
			fm.Get(fm.Url("UPLOAD", @"\..\..\"));
			Assert.Contains("index.html", fm.Text);
		}

		[Fact]
		public void CreateAFolderAndAFileAndAnEmptyNameIsRefused()
		{
			FMBrowser fm = Open("NEWFOLDER");
			string url = fm.Url("NEWFOLDER", @"\");
			fm.Post(url, "FolderOperationsCtl$NewFolderControl$FolderName", "docs", "FolderOperationsCtl$NewFolderControl$NewFolder", "Create");
			Assert.Contains("Folder \"docs\" created", HttpUtility.UrlDecode(fm.Location));
			Assert.True(Directory.Exists(Path.Combine(m_Root, "docs")));

			fm.Get(fm.Url("NEWFILE", @"\docs\"));
			url = fm.Url("NEWFILE", @"\docs\");
			fm.Post(url, "FolderOperationsCtl$NewFileContent$FileNameT", "", "FolderOperationsCtl$NewFileContent$FileContent", "text",
				"FolderOperationsCtl$NewFileContent$Save", "Save");
			Assert.Contains("Enter a file name.", HttpUtility.UrlDecode(fm.Location));
			fm.Get(url);
			fm.Post(url, "FolderOperationsCtl$NewFileContent$FileNameT", "readme.txt", "FolderOperationsCtl$NewFileContent$FileContent", "hello",
				"FolderOperationsCtl$NewFileContent$Save", "Save");
			Assert.Equal("hello", File.ReadAllText(Path.Combine(m_Root, "docs/readme.txt")));
			Assert.Equal(new string[] { Path.Combine(m_Root, "docs/readme.txt") }, Directory.GetFiles(Path.Combine(m_Root, "docs")));
		}

		[Fact]
		public void UploadAndDownloadAFile()
		{
			FMBrowser fm = Open("UPLOAD");
			string url = fm.Url("UPLOAD", @"\");
			byte[] content = new byte[] { 1, 2, 3, 250, 0, 7 };
			fm.Upload(url, "FolderOperationsCtl$UploadControl$filename1", "local.bin", content,
				"FolderOperationsCtl$UploadControl$savename1", "photo.bin", "FolderOperationsCtl$UploadControl$Save", "Upload");
			Assert.Equal(content, File.ReadAllBytes(Path.Combine(m_Root, "photo.bin")));

			fm.Get(url);
			Assert.Contains("Download.aspx?SID=" + fm.Sid + "&file=index.html", HttpUtility.HtmlDecode(fm.Page));
			fm.Get("Download.aspx?SID=" + fm.Sid + "&file=index.html");
			Assert.Equal("<html>home</html>", fm.Page);
		}

		[Fact]
		public void EditAFile()
		{
			FMBrowser fm = Open("EDIT");
			fm.Get(fm.Url("EDIT", @"\sub\") + "&file=notes.txt");
			Assert.Contains("FolderOperations=EDIT", fm.Location);
			string edit = fm.Location.Substring("/FMWeb/".Length);
			fm.Get(edit);
			Assert.Contains("first notes</textarea>", fm.Page);
			fm.Post(edit, "FolderOperationsCtl$FileContents$FileContent", "second notes", "FolderOperationsCtl$FileContents$SaveButton", "Save");
			Assert.Contains("File \"notes.txt\" saved", HttpUtility.UrlDecode(fm.Location));
			Assert.Equal("second notes", File.ReadAllText(Path.Combine(m_Root, "sub/notes.txt")));
		}

		[Fact]
		public void RenameAndDeleteFiles()
		{
			FMBrowser fm = Open("RENAME");
			string url = fm.Url("RENAME", @"\");
			fm.Post(url, "filelist", HttpUtility.UrlEncode(@"\") + @"\index.html", "FolderOperationsCtl$RenameFileFolderControl$RenameTo", "home.html",
				"FolderOperationsCtl$RenameFileFolderControl$Rename", "Rename");
			Assert.True(File.Exists(Path.Combine(m_Root, "home.html")));
			Assert.False(File.Exists(Path.Combine(m_Root, "index.html")));

			url = fm.Url("DELETE", @"\");
			fm.Get(url);
			// a folder with files stays unless its contents go with it
			fm.Post(url, "filelist", HttpUtility.UrlEncode(@"\sub\"), "FolderOperationsCtl$DeleteFileFolderControl$Delete", "Delete");
			Assert.True(Directory.Exists(Path.Combine(m_Root, "sub")));
			fm.Get(url);
			fm.Post(url, "filelist", HttpUtility.UrlEncode(@"\") + @"\home.html," + HttpUtility.UrlEncode(@"\sub\"),
				"FolderOperationsCtl$DeleteFileFolderControl$ForceDelete", "on", "FolderOperationsCtl$DeleteFileFolderControl$Delete", "Delete");
			Assert.Empty(Directory.GetFileSystemEntries(m_Root));
		}

		[Fact]
		public void AnUnknownSessionGoesToTheTimeoutPage()
		{
			FMBrowser fm = new FMBrowser(web.Base);
			fm.Get(fm.Url("UPLOAD", @"\"));
			Assert.Equal("/FMWeb/timeout.aspx", fm.Location);
			fm.Follow();
			Assert.Contains("session has expired", fm.Text);
		}
	}
}
