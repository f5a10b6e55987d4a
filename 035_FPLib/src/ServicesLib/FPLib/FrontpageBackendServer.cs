/*
 * Manages FrontPage Server Extensions for IIS sites by building owsadm.exe command lines and
 * running them through m_eblib, together with local group membership and NTFS permission changes.
 * Each public entry point reads its settings from a Hashtable or from arguments, turns the site
 * index into a quoted "/LM/W3SVC/<index>" port, and issues one or more commands. Any nonzero exit
 * code becomes an exception. The "anonfp_<index>" group is created by ProvisionFrontPage, joined
 * by the user methods and removed by DestroyFrontPage, so those calls depend on each other's
 * order. The constructor must find the extensions' install path before any command can run.
 */
using System;
using System.Collections;
using System.Text;
using Microsoft.Win32;
using SyteFen;
using LanmeFen;

namespace Minonex.Services.frontpage.Backend
{
	public class frontpageBackendServer : MarshalByRefObject, frontpageRemotingInterface
	{
		/// <summary>
		/// Prefix for the -m argument; index "3" gives "/LM/W3SVC/3".
		/// </summary>
		const string c_fpportprefix = "/LM/W3SVC/";
		/// <summary>
		/// Group name prefix shared by site provisioning, user provisioning and teardown, so every
		/// one of them must build the same name.
		/// </summary>
		const string c_anonusergroupprefix = "anonfp_";
		/// <summary>
		/// Metabase path used for GetProperty lookups of a site's ServerComment and its ROOT path.
		/// </summary>
		const string c_w3svcpath = "IIS://localhost/w3svc/";
		MinonexServiceBackend m_eblib;
		/// <summary>
		/// Full path to owsadm.exe, filled in by the constructor and used for every command.
		/// </summary>
		string m_owsadmpath = null;

		public frontpageBackendServer()
		{
			this.m_eblib = new MinonexServiceBackend();

			//Get Frontpage server's installation directory.
			RegistryKey fpkey = Registry.LocalMachine.OpenSubKey
				("SOFTWARE\\Microsoft\\Shared Tools\\Web Server Extensions\\5.0");
			// OpenSubKey returns null when the key is absent, so the constructor then fails on
			// GetValue and no instance is created.
			this.m_owsadmpath = (string)fpkey.GetValue("Location");
			this.m_owsadmpath += "\\bin\\owsadm.exe";
			fpkey.Close();
		}

		/// <summary>
		/// Returns null, empty values and values without a space, tab or quote unchanged, so "C:\x"
		/// passes as is. Otherwise it applies the Windows command-line rules: backslashes before a
		/// quote are doubled plus one, and trailing backslashes are doubled. Example: a"b\ becomes
		/// "a\"b\\".
		/// </summary>
		private static string QuoteArgument(string value)
		{
			if (value == null || value.Length == 0 || value.IndexOfAny(new char[] { ' ', '\t', '"' }) == -1)
				return value;

			StringBuilder sb = new StringBuilder("\"");
			int backslashes = 0;
			foreach (char ch in value)
			{
				// Backslashes are only counted here, because how they are escaped depends on the
				// next character.
				if (ch == '\\')
				{
					backslashes++;
					continue;
				}
				if (ch == '"')
					sb.Append('\\', backslashes * 2 + 1);
				else
					sb.Append('\\', backslashes);
				sb.Append(ch);
				backslashes = 0;
			}
			// Doubles the trailing run so the closing quote is not read as escaped.
			sb.Append('\\', backslashes * 2);
			sb.Append('"');
			return sb.ToString();
		}

		/// <summary>
		/// Logs the arguments, then runs owsadm.exe. Because stdout is an out parameter, the
		/// caller's variable already holds the output when the exception below is thrown.
		/// </summary>
		private void ExecuteFrontPageCommand(string args, out string stdout)
		{
			LocalLog.Info("**args=" + args);
			string stderr;
			int exitcode;
			this.m_eblib.ExecuteCommand(this.m_owsadmpath, args, out exitcode, out stdout, out stderr);

			if (exitcode != 0)
			{
				throw new Exception("Frontpage command failed, args=" + args + ", stdout=" + stdout + ", stderr=" + stderr);
			}
		}

		private void ExecuteFrontPageCommand(string args)
		{
			string stdout;
			this.ExecuteFrontPageCommand(args, out stdout);	
		}

		private string GetPort(string index)
		{
			return QuoteArgument(frontpageBackendServer.c_fpportprefix + index);
		}

		private void SetFrontPageProperty(string index, string propertyname, string propertyvalue)
		{
			string args;

			// An empty value deletes the property instead of setting it.
			if (propertyvalue == "")
			{
				args = "-o deleteproperty -m " + this.GetPort(index) + " -pn " + QuoteArgument(propertyname);
			}
			else
			{
				args = "-o setproperty -m " + this.GetPort(index) + " -pn " + QuoteArgument(propertyname) + " -pv " + QuoteArgument(propertyvalue);
			}

			this.ExecuteFrontPageCommand(args);
		}

