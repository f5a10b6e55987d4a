using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.DirectoryServices;

using Microsoft.Win32;
using IISOle;
using SyteFen;
using LanmeFen;
using LanmeFen.Backend;

namespace Minonex.Services.w3svc.Backend
{
	using FileManager = SyteFen.FileManager;
#region Class w3svcBackendServer
	public partial class w3svcBackendServer : MarshalByRefObject,w3svcRemotingInterface
	{
		private const string c_servicename = "w3svc";
		private const string c_w3svcpath	 = "IIS://localhost/w3svc";
		private const string c_defaultwebsitepath = "IIS://localhost/w3svc/1/ROOT";

        private const string c_apppoolspath = "IIS://localhost/w3svc/AppPools";
		/// <summary>
		/// 0x0200 and 0x10000 are the Windows UF_NORMAL_ACCOUNT and UF_DONT_EXPIRE_PASSWD flags.
		/// They are OR-ed into the account flags for every user created here.
		/// </summary>
		private const int	UF_NORMAL_ACCOUNT				= 0x0200;
		private const int	UF_DONT_EXPIRE_PASSWD			= 0x10000;
		/// <summary>
		/// Prefix for a reseller's shared pool, so each reseller has one pool named "SHARED_POOL_"
		/// plus ResellerName.
		/// </summary>
		private const string	c_sharedpoolprefix				= "SHARED_POOL_";
		/// <summary>
		/// Marker that SetCustomErrorFile expands to GetCustomErrorsDir and GetCustomError produces
		/// again.
		/// </summary>
		private const string	c_systempath				= "[System Path]\\";
		/// <summary>
		/// Prefix for generated shared-pool identities, followed by DateTime.Now.Ticks.
		/// </summary>
		private const string	c_iwamprefix					= "P#";
	
		private SyteFen.MinonexServiceBackend m_eblib;