		private void SetFrontPageProperties(string index, Hashtable ht)
		{
			// One owsadm call per entry. The first failure stops the loop and leaves earlier
			// properties applied; a non-string value fails the cast.
			foreach (string key in ht.Keys)
			{
				this.SetFrontPageProperty(index, key, (string)ht[key]);
			}
		}

		/// <summary>
		/// Expects the keys index, author, anonymoususer and props. It creates the group, adds the
		/// anonymous user, installs the extensions, applies the properties and then the account
		/// limits. The two flags record which steps must be undone.
		/// </summary>
		public void ProvisionFrontPage(ref Hashtable ht)
		{
			string index = (string)ht["index"];
			string author = (string)ht["author"];
			string port = this.GetPort(index);

			string args = "-o install -m " + port + " -u " + QuoteArgument(author) + " -sp PUBLISH";
			string newgroup = frontpageBackendServer.c_anonusergroupprefix + index;
			string anonusername = (string)ht["anonymoususer"];
			bool bGroupCreated = false;
			bool bFPInstalled = false;

			try
			{
				this.m_eblib.CreateGroup(newgroup, "Frontpage group");
				bGroupCreated = true;
				
				this.m_eblib.AddUserToGroup(anonusername, newgroup);

				this.ExecuteFrontPageCommand(args);
				bFPInstalled = true;

				this.SetFrontPageProperties(index, (Hashtable)ht["props"]);
				args = "-o accountlimits -l 0 -p " + port;
				this.ExecuteFrontPageCommand(args);
			}
			catch
			{
				// Rolls back only the steps that finished. An exception thrown by a rollback step
				// propagates in place of the original one.
				if (bGroupCreated)
				{
					this.m_eblib.DeleteGroup(newgroup);
				}
				
				if (bFPInstalled)
				{
					args = "-o fulluninstall -m " + port;
					this.ExecuteFrontPageCommand(args);
				}

				throw;
			}
		}

		/// <summary>
		/// Uninstalls before deleting the group. If the uninstall fails, the group remains.
		/// </summary>
		public void DestroyFrontPage(ref Hashtable ht)
		{
			string index = (string)ht["index"];
			string args = "-o fulluninstall -m " + this.GetPort(index);
			string grouptoremove = frontpageBackendServer.c_anonusergroupprefix + index;

			this.ExecuteFrontPageCommand(args);
			this.m_eblib.DeleteGroup(grouptoremove);
		}

		public void UpdateItemsFrontPage(ref Hashtable ht)
		{
			string index = (string)ht["index"];
			this.SetFrontPageProperties(index, (Hashtable)ht["props"]);
		}

		/// <summary>
		/// Adds or removes the user in the author role of the "//sitename" web; the two commands
		/// differ only in the -c value.
		/// </summary>
		private void SetAuthoring(string index, string username, string sitename, bool bEnable)
		{			
			string args;

			if (bEnable)
				args = "-o roleusers -c add -n author -u " + QuoteArgument(username) + " -m " + this.GetPort(index) + " -w " + QuoteArgument("//" + sitename);
			else
				args = "-o roleusers -c del -n author -u " + QuoteArgument(username) + " -m " + this.GetPort(index) + " -w " + QuoteArgument("//" + sitename);

			this.ExecuteFrontPageCommand(args);
		}

		/// <summary>
		/// Runs the check. On success, it removes the INTERACTIVE and NETWORK entries from
		/// homedir\inetpub, and any error from that step is swallowed.
		/// </summary>
		public void CheckFrontPageExtensions(string index, string homedir)
		{				 
			string args = "-o check -m " + this.GetPort(index);
			string stdout = "";
				
			try
			{
				this.ExecuteFrontPageCommand(args, out stdout);

				/*
				 * Remove NTFS rights for INTERACTIVE and NETWORK on inetpub directory
				 */
				try
				{
					PermissionsInfo[] info = new PermissionsInfo[2];
					FSPermissions perms = new FSPermissions();
					
					info[0] = new PermissionsInfo("INTERACTIVE");
					info[1] = new PermissionsInfo("NETWORK");

					perms.RemoveFSPermissions(homedir + "\\inetpub", true, info);
				}
				catch
				{}
			}
			catch
			{
				string stderr;
				// The check's output is available here through the out parameter. The message runs
				// from the first "Error" to the end, otherwise a fixed text is used.
				int errorpos = stdout.IndexOf("Error");

				if (errorpos != -1)
					stderr = stdout.Substring(errorpos);
				else
					stderr = "Error: FrontPage Server Extensions 2002 are misconfigured";

				throw new Exception(stderr);
			}
		}
		
		/// <summary>
		/// Paths are relative to a site directory, and a new array is built on each read.
		/// </summary>
		private string[] ImportPermissionsFileList
		{
			get
			{
				string[] list={
								  "_private\\form.htm.cnt",
								  "_private\\form_results.txt",
								  "_private\\_vti_cnf\\form.htm.cnt",
								  "_private\\_vti_cnf\\form_results.txt"
							  };
				return list;
			}

		}

		/// <summary>
		/// For each entry in subdomainlist, it resolves the subdomain name and imports permissions
		/// under homedir\&lt;name&gt;. Import failures are gathered and thrown once at the end; a
		/// failed name lookup is outside the try and ends the loop at once.
		/// </summary>
		public void ImportSubdomainPermissions(Hashtable ht)
		{
			string subdomain, fulldomainname; 
			string homedir = (string) ht["homedir"];
			string sitename = (string) ht["sitename"];
			string anonymoususer = (string) ht["anonymoususer"];
			ArrayList links = (ArrayList) ht["subdomainlist"];
			StringBuilder stringbuilder = new StringBuilder();
			bool bError = false;

			foreach(string link in links)
			{
				subdomain = GetSubdomainName(link, sitename);
				fulldomainname = String.Format("{0}\\{1}", homedir, subdomain);
				
				try
				{
					ImportPermissions(anonymoususer, fulldomainname);
				}
				catch(Exception ex)
				{
					bError = true;
					stringbuilder.Append(ex.Message);
					stringbuilder.Append(" ");
				}
			}

			if (bError)
				throw new Exception(stringbuilder.ToString());
		}

		/// <summary>
		/// Grants read, write and execute to the anonymous user on each listed file that exists,
		/// skipping missing ones. Failures are appended after the header and thrown together.
		/// </summary>
		public void ImportPermissions(string anonymoususer, string basepath)
		{
			
			bool bError = false;
			string filename;
			StringBuilder stringbuilder = new StringBuilder();
			stringbuilder.Append("Unable to set RWX permission for user {0} on following files :");
			// Fills the {0} placeholder with the user name.
			stringbuilder.Replace("{0}", anonymoususer);
			foreach(string file in ImportPermissionsFileList)
			{
				filename = String.Format("{0}\\{1}", basepath, file);
				if (this.m_eblib.ExistsFile(filename))
				{
					try
					{
						PermissionsInfo[] permsInfo = new PermissionsInfo[1];
						FSPermissions perms= new FSPermissions();
						permsInfo[0] = new PermissionsInfo(anonymoususer,AccessMask.Read | AccessMask.Write | AccessMask.Execute);
					
						perms.AddFSPermissions(filename,false,permsInfo);
					}
					catch(Exception ex)
					{
						bError = true;
						stringbuilder.Append(filename);
						stringbuilder.Append("-");
						stringbuilder.Append(ex.Message);
						stringbuilder.Append(" ");
					}
				}
			}

			if (bError)
				throw new Exception(stringbuilder.ToString());
		}
		/// <summary>
		/// Reads the permissions of userhomedir before the subweb is created and writes them back
		/// afterwards, with a directory filter set. Both users join the group created by
		/// ProvisionFrontPage. The contentuploader key must be present, because unboxing a missing
		/// value fails.
		/// </summary>
		public void ProvisionFrontPageUser(ref Hashtable ht)
		{
			string index = (string)ht["index"];
			string username = (string)ht["username"];
			string subweb = (string)ht["subweb"];
			string sitename = (string)ht["sitename"];
			bool bUploader = (bool)ht["contentuploader"]; 
			string args = "-o create -w " + QuoteArgument(subweb) + " -m " + this.GetPort(index) + " -u " + QuoteArgument(username) + 
				" -sp PUBLISH";
			string userhomedir = (string)ht["userhomedir"];
			string anonymoususer = (string)ht["anonymoususer"];
			LocalLog.Info("**userhomedir=" + userhomedir);

			FSPermissions perms = new FSPermissions();
			PermissionsInfo[] permsInfo = perms.GetFSPermissions(userhomedir);
			string newgroup = frontpageBackendServer.c_anonusergroupprefix + index;
			
			this.m_eblib.AddUserToGroup(anonymoususer, newgroup);    
			this.m_eblib.AddUserToGroup(username, newgroup);    

			this.ExecuteFrontPageCommand(args);

			if (bUploader) 
				this.SetAuthoring(index, username, sitename, true);

			//optimization: add extra filter so that we only have to enumerate a few directories
			string[] filter={"_private","_vti_cnf","_vti_log","_vti_pvt","_vti_script","_vti_txt"};

			perms.SetFSFilter(filter);
			perms.SetFSPermissions(userhomedir, true, permsInfo);
		}