		/// <summary>
		/// Buffers returned by this call are released with NetApiBufferFree.
		/// </summary>
		[DllImport("netapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		public static extern int NetGetAnyDCName(string servername, string domainname, out IntPtr bufptr );

		[DllImport("netapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		public static extern int NetApiBufferFree(IntPtr bufptr );


		public w3svcBackendServer()
		{
			// Create the backendlib object
			m_eblib		= new SyteFen.MinonexServiceBackend();
		}

		/// <summary>
		/// Get the Domain controller's name
		/// </summary>
		/// <returns></returns>
		private string GetLogonServer()
		{
			string servername = "";

			try
			{
				servername = Environment.GetEnvironmentVariable("LOGONSERVER");
			}
			catch (Exception e)
			{
				throw new Exception(_("MSGID_WVH_BDB2E26"), e);
			}

			IntPtr bufptr;
			string rawname;
			string controller;

			// A set LOGONSERVER is returned without its leading backslashes, "\\DC1" becoming
			// "DC1". The DC lookup runs only when the variable is unset.
			if (servername != null)
				return servername.TrimStart('\\');

			try 
			{
				// Should also handle no dc case.
				int iret = NetGetAnyDCName("", Environment.ExpandEnvironmentVariables("%USERDOMAIN%") , out bufptr );

				if (iret != 0) 
				{
					throw new Exception("Failed to get domain controller's name. Please login to the hosting server as domain administrator and restart ensimremoteservice.");
				}
		
				// The name is copied into a managed string before the unmanaged buffer is freed.
				rawname = Marshal.PtrToStringAuto(bufptr);
				NetApiBufferFree(bufptr);

				// The returned name starts with two backslashes, which Substring(2) removes.
				controller =  rawname.Substring(2);
			}
			catch (Exception e)
			{
				throw e;
			}
			return controller;
		}

		private string UserNameToFQUN(string UserName)
		{
			string domain = System.Environment.GetEnvironmentVariable("USERDOMAIN");

			return domain+"\\"+UserName;
		}

		/// <summary>
		/// Extract plain username from FQUN
		/// </summary>
		/// <param name="FQUN"></param>
		/// <returns></returns>
		private string FQUNToUserName(string FQUN)
		{
			string[] tokens = FQUN.Split('\\');
			// Input without a backslash throws IndexOutOfRangeException. With more than one
			// backslash, only the second segment is returned.
			return tokens[1];
		}

		/// <summary>
		/// Creates a application pool and creates a new application pool identity.
		/// If an already existing application pool identity is being reused (for shared pools)
		/// then the bcreatepoolidentity should be false and the poolidentityuser should be
		/// the already existing identity for the pool. <see cref="GetApplicationPoolProperties">GetApplicationPoolProperties</see>
		/// is a a function useful to get such a identity.
		/// </summary>
		/// <param name="poolname">Name of application pool</param>
		/// <param name="poolidentityuser">User for new pool identity</param>
		/// <param name="poolidentitypassword">Password for new pool identity</param>
		/// <param name="bcreatepoolidentity">True if the application pool identity is to be created</param>
		private void CreateApplicationPool(string poolname,string poolidentityuser,string poolidentitypassword,
			bool bcreatepoolidentity)
		{
			// bsuccess records whether this call created the identity user. Rollback deletes only
			// a user created here, never a reused identity passed with bcreatepoolidentity false.
			bool bsuccess = false;

			if (true == bcreatepoolidentity)
			{
				try
				{
					m_eblib.CreateUser(poolidentityuser, poolidentitypassword, "Application pool identity for pool : "+poolname, (UF_NORMAL_ACCOUNT | UF_DONT_EXPIRE_PASSWD));
					m_eblib.AddUserToGroup(poolidentityuser, "WVH_ANON_USERS_GROUP");
					bsuccess = true;
				}
				catch
				{
					throw new Exception("Unable to create pool identity user");
				}
			}

			// Steps run as group membership, pool object, then pool properties. Each catch undoes
			// the earlier steps before rethrowing.
			try
			{
				m_eblib.AddUserToGroup(poolidentityuser, "IIS_WPG");
			}
			catch
			{
				if (true == bsuccess)
				{
					m_eblib.DeleteUser(poolidentityuser);
				}
                LocalLog.Info(_("MSGID_WVH_285609FE"));
                throw new Exception(_("MSGID_WVH_285609FE"));
			}

			try
			{
				m_eblib.CreateMetaObject(c_apppoolspath, poolname, "IISApplicationPool");
			}
			catch
			{
				if (true == bsuccess)
				{
					m_eblib.DeleteUser(poolidentityuser);
				}
                LocalLog.Info(_("MSGID_WVH_1E4334F3"));
                throw new Exception(_("MSGID_WVH_1E4334F3"));
			}

			string poolpath = "IIS://localhost/w3svc/AppPools/" + poolname;
			Hashtable poolproperties = new Hashtable();
			poolproperties.Add("AppPoolAutoStart",true);
			// One worker process per pool.
			poolproperties.Add("MaxProcesses",1);
			// Identity type 3 makes the pool run as the WAMUserName/WAMUserPass account set below.
			// GetApplicationPoolProperties reads the same value back as "configurable".
			poolproperties.Add("AppPoolIdentityType",3);
			poolproperties.Add("WAMUserName",poolidentityuser);
			poolproperties.Add("WAMUserPass",poolidentitypassword);

			try
			{
				m_eblib.SetMetaProperties(poolpath, poolproperties);
			}
			catch
			{
				// The pool object from the previous step is removed before the identity, so no
				// pool is left pointing at a deleted account.
				m_eblib.RemoveMetaObject(c_apppoolspath, poolname, "IISApplicationPool");
				if (true == bsuccess)
				{
					m_eblib.DeleteUser(poolidentityuser);
				}
                LocalLog.Info(_("MSGID_WVH_1827FB5D"));
                throw new Exception(_("MSGID_WVH_1827FB5D"));
			}
		}

		public void CreateDefaultPageForSite(string path,string sitename,string cpurl)
		{
			// get the server ip
			// if it exists then use that to form the cp url
			// else use the current url itself as is

			if(GetIPAddress()!=null)
			{
				cpurl = GetIPAddress() + "/admin";
			}

			// StreamWriter(path) replaces any existing file at path.
			StreamWriter sw = new StreamWriter(path);
			sw.WriteLine("<!doctype HTML public \"-//W3C//DTD HTML 4.0 Frameset//EN\">");
			sw.WriteLine("<html><head><title>DefaultHomePage</title>");
			sw.WriteLine("<meta http-equiv=content-type content=\"text/html; charset=windows-1252\">");
			sw.WriteLine("<meta name=generator-major-version content=0.1>");
			sw.WriteLine("<meta name=generator-minor-version content=1>");
			sw.WriteLine("<meta name=filetype content=kadov>");
			sw.WriteLine("<meta name=filetype-version content=1>");
			sw.WriteLine("<meta name=page-count content=1>");
			sw.WriteLine("<meta name=layout-height content=1851>");
			sw.WriteLine("<meta name=layout-width content=504>");
			sw.WriteLine("</head>");
			sw.WriteLine("<body bgcolor=\"#FFFFFF\">");
			sw.WriteLine("<p><font color=\"#003366\"><b><font face=\"Arial, Helvetica, sans-serif\" size=4>Welcome to "+sitename+"!</font></b></font> </p>");
			sw.WriteLine("<p align=\"left\"><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2 color=\"#003366\">This is a place-holder for the "+sitename+" home page. </font></p>");
			sw.WriteLine("<p><font size=3 face=\"Verdana, Arial, Helvetica, sans-serif\"><b><font color=\"#003366\" face=\"Arial, Helvetica, sans-serif\"><br>");
			sw.WriteLine("If you are the domain owner:</font></b></font></p>");
			sw.WriteLine("<blockquote>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2><a href=\"https://"+cpurl+"\" target=\"_blank\">Log in to the Site Administrator interface</a> to start managing this site (you might want to bookmark this link).</font></p>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Through the Site Administrator interface you can:</font></p>");
			sw.WriteLine("<ul><li><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Set up your site's security and view your site's traffic reports</font></li>");
			sw.WriteLine("<li><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Manage your site's user accounts</font></li>");
			sw.WriteLine("<li><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Set up your site's email services (if enabled for your site)</font></li></ul>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=3 color=\"#003366\">");
			sw.WriteLine("<font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2 color=\"#000000\">After you log in, be sure to visit the <b>online Help quick-start guide</b>. It will help you get up and running in no time!</font> <font face=\"Arial, Helvetica, sans-serif\"></font></font></p>");
			sw.WriteLine("</blockquote>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=3 color=\"#003366\"><b><font face=\"Arial, Helvetica, sans-serif\"><br>");
			sw.WriteLine("If you are a user account holder:</font></b></font></p>");
			sw.WriteLine("<blockquote>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>");
			sw.WriteLine("<a href=\"https://"+cpurl+"\" target=\"_blank\">Log in to the User Administrator interface</a> to start managing your account (you might want to bookmark this link).</font></p>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Through the User Administrator interface you can:</font></p>");
			sw.WriteLine("<ul><li><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>View or change your account information</font></li>");
			sw.WriteLine("<li><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Send and receive email messages (if enabled for your site)</font><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>");
			sw.WriteLine("</font></li></ul>");
			sw.WriteLine("</blockquote>");
			sw.WriteLine("<hr style=\"float: aligncenter; width: 50%;\"\talign=center width=66%>");
			sw.WriteLine("<p><strong style=\"font-weight: bold;\"><b><font face=\"Arial, Helvetica, sans-serif\" size=3 color=\"#003366\"><a name=Create></a>About Web</font></b></strong><b><strong><font face=\"Arial, Helvetica, sans-serif\" size=3 color=\"#003366\"> sites </font></strong></b></p>");
			sw.WriteLine("<blockquote>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Web sites are servers connected to the Internet. On Web sites, you can publish Web pages in a format called HTML (Hyper Text Markup Language). Anyone with a computer connected to the Internet can view Web pages using programs called a browsers, such as Microsoft Internet Explorer or AOL/Netscape Navigator. You can also use Web sites to send and receive email over the Internet.</font></p>");
			sw.WriteLine("</blockquote>");
			sw.WriteLine("<p><strong style=\"font-weight: bold;\"><b><font face=\"Arial, Helvetica, sans-serif\" size=3 color=\"#003366\">Creating and publishing Web pages</font></b></strong></p>");
			sw.WriteLine("<blockquote>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>The easiest way to create a Web page is to use a Web authoring-tool, also called an HTML-authoring tool. Some of the more common authoring tools are <a href=\"http://wp.netscape.com/communicator/composer/v4.0/index.html\" target=_blank style=\"font-size: 10pt;\">Composer</a>, which is free and available from Netscape, <a href=\"http://www.microsoft.com/frontpage/\" target=_blank style=\"font-size: 10pt;\">FrontPage</a>, which is available for purchase from Microsoft, and <a href=\"http://www.macromedia.com/software/dreamweaver/\" target=_blank style=\"font-size: 10pt;\">Dreamweaver</a>, which is available for purchase from Macromedia. <span class=expandtext>These tools write the HTML code for you as you compose your page. Using them is similar to using a word processor such as Microsoft Word. </span></font></p>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2><span class=expandtext>");
			sw.WriteLine("As an alternative, you can create Web pages by writing the HTML code yourself in a text editor program such as Notepad. </span>Pointers to learning HTML include <a href=\"http://www.mcli.dist.maricopa.edu/tut/\" target=_blank>Writing HTML: A tutorial for creating Web pages</a>, <a href=\"http://hotwired.lycos.com/webmonkey/\" target=_blank>Web Monkey</a>, <a href=\"http://builder.com.com/\" target=_blank>CNET Web Builder</a>, <a href=\"http://htmlgoodies.earthweb.com/\" target=_blank>HTML Goodies</a>, <a href=\"http://info.med.yale.edu/caim/manual/contents.html\" target=_blank>Yale Web Style Guide</a>, and <a href=\"http://www.w3.org/MarkUp/\" target=_blank>W3C HTML Homepage</a>.</font></p>");
			sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>If you own this domain, <a href=\"http://"+cpurl+"\">log in to the Site Administrator interface</a>, then go to the Quick-start guide in the online Help for more information about publishing Web pages to your site.</font><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2><br></font></p>");
			sw.WriteLine("</blockquote>");
			sw.WriteLine("</body></html>");
			sw.Close();
		}

		/// <summary>
		/// Get the IP address from the registry
		/// </summary>
		/// <returns></returns>
		public string GetIPAddress()
		{           
			RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Minonex\WEBppliance\");
			if (rk == null)
				return null;
			// Returns null when either the key or the ServerIP value is absent. Callers treat that
			// as "keep the supplied URL".
			object value = rk.GetValue("ServerIP");
			rk.Close();
			return (value == null) ? null : value.ToString();
		}

		private void ConfigureSite(string homedir,string sitename,string cpurl,string index)
		{
			// Create the directories
			Hashtable dirs = new Hashtable();
			// homedir must already be a full path, because the subfolders are built by appending
			// to it.
			dirs.Add("wwwroot",homedir);
			dirs.Add("customerr",homedir+@"\CustomErrorFiles");
			dirs.Add("scripts",homedir+@"\Scripts");
			dirs.Add("images",homedir+@"\Images");

			try
			{
				m_eblib.CreateDirectories(dirs);
			}
			catch
			{
                LocalLog.Info(_("MSGID_WVH_649534E"));
				throw new Exception(_("MSGID_WVH_649534E"));
			}

            // create the default page
            try 
            {
                CreateDefaultPageForSite(homedir+@"\default.htm", sitename,cpurl);
            }catch{
                LocalLog.Info(_("MSGID_WVH_649534E"));
                // Deletes the home directory recursively, including anything already in it.
                Directory.Delete(homedir,true);
                throw new Exception(_("MSGID_WVH_649534E"));
            }

			// create the /Images and /Scripts virtual directory on the new site
			try
			{
				// The site's ROOT must already exist. Images is a plain vdir, and Scripts is
				// created as an application.
				string site_rootpath = "IIS://localhost/w3svc/" + index + "/ROOT";
				CreateVirtualDirectory(site_rootpath,"Images",homedir+@"\Images",false);
				CreateVirtualDirectory(site_rootpath,"Scripts",homedir+@"\Scripts",true);
			}
			catch
			{
				Directory.Delete(homedir,true);
                LocalLog.Info(_("MSGID_WVH_12724567"));
				throw new Exception(_("MSGID_WVH_12724567"));
			}
		}
		/// <summary>
		/// Delete an Application pool and the corresponding pool identity user
		/// </summary>
		/// <param name="poolname">Application pool name</param>
		/// <param name="bdeletepoolidentity">true if the application pool identity user is to be deleted</param>
		private void DeleteApplicationPool(string poolname,bool bdeletepoolidentity)
		{
			// The first failing step ends the method silently, and the later steps are not
			// attempted. For example, a failed pool removal leaves the identity in IIS_WPG and
			// undeleted.
			try
			{
				string poolpath = "IIS://localhost/w3svc/AppPools/" + poolname;
				// The identity name lives on the pool object, so it has to be read before the pool
				// is removed.
				string poolidentityuser = (string)m_eblib.GetProperty(poolpath, "WAMUserName");
				m_eblib.RemoveMetaObject(c_apppoolspath, poolname, "IISApplicationPool");
				m_eblib.DeleteUserFromGroup(poolidentityuser,"IIS_WPG");
				if (true == bdeletepoolidentity)
				{
					m_eblib.DeleteUser(poolidentityuser);
				}
			}
			catch
			{
				// Ignore any error.
				return;
			}
		}

		private bool IsPoolEmpty(string poolname)
		{
			return true;
		}

		/// <summary>
		/// Fill the website properties hashtable with the properties that need to be applied to /LM/W3SVC/INDEX
		/// </summary>
		/// <param name="ht">Hashtable with the new website properties</param>
		/// <param name="siteproperties">(out) hashtable that is filled out to be applied to the metabase</param>
		private void FillWebServerProperties(ref Hashtable ht,ref Hashtable siteproperties)
		{
			// ServerComment is the key GetSiteIndex and GetSiteName use to find a site, and it
			// names the "Web Service" counter instance read by GetW3SVCStat.
			siteproperties.Add("ServerComment",(string)ht["SiteName"]);
			siteproperties.Add("LogFileDirectory",ht["IISLogDir"]);
			siteproperties.Add("connectiontimeout",ht["Timeout"]);
			siteproperties.Add("serversize",ht["Hits"]);
			siteproperties.Add("maxconnections",ht["MaxConnections"]);
			siteproperties.Add("enablereversedns",ht["ReverseDNS"]);
			bool blogs = (bool)ht["SiteLogs"];
			if (true == blogs)
			{
				siteproperties.Add("logtype",1);
			}
			else
			{
				siteproperties.Add("logtype",0);
			}
			siteproperties.Add("LogPluginClsid",m_eblib.GetLogModuleID((string)ht["LogType"],false));
			// Log period 1 rolls the log daily.
			siteproperties.Add("LogFilePeriod",1);
			// 19922944 is 19 * 1024 * 1024 bytes, that is 19 MB.
			siteproperties.Add("LogFileTruncateSize",19922944);
			siteproperties.Add("LogFileLocaltimeRollover",0);
			siteproperties.Add("LogExtFileReferer",true);
			siteproperties.Add("LogExtFileBytesSent",true);
			siteproperties.Add("LogExtFileBytesRecv",true);
			blogs = (bool)ht["EnableBWQuota"];
			if (true == blogs)
			{
				// BandwidthQuota must be a boxed Int32, otherwise the cast throws. Multiplying by
				// 1024 gives bytes, for example 512 gives 524288. The multiplication is unchecked,
				// so quotas of 2097152 or more wrap to a negative number.
				siteproperties.Add("maxbandwidth",((Int32)ht["BandwidthQuota"])*1024);
			}
			else
			{
				// -1 leaves bandwidth unlimited.
				siteproperties.Add("maxbandwidth",-1);
			}
		}

		/// <summary>
		/// Fill the website root properties hashtable with the properties that need to be applied to /LM/W3SVC/INDEX/ROOT
		/// </summary>
		/// <param name="ht">Hashtable with the new website properties</param>
		/// <param name="siterootproperties">(out) hashtable that is filled out to be applied to the metabase</param>
		private void FillWebServerRootProperties(ref Hashtable ht,ref Hashtable siterootproperties)
		{
			siterootproperties.Add("path",ht["HomeDir"]);
			siterootproperties.Add("enabledefaultdoc",ht["DocEnableDefault"]);
			if ((bool)ht["DocEnableDefault"])
			{
				siterootproperties.Add("DefaultDoc",ht["DefaultDocument"]);
			}
			siterootproperties.Add("enabledocfooter",ht["DocEnableFooter"]);
			// The footer is set only when enabled and a non-empty file name is given. The value is
			// "FILE:" plus HomeDir, a backslash and the file name.
			if ((bool)ht["DocEnableFooter"] && ((string)ht["DocFooterFile"]!=null) && ((string)ht["DocFooterFile"]).Length!=0)
			{
				siterootproperties.Add("defaultdocfooter","FILE:"+(string)ht["HomeDir"]+@"\"+(string)ht["DocFooterFile"]);
			}
			siterootproperties.Add("accessread",(bool)ht["IISPermRead"]);
			siterootproperties.Add("accesswrite",(bool)ht["IISPermWrite"]);
			siterootproperties.Add("AppPoolId",ht["AppPoolId"]);
			siterootproperties.Add("AnonymousUserName",ht["AnonymousUserName"]);
			siterootproperties.Add("AnonymousUserPass",ht["AnonymousUserPassword"]);
			// 0 gives no script or execute access, 2 gives both, and any other value, including 1,
			// gives scripts only.
			int execpermissions = (int)ht["IISPermExec"];
			siterootproperties.Add("accessscript",(execpermissions==0)?false:true);
			siterootproperties.Add("accessexecute",(execpermissions==2)?true:false);
			siterootproperties.Add("EnableDirBrowsing",(bool)ht["IISPermDirectoryBrowsing"]);

			bool IsNASBased = (bool) ht["IsNASbased"];
			// NAS based customers use basic authentication
			if(IsNASBased) 
				siterootproperties.Add("AuthFlags",AuthFlags.MD_AUTH_ANONYMOUS | AuthFlags.MD_AUTH_BASIC);
			else //for local enable NT authentication
				siterootproperties.Add("AuthFlags",AuthFlags.MD_AUTH_ANONYMOUS | AuthFlags.MD_AUTH_NT);
		}

		private void CreateIUserWebSite(string AnonymousUserName,string AnonymousUserPassword,string description)
		{

			// Try to create the anonymous user

			try
			{
                m_eblib.CreateUser(AnonymousUserName,AnonymousUserPassword, description, (UF_NORMAL_ACCOUNT | UF_DONT_EXPIRE_PASSWD));
			}
			catch
			{
                LocalLog.Info(_("MSGID_WVH_25316057"));
				// The caller replaces this exception with its own message, so none is set here.
				throw new Exception();
			}

			// SetRight returns 0 on success. Each failure undoes the earlier steps: the user, and
			// for the second right also the first right.
			long jret = m_eblib.SetRight(AnonymousUserName, "SeAssignPrimaryTokenPrivilege", true);
			if(jret != 0)
			{
				m_eblib.DeleteUser(AnonymousUserName);
				LocalLog.Info("Unable to set SeAssignPrimaryTokenPrivilege privilege");
				throw new Exception(_("MSGID_WVH_1F67A462"));
			}
			jret = m_eblib.SetRight(AnonymousUserName, "SeIncreaseQuotaPrivilege", true);
			if(jret != 0)
			{
				LocalLog.Info("Unable to set SeIncreaseQuotaPrivilege privilege");
				m_eblib.SetRight(AnonymousUserName, "SeAssignPrimaryTokenPrivilege", false);
				m_eblib.DeleteUser(AnonymousUserName);
				throw new Exception(_("MSGID_WVH_1E08115E"));
			}
		}

		/// <summary>
		/// Deletes an anonymous user
		/// </summary>
		/// <param name="AnonymousUserName">Anonymous user name</param>
		private void DeleteIUserWebSite(string AnonymousUserName)
		{

			// Revoke the rights and delete the anonymous user
			m_eblib.SetRight(AnonymousUserName, "SeAssignPrimaryTokenPrivilege", false);
			// Rights are revoked by account name, so this has to happen while the account still
			// exists, before DeleteUser. Return codes are not checked.
			m_eblib.SetRight(AnonymousUserName, "SeIncreaseQuotaPrivilege", false);
			m_eblib.DeleteUser(AnonymousUserName);
		}

		/// <summary>
		/// Get the default asp.net ISAPI dll/aspnet_isapi.dll
		/// </summary>
		private string GetaspnetISAPIPath()
		{
			RegistryKey rk = null;
			try
			{
				rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET");
				// Any failure, including a missing key making rk null, lands in the catch and uses
				// the fixed framework folder instead.
				string strRootVer = (string)rk.GetValue("RootVer");
				rk.Close();
				rk = null;

				rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET\"+strRootVer);
				string rawPath = (string)rk.GetValue("DllFullPath");
				rk.Close();
				// Currently does not append aspnet_isapi.dll . aspnet_isapi.dll should be there in path
				return rawPath;
			}
			catch
			{
				if (rk != null)
					rk.Close();
				return Environment.ExpandEnvironmentVariables("%WINDIR%") + @"\Microsoft.NET\Framework\v1.1.4322\";
			}
		}

		/// <summary>
		/// Get the extensions of the application that will bind to aspnet_isapi.dll
		/// </summary>
		private string[] GetaspnetExtensions()
		{
			// A new array is returned on every call, so callers may change it freely.
			string[] aspnetExtensions = { ".asax", ".ascx", ".ashx", ".asmx", ".aspx", ".axd", ".vsdisco", ".rem", ".soap", ".config", ".cs", ".csproj", ".vb", ".vbproj", ".webinfo", ".licx", ".resx", ".resources" };

			return aspnetExtensions;
		}

		/// <summary>
		/// Register or unregisters the application extensions with aspnet_isapi.dll
		/// </summary>
		/// <param name="metabasepath">base ROOT website on which the mapping should happen</param>
		/// <param name="bEnable">true if mapping is to be created</param>
		private void SetASPNETMappings (string metabasepath, bool bEnable)
		{

			// Get the extensions
			string [] aspnetExtensions=GetaspnetExtensions();
			if (true == bEnable)
			{
				// Script-map value "dll path,flags,verbs", where 1 is the flags field and the rest
				// are the allowed verbs.
				string aspISAPIPath=GetaspnetISAPIPath()+",1,GET,HEAD,POST,DEBUG";
				m_eblib.AddApplicationMappings(metabasepath,aspnetExtensions,aspISAPIPath);
			}
			else
			{
				m_eblib.RemoveApplicationMappings(metabasepath,aspnetExtensions);
			}
		}

		/// <summary>
		/// Get the list of file extensions for SSI support
		/// </summary>
		private string[] GetssiExtensions()
		{
			string[] Extensions={".shtm",".shtml",".stm"};
			return Extensions;
		}

		/// <summary>
		/// Get the SSI ISAPI dll
		/// </summary>
		private string GetssiISAPIPath()
		{
            string winroot = Environment.ExpandEnvironmentVariables("%windir%");
            return winroot+@"\System32\inetsrv\ssinc.dll";
		}

		/// <summary>
		/// Sets/removes the mappings for SSI support to the metabase path for website root
		/// </summary>
		/// <param name="metabasepath">website root metabase path</param>
		/// <param name="bEnable">true if mapping should be added</param>
		private void SetSSIMappings (string metabasepath,bool bEnable)
		{
			// Get the extensions
			string[] SSIExtensions=GetssiExtensions();

			if (true == bEnable)
			{
				// Same script-map format as ASP.NET, but only GET and POST are allowed.
				string ssiISAPIPath=GetssiISAPIPath()+",1,GET,POST";
				m_eblib.AddApplicationMappings(metabasepath,SSIExtensions,ssiISAPIPath);
			}
			else
			{
				m_eblib.RemoveApplicationMappings(metabasepath,SSIExtensions);
			}
		}

		/// <summary>
		/// Sets/removes a shared ssl virtual directory to the given website
		/// </summary>
		/// <param name="ssl_sitename">Shared ssl hosting site</param>
		/// <param name="sitename">Site that needs to be cretaed</param>
		/// <param name="bEnable">true if shared url is to be enabled</param>
		/// <returns>The shared virtual directory path (not the metabase path)</returns>
		/// <remarks>This throws an exception is the ssl site does not exists</remarks>
		private string ManageSharedSSLVirtualDirectory(string ssl_sitename,string sitename,bool bEnable)
		{

			// GetSiteIndex matches ServerComment exactly and also returns -1 when listing the
			// sites fails.
			int index = GetSiteIndex(ssl_sitename);

			if (index == -1)
			{
				ActionLog.Err("Cannot find host site : {0}",new string[]{ssl_sitename});
				throw new Exception("Cannot find host site");
			}

			// Now we have the index of the shared ssl site we need to look for the ROOT directory
			string ssl_siterootpath = "IIS://localhost/w3svc/" + index.ToString()+"/ROOT";
			if (true == bEnable)
			{

				// To see if secure ssl is installed on this server check the secure bindings
				try
				{
					// A missing SecureBindings only logs a warning. The vdir is still created.
					object oret = m_eblib.GetProperty("IIS://localhost/w3svc/" + index.ToString(), "SecureBindings");
					if (oret == null)
						throw new Exception();
				}
				catch
				{
					ActionLog.Warn("SSL Certificate is not install on the share ssl host {0}",new string[]{ssl_sitename});
				}

				ActionLog.Info("ManageSharedSSL:: Creating virtual directory for {0}",new string[]{sitename});
				// Shared SSL vdirs are created as applications and carry no physical path until
				// PreProcessSharedSSL copies one in.
				CreateVirtualDirectory(ssl_siterootpath,sitename,true);
				ActionLog.Info("ManageSharedSSL:: Created virtual directory for {0}",new string[]{sitename});
			}
			else
			{
				ActionLog.Info("ManageSharedSSL:: Removing virtual directory for {0}",new string[]{sitename});
				m_eblib.RemoveMetaObject(ssl_siterootpath,sitename,"IIsWebVirtualDir");
			}

			return ssl_siterootpath+"/"+sitename;
		}

		/// <summary>
		/// Creates a virtual directory
		/// </summary>
		/// <param name="parent">Parent metabase path</param>
		/// <param name="name">Name of virtual directory</param>
		/// <param name="path">Actual physical path of virtual directory</param>
		/// <param name="bCreateApplication">true if virtual directories are to be applications</param>
		private void CreateVirtualDirectory(string parent, string name,string path,bool bCreateApplication)
		{
			CreateVirtualDirectory(parent,name,bCreateApplication);
			string final_path = parent + "/" + name;
			// The physical path is set only after the vdir node exists.
			m_eblib.SetProperty(final_path, "path",path);
		}

		/// <summary>
		/// Create a virtual directory
		/// </summary>
		/// <param name="parent">Parent metabase path</param>
		/// <param name="name">Name of virtual directory</param>
		/// <param name="bCreateApplication">true if virtual directories are to be applications</param>
		private void CreateVirtualDirectory(string parent, string name,bool bCreateApplication)
		{
			m_eblib.CreateMetaObject(parent,name, "IIsWebVirtualDir");
			string final_path = parent + "/" + name;
			if (true == bCreateApplication)
				m_eblib.CreateApplication(final_path,name);
		}

		/// <summary>
		/// Createt the bandwidth limiting page
		/// </summary>
		/// <param name="filename">Where this file should be created</param>
		public void CreateBandwidthLimitingPage(string filename)
		{
			StreamWriter sw = new StreamWriter(filename);
			sw.WriteLine("<!doctype HTML public \"-//W3C//DTD HTML 4.0 Frameset//EN\">");
			sw.WriteLine("<html><head><title>Bandwidth usage exceeded</title>");
			sw.WriteLine("<meta http-equiv=content-type content=\"text/html; charset=windows-1252\">");
			sw.WriteLine("<meta name=generator-major-version content=0.1>");
			sw.WriteLine("<meta name=generator-minor-version content=1>");
			sw.WriteLine("<meta name=filetype content=kadov>");
			sw.WriteLine("<meta name=filetype-version content=1>");
			sw.WriteLine("<meta name=page-count content=1>");
			sw.WriteLine("<meta name=layout-height content=1851>");
			sw.WriteLine("<meta name=layout-width content=504>");
			sw.WriteLine("</head>");
			sw.WriteLine("<body bgcolor=\"#FFFFFF\">");
			sw.WriteLine("<p align=\"left\"><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2 color=\"#003366\">This site has exceeded the allocated bandwidth quota</font></p>");
			sw.WriteLine("</body></html>");
			sw.Close();			
		}

		/// <summary>
		/// Set the bandwidth limiting page to the given site
		/// </summary>
		/// <param name="SiteIndex">Index of site to which page should be set</param>
		/// <param name="homedir">Home dir of the given site</param>
		/// <param name="bSet">true - create the file and set , false - remove the file and default doc</param>
		public void SetBandwidthLimitingPage(string SiteIndex,string homedir,bool bSet)
		{
			string metabasepath		= "IIS://localhost/w3svc/" + SiteIndex + "/ROOT";

			string [] propertiestoget = new string[]{"DefaultDoc"};
			Hashtable props = new Hashtable();
			string olddefaultdoc;
			props = m_eblib.GetMetaProperties(metabasepath,propertiestoget);
			olddefaultdoc	= (string)props["DefaultDoc"];

			if (true == bSet)
			{
				CreateBandwidthLimitingPage(homedir+@"\bwcapping.htm");
				// Append the default doc with the new file
				props["DefaultDoc"] = "bwcapping.htm,"+olddefaultdoc;
				m_eblib.SetMetaProperties(metabasepath,props);
			}
			else
			{
				// Get the list of files and unset bwcapping.htm from default doc
				string [] alldefaults = olddefaultdoc.Split(new Char[]{','});
				string deffilenames = "";
				for(int i = 0; i < alldefaults.Length; i++) 
				{
					if (!(alldefaults[i]=="bwcapping.htm"))
					{
						deffilenames = deffilenames + "," + alldefaults[i];
					}
				}
				if (deffilenames.Length!=0)
					deffilenames = deffilenames.Substring(1);

				props["DefaultDoc"] = deffilenames;
				m_eblib.SetMetaProperties(metabasepath,props);

				// Remove bandwidth capping file
				File.Delete(homedir+@"\bwcapping.htm");
			}
		}

		/// <summary>
		/// Sets the necessary security permissions on a given site
		/// </summary>
		/// <param name="path">Path to site's home directory</param>
		/// <param name="anonymoususer">user on whom read permission should be given</param>
		/// <param name="filterlist">List of filters that should be applied to the listing</param>
		public void SetSitePermissions(string path, string anonymoususer, string[] filterlist )
		{
			PermissionsInfo [] pinfos=new PermissionsInfo[1];
			FSPermissions fsp = new FSPermissions();

			// The anonymous user gets read and execute access. A filter list is applied only when
			// one is given.
			pinfos[0] = new PermissionsInfo(anonymoususer,(AccessMask)(Ensure.Access.READ | Ensure.Access.EXECUTE));
			if (null != filterlist)
			{
				fsp.SetFSFilter(filterlist);
			}
			fsp.AddFSPermissions(path,true,pinfos);
		}

		/// <summary>
		/// Creates a web site on the server.
		/// ht should contain all the required parameters.
		/// </summary>
		/// <param name="ht">Hashtable of all required settings for new W3SVC website</param>
		public void ProvisionW3SVC(ref Hashtable ht)
		{
			int siteindex;
			string siteindex_string;
			string metabasepath_sites, metabasepath_root;
			Hashtable proptoinit		= new Hashtable();
			Hashtable proptoinit_root	= new Hashtable();



			bool IsPoolCreated = false;

			bool IsVdirCreated = false;

			// Get all the plain variables from the hash table
			string AnonymousUserName		= (string)ht["AnonymousUserName"];
			string AnonymousUserPassword	= (string)ht["AnonymousUserPassword"];
			string SiteName					= (string)ht["SiteName"];
			string ShortSiteName			= (string)ht["ShortSiteName"];
			int iApplProtection				= (int)ht["IISApplProtection"];
			bool SSIenable					= (bool)ht["SSI"];
			bool IsaspNETEnable				= (bool)ht["EnableDotNet"];
			string homedir					= (string)ht["HomeDir"];
			bool IPBased					= (bool)ht["IPBased"];
			string SiteIP					= (string)ht["IPAddress"];
			string binding1					= SiteIP + ":80:" + SiteName;
			string binding2					= SiteIP + ":80:www." + SiteName;

			// Bindings are checked for conflicts before any user, pool or metabase object exists.
			// A conflict therefore throws with nothing to undo.
			chkSysDomainHostParked(binding1,"Site");
			chkSysDomainHostParked(binding2,"Site");

			// Provisioning order is anonymous user, pool, site index, site metabase entries,
			// preview vdir, files and permissions. Each catch below undoes only the stages before
			// it, which is why the IsPoolCreated and IsVdirCreated flags exist.
			try
			{
				// Create the anonymous user for the site
				string serveruser				= string.Format("Web Visitor : site {0}", SiteName);
                CreateIUserWebSite(AnonymousUserName,AnonymousUserPassword, serveruser);
				m_eblib.AddUserToGroup(AnonymousUserName,"Allusers@"+ShortSiteName);
			}
			catch
			{
                LocalLog.Info(_("MSGID_WVH_1E08115E"));
				throw new Exception(_("MSGID_WVH_31A88D9A"));
			}

            
			//set connection protection limits
			string newpoolname;
			// IISApplProtection 0 puts the site in the reseller's shared pool, named
			// "SHARED_POOL_" plus ResellerName. Any other value gives the site a dedicated pool
			// named after the site.
			if ( 0 == iApplProtection)
			{
				// Get the reseller shared pool
				newpoolname = c_sharedpoolprefix + (string)ht["ResellerName"];
			}
			else
			{
				newpoolname = SiteName;
			}

			// Hashtable.Add throws ArgumentException on an existing key. Callers must not pass
			// AppPoolId, and the same holds for Index and PreviewURL below.
			ht.Add("AppPoolId",newpoolname);
			// If the Pool does not exist then create the pool
			IsPoolCreated = false;
			// An existing pool is reused and IsPoolCreated stays false. The rollback paths
			// therefore never delete a pool that other sites may be using.
			if ( !DoesPoolExists(newpoolname))
			{
				try
				{
					if ( 0 == iApplProtection)
					{
						// A new shared pool gets its own identity, "P#" followed by the current
						// tick count, created with the anonymous user's password. A dedicated pool
						// runs as the site's anonymous user, which already exists, so no identity
						// is created for it.
						CreateApplicationPool(newpoolname,c_iwamprefix+DateTime.Now.Ticks.ToString(),AnonymousUserPassword,true);
					}
					else
					{
						CreateApplicationPool(newpoolname,AnonymousUserName,AnonymousUserPassword,false);
					}
					IsPoolCreated = true;
				}
				catch
				{
					// Failed to create application pool , clean up all state
					DeleteIUserWebSite(AnonymousUserName);
                    LocalLog.Info(_("MSGID_WVH_1E4334F3"));
					throw new Exception(_("MSGID_WVH_1E4334F3"));
				}
			}

			try
			{
				// Find a free index for the new site
				siteindex = m_eblib.FindAvailableSiteID(c_servicename,"IIsWebServer");
				ht.Add("Index",siteindex);
				siteindex_string =siteindex.ToString();
			}
			catch
			{
				if (true == IsPoolCreated)
				{
                    // Passing true for shared pools also deletes the generated "P#" identity. A
                    // dedicated pool's identity is the anonymous user, which DeleteIUserWebSite
                    // removes next.
                    DeleteApplicationPool(newpoolname, iApplProtection==0);
				}
				DeleteIUserWebSite(AnonymousUserName);
				throw new Exception(_("MSGID_WVH_39DBC115"));
			}

			try
			{
				// Create the /LM/W3SVC/INDEX for the new site
				m_eblib.CreateMetaObject(c_w3svcpath,siteindex_string,"IIsWebServer");
				// Create the metabase path for the new site
				metabasepath_sites	= "IIS://localhost/w3svc/"+siteindex_string;

				// Create the ROOT virtual directory under the newly created website
				CreateVirtualDirectory(metabasepath_sites, "ROOT", true);

				// Set the additional properties
				metabasepath_root		= metabasepath_sites + "/ROOT";
				FillWebServerProperties(ref ht,ref proptoinit);
				m_eblib.SetMetaProperties(metabasepath_sites,proptoinit);

				ArrayList bindArray = new ArrayList();
				bindArray.Add(SiteIP + ":80:" + SiteName);
				//default host header
				bindArray.Add(SiteIP + ":80:www."+SiteName);
				if (true == IPBased)
				{
					//*:80: for ip based site
					bindArray.Add(SiteIP + ":80:");
				}
				// The third binding has an empty host header, so an IP-based site also answers
				// requests for the bare IP on port 80.
				m_eblib.ArrayList2Bindings(c_servicename,siteindex,bindArray,"ServerBindings");

				FillWebServerRootProperties(ref ht, ref proptoinit_root);
				m_eblib.SetMetaProperties(metabasepath_root,proptoinit_root);

				SetASPNETMappings(metabasepath_root,IsaspNETEnable);
				SetSSIMappings(metabasepath_root,SSIenable);

				// Creation and mapping of defaultwebsite site

				IsVdirCreated = false;
				CreateVirtualDirectory(c_defaultwebsitepath,SiteName,true);
				string root_path = "IIS://localhost/w3svc/1/ROOT/" + SiteName;
				m_eblib.SetMetaProperties(root_path,proptoinit_root);
				SetASPNETMappings(root_path,IsaspNETEnable);
				SetSSIMappings(root_path,SSIenable);
				// AccessSSLFlags 0 clears any SSL requirement the preview vdir might inherit from
				// the default website root.
				m_eblib.SetProperty(root_path,"AccessSSLFlags",0);
	
				// The flag is set only after the preview vdir has all its settings.
				IsVdirCreated = true;

				// Create preview link
				if (true == IPBased)
				{
					ht.Add("PreviewURL","http://"+SiteIP);
				}
				else
				{
					ht.Add("PreviewURL","http://"+m_eblib.GetServerIPAddress()+"/"+SiteName);
				}

                // ConfigureSite deletes the home directory itself on its own failures before the
                // catch below runs.
                ConfigureSite(homedir, SiteName,(string)ht["CPUrl"], siteindex_string);

				// Set security permissions on the site
				SetSitePermissions(homedir,AnonymousUserName,null);

				m_eblib.AddUserToGroup(AnonymousUserName,"WVH_ANON_USERS_GROUP");

				// Handle the Shared SSL case now
				PreProcessSharedSSL(ht, root_path, SiteName);
      
            }
			catch
			{
				// Failed to create meta objects , clean up all state
				// NOTE :S we may have created the metabasepath root virtual directory and defaultwebsite vdir
				m_eblib.RemoveMetaObject(c_w3svcpath,siteindex_string,"IIsWebServer");

				// Cleanup the VD on the site
				if (true == IsVdirCreated)
				{
					m_eblib.RemoveMetaObject(c_defaultwebsitepath, SiteName, "IIsWebVirtualDir");
				}

				if (true == IsPoolCreated)
				{
                    DeleteApplicationPool(newpoolname, iApplProtection==0);
				}
				DeleteIUserWebSite(AnonymousUserName);

				throw new Exception(_("MSGID_WVH_397F166E"));
			}
		}

		/// <summary>
		/// Check whether the given binding value conflicts with system domain's
		/// parked domains, subdomains and hostheaders. If yes throw exception.
		/// Not checking with current domain binding as it does not conflict.
		/// </summary>
		/// <param name="binding"></param>
		private void chkSysDomainHostParked(string binding,string msg)
		{
			string mesg1 = string.Format("Specified {0} name is already being used as any of subdomain/hostheader/parked domain.",msg);
			// retrieve all site objects
			ArrayList rootlist = m_eblib.ListMetaObjects(c_w3svcpath,"IIsWebServer");
			
			//ignore metabase path w3svc/1
			for (int i= 1; i<rootlist.Count; i++)
			{
				string strMetabasepath = c_w3svcpath+"/"+ (string) rootlist[i];
				ArrayList bindlist = m_eblib.GetMultiszProperty(strMetabasepath,"ServerBindings");

				// Contains compares whole "ip:port:host" strings exactly and case-sensitively,
				// unlike DoesHostHeaderExist, which ignores case.
				if (bindlist.Contains(binding))
					throw new Exception(mesg1);
			}
		}

        /// <summary>
        /// Process sharedssl request from create site page.
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="previewlinkpath"></param>
        /// <param name="sitename"></param>
        private void PreProcessSharedSSL(Hashtable ht, string previewlinkpath, string sitename) 
        {
            string sharedpath;
            string [] propertiestotweak = {"path","AppPoolId", "accessread","accesswrite","EnableDirBrowsing","accessscript","accessexecute","enabledefaultdoc","DefaultDoc","enabledocfooter","defaultdocfooter"};

            //sharedssl request processing (Request from create site page only)
            if (ht.ContainsKey("SharedSSL"))
            {
                // check ui sanity
                if ((bool)ht["SharedSSL"] && ht["SharedSSLHost"].Equals(""))
                    throw new Exception("Please uncheck Shared SSL flag/specify Host to complete this operation");
                if ((!(bool)ht["SharedSSL"]) && (!(ht["SharedSSLHost"].Equals(""))))
                    throw new Exception("Please edit value of Shared SSL Host/check Shared SSL Flag to complete this operation");

                string newproperty_value;

                // With the flag on and a previous grant, the old vdir is removed before the new
                // one is created. Re-saving with the same host removes and recreates the vdir.
                if ((bool)ht["SharedSSL"])                                                    //Enable flag is truely set
                {
                    if (ht.ContainsKey("OldSharedSSLHostFlag") && ((bool)ht["OldSharedSSLHostFlag"]))    //ShareSSL is granted previoulsy
                    {
                        newproperty_value = ht["OldSharedSSLHost"].ToString();
                        this.ManageSharedSSLVirtualDirectory(newproperty_value, sitename, false);
                        ht["SharedSSLPath"] = null;
                        ht["SharedSSLURL"] = null;
                    }
												newproperty_value = (string)ht["SharedSSLHost"];
                    sharedpath = this.ManageSharedSSLVirtualDirectory(newproperty_value, sitename, true);
                    ht["SharedSSLPath"] = sharedpath;
                    ht["SharedSSLURL"] = "https://"+newproperty_value+"/"+sitename;
                    // The shared vdir takes the content and access settings of the site's preview
                    // vdir, so it serves the same files. AccessSSLFlags 8 requires SSL on it.
                    Hashtable ht2 = m_eblib.GetMetaProperties(previewlinkpath, propertiestotweak);
                    // These keys are not in propertiestotweak, so Add cannot collide with what
                    // GetMetaProperties returned.
                    ht2.Add("AccessSSLFlags",8);
                    ht2.Add("AnonymousUserName", ht["AnonymousUserName"]);
                    ht2.Add("AnonymousUserPass", ht["AnonymousUserPassword"]);
                    m_eblib.SetMetaProperties(sharedpath, ht2);
                }
                else                                                        //new request->disabled
                {
                    if (ht.ContainsKey("OldSharedSSLHostFlag") && ((bool)ht["OldSharedSSLHostFlag"]))    //ShareSSL is granted previoulsy
                    {
                        newproperty_value = ht["OldSharedSSLHost"].ToString();
                        this.ManageSharedSSLVirtualDirectory(newproperty_value, sitename, false);
                        ht["SharedSSLPath"] = null;
                        ht["SharedSSLURL"] = null;
                        ht["SharedSSLHost"] = null;
                    }

                    if (!(ht.ContainsKey("OldSharedSSLHostFlag")) && (!ht["SharedSSLHost"].Equals("")))//in case user deletes the domain name
                    {
											  newproperty_value = (string)ht["SharedSSLHost"];
                        this.ManageSharedSSLVirtualDirectory(newproperty_value, sitename, false);
                        ht["SharedSSLPath"] = null;
                        ht["SharedSSLURL"] = null;
                        ht["SharedSSLHost"] = null;
                    }                   
                }
            }
        }
        
        /// <summary>
		/// Deletes a W3SVC website
		/// </summary>
		/// <param name="ht">Hashtable of all required settings for w3svc migration</param>
		public void DestroyW3SVC(ref Hashtable ht)
		{
			// Get all the required paths/credentials from hashtable
			int siteindex			= (int)ht["Index"];
			string siteindex_string =siteindex.ToString();
			string sitename			= (string)ht["SiteName"];

			// The first failing step ends the method and the error is swallowed. Later steps, such
			// as deleting the anonymous user, the home directory or subdomains, are then not
			// attempted.
			try
			{
				// Delete the metabase path
				m_eblib.RemoveMetaObject(c_w3svcpath,siteindex_string,"IIsWebServer");

				// Cleanup the VD on the site
				m_eblib.RemoveMetaObject(c_defaultwebsitepath, sitename, "IIsWebVirtualDir");

                if(ht.ContainsKey("SharedSSLHost"))
                {
                    string sharedssl_host = (string)ht["SharedSSLHost"];
                    ManageSharedSSLVirtualDirectory(sharedssl_host,sitename,false);
                }

				// Delete the anonymous user
				DeleteIUserWebSite((string)ht["AnonymousUserName"]);

				// Cleanup the home directory
				Directory.Delete((string)ht["HomeDir"],true);

				// SubDomainList holds comma-separated site ids, each removed as a whole
				// IIsWebServer node. "" means none.
				if (((string)ht["SubDomainList"]) != "")
				{
					string tempstr = (string)ht["SubDomainList"];
					string [] subdomains = tempstr.Split(new Char[]{','});

					for (int i = 0; i< subdomains.Length; i++)
					{
						DeleteSubDomain(subdomains[i]);
					}
				}
				if ( true == IsPoolEmpty((string) ht["AppPoolId"]) )
				{
					// true also deletes the pool identity account read from WAMUserName.
					DeleteApplicationPool((string) ht["AppPoolId"],true);
				}
			}
			catch
			{
				// Ignore any errors while removing the website.
			}
		}

		/// <summary>
		/// Converts the site from a shared application pool to a dedicated application pool
		/// </summary>
		/// <param name="ht">Required hashtable settings for site</param>
		/// <param name="al">Arraylist of site indices that are affected because of this</param>
		/// <returns></returns>
		private string ConvertFromSharedPoolToDedicatedPool(ref Hashtable ht,ref ArrayList al)
		{
			int siteindex					= (int)ht["Index"];
			string siteindex_string			= siteindex.ToString();
			string sharedpoolname			= c_sharedpoolprefix + (string)ht["ResellerName"];
			string sitename					= (string)ht["SiteName"];

			string newpoolname				= sitename;
			string rootpath					= "IIS://localhost/w3svc/1/ROOT/" + sitename;

			// Create the pool
			try
			{
				// The dedicated pool reuses the anonymous user as its identity, so no account is
				// created. The pool is named after the site.
				CreateApplicationPool(newpoolname,(string)ht["AnonymousUserName"],(string)ht["AnonymousUserPassword"],false);
			}
			catch
			{
				throw new Exception(_("MSGID_WVH_12B2FF7F"));
			}
			// Move all sites from shared to the new pool
			int i;
			string path;
			try
			{
				for(i = 0; i < al.Count; i++)
				{
					path = "IIS://localhost/w3svc/" + (string) al[i] + "/ROOT";
					m_eblib.SetProperty(path,"AppPoolId",newpoolname);
				}
			}
			catch
			{
				// false keeps the identity, because here it is the site's anonymous user.
				DeleteApplicationPool(newpoolname,false);
				throw new Exception(_("MSGID_WVH_12B2FF7F"));
			}
			try
			{
				m_eblib.SetProperty(rootpath, "AppPoolId", newpoolname);
			}
			catch
			{
				// We are in trouble
				for(i = 0; i < al.Count; i++)
				{
					path = "IIS://localhost/w3svc/" + (string) al[i] + "/ROOT";
					m_eblib.SetProperty(path,"AppPoolId",sharedpoolname);
				}
				// Delete the new pool
				DeleteApplicationPool(newpoolname,false);
				throw new Exception(_("MSGID_WVH_12B2FF7F"));
			}
			// If the pool is empty then the pool should be deleted.
			if (true==IsPoolEmpty(sharedpoolname))
			{
				DeleteApplicationPool(sharedpoolname,true);
			}
			return newpoolname;
		}


		/// <summary>
		/// Move a collection of sites to the new pool type
		/// </summary>
		/// <param name="pooltype">New pool value</param>
		/// <param name="ht">All plain parameters like site name etc</param>
		/// <param name="al">All sites that are affected</param>
		/// <returns></returns>
		private string ChangePoolType(int pooltype,ref Hashtable ht, ref ArrayList al)
		{
			// 0 means convert to the shared pool. Every other value converts to a dedicated pool.
			if (0 == pooltype)
			{
				// Convert from dedicated to shared
				return ConvertFromDedicatedPoolToSharedPool(ref ht, ref al);
			}
			else
			{
				// Convert from shared to dedicated
				return ConvertFromSharedPoolToDedicatedPool(ref ht, ref al);
			}
		}



		/// <summary>
		/// Updates configuration items of an existing site. Fields that are not within the list of settings that
		/// can be updated are ignores. The sites are also specified in <c>al</c>.
		/// </summary>
		/// <param name="ht">List of settings that are to be applied to the metabase</param>
		/// <param name="al">List of sites on which the settings are to be applied</param>
		public void UpdateItemsW3SVC(ref Hashtable ht,ref ArrayList al)
		{
			int siteindex			= (int)ht["Index"];
			string siteindex_string = siteindex.ToString();
			string sitename			= (string)ht["SiteName"];


			string metabasepath_sites		= "IIS://localhost/w3svc/"+siteindex_string;
			string metabasepath_root		= "IIS://localhost/w3svc/1/ROOT/" + sitename;
			string siterootpath;

			// Shared SSL is handled before anything else so that ht["SharedSSLPath"] holds the new
			// shared vdir, or null, when the cases below copy mappings and root properties onto
			// it. A missing key also reads as null.
			PreProcessSharedSSL(ht,metabasepath_root, sitename);
            string sharedpath = (string)ht["SharedSSLPath"];
			Hashtable sitelevelprops = new Hashtable();
			Hashtable rootlevelprops = new Hashtable();
			// The loop walks a clone because the IISApplProtection case writes ht["AppPoolId"].
			// Writing to a Hashtable while enumerating its own Keys throws
			// InvalidOperationException.
			Hashtable htclone	= (Hashtable)ht.Clone();
			// Keys come back in hash order, not insertion order. A throw from DocFooterFile or
			// ChangePoolType can therefore arrive after mapping changes for other keys are already
			// written. The collected sitelevelprops and rootlevelprops are written only after the
			// whole loop ends.
			foreach(string k in htclone.Keys)
			{
				switch(k)
				{
					case "EnableDotNet":
						for(int i = 0; i < al.Count; i++)
						{
							siterootpath = "IIS://localhost/w3svc/"+(string) al[i]+"/ROOT";
							SetASPNETMappings(siterootpath,(bool)ht["EnableDotNet"]);
						}
						SetASPNETMappings(metabasepath_root,(bool)ht["EnableDotNet"]);
						if (sharedpath != null)
						{
							SetASPNETMappings(sharedpath, (bool)ht["EnableDotNet"]);
						}
						break;
					case "SSI":
						for(int i = 0; i < al.Count; i++)
						{
							siterootpath = "IIS://localhost/w3svc/"+(string) al[i]+"/ROOT";
							SetSSIMappings(siterootpath,(bool)ht["SSI"]);
						}
						SetSSIMappings(metabasepath_root,(bool)ht["SSI"]);
						if (sharedpath != null)
						{
							SetSSIMappings(sharedpath, (bool)ht["SSI"]);
						}
						break;
					case "SiteLogs":
						sitelevelprops.Add("logtype",((bool)ht["SiteLogs"])?1:0);
						break;
					case "LogType":
						sitelevelprops.Add("LogPluginClsid",m_eblib.GetLogModuleID((string)ht["LogType"],false));
						break;
					case "MaxConnections":
						sitelevelprops.Add("maxconnections",ht["MaxConnections"]);
						break;
					case "Timeout":
						sitelevelprops.Add("connectiontimeout",ht["Timeout"]);
						break;
					case "Hits":
						sitelevelprops.Add("serversize",ht["Hits"]);
						break;
					case "ReverseDNS":
						sitelevelprops.Add("enablereversedns",ht["ReverseDNS"]);
						break;
					case "EnableBWQuota":
						// Same conversion as FillWebServerProperties: KB times 1024, or -1 for
						// unlimited.
						bool benablebwcapping=(bool)ht["EnableBWQuota"];
						if (true == benablebwcapping)
						{
							sitelevelprops.Add("maxbandwidth",((Int32)ht["BandwidthQuota"])*1024);
						}
						else
						{
							sitelevelprops.Add("maxbandwidth",-1);
						}
						break;
					case "IISPermRead":
						rootlevelprops.Add("accessread",(bool)ht["IISPermRead"]);
						break;
					case "IISPermWrite":
						rootlevelprops.Add("accesswrite",(bool)ht["IISPermWrite"]);
						break;
					case "IISPermDirectoryBrowsing":
						rootlevelprops.Add("EnableDirBrowsing",(bool)ht["IISPermDirectoryBrowsing"]);
						break;
					case "IISPermExec":
                        int iexecpermissions = (int)ht["IISPermExec"];
						Boolean accessscript = (iexecpermissions == 0)?false:true;
						rootlevelprops.Add("accessscript",accessscript);
						Boolean accessexecute = (iexecpermissions == 2)?true:false;
						rootlevelprops.Add("accessexecute",accessexecute);
						break;
					case "IISApplProtection":
						// The new pool id goes into rootlevelprops, so every site ROOT in al, the
						// preview vdir under site 1 and the shared SSL vdir are pointed at it in
						// the final pass.
						ht["AppPoolId"] = ChangePoolType((int)ht["IISApplProtection"],ref ht,ref al);
						rootlevelprops.Add("AppPoolId",ht["AppPoolId"]);
						break;
					case "DocEnableDefault":
						rootlevelprops.Add("enabledefaultdoc",ht["DocEnableDefault"]);
						break;
					case "DefaultDocument":
						rootlevelprops.Add("DefaultDoc",ht["DefaultDocument"]);
						break;
					case "DocEnableFooter":
						rootlevelprops.Add("enabledocfooter",ht["DocEnableFooter"]);
						break;
					case "DocFooterFile":
						string home   = (string)ht["HomeDir"];
						string docFooter = (string) ht["DocFooterFile"];
			
						// Make sure that this file exists before we do this.
						if(m_eblib.IsExistingFSPath(home+@"\"+docFooter, home, true, true))
						{
							rootlevelprops.Add("defaultdocfooter", "FILE:"+home+@"\"+docFooter);
						}
						else
						{
							throw new Exception("The specified footer file doesn't exists.");
						}
						break;
				}
			}
			// Set site level variables
			if (sitelevelprops.Count != 0)
			{
				for(int i = 0; i < al.Count; i++)
				{
					metabasepath_sites = "IIS://localhost/w3svc/"+(string) al[i];
					m_eblib.SetMetaProperties(metabasepath_sites,sitelevelprops);
				}
			}
			// Set site root level variables
			if(rootlevelprops.Count != 0)
			{
			  for(int i = 0; i < al.Count; i++)
				{
					siterootpath = "IIS://localhost/w3svc/"+(string) al[i]+"/ROOT";
					m_eblib.SetMetaProperties(siterootpath,rootlevelprops);
				}
				m_eblib.SetMetaProperties(metabasepath_root,rootlevelprops);
        if (sharedpath != null)
        {
            m_eblib.SetMetaProperties(sharedpath, rootlevelprops);
        }
			}
		}

		/// <summary>
		/// Start the given site
		/// </summary>
		/// <param name="al">Array of site ids</param>
		public void StartW3SVC(ref ArrayList al)
		{
			// Currently series of starts is being done, which should be optimized.
			for(int i = 0; i < al.Count; i++)
			{
				// Entries must be strings holding site ids. Sites are started one by one, so a
				// failure leaves the earlier ones started.
				int siteindex = System.Convert.ToInt32((string) al[i]);
				m_eblib.StartServiceInstance(c_servicename,siteindex);
			}
		}

		/// <summary>
		/// Stop the given set of sites
		/// </summary>
		/// <param name="al">Array of site ids</param>
		public void StopW3SVC(ref ArrayList al)
		{
			// Currently series of stops is being done, which should be optimized.
			for(int i = 0; i < al.Count; i++)
			{
				// Same rule as StartW3SVC: ids as strings, stopped one at a time.
				int siteindex = System.Convert.ToInt32((string) al[i]);
				m_eblib.StopServiceInstance(c_servicename,siteindex);
			}
		}

		/// <summary>
		/// Get w3svc stats given a server comment. This is an internal function used for making 
		/// performance counter names from given specification.
		/// </summary>
		/// <param name="OrgName">Server Comment that uniquely identifies a performance counter</param>
		/// <returns>Total bandwidth used in bytes</returns>
		public long GetW3SVCStat(string OrgName)
		{
			long jret = m_eblib.GetPerformanceCounterValue("Web Service",OrgName,"Total Bytes Sent");
			long jret1 = m_eblib.GetPerformanceCounterValue("Web Service",OrgName,"Total Bytes Received");

			// Total traffic is bytes sent plus bytes received for the counter instance named
			// OrgName. 1000 sent and 200 received return 1200.
			return jret+jret1;
		}

		/// <summary>
		/// Given a particular directory get a list of virtual directories
		/// that lie under that directory.
		/// </summary>
		/// <param name="index">Site index</param>
		/// <param name="curdir">Current surfing directory</param>
		/// <param name="domainfstroot">System path to logged-in user</param>
		/// <returns>list of names of virtual directories directly under curdir directory</returns>
		public ArrayList ListVirtualDirectory(int index, string curdir, string domainfstroot)
		{
            ArrayList list;
            string metabasepath;
            ArrayList vdlist = new ArrayList();
            string fstpath;
            string fullpath;
            
            // curdir is appended directly, so it must be empty or start with "/", for example
            // "/docs" gives ".../3/root/docs".
            metabasepath = "IIS://localhost/w3svc/" + index + "/root" + curdir;
            list = m_eblib.ListMetaObjects(metabasepath, "IIsWebVirtualDir");
            for (int i = 0; i < list.Count; i++)
            {
                fstpath = (string)m_eblib.GetProperty(metabasepath + "/" + list[i], "path");
                // GetFullPath resolves ".." segments before the case-insensitive prefix test. Only
                // vdirs whose physical path starts with domainfstroot are listed.
                fullpath = Path.GetFullPath(fstpath);
                if (fullpath.ToUpper().StartsWith(domainfstroot.ToUpper()))
                {
                    vdlist.Add(list[i]);
                }
            }
            return vdlist;
		}

		/// <summary>
		/// Get the filesystem path of the given virtual directory
		/// </summary>
		/// <param name="index">Site index</param>
		/// <param name="parentPath">Current Path</param>
		/// <param name="name">Short name for the virtual directory</param>
		/// <returns>System path</returns>
		public string GetVirtualDirectoryPath(int index, string parentPath, string name)
		{	
			string metapath	= "IIS://localhost/w3svc/" + index + "/root" + parentPath + "/" + name;
            string strpath = (string) m_eblib.GetProperty(metapath, "Path");
            return Path.GetFullPath(strpath);
		}

        /// <summary>
        /// Essentially check for FS path primarily for the system directory of a user
        /// </summary>
        /// <param name="path"></param>
        /// <param name="domainfstroot"></param>
        /// <returns>true if valid</returns>
        private bool IsValidPath(string path, string domainfstroot, bool bFile)
		{	
            string fullpath = Path.GetFullPath(path);
            if (bFile)
            {
                if (! File.Exists(fullpath))
                    return false;
            }
            else
            {
                if (! Directory.Exists(fullpath))
                    return false;
            }
			// bFile chooses between the file and the directory existence test. Both must pass
			// before the prefix test.
			return fullpath.ToUpper().StartsWith(domainfstroot.ToUpper());
		}

        /// <summary>
        /// Change the physical path of a virtual directory
        /// </summary>
        /// <param name="index">Site index</param>
        /// <param name="name">Shortname of virtual directory</param>
        /// <param name="domainfstroot">Location from which the user has logged in</param>
        /// <param name="path">Actual file system path</param>
        public void SetVirtualDirectoryPath(int index,string name, string domainfstroot,string path)
        {
			// name is appended without a separator, so it must start with "/", for example
			// "/docs".
			string metapath	= "IIS://localhost/w3svc/" + index + "/root" + name;
            if (IsValidPath(path, domainfstroot, false))
            {
                m_eblib.SetProperty(metapath, "Path", path);
            }
            else
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Create a virtual directory at a given path.
        /// Also creates an application by default.
        /// </summary>
        /// <param name="index">site index</param>
        /// <param name="parentpath">logical parent path</param>
        /// <param name="name">shortname of new virtual directory</param>
        /// <param name="domainfstroot">filesystem root of logged-in user</param>
		/// <param name="path">Actual file system path</param>
        public void CreateVirtualDirectory(int index, string parentpath, string name, string domainfstroot, string path)
        {
			string metabasepath	= "IIS://localhost/w3svc/" + index + "/root" + parentpath;

            // Names over 255 characters are rejected before anything is created.
            if (name.Length > 255)
            {
                string mess = "Virtual directory name exceeds the maximim limit of 255 characters.";
                throw new Exception(mess);
            }

			if (IsValidPath(path, domainfstroot, false))
			{
				// The vdir is created, then made an application, then given its physical path.
				m_eblib.CreateMetaObject(metabasepath, name, "IIsWebVirtualDir");
				m_eblib.CreateApplication(metabasepath + "/" + name, name);
				m_eblib.SetProperty(metabasepath + "/" + name, "Path", path);
			}
			else
			{
                throw new Exception("The specified content directory does not exist.");
			}
        }

        /// <summary>
        /// Remove the given virtual directory. Note that the 'applications' within this vd are not recursively removed.
        /// </summary>
        /// <param name="index">site index</param>
        /// <param name="parentpath">logical path of vd's container</param>
        /// <param name="name">shortname of vd</param>
        public void RemoveVirtualDirectory(int index, string parentpath, string name)
        {
			string metabasepath	= "IIS://localhost/w3svc/" + index + "/root" + parentpath;

			m_eblib.RemoveMetaObject(metabasepath,name,"IISWebVirtualDir");
        }

        /// <summary>
        /// Given an arraylist of host headers, return if a given host header exists at a given index
        /// </summary>
        /// <param name="al">Arraylist of host headers</param>
        /// <param name="binding">binding that is to be found</param>
        /// <param name="alindex">(out) Where the binding occurrs in the arraylist</param>
        /// <returns></returns>
        private bool DoesHostHeaderExist(ArrayList al, string binding, out int alindex)
        {
            binding = binding.ToLower();
            for(int i = 0; i < al.Count; i++)
            {
                // Bindings are compared whole and case-insensitively. The first match's position
                // is returned.
                if (((string) al[i]).ToLower() == binding)
                {
                    alindex = i;
                    return true;
                }
            }
            alindex = -1;
            return false;
        }

        /// <summary>
        /// Given an arraylist of host headers, see if a particular host header exists
        /// </summary>
        /// <param name="al">Arraylist of host headers</param>
        /// <param name="binding">binding that is to be found</param>
        /// <returns></returns>
        private bool DoesHostHeaderExist(ArrayList al, string binding)
        {
			//check system domain for domain alias
			chkSysDomainHostParked(binding,"Domain Alias");

            int alindex;
            return DoesHostHeaderExist(al, binding, out alindex);
        }

        /// <summary>
        /// Given the siteindex, get the list of host headers corresponding to a given ip
        /// </summary>
        /// <param name="index">Site index</param>
        /// <param name="siteip">IP for which the host headers are to be retrieved</param>
        /// <returns>List of host headers</returns>
        public ArrayList ListHostHeader(int index,string siteip,bool ignoreip)
        {
			ArrayList bindings = m_eblib.Bindings2ArrayList(c_servicename, index, "ServerBindings");
            ArrayList al = new ArrayList();
            for (int i = 0; i < bindings.Count; i++)
            {
                string binding = (string)bindings[i];
				string [] tokens = binding.Split(new Char[]{':'});
                if (true == ignoreip)
                {
                    al.Add(bindings[i]);
                }
                else
				{
					// Only bindings whose IP part equals siteip exactly are kept. Entries with an
					// empty IP are returned only for siteip "" or when ignoreip is true.
					if (tokens[0] == siteip)
					{
						al.Add(bindings[i]);
					}	
				}
            }
            return al;
        }
        public ArrayList ListHostHeader(int index,string siteip)
        {
            return ListHostHeader(index,siteip,false);
        }

        /// <summary>
        /// Add a host header for a site at the particular IP
        /// </summary>
        /// <param name="index">Site index</param>
        /// <param name="siteip">Ip for which the host header is required</param>
        /// <param name="binding">host header that is desired</param>
        public void AddHostHeader(int index,string siteip,string binding)
        {
            ArrayList al=ListHostHeader(index,siteip);
            
            if( DoesHostHeaderExist(al,binding))
            {
                throw new Exception("Host header already exist");
            }
            
			al.Add(binding);

			m_eblib.ArrayList2Bindings(c_servicename, index, al, "ServerBindings");
        }

        /// <summary>
        /// Allows to set another host header
        /// </summary>
        /// <param name="index">Site index</param>
        /// <param name="siteip">IP for which the mod is required</param>
        /// <param name="oldbinding">binding that needs change</param>
        /// <param name="newbinding">changed value of the binding</param>
        public void EditHostHeader(int index, string siteip, string oldbinding, string newbinding)
        {
            ArrayList al=ListHostHeader(index, siteip);
            
            if( DoesHostHeaderExist(al, newbinding))
            {
                throw new Exception(_("MSGID_WVH_2BDF48DA"));
            }

            int alindex;
            // If oldbinding is not found, newbinding is still added. newbinding is checked first,
            // case-insensitively, so a case-only edit such as "a.test" to "A.test" throws and
            // leaves the bindings unchanged.
            if (DoesHostHeaderExist(al, oldbinding, out alindex))
            {
                al.Remove (al[alindex]);
            }

            al.Add(newbinding);

			m_eblib.ArrayList2Bindings(c_servicename, index, al, "ServerBindings");
        }
        
        /// <summary>
        /// Delete the particular host header for a site
        /// </summary>
        /// <param name="index">Site index</param>
        /// <param name="siteip">IP for which the host header should be deleted</param>
        /// <param name="binding">The host header that should be removed</param>
        public void RemoveHostHeader(int index,string siteip,string binding)
        {
            ArrayList al=ListHostHeader(index,siteip);

            int alindex;
            if (DoesHostHeaderExist(al, binding, out alindex))
            {
                al.Remove (al[alindex]); 
            }

			m_eblib.ArrayList2Bindings(c_servicename, index, al, "ServerBindings");
		}

		/// <summary>
		/// Add a new mimetype for the given extension.
		/// This is to be used for MIME-Types page in the web hosting panel
		/// </summary>
		/// <param name="ext">name of extension which is to be included</param>
		/// <param name="mimetype">MIME-Type which is to be included</param>
		/// <param name="siteindex">Site for which this must e added</param>
		public void AddMimeMap(string ext, string mimetype, int siteindex)
		{
			DirectoryEntry IISRoot;

			IISRoot = new DirectoryEntry ("IIS://localhost/w3svc/" + siteindex.ToString() + "/root");
            MimeMapClass toadd = new MimeMapClass();
			toadd.Extension	= ext;
			toadd.MimeType	= mimetype;  				
			// Duplicates are detected by exact extension text only. The MIME type is not compared.
			int mimeindex = IsMimeExist(toadd, siteindex);
			if (mimeindex >= 0)
			{
				throw new System.Exception("This MIMEType is already exist");
			}
			// Nothing is stored until CommitChanges.
			IISRoot.Properties["MimeMap"].Add (toadd); 
			IISRoot.CommitChanges();         
		}

		/// <summary>
		/// Check whether an extension already exists
		/// </summary>
		/// <param name="mime">Mime type and extensions</param>
		/// <returns>-1 if does not exist</returns>
		private static int IsMimeExist(MimeMapClass mime, int siteindex)
		{
			DirectoryEntry directoryEntry;
			directoryEntry = new DirectoryEntry ("IIS://localhost/w3svc/" + siteindex.ToString() + "/root");
			PropertyValueCollection prop = directoryEntry.Properties["MimeMap"];
			// Returns the index of the first entry with the same extension, -1 when none matches,
			// and -5 when the site has no MimeMap entries.
			int result=-5; 
			foreach(IISMimeType man in prop)
			{
				if(man.Extension.ToString()==mime.Extension)
				{	
					ActionLog.Info("Into IF",new string[0]);			
                    result=prop.IndexOf (man);
					return result;
				}
				else
					result=-1;
			}
			return result;
		}

		/// <summary>
		/// Removes an exisitng mimetype for a given extension.
		/// This is to be used for MIME-Types page in the web hosting panel
		/// </summary>
		/// <param name="ext">name of extension to remove</param>
		/// <param name="mimetype">MIME-Type to be removed</param>
		/// <param name="siteindex">Site for which this must e added</param>
		public void RemoveMimeMap(string ext, string mimetype, int siteindex)
		{
            DirectoryEntry IISRoot;

            IISRoot = new DirectoryEntry ("IIS://localhost/w3svc/" + siteindex.ToString() + "/root");
            MimeMapClass toremove = new MimeMapClass();
            			
            toremove.Extension	= ext;
            toremove.MimeType	= mimetype;  

			try
			{
				int mimeindex = IsMimeExist(toremove, siteindex);
				ActionLog.Info("From RemoveMimeMap" + mimeindex, new string[0]);//dont remove this Logging Pls
				// When the match is the only entry, the whole collection is cleared and committed
				// instead of using RemoveAt.
				if (mimeindex == 0)
				{
					//this is the lastElement check
					if (((CollectionBase)IISRoot.Properties["MimeMap"]).Count == 1)
					{                  
						((CollectionBase)IISRoot.Properties["MimeMap"]).Clear();
						IISRoot.CommitChanges();
						return;
					}
				}
				((CollectionBase)IISRoot.Properties["MimeMap"]).RemoveAt(mimeindex);
			}
			catch(System.Exception ex)
			{
				throw new System.Exception(ex.Message); 
			}
            IISRoot.CommitChanges();  
		}

		/// <summary>
		/// Gives all the extensions and MIME-types correspondding to them for a given site
		/// </summary>
		/// <param name="index">site index</param>
		/// <returns>The MimeMap property values of the site</returns>
		public PropertyValueCollection ListMimeMap(int index)
		{
			
			PropertyValueCollection pValColl = PropertyCollection(index, "MimeMap");
            return pValColl;
		}

        private static PropertyValueCollection PropertyCollection(int index, string PropName)
        {
            PropertyValueCollection IISPropValues;
            DirectoryEntry IISRoot;

            IISRoot = new DirectoryEntry ("IIS://localhost/w3svc/" + index.ToString() + "/root");

            try
            {
                IISPropValues = IISRoot.Properties[PropName];
                IISRoot.Close();
            }
            catch (Exception e)
            {
                if (IISRoot != null)
                {
                    IISRoot.Close();
                }
                throw new Exception("Unable to get the MIME types of the website."+e.Message);
            }

            return IISPropValues;
        }

        /// <summary>
        /// Given an array of {code, *, value, value} convert it into 
        /// a hashtable indexed by code,* and element is value,value
        /// </summary>
        /// <param name="ceal">Array of errors</param>
        /// <returns></returns>
        public Hashtable CustomErrorsArrayListToHashtable(ArrayList ceal)
        {
            Hashtable ht = new Hashtable();
            foreach (string s in ceal)
            {
                // Each HTTPErrors entry is "code,subcode,type,path", for example
                // "404,*,FILE,<path>", which gives key "404,*" and value "FILE,<path>". Fewer than
                // four fields throws IndexOutOfRangeException. Fields after the fourth, including
                // the rest of a path containing a comma, are dropped, and a repeated key throws
                // ArgumentException.
                string[] toks = s.Split(new Char[]{','});
                ht.Add(toks[0] + "," + toks[1], toks[2] + "," + toks[3]);
            }
            return ht;
        }

        /// <summary>
        /// Convert an Hashtable to an ArrayList
        /// </summary>
        /// <param name="ht">Hashtable converted fromcustomErrors</param>
        /// <returns></returns>
        public ArrayList CustomErrorsHashtableToArrayList(Hashtable ht)
        {
            ArrayList al = new ArrayList();
            foreach (string k in ht.Keys)
            {
                // Output order follows the Hashtable, not the order the metabase returned.
                al.Add(k+","+ht[k]);
            }
            return al;
        }

        /// <summary>
        /// Get the default custom errors for this webhosting plan
        /// </summary>
        /// <returns>Hashtable of custom errors for this site</returns>
        private Hashtable GetDefaultCustomErrors()
        {
            Hashtable defs= new Hashtable();
            defs.Add ("400,*", "Bad request");
            defs.Add ("401,1", "Logon failed");
            defs.Add ("401,2", "Logon failed due to server configuration");
            defs.Add ("401,3", "Unauthorized due to ACL on resource");
            defs.Add ("401,4", "Authorization failed by filter");
            defs.Add ("401,5", "Authorization failed by ISAPI/CGI application");
            defs.Add ("401,6", "You are not authorized to view this page");
            defs.Add ("401,7", "You are not authorized to view this page");
            defs.Add ("403,1", "Execute access forbidden");
            defs.Add ("403,2", "Read access forbidden");
            defs.Add ("403,3", "Write access forbidden");
            defs.Add ("403,4", "SSL required");
            defs.Add ("403,5", "SSL 128 required");
            defs.Add ("403,6", "IP address rejected");
            defs.Add ("403,7", "Client certificate required");
            defs.Add ("403,8", "Site access denied");
            defs.Add ("403,9", "Too many users");
            defs.Add ("403,10", "Invalid configuration");
            defs.Add ("403,11", "Password change");
            defs.Add ("403,12", "Mapper denied access");
            defs.Add ("403,13", "Client certificate revoked");
            defs.Add ("403,14", "Directory listing denied");
            defs.Add ("403,15", "Client Access Licenses exceeded");
            defs.Add ("403,16", "Client certificate untrusted or invalid");
            defs.Add ("403,17", "Client certificate has expired or is not yet valid");
            defs.Add ("403,18", "Cannot execute request from the current application pool");
            defs.Add ("403,19", "Cannot execute CGI applications in the current application pool on the Web server");
            defs.Add ("403,20", "Passport Login Failed");
            defs.Add ("404,*", "Not found");
            defs.Add ("404,1", "Site not found");
            defs.Add ("404,2", "The page cannot be found");
            defs.Add ("404,3", "The page cannot be found");
            defs.Add ("405,*", "Method not allowed");
            defs.Add ("406,*", "Not acceptable");
            defs.Add ("407,*", "Proxy authentication required");
            defs.Add ("412,*", "Precondition Failed");
            defs.Add ("414,*", "Request-URI too long");
            defs.Add ("415,*", "The page cannot be returned");
            defs.Add ("500,*", "Internal server error");
            defs.Add ("500,12", "Application restarting");
            defs.Add ("500,13", "Server too busy");
            defs.Add ("500,14", "The request cannot be processed due to application configuration errors on the Web server");
            defs.Add ("500,15", "Requests for Global.asa not allowed");
            defs.Add ("500,16", "The page you are requesting cannot be accessed due to UNC authorization settings that are  configured incorrectly on the Web server.");
            defs.Add ("500,17", "The URL Authorization store for the page you requested cannot be found on the Web server, therefore your credentials cannot be verified.");
            defs.Add ("500,18", "URL Authorization store could not be opened");
            defs.Add ("500,19", "Bad file metadata");
            defs.Add ("500,100", ".asp ASP error");
            defs.Add ("501,*", "Not implemented");
            defs.Add ("502,*", "Bad gateway");
            return defs;
        }

        /// <summary>
        /// Get the custom error settings for this site
        /// </summary>
        /// <param name="index">site index</param>
        /// <returns>Custom errors hashtable for this site</returns>
        private Hashtable GetCustomErrorsForSite(int index)
        {
            string metabasepath = "IIS://localhost/w3svc/"+index+"/root";
            ArrayList al = m_eblib.GetMultiszProperty(metabasepath, "HTTPErrors");
            Hashtable ht = CustomErrorsArrayListToHashtable(al);
            return ht;
        }

        /// <summary>
        /// Get all custom errors for this site
        /// </summary>
        /// <param name="index">site index</param>
        /// <returns>Arraylist of custom errors for this site</returns>
        public ArrayList ListCustomErrors(int index)
        {
            // Get the defaults
            Hashtable defs = GetDefaultCustomErrors();

            // Get the site specifics
            Hashtable siteonly  = GetCustomErrorsForSite(index);
            
            // Merge them
            foreach (string k in defs.Keys)
            {
                string val = (string)defs[k];
                // Site entries get the default description appended. Codes only in the defaults
                // become "DEFAULT,,description", so each item returned reads like
                // "404,*,DEFAULT,,Not found".
                if (false==siteonly.Contains(k))
                {
                    siteonly.Add(k, "DEFAULT,,"+val);
                }else{
                    siteonly[k] = siteonly[k] + "," + val;
                }
            }
            return CustomErrorsHashtableToArrayList(siteonly);
           
        }
        
        /// <summary>
        /// Sets a Custom error to a given value. For example an url or a filepath
        /// </summary>
        /// <param name="index">Site index</param>
        /// <param name="errorcode">Http error code</param>
        /// <param name="newvalue">value that should go in moodifier,default type, path, default value</param>
        private void SetCustomError(int index, string errorcode, string newvalue)
        {
            Hashtable customerrors;
            customerrors = GetCustomErrorsForSite(index);
            // newvalue is "TYPE,path", for example "URL,/errors/404.htm", and errorcode is
            // "code,subcode". The whole HTTPErrors list is rewritten.
            customerrors[errorcode]=newvalue;

            string metabasepath;
            ArrayList customerrorsval = CustomErrorsHashtableToArrayList(customerrors);
            metabasepath = "IIS://localhost/w3svc/"+index+"/root";
            m_eblib.SetMultiszProperty(metabasepath, "HTTPErrors", customerrorsval);
        }

        /// <summary>
        /// Set the custom error value for a given site to use a URL
        /// </summary>
        /// <param name="index">Site index</param>
        /// <param name="errorcode">Http Error code</param>
        /// <param name="path">Actual virual directory name</param>
        /// <param name="domainfstpath">User's path from which he has logged-in</param>
        public void SetCustomErrorURL(int index, string errorcode,string path, string domainfstpath)
        {	
            // For "/errors/404.htm" the parent is "/errors", whose vdir Path is read. "404.htm" is
            // then checked as a file under that folder. A path without "/" makes LastIndexOf
            // return -1, and Substring throws.
            string parentpath = path.Substring(0,path.LastIndexOf("/"));
            if (parentpath.EndsWith("/"))
            {
                // A doubled slash before the file name, as in "/errors//404.htm", still resolves
                // to "/errors".
                parentpath = parentpath.Substring(0, parentpath.Length - 1);
            }
			string metapath		= "IIS://localhost/w3svc/" + index + "/root" + parentpath;
            string strpath;
            try 
            {
                strpath = (string)m_eblib.GetProperty (metapath,"Path");
            }catch{
                 throw new Exception("Invalid custom error URL specified");
            }
            
            // we should also support directories
            if (false == IsValidPath(strpath+path.Substring(path.LastIndexOf("/")), domainfstpath, true))
            {
                throw new Exception("Invalid custom error URL specified");
            }
            string newvalue = "URL,"+path;
            SetCustomError(index, errorcode, newvalue);
        }

        /// <summary>
        /// Get the custom error directory for all sites
        /// </summary>
        /// <returns>custom errors directory</returns>
        private string GetCustomErrorsDir()
        {
            string winroot = Environment.ExpandEnvironmentVariables("%WINDIR%");
            return winroot+@"\Help\iisHelp\common\";
        }

        /// <summary>
        /// Sets a custom error to a file
        /// </summary>
        /// <param name="index">Site index</param>
        /// <param name="errorcode">Http Error code</param>
        /// <param name="path">Full actual path to file</param>
        /// <param name="domainfstpath">User's path from which he has logged-in</param>
        public void SetCustomErrorFile(int index, string errorcode, string path, string domainfstpath, ref Hashtable ht) 
        {
            // Had to do this for viewing files in the custom errors directory
            if (path.StartsWith(c_systempath))
            {
                // "[System Path]\" selects the shared IIS help folder. Such files are validated
                // against that folder instead of the user's root, for example "[System
                // Path]\404b.htm" becomes "%WINDIR%\Help\iisHelp\common\404b.htm".
                path = path.Replace(c_systempath, GetCustomErrorsDir());
                if (false == IsValidPath(path, GetCustomErrorsDir(), true))
                {
                    throw new Exception(_("MSGID_WVH_33A7D967"));
                }
            }
            // we should also support directories
            else if (false ==IsValidPath(path, domainfstpath, true))
            {
                throw new Exception(_("MSGID_WVH_33A7D967"));
            }

            string newvalue = "FILE,"+path;
            SetCustomError(index, errorcode, newvalue);

			// pooltype must be a boxed int. For shared pools the pool identity differs from the
			// anonymous user, so it gets read and execute access on the file. The error mapping is
			// already written at this point.
			int pooltype = (int)ht["pooltype"];
			// A little bit of explicit permssions need to be granted here
			// If the site is a dedicated site then the anonymous user's permissions are already present on the file.
			// Hence the only change required is for the shared resellers.
			PermissionsInfo [] pinfos=new PermissionsInfo[1];
			if (pooltype == 0)
			{
				// This is a shared reseller.
				// which one is the pool that the shared reseller is using
				Hashtable poolproperties = GetApplicationPoolProperties(c_sharedpoolprefix + (string)ht["ResellerName"]);
				string poolidentityuser = (string)poolproperties["WAMUserName"];
				FSPermissions fsp = new FSPermissions();
				pinfos[0] = new PermissionsInfo(poolidentityuser,(AccessMask)(Ensure.Access.READ | Ensure.Access.EXECUTE));
				fsp.AddFSPermissions(path,false,pinfos);
				
			}

        }

        /// <summary>
        /// Create a custom error file
        /// </summary>
        /// <param name="path">Full path</param>
        /// <param name="fileName">Name of file including extension</param>
        /// <param name="fileData">Data that is to be stored in file</param>
        public void CreateCustomErrorFile(string path, string fileName, Byte[] fileData)
        {
            FileManager fileman = new FileManager();
            if (! fileman.ExistsDir(path))
            {
                fileman.CreateDir(path);
            }
            string fullpath = path + @"\" + fileName;
            // Existing files are never overwritten. The folder is created first when missing.
            if (File.Exists(fullpath))
            {
                throw new Exception("File Already Exist with this name.");
            }
            try
            {
                fileman.CreateFile(fullpath, fileData);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to create custom error file."+e.Message );
            }
        }

        /// <summary>
        /// Get the customerror given the site index and the error code
        /// </summary>
        /// <param name="index">site index</param>
        /// <param name="errorcode">Http errorcode</param>
        /// <returns>comma separated str of "errorcode,type,pathorurl,default"</returns>
        public string GetCustomError(int index, string errorcode)
        {
            // Get the individual host custom errors
            string errormesg;
            Hashtable siteersl = GetCustomErrorsForSite(index);
            Hashtable defaultersl = GetDefaultCustomErrors();

            /* 
             * CASE 1 : if site hashtable has errorcode , return it
             * CASE 2 : if site hashtable does not have errorcode, return default hashtable values
             */
            if(siteersl.Contains(errorcode))     //CASE - 1
            {
                errormesg = (string)siteersl[errorcode];
                string[] stringParser;
				string CustomErrorsDir = GetCustomErrorsDir();
                stringParser=errormesg.Split(new Char[]{','});
                
                // stringParser[1] is the path of a "TYPE,path" value. Files in the shared help
                // folder are returned in the "[System Path]\" form that SetCustomErrorFile
                // accepts, so the two round-trip.
                if(stringParser[1].ToUpper().StartsWith(CustomErrorsDir.ToUpper()))
                {
                    string sharedfilestr = c_systempath + (stringParser[1].Substring(CustomErrorsDir.Length));
                    errormesg= errorcode + "," + stringParser[0]+ "," + sharedfilestr + "," + defaultersl[errorcode];
                }
                else
                    errormesg=errorcode + ","+ siteersl[errorcode] + "," + defaultersl[errorcode];
            }
            else                                //CASE - 2
            {
                // An error code missing from the defaults yields an empty description, because the
                // Hashtable lookup returns null.
                errormesg=errorcode + ","+"DEFAULT,,"+defaultersl[errorcode];
            }
            return errormesg;
        }

        /// <summary>
        /// Remove a custom error from a given site
        /// </summary>
        /// <param name="index">Site index</param>
        /// <param name="errorcode">error code</param>
        public void RemoveCustomError(int index, string errorcode)
        {
            Hashtable customerrors;
            customerrors = GetCustomErrorsForSite(index);
            // Removing a code that is not set leaves the list unchanged, but it is still written
            // back.
            customerrors.Remove(errorcode);

            string metabasepath;
            ArrayList customerrorsval = CustomErrorsHashtableToArrayList(customerrors);
            metabasepath = "IIS://localhost/w3svc/" + index + "/root";
            m_eblib.SetMultiszProperty(metabasepath, "HTTPErrors", customerrorsval);
        }

        /// <summary>
        /// Register a component with with regsvr32. The argument required is an absolute path to the dll
        /// </summary>
        /// <param name="path">Absolute path to dll to be registered</param>
        /// <returns></returns>
        public bool RegisterComponent(string path)
        {
            bool bret = true;
            // -s suppresses regsvr32's dialog boxes, and the quotes keep paths with spaces as one
            // argument.
            string objects = " -s \"" + path + "\"";
            int iret;
            iret = m_eblib.Execute("regsvr32.exe", objects);

            // Only -99 from Execute counts as failure. Every other exit code, including regsvr32
            // error codes, returns true.
            if (iret == -99)
            {
                bret = false;
            }
            else
            {
                bret = true;
                return bret;
            }

            return bret;
        }

        /// <summary>
        /// Removes registration for a component. The argument required is an absolute path to the dll
        /// </summary>
        /// <param name="path">Absolute path to the dll whose registration should be removed</param>
        /// <returns></returns>
        public bool UnRegisterComponent(string path)
        {
            bool bret = true;
            string objects = " -s -u \"" + path + "\"";
            int iret;
            iret = m_eblib.Execute("regsvr32.exe", objects);

            if (iret == -99)
            {
                bret = false;
            }
            else
            {
                bret = true;
                return bret;
            }

            return bret;
        }

        public static string _(string str)
        {
            // Returns its argument unchanged, so the message IDs themselves become the exception
            // and log text.
            return str;
        }

        public ArrayList ListSubDomains(string subdomainlist)
        {
            ArrayList al = new ArrayList();
            
            if (""!=subdomainlist)
            {
                string [] subidarray = subdomainlist.Split(new Char[]{','});
                for(int i = 0; i < subidarray.Length; i++)
                {
                    string metapath		= "IIS://localhost/w3svc/"+subidarray[i];
                    string comment      = (string)m_eblib.GetProperty(metapath, "ServerComment");
                    // Each item is "id,ServerComment", for example "12,sub.mysite". An empty list
                    // string returns an empty list.
                    al.Add(subidarray[i]+","+comment);
                }
            }
            return al;
        }

        public void DeleteSubDomain(string metaid)
        {
            m_eblib.RemoveMetaObject(c_w3svcpath,metaid,"IIsWebServer");
        }

        public Hashtable GetApplicationPoolList()
        {
            ArrayList al = m_eblib.ListMetaObjects(c_apppoolspath,"IISApplicationPool");
            Hashtable ht = new Hashtable();

            for (int i = 0; i < al.Count; i++)
            {
                // Keys are 0 to n-1 in the order ListMetaObjects returned the pools.
                ht.Add(i, (string)al[i]);
            }
            return ht;
        }

        public Hashtable GetApplicationPoolProperties(string poolname)
		{
            string [] proppaths = new string[] {"AppPoolIdentityType",
                                                "IdleTimeout","AppPoolQueueLength",
                                                "CpuLimit", "CpuResetInterval",
                                                "CpuAction","PeriodicRestartTime",
                                                "PeriodicRestartRequests","PeriodicRestartMemory",
                                                "PeriodicRestartPrivateMemory","MaxProcesses",
                                                "WAMUserName"};

		
            Hashtable ht = m_eblib.GetMetaProperties("IIS://localhost/w3svc/AppPools/" + poolname, proppaths);

            string identityname;
            switch ((int)ht["AppPoolIdentityType"])
            {
                case 0:         // Local system
                    identityname = "Local System";
                    break;
                case 1:         // Local service
                    identityname = "Local Service";
                    break;
                case 2:         // Network Service
                    identityname = "Network Service";
                    break;
                case 3:         // configurable
                    identityname = (string)ht["WAMUserName"];
                    break;
                default:
                    identityname = "Unknown";
                    break;
            }

            ht.Add("PoolIdentity", identityname);

			// CpuLimit is stored in thousandths of a percent. Integer division gives whole
			// percent, for example 50000 gives 50 and 12500 gives 12. A limit under 1000 reads as
			// 0 and so as a disabled policy.
			int cpulimit = (int)ht["CpuLimit"];
			cpulimit = cpulimit/1000;
			ht["CpuLimit"]=cpulimit;

			// A stored 0 means the policy is off. SetApplicationPoolProperties writes 0 for each
			// policy that is switched off.
			ht.Add("IdleTimeoutPolicy",((int)ht["IdleTimeout"])==0?false:true);
			ht.Add("RequestQueuePolicy",((int)ht["AppPoolQueueLength"])==0?false:true);
			ht.Add("CpuPolicy",((int)ht["CpuLimit"])==0?false:true);
			ht.Add("RestartaftertimePolicy",((int)ht["PeriodicRestartTime"])==0?false:true);
			ht.Add("RestartafterrequestsPolicy",((int)ht["PeriodicRestartRequests"])==0?false:true);
			ht.Add("RestartvirtualmemoryPolicy",((int)ht["PeriodicRestartMemory"])==0?false:true);
			ht.Add("RestartphysicalmemoryPolicy",((int)ht["PeriodicRestartPrivateMemory"])==0?false:true);



			int numberofsites = 0;
			// Get the list of all the sites
			ArrayList arr = m_eblib.ListMetaObjects(c_w3svcpath, "IIsWebServer");

			for (int i = 0;i < arr.Count; i++)
			{
				// Only site ROOT nodes count. Vdirs under site 1 that use the same pool are not
				// included, and the comparison is case-sensitive.
				string appPoolID = (string)m_eblib.GetProperty("IIS://localhost/w3svc/" + (string)arr[i] + "/root", "AppPoolId");
				if (appPoolID == poolname)
					numberofsites++;
			}

			ht.Add("Numberofsites",numberofsites);
			return ht;
		}

		public void SetApplicationPoolProperties(string poolname, ref Hashtable props)
		{
			Hashtable newproperties = new Hashtable();

		
			// Every policy flag must be present as a bool, because a missing key unboxes null and
			// throws.
			newproperties["IdleTimeout"] = (((bool)props["IdleTimeoutPolicy"])==true)?props["IdleTimeout"]:0;
			newproperties["AppPoolQueueLength"] = (((bool)props["RequestQueuePolicy"])==true)?props["AppPoolQueueLength"]:0;
			// CpuLimit is accepted as any value Convert.ToInt32 handles, for example "50" is
			// stored as 50000. CpuResetInterval and CpuAction are written only when the policy is
			// on. Otherwise they keep their stored values.
			if (((bool)props["CpuPolicy"])==true)
			{
				int cpulimit = Convert.ToInt32(props["CpuLimit"]);
				cpulimit = cpulimit*1000;
				newproperties["CpuLimit"]=cpulimit;
				newproperties["CpuResetInterval"]=props["CpuResetInterval"];
				newproperties["CpuAction"]=props["CpuAction"];
			}
			else
			{
				newproperties["CpuLimit"]=0;
			}
			newproperties["PeriodicRestartTime"] = (((bool)props["RestartaftertimePolicy"])==true)?props["PeriodicRestartTime"]:0;
			newproperties["PeriodicRestartRequests"] = (((bool)props["RestartafterrequestsPolicy"])==true)?props["PeriodicRestartRequests"]:0;
			newproperties["PeriodicRestartMemory"] = (((bool)props["RestartvirtualmemoryPolicy"])==true)?props["PeriodicRestartMemory"]:0;
			newproperties["PeriodicRestartPrivateMemory"] = (((bool)props["RestartphysicalmemoryPolicy"])==true)?props["PeriodicRestartPrivateMemory"]:0;
			newproperties["MaxProcesses"] = props["MaxProcesses"];
			m_eblib.SetMetaProperties("IIS://localhost/w3svc/AppPools/" + poolname,newproperties);
		}

        /// <summary>
        /// This function basically inverts the deny bits and grants full permissions to an user on a file or a directory
        /// </summary>
        /// <param name="path">Full path to file or directory</param>
        /// <param name="owneruser">The user to whome the full permissions are to be given</param>
        /// <param name="anonymoususer">The user to whome the read permissions are to be given</param>
        /// <param name="filterlist">A list of filters which specifies the file extensions which should not be listed</param>
        public void SetUserPermissions(string path, string owneruser, string anonymoususer, string[] filterlist)
        {
            FSPermissions fsp = new FSPermissions();
            PermissionsInfo[] pinfos = new PermissionsInfo[2];
            // The anonymous user gets read and execute access, and the owner gets full access.
            pinfos[0]=new PermissionsInfo(anonymoususer, (AccessMask)(Ensure.Access.READ | Ensure.Access.EXECUTE));
            pinfos[1]=new PermissionsInfo(owneruser, (AccessMask)(Ensure.Access.FULL));
			fsp.AddFSPermissions(path,true,pinfos);
        }

        /// <summary>
        /// Create a per-user default page for a site
        /// </summary>
        /// <param name="path">path to page</param>
        /// <param name="sitename">sitename of user's website</param>
        /// <param name="cpurl">URL of this panel</param>
        private void CreateDefaultPageForUserSite(string path,string sitename,string cpurl)
        {
            // get the server ip
            // if it exists then use that to form the cp url
            // else use the current url itself as is
            if(GetIPAddress()!=null)
            {
                cpurl = GetIPAddress()+"/admin";
            }

            StreamWriter sw = new StreamWriter(path);
            sw.WriteLine("<!doctype HTML public \"-//W3C//DTD HTML 4.0 Frameset//EN\">");
            sw.WriteLine("<html><head><title>DefaultHomePage</title>");
            sw.WriteLine("<meta http-equiv=content-type content=\"text/html; charset=windows-1252\">");
            sw.WriteLine("<meta name=generator-major-version content=0.1>");
            sw.WriteLine("<meta name=generator-minor-version content=1>");
            sw.WriteLine("<meta name=filetype content=kadov>");
            sw.WriteLine("<meta name=filetype-version content=1>");
            sw.WriteLine("<meta name=page-count content=1>");
            sw.WriteLine("<meta name=layout-height content=1851>");
            sw.WriteLine("<meta name=layout-width content=504>");
            sw.WriteLine("</head>");
            sw.WriteLine("<body bgcolor=\"#FFFFFF\">");
            sw.WriteLine("<p><font color=\"#003366\"><b><font face=\"Arial, Helvetica, sans-serif\" size=4>Welcome to "+sitename+"!</font></b></font> </p>");
            sw.WriteLine("<p align=\"left\"><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2 color=\"#003366\">This is a place-holder for the "+sitename+" home page. </font></p>");
            sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=3 color=\"#003366\"><b><font face=\"Arial, Helvetica, sans-serif\"><br>");
            sw.WriteLine("If you are a user account holder:</font></b></font></p>");
            sw.WriteLine("<blockquote>");
            sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>");
            sw.WriteLine("<a href=\"https://"+cpurl+"\" target=\"_blank\">Log in to the User Administrator interface</a> to start managing your account (you might want to bookmark this link).</font></p>");
            sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Through the User Administrator interface you can:</font></p>");
            sw.WriteLine("<ul><li><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>View or change your account information</font></li>");
            sw.WriteLine("<li><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Back up and restore your files</font></li>");
            sw.WriteLine("<li><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Send and receive email messages (if enabled for your site)</font><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>");
            sw.WriteLine("</font></li></ul>");
            sw.WriteLine("</blockquote>");
            sw.WriteLine("<hr style=\"float: aligncenter; width: 50%;\"\talign=center width=66%>");
            sw.WriteLine("<p><strong style=\"font-weight: bold;\"><b><font face=\"Arial, Helvetica, sans-serif\" size=3 color=\"#003366\"><a name=Create></a>About Web</font></b></strong><b><strong><font face=\"Arial, Helvetica, sans-serif\" size=3 color=\"#003366\"> sites </font></strong></b></p>");
            sw.WriteLine("<blockquote>");
            sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>Web sites are servers connected to the Internet. On Web sites, you can publish Web pages in a format called HTML (Hyper Text Markup Language). Anyone with a computer connected to the Internet can view Web pages using programs called a browsers, such as Microsoft Internet Explorer or AOL/Netscape Navigator. You can also use Web sites to send and receive email over the Internet.</font></p>");
            sw.WriteLine("</blockquote>");
            sw.WriteLine("<p><strong style=\"font-weight: bold;\"><b><font face=\"Arial, Helvetica, sans-serif\" size=3 color=\"#003366\">Creating and publishing Web pages</font></b></strong></p>");
            sw.WriteLine("<blockquote>");
            sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2>The easiest way to create a Web page is to use a Web authoring-tool, also called an HTML-authoring tool. Some of the more common authoring tools are <a href=\"http://wp.netscape.com/communicator/composer/v4.0/index.html\" target=_blank style=\"font-size: 10pt;\">Composer</a>, which is free and available from Netscape, <a href=\"http://www.microsoft.com/frontpage/\" target=_blank style=\"font-size: 10pt;\">FrontPage</a>, which is available for purchase from Microsoft, and <a href=\"http://www.macromedia.com/software/dreamweaver/\" target=_blank style=\"font-size: 10pt;\">Dreamweaver</a>, which is available for purchase from Macromedia. <span class=expandtext>These tools write the HTML code for you as you compose your page. Using them is similar to using a word processor such as Microsoft Word. </span></font></p>");
            sw.WriteLine("<p><font face=\"Verdana, Arial, Helvetica, sans-serif\" size=2><span class=expandtext>");
            sw.WriteLine("As an alternative, you can create Web pages by writing the HTML code yourself in a text editor program such as Notepad. </span>Pointers to learning HTML include <a href=\"http://www.mcli.dist.maricopa.edu/tut/\" target=_blank>Writing HTML: A tutorial for creating Web pages</a>, <a href=\"http://hotwired.lycos.com/webmonkey/\" target=_blank>Web Monkey</a>, <a href=\"http://builder.com.com/\" target=_blank>CNET Web Builder</a>, <a href=\"http://htmlgoodies.earthweb.com/\" target=_blank>HTML Goodies</a>, <a href=\"http://info.med.yale.edu/caim/manual/contents.html\" target=_blank>Yale Web Style Guide</a>, and <a href=\"http://www.w3.org/MarkUp/\" target=_blank>W3C HTML Homepage</a>.</font></p>");
            sw.WriteLine("</blockquote>");
            sw.WriteLine("</body></html>");
            sw.Close();
        }
        
        /// <summary>
        /// Destroy a User's Site
        /// </summary>
        /// <param name="ht">Hash containing the userName and SiteIndex</param>
        public void DestroyW3SVCUser(ref Hashtable ht) 
        {
            // RootDir, userName, SiteIndex and AnonymousUserName are all required. SiteIndex may
            // be an int or a string, since it is read through ToString.
            string rootdir;
            string spec_userName;
            string specSiteIndex;
            string anonymoususername;
            
            rootdir = (string)ht["RootDir"];
            spec_userName = (string)ht["userName"];
            specSiteIndex = ht["SiteIndex"].ToString();
            anonymoususername = (string)ht["AnonymousUserName"];
            
            // Get rid of the virtual directory on the host or delete it's content
            string username          = spec_userName.Split(new char[]{'@'})[0].ToString();
           
            // Remove the virutal directory on the appropriate site.
            m_eblib.RemoveMetaObject("IIS://localhost/w3svc/" + specSiteIndex + "/ROOT", username, "IIsWebVirtualDir");

            CleanupUserDirs(spec_userName, anonymoususername, rootdir, username);
        }

        /// <summary>
        /// Get rid of the user's dirs on disk
        /// </summary>
        /// <param name="userName">User@sitename</param>
        /// <param name="AnonymousUserName">shortanonymoususername_of user</param>
        /// <param name="RootDir">Filesystem root of syste</param>
        /// <param name="ShortUserName">Shortusername of user</param>
        public void CleanupUserDirs(string userName, string AnonymousUserName, string RootDir, string ShortUserName)
        {
            // Get rid of the link
            m_eblib.DeleteLink(RootDir+@"\Users\" + userName + @"\wwwroot");

            // if there is an existing wwwroot within the users home dir then delete it
            string inetpubPath = RootDir + @"\inetpub\wwwroot\" + ShortUserName;
            if (Directory.Exists(inetpubPath))
            {
                Directory.Delete(inetpubPath,true);
            }

            DeleteIUserWebSite(AnonymousUserName);
        }

        /// <summary>
        /// Get the username part of a suplied upn
        /// </summary>
        /// <param name="UPNName"></param>
        /// <returns></returns>
        private string GetUserName(string UPNName)
        {
            string[] tokens = UPNName.Split('@');
            // Without an "@", the whole string is returned.
            return tokens[0];
        }

        /// <summary>
        /// Unlock a given user. This basically is accomplished by making accessread property of the ROOT directory true
        /// </summary>
        /// <param name="ht">userName and SiteIndex should be specified in Hashtable</param>
        public void StartW3SVCUser(ref Hashtable ht)
        {
            string userName				= (string)ht["userName"];
            string specSiteIndex		= ht["SiteIndex"].ToString();

            string metabasepath = "IIS://localhost/w3svc/" + specSiteIndex + "/ROOT/" + GetUserName(userName);

            // Locking and unlocking only toggle read access on the user's vdir. The vdir itself
            // stays.
            m_eblib.SetProperty(metabasepath, "accessread", true);
        }

        /// <summary>
        /// Lock a given user. This is accomplished by making accessread property of the ROOT directory false
        /// </summary>
        /// <param name="ht">userName and SiteIndex should be specified in Hashtable</param>
        public void StopW3SVCUser(ref Hashtable ht)
        {
            string userName				= (string)ht["userName"];
            string specSiteIndex		= ht["SiteIndex"].ToString();

            string metabasepath = "IIS://localhost/w3svc/" + specSiteIndex + "/ROOT/" + GetUserName(userName);
            m_eblib.SetProperty(metabasepath, "accessread", false);
        }

		public int GetSiteIndex(string servercomment)
        {
            try
            {
                // Get the list of sites
                ArrayList arr = m_eblib.ListMetaObjects(c_w3svcpath, "IIsWebServer");
                for (int i = 0;i < arr.Count; i++)
                {
                    string host = (string)m_eblib.GetProperty("IIS://localhost/w3svc/" + (string)arr[i], "ServerComment");
                    // The first site whose ServerComment matches exactly wins. Any metabase error
                    // also returns -1.
                    if (host == servercomment)
                        return System.Convert.ToInt32(arr[i]);
                }
            }
            catch{
                return -1;
            }
            return -1;
        }

        public string GetSiteName(int siteindex)
        {
            string sitename      = (string)m_eblib.GetProperty("IIS://localhost/w3svc/" + siteindex.ToString(), "ServerComment");
            return sitename;
        }
	}
	#endregion
}