		/// <summary>
		/// Runs setperms and merge on the subweb, revokes authoring if the user was an uploader,
		/// and then removes the user from the site group.
		/// </summary>
		public void DestroyFrontPageUser(ref Hashtable ht)
		{
			string index = (string)ht["index"];
			string username = (string)ht["username"];
			string subweb = (string)ht["subweb"];
			string sitename = (string)ht["sitename"];
			bool bUploader = (bool)ht["contentuploader"]; 

			string args = "-o setperms -w " + QuoteArgument(subweb) + " -i true -m " + this.GetPort(index);
			this.ExecuteFrontPageCommand(args);

			args = "-o merge -w " + QuoteArgument(subweb) + " -m " + this.GetPort(index);
			this.ExecuteFrontPageCommand(args);

			if (bUploader) 
				this.SetAuthoring(index, username, sitename, false);
			this.m_eblib.DeleteUserFromGroup(username, frontpageBackendServer.c_anonusergroupprefix + index);
		}

		/// <summary>
		/// Only the contentuploader key has an effect, enabling or disabling authoring according to
		/// its value; other keys are ignored.
		/// </summary>
		public void UpdateItemsFrontPageUser(ref Hashtable ht)
		{
			string index = (string)ht["index"];
			string username = (string)ht["username"];
			string subweb = (string)ht["subweb"];
			string sitename = (string)ht["sitename"];

			foreach (string key in ht.Keys)
			{
				switch (key) 
				{
					case "contentuploader":
						this.SetAuthoring(index, username, sitename, (bool)ht["contentuploader"]);
						break;
				}
			}
		}

		/// <summary>
		/// Without -m the property applies server-wide, and unlike the per-site setter an empty
		/// value is not turned into a delete.
		/// </summary>
		private void SetFrontPageGlobalProperty(string propertyname, string propertyvalue)
		{
			string args = "-o setproperty -pn " + QuoteArgument(propertyname) + " -pv " + QuoteArgument(propertyvalue);
			this.ExecuteFrontPageCommand(args);
		}

		private void SetFrontPageGlobalProperties(Hashtable ht)
		{
			foreach (string key in ht.Keys)
			{
				this.SetFrontPageGlobalProperty(key, (string)ht[key]);
			}
		}

		/// <summary>
		/// Every entry in the table is sent as a global property.
		/// </summary>
		public void UpdateItemsFrontPageSCI(ref Hashtable ht)
		{
			this.SetFrontPageGlobalProperties(ht);
		}

		public void ProvisionFrontPageSubDomain(string siteindex, string sitename, string subdomainindex)
		{
			string servercomment = (string)this.m_eblib.GetProperty(c_w3svcpath+subdomainindex, "ServerComment");
			string sitehomedir = (string)this.m_eblib.GetProperty(c_w3svcpath+siteindex+"/ROOT", "path");
			// Removes the site name and one separator from ServerComment. Example:
			// "blog.example.com" minus "example.com" gives 16-11-1=4 characters, "blog". A shorter
			// ServerComment makes Substring throw.
			string subdomain = servercomment.Substring(0, servercomment.Length - sitename.Length - 1);
			string subwebhomedir = sitehomedir + "\\" + subdomain;

			string args = "-o create -w " + QuoteArgument(subdomain) + " -m " + this.GetPort(siteindex) + " -sp PUBLISH";
			LocalLog.Info("**subwebhomedir=" + subwebhomedir);

			FSPermissions perms = new FSPermissions();
			// Captured before the create command so the directory's entries can be written back
			// after it.
			PermissionsInfo[] permsInfo = perms.GetFSPermissions(subwebhomedir);

			this.ExecuteFrontPageCommand(args);

			//optimization: add extra filter so that we only have to enumerate a few directories
			string[] filter={"_private","_vti_cnf","_vti_log","_vti_pvt","_vti_script","_vti_txt"};

			perms.SetFSFilter(filter);
			perms.SetFSPermissions(subwebhomedir, true, permsInfo);
		}

		/// <summary>
		/// Merges the subweb, using the same name derivation as provisioning, without any
		/// permission handling.
		/// </summary>
		public void DestroyFrontPageSubDomain(string siteindex, string sitename, string subdomainindex)
		{
			string sub = GetSubdomainName(subdomainindex, sitename);
			string args = "-o merge -w " + QuoteArgument(sub) + " -m " + this.GetPort(siteindex);
			this.ExecuteFrontPageCommand(args);
		}

		/// <summary>
		/// Same derivation as in ProvisionFrontPageSubDomain: ServerComment without the trailing
		/// separator and site name.
		/// </summary>
		private string GetSubdomainName(string subdomainindex, string sitename)
		{
			string servercomment = (string)this.m_eblib.GetProperty(c_w3svcpath+subdomainindex, "ServerComment");
			return servercomment.Substring(0, servercomment.Length - sitename.Length - 1);
		}
	}
}
