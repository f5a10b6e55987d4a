namespace Minonex.Services.msftpsvc.Backend
{
	using System;
	using System.Runtime.Remoting;
	using System.Security.Principal;

	using System.Collections;
	using System.Security.AccessControl;
	using System.Security.Cryptography;
	using System.IO;
	using Microsoft.Win32;
	using SyteFen;

	using Minonex.Services.msftpsvc.Remote;


	/// <summary>
	/// As a MarshalByRefObject, each instance can be called by reference across .NET Remoting.
	/// Every call on one instance uses the single m_eblib created in the constructor.
	/// </summary>
	public class msftpBackendServer : MarshalByRefObject, msftpRemotingInterface
	{
		/// <summary>
		/// Service name passed to m_eblib for the site ID search, for server bindings, and for
		/// starting and stopping a site instance.
		/// </summary>
		private const string c_servicename				= "msftpsvc";
		/// <summary>
		/// Parent metabase path under which each site object is created and removed, named by its
		/// numeric index.
		/// </summary>
		private const string c_msftppath				= @"IIS://localhost/msftpsvc";

		
		/// <summary>
		/// Root of default site 1. Non-IP-based sites and their users get a virtual directory here
		/// named after the account, and this directory's Path is the folder whose ACLs are changed
		/// for them. Several methods repeat this path as a literal, so changing the constant alone
		/// does not move those.
		/// </summary>
		private const string c_defaultftpsitepath		= @"IIS://localhost/msftpsvc/1/ROOT";


		/// <summary>
		/// Every anonymous account created by Provision joins this group. If joining fails, the
		/// account is deleted again.
		/// </summary>
		private const string c_anongroupname			= @"WVH_ANON_USERS_GROUP";

		/// <summary>
		/// Win32 user-account flags. CreateIUser ORs the two together, giving a normal account
		/// whose password does not expire.
		/// </summary>
		private const int UF_NORMAL_ACCOUNT				= 0x0200;
		private const int UF_DONT_EXPIRE_PASSWD			= 0x10000;

		private SyteFen.MinonexServiceBackend		m_eblib;

		public msftpBackendServer()
		{
			m_eblib		= new SyteFen.MinonexServiceBackend();
		}


		/// <summary>
		/// Runs the steps in a fixed order: anonymous account, group memberships, free site index,
		/// home directory, then the metabase site, bindings, ROOT directory, file system layout and
		/// start. Each step's failure handler undoes the steps before it. On success the method
		/// writes "Index" and "URL" into ht with Add and overwrites "Port", so ht must not already
		/// hold "Index" or "URL". A duplicate "Index" fails inside the slot step and is reported as
		/// no free slot.
		/// </summary>
		public void Provision(ref Hashtable ht)
		{
			int				index;
			string			strindex, serveroot,siteRoot;
			Hashtable		siteproperties		= null,
							virtdirproperties	= null;
			ArrayList		portsArrayList		= null;
			string			defaultport			= null;
			string			ipaddress			= null;
			bool			bipbased;
			string			sitename, domainshortname, anonuser, homedir, domainfstpath, admin,port;
			
			bool			bdefaultftpsite		=false;

			// The password is generated once, so the same value goes to both the new local account
			// and the site's AnonymousUserPass metabase property.
			string			AnonymousUserPass	= GenerateRandomPassword();
			// These reads sit outside any try block. A missing "IPBased" or "Port" key, or a
			// wrongly typed value, throws before anything has been created.
			anonuser							= (string)ht["AnonymousUserName"];
			sitename							= (string)ht["SiteName"];
			domainshortname						= (string)ht["ShortSiteName"];
			bipbased							= (bool)ht["IPBased"];
			ipaddress							= (string)ht["IPAddress"];
			homedir								= (string)ht["HomeDir"];
			domainfstpath						= (string)ht["DomainFSTPath"];
			admin								= (string)ht["AdminUserName"];
			port								= ht["Port"].ToString();
		

			// The original exception is discarded here, and callers see only the fixed message.
			try
			{
				CreateIUser(anonuser, AnonymousUserPass, sitename);
				m_eblib.AddUserToGroup(anonuser,@"Allusers@"+domainshortname);
			}
			catch
			{
				throw new Exception("Unable to create anonymous user for the ftp site");
			}

			try
			{
				m_eblib.AddUserToGroup(anonuser,c_anongroupname);
			}
			catch
			{
				DeleteIUser(anonuser);
				throw new Exception("Unable to add anonymous user to the group");
			}

			try
			{
				// Asks m_eblib for an unused IIsFtpServer index. The index becomes the metabase
				// object name, is returned to the caller, and sets the default port for non-IP
				// sites.
				index								= m_eblib.FindAvailableSiteID (c_servicename, "IIsFtpServer");
				ht.Add("Index", index);
				strindex							= index.ToString();

			}
			catch
			{
				DeleteIUser(anonuser);
				throw new Exception("Unable to get free slot for ftp site in metabase");
			}

			try
			{	
				// Once this succeeds, every later failure deletes the directory again in the outer
				// catch.
				m_eblib.CreateDirectory(homedir);
			}
			catch
			{
				DeleteIUser(anonuser);
				throw new Exception("Unable to create ftp root directory");
			}

			// A single try covers every remaining step. Its catch removes the metabase site,
			// removes the admin's virtual directory under site 1 if bdefaultftpsite is set,
			// deletes the account and home directory, and rethrows.
			try
			{	m_eblib.CreateMetaObject(c_msftppath, strindex, "IIsFtpServer");
				serveroot						= @"IIS://localhost/msftpsvc/" + strindex;
			    

				//set server properties

				siteproperties					= new Hashtable();
				FillSiteProperties (ref ht, ref siteproperties);
				siteproperties.Add("AnonymousUserPass"	, AnonymousUserPass);

				// MaxConnections = -1 will be converted into VerB string as "2000000001" 
				if(Convert.ToInt64(ht["MaxConnections"])==-1)
				{
					siteproperties["MaxConnections"]	= "2000000001";
				}

				

				m_eblib.SetMetaProperties(serveroot, siteproperties);

				// set server bindings. since this is the first time, they will be intialized.
				portsArrayList					= new ArrayList();
				// Bindings use the IIS "IP:port:hostheader" form. An IP-based site always binds
				// IPAddress on port 21 and reports port 21. Otherwise the IP is empty: port "0"
				// means pick one, so index 7 gives ":10007:" with ht["Port"] = 10007, and any
				// other port is used as given.
				if(bipbased)
				{
					portsArrayList.Add(ipaddress + ":" + "21" + ":");
					ht["Port"]=21;
				}
				else
				{
					if(port=="0")
					{
						int iPort			= 10000+index;
						portsArrayList.Add(":"+iPort.ToString()+":"); 
						ht["Port"]		= iPort;
					}
					else
						portsArrayList.Add(":"+port+":"); 
				}
				m_eblib.ArrayList2Bindings( c_servicename, 
											index,
											portsArrayList,
											"ServerBindings");

				//set virtual directory properties
				virtdirproperties				= new Hashtable();
				// The same property table (read/write flags and path = HomeDir) is used for this
				// site's ROOT and for the admin's virtual directory under site 1, so the two
				// match.
				FillVirtualDirProperties (ht, ref virtdirproperties);


				//createVirtualDir
				CreateVirtualDirectory(serveroot, "ROOT");
				siteRoot						= serveroot+@"/ROOT";
				m_eblib.SetMetaProperties(siteRoot, virtdirproperties);

				if(bipbased)
				{
					ht.Add("URL","ftp://"+sitename);
				}
				else
				{
					CreateVDUnderDefaultFTPSite(admin,virtdirproperties);
					bdefaultftpsite=true;	
					ht.Add("URL","ftp://"+sitename+":"+ht["Port"].ToString());
				}

				// ConfigureSite undoes its own directories and links before throwing. This
				// method's catch then removes the metabase site, account and home directory.
				ConfigureSite(domainfstpath, homedir, admin, anonuser, (string)ht["UploaderGrpName"], strindex);

				//remove read from the home directory for the site admins group
				string allUsers					= @"Admins@"+domainshortname;
				PermissionsInfo[] fspinfo		= new PermissionsInfo[1];
				FSPermissions fsperm			= new FSPermissions();
				fspinfo[0]						= new PermissionsInfo(allUsers, SyteFen.AccessMask.Read,
							SyteFen.InheritanceFlags.None, true);
				fsperm.RemoveFSPermissions(homedir,false,fspinfo);


				// The site is started only when m_eblib's status check on the msftpsvc service
				// returns true. Otherwise it is left configured but stopped.
				if (m_eblib.GetSCMServiceStatus("msftpsvc", 1))
				{
					try
					{
						Start(index);
					}
					catch(System.Exception e)
					{
						// throw an exception with some message telling the user that the
						// starting of the ftp site failed because it could not get the port
						// assigned.

						throw new Exception(string.Format("The port number [{0}] assigned to this site may already be in use. Please try again. Error : {1}", ht["Port"].ToString(), e.Message));
					}
				}

				// The return sits inside the try, so the catch below runs only on failure.
				return;
			}
			catch (Exception excep)
			{
				m_eblib.RemoveMetaObject(c_msftppath, strindex, "IIsFtpServer");
				if(bdefaultftpsite) DeleteVDUnderDefaultFTPSite(admin, false);
			
				DeleteIUser(anonuser);
				m_eblib.DeleteDir(homedir);
				throw new Exception(string.Format("Error : {0}", excep.Message));
			}
		}

		/// <summary>
		/// Applies only the keys present in ht, sorted into three groups: site-level properties,
		/// ROOT access flags, and a new binding. ht is not changed while its keys are enumerated.
		/// "URL" and "Port" are written only after the loop, so the enumeration stays valid.
		/// </summary>
		public void UpdateItems(ref Hashtable ht)
		{
			// the hashtable containing the changes
			Hashtable			SitePropertiesHT	= null;
			Hashtable			SiteAccessHT		= null;
			ArrayList			PortsHT				= null;

			//temp variables used to store one or two values
			int					index;
			string				siteFullName,port=null, ipaddress=null;

			string				strindex;
			bool				bipbased;
			bool				logChanged			= false;

			// "Index" and "IPBased" must be present as int and bool, or the casts throw before any
			// change is made.
			index						= (int)ht["Index"];
			strindex					= index.ToString();
			bipbased					= (bool)ht["IPBased"];

			//browse through hashtable identifying the changes and applying them
			SitePropertiesHT			= new Hashtable();
			SiteAccessHT				= new Hashtable();

			
			foreach(string key in ht.Keys)
			{
				switch (key)
				{
					case "MaxConnections":
						// Uses the same -1 to "2000000001" rule as Provision, so an unlimited
						// value is stored the same way after an update.
						if(Convert.ToInt64(ht["MaxConnections"]) == -1L)
						{
							SitePropertiesHT.Add("MaxConnections", "2000000001");
						}
						else
						{
						  SitePropertiesHT.Add("MaxConnections", ht["MaxConnections"]);
						}
						break;
			
					case "SiteLogs":
						// A bool becomes 1 or 0 for the site's log switch.
						SitePropertiesHT.Add("logtype", ((bool)ht["SiteLogs"]) ? 1 : 0);
						break;

					case "LogType": 
						SitePropertiesHT.Add("LogPluginClsid", m_eblib.GetLogModuleID((string)ht["LogType"],false));
						break;

					case "ConnectionTimeout": 
						SitePropertiesHT.Add("ConnectionTimeout", ht["ConnectionTimeout"]);
						break;

					case "GreetingMessage": 
						SitePropertiesHT.Add("GreetingMessage", ht["GreetingMessage"]);
						break;

					case "ExitMessage": 
						SitePropertiesHT.Add("ExitMessage", ht["ExitMessage"]);
						break;

					case "MaxClientsMessage": 
						SitePropertiesHT.Add("MaxClientsMessage", ht["MaxClientsMessage"]);
						break;

					case "AllowAnonymous": 
						SitePropertiesHT.Add("AllowAnonymous", ht["AllowAnonymous"]);
						break;

					// A "Port" key rebinds the site, and "IPAddress" must then be present even for
					// a non-IP site, because ToString is called on it. An IP-based site ignores
					// the given port and binds port 21.
					case "Port": 
						PortsHT				= new ArrayList();
						port				= ht["Port"].ToString();
						ipaddress			= ht["IPAddress"].ToString();

						if (bipbased)
						{
							PortsHT.Add(ipaddress + ":" + "21" + ":");
						}
						else
						{
							PortsHT.Add(":"+port+":");
						}
						break;
					// Access flags go to the site's ROOT. For non-IP sites they also go to the
					// admin's directory under site 1, so both stay in step.
					case "AccessRead": 
						SiteAccessHT.Add("AccessRead", ht["AccessRead"]);
						break;

					case "AccessWrite": 
						SiteAccessHT.Add("AccessWrite", ht["AccessWrite"]);
						break;

					case "UserIsolationMode": 
						SitePropertiesHT.Add("UserIsolationMode", ht["UserIsolationMode"]);
						break;

					// This key only sets a flag. The flag is acted on only when a "Port" key is
					// also present, because the removal below sits inside the bindings branch.
					case "ConvertToIPBased": 
						logChanged=true;
						break;

				} // switch
				
			} //end case statement
           
			if (SitePropertiesHT.Count>0)
			{
				siteFullName		= @"IIS://localhost/msftpsvc/" + strindex;               
				m_eblib.SetMetaProperties(siteFullName, SitePropertiesHT);
			}
			if (SiteAccessHT.Count>0)
			{
				siteFullName		= @"IIS://localhost/msftpsvc/" + strindex+"/ROOT";               
				m_eblib.SetMetaProperties(siteFullName, SiteAccessHT);
				if(!bipbased)
				{
					string userName = @"IIS://localhost/msftpsvc/1/ROOT/" + ht["AdminUserName"].ToString();   
					m_eblib.SetMetaProperties(userName, SiteAccessHT);
				}
			}
			if (PortsHT != null)
			{
				//set site's new bindings
				m_eblib.ArrayList2Bindings( c_servicename, 
											index,
											PortsHT,
											"ServerBindings");
				// The URL is added with Add after the bindings are already applied, so an existing
				// "URL" key makes the call throw at this point.
				string s=ht["SiteName"].ToString();
				if(bipbased)
				{
					ht.Add("URL", "ftp://"+s);
					ht["Port"]=21;
				}
				else
				{
					ht.Add("URL", "ftp://"+s+":"+port);
				}
                //Remove the admin's virtual directory under the default FTP site
				if (logChanged)
				{
					// Passing true also removes the admin's ACL entry on site 1's folder, not just
					// the metabase directory.
					DeleteVDUnderDefaultFTPSite(ht["AdminUserName"].ToString(),true);
				}
			}

			return;
		}


		/// <summary>
		/// Tears down in order: the admin's link, the metabase site, the directory under site 1
		/// (non-IP only), the anonymous account, the links inside the home directory, recursive
		/// deletion of the home directory and Users\Public, and finally the uploader group. Nothing
		/// is rolled back, so a failure stops the remaining steps. The exception is rethrown as a
		/// new Exception carrying only the message.
		/// </summary>
		public void Destroy(Hashtable ht)
		{
			int index				= (int)ht["Index"];
			string strindex			= index.ToString();
			string admin			= (string)ht["AdminUserName"];
			string usersdir			= (string)ht["DomainFSTPath"] + @"\Users";
			string userspub			= usersdir + @"\Public";
			string adminhome		= usersdir + @"\" + admin;
			string home				= (string)ht["HomeDir"];
			string LocalUser		= home + @"\LocalUser";
			bool   bipbased			= (bool)ht["IPBased"];

			try
			{
				m_eblib.DeleteLink(adminhome);
				m_eblib.RemoveMetaObject(c_msftppath, strindex, "IIsFtpServer");

				if(!bipbased)
				{
					// Delete VD under default ftp site
					DeleteVDUnderDefaultFTPSite(admin, false);
				}

				DeleteIUser((string)ht["AnonymousUserName"]);
				m_eblib.DeleteLink(LocalUser);
				m_eblib.DeleteLink(home + @"\wwwroot");
				m_eblib.DeleteLink(home + @"\logfiles");
				System.IO.Directory.Delete(home,true);
				System.IO.Directory.Delete(userspub,true);

				m_eblib.DeleteGroup((string)ht["UploaderGrpName"]);
			}
			catch(System.Exception e)
			{
				throw new Exception(e.Message);
			}

			return;
		}


		/// <summary>
		/// Starts the instance with no ACL change. Provision uses this overload right after
		/// creating a site.
		/// </summary>
		public void Start(int index)
		{
			m_eblib.StartServiceInstance(c_servicename, index);
		}

		/// <summary>
		/// For non-IP sites, removes from site 1's folder the same AllusersGroup Read entry that
		/// Stop adds, and then starts the instance. Start and Stop therefore undo each other's ACL
		/// change.
		/// </summary>
		public void Start(Hashtable ht)
		{
			int index				= (int)ht["Index"];
			bool bipbased			= (bool)ht["IPBased"];
			
			//Set permissions on the default FTP site's path
			if (!bipbased)
			{
				string path			= (string)m_eblib.GetProperty(@"IIS://localhost/msftpsvc/1/ROOT", "Path");
				string allUsers		= (string)ht["AllusersGroup"];
				PermissionsInfo[] fspinfo	= new PermissionsInfo[1];
				FSPermissions fsperm = new FSPermissions();
				fspinfo[0] = new PermissionsInfo(allUsers,
					SyteFen.AccessMask.Read,
					SyteFen.InheritanceFlags.None, true);
				fsperm.RemoveFSPermissions(path,false,fspinfo);
			}

			m_eblib.StartServiceInstance(c_servicename, index);
		}

		public void Stop(Hashtable ht)
		{
			int index				= (int)ht["Index"];
			bool bipbased			= (bool)ht["IPBased"];
			
			
			if (!bipbased)
			{
				// deny public read on the default FTP site
				string path			= (string)m_eblib.GetProperty(@"IIS://localhost/msftpsvc/1/ROOT", "Path");
				string allUsers		= (string)ht["AllusersGroup"];
				PermissionsInfo[] fspinfo	= new PermissionsInfo[1];
				FSPermissions fsperm = new FSPermissions();
				fspinfo[0] = new PermissionsInfo(allUsers,
					SyteFen.AccessMask.Read,
					SyteFen.InheritanceFlags.None, true);
				fsperm.AddFSPermissions (path, false, fspinfo);
			}
			m_eblib.StopServiceInstance(c_servicename, index);
		}
        

		/// <summary>
		/// Adds or removes a single non-inherited Traverse entry for username on path. The
		/// user-level start, stop, provision and destroy methods call this with ht["Homedir"]. That
		/// key is spelled differently from "HomeDir", and Hashtable keys are case-sensitive.
		/// </summary>
		public void SetUserPermissions(string path, string username,  bool bEnable)
		{
			PermissionsInfo[] permInfo = new PermissionsInfo[1];
			FSPermissions fsPerm = new FSPermissions();

			permInfo[0] = new PermissionsInfo(username, SyteFen.AccessMask.Traverse,
							 SyteFen.InheritanceFlags.None, false);

			if (bEnable)
				fsPerm.AddFSPermissions(path, false, permInfo);
			else
				fsPerm.RemoveFSPermissions(path, false, permInfo);
		}

		/// <summary>
		/// Creates the user's virtual directory under the site ROOT, sets its properties, and
		/// grants Traverse on the site home directory. Non-IP sites also get a matching directory
		/// under site 1. If ht["ContentUploader"] is true, upload access is set up. Failures in the
		/// middle steps remove the virtual directory already created.
		/// </summary>
		public void UserProvision(Hashtable ht)
		{
			int				siteId			= (int) ht["Index"];
			string			strSiteId		= siteId.ToString();
			string			strUserName		= (string)ht["UserName"];
			string			strHomeDir		= (string)ht["UserHomeDir"];
			bool			bipbased		= (bool)ht["IPBased"];
			
			bool			bdefaultftpsite	= false;
			
			string			serviceFullName	= @"IIS://localhost/msftpsvc/" + strSiteId + @"/ROOT";

			//VD like new/createSite

			try
			{
				CreateVirtualDirectory(serviceFullName, strUserName);
			}
			catch
			{
				throw new Exception ("Unable to create virtual directory");
			}


			//set virtual directory properties
			
			string		userFullName		= serviceFullName + @"/" + strUserName;
			Hashtable   virtdirproperties	= new Hashtable();
			
			virtdirproperties.Add("AccessRead"	, ht["AccessRead"]);
			virtdirproperties.Add("AccessWrite"	, ht["AccessWrite"]);
			// The flag is inverted: SiteLogs true stores DontLog 0, and false stores DontLog 1.
			virtdirproperties.Add("DontLog"		, ((bool)ht["SiteLogs"])?0:1);
			virtdirproperties.Add("path"		, strHomeDir);

			try
			{
				m_eblib.SetMetaProperties(userFullName, virtdirproperties);
			}
			catch
			{
				m_eblib.RemoveMetaObject(serviceFullName,strUserName,@"IIsFtpVirtualDir");
				throw new Exception("Unable to set properties for virtual directory");
			}

			//our method of setting user permissions
			try
			{
				SetUserPermissions((string)ht["Homedir"], strUserName, true);
			}
			catch
			{
				m_eblib.RemoveMetaObject(serviceFullName ,strUserName, @"IIsFtpVirtualDir");
				throw new Exception("Unable to set permissions on ftproot directory");
			}


			if(!bipbased)
			{
				//do the other virtual dir in the default ftp site
				CreateVDUnderDefaultFTPSite (strUserName, virtdirproperties);
				bdefaultftpsite								= true;
			}
			//Enable Uploader if necessary
			if (((bool)ht["ContentUploader"]) == true)
			{
				try		
				{
					EnableUploader(strUserName, (string)ht["UploaderGrpName"],
						(string)ht["DomainFSTPath"], strHomeDir);
				}
				catch
				{
					if(bdefaultftpsite) DeleteVDUnderDefaultFTPSite(strUserName, false);

					m_eblib.RemoveMetaObject(serviceFullName, strUserName, @"IIsFtpVirtualDir");
					throw new Exception("Unable to enable ability to upload content to main site");
				}
			}
		}

		/// <summary>
		/// Undoes UserProvision in reverse order. DisableUploader is called whether or not
		/// uploading was ever enabled for this user.
		/// </summary>
		public void UserDestroy(Hashtable ht)
		{
			int siteId				= (int) ht["Index"];

			string strSiteId		= siteId.ToString();
			string strUserName		= (string)ht["UserName"];
			bool   bipbased			= (bool)ht["IPBased"];

			string serviceFullName	= @"IIS://localhost/msftpsvc/" + strSiteId + @"/ROOT";

			m_eblib.RemoveMetaObject(serviceFullName, strUserName, @"IIsFtpVirtualDir");
			if(!bipbased)
			{
				// Delete VD under default ftp site
				DeleteVDUnderDefaultFTPSite(strUserName, false);
			}

			SetUserPermissions((string)ht["Homedir"], strUserName, false);

			// Disable Uploader if necessary
			DisableUploader(strUserName, (string)ht["UploaderGrpName"],
				(string)ht["UserHomeDir"]);
		}

		/// <summary>
		/// Only "UserLog", "AccessRead" and "AccessWrite" change the user's virtual directory.
		/// "UserLog" is inverted into DontLog, as in UserProvision. A "ContentUploader" key enables
		/// or disables uploading according to its bool value.
		/// </summary>
		public void UserUpdateItems(Hashtable ht)
		{
			bool				toggleContentUploader = false;
			Hashtable VDHT;
			//hashtable of the properties that need to be changed
			VDHT					= new Hashtable();

			int index				= (int)ht["Index"];
			string strIndex 		= index.ToString();
			string strUserName 		= (string)ht["UserName"];
			string usergroup		= (string)ht["UploaderGrpName"];
			string userhome			= (string)ht["UserHomeDir"];


			foreach(string key in ht.Keys)
			  {  
				switch(key)
				{
					case "UserLog"          : VDHT.Add("DontLog", ((bool)ht["UserLog"])?0:1); break;
					case "AccessRead"		: VDHT.Add("AccessRead", ht["AccessRead"]); break;
					case "AccessWrite"		: VDHT.Add("AccessWrite", ht["AccessWrite"]); break;
					case "ContentUploader"	: toggleContentUploader = true; break;
                    
				}
			  } //end case statement

			if (VDHT.Count>0)
			{
				string path = @"IIS://localhost/msftpsvc/" + strIndex + @"/ROOT/" + strUserName;
				m_eblib.SetMetaProperties(path, VDHT);
			}
			if (toggleContentUploader)
			{
				if((bool)ht["ContentUploader"])
				{
					// enable
					EnableUploader(strUserName, usergroup, (string)ht["DomainFSTPath"],
						userhome);
				}
				else
				{
					// disable
					DisableUploader(strUserName, usergroup, userhome);
				}
			}
		}


		/// <summary>
		/// Stopping a user only removes the Traverse entry on the site home directory, and the
		/// virtual directory stays in place. UserStart adds the entry back.
		/// </summary>
		public void UserStop(Hashtable ht)
		{
			SetUserPermissions((string)ht["Homedir"], (string)ht["UserName"], false);

			return;
		}

		public void UserStart(Hashtable ht)
		{
			SetUserPermissions((string)ht["Homedir"], (string)ht["UserName"], true);

			return;
		}

		// helper functions **************************
		private void CreateIUser(string AnonymousUserName, string AnonymousUserPass, string SiteName)
		{
			try
			{
				string sComment		= string.Format("FTP Visitor : site {0}", SiteName);
				m_eblib.CreateUser(AnonymousUserName, AnonymousUserPass, sComment,
									UF_DONT_EXPIRE_PASSWD|UF_NORMAL_ACCOUNT);
			}
			catch
			{
				throw new Exception();
			}
			return;
		}

		private void DeleteIUser(string AnonymousUserName)
		{
			m_eblib.DeleteUser(AnonymousUserName);
		}


		/// <summary>
		/// Copies request keys into metabase property names. Hashtable's indexer returns null for
		/// absent keys, and those are added as null values. "SiteLogs" must be a bool, though, or
		/// the cast throws. The metabase "LogType" property is filled from "SiteLogs", while ht's
		/// own "LogType" key selects the logging plugin.
		/// </summary>
		private void FillSiteProperties(ref System.Collections.Hashtable ht, ref Hashtable siteproperties)
		{
			siteproperties.Add("ServerComment"		, (string)ht["SiteName"]);
			siteproperties.Add("AllowAnonymous"		, ht["AllowAnonymous"]);
			siteproperties.Add("ConnectionTimeout"	, ht["ConnectionTimeout"]);
			siteproperties.Add("ExitMessage"		, ht["ExitMessage"]);
			siteproperties.Add("GreetingMessage"	, ht["GreetingMessage"]);
			siteproperties.Add("LogType"			, ((bool)ht["SiteLogs"])?1:0);
			siteproperties.Add("MaxClientsMessage"	, ht["MaxClientsMessage"]);
			siteproperties.Add("MaxConnections"		, ht["MaxConnections"]);
			siteproperties.Add("UserIsolationMode",ht["UserIsolationMode"]);
			siteproperties.Add("LogFileDirectory", ht["LogFileDirectory"]);

			//Set the default log mod
			siteproperties.Add ("LogPluginClsid",
				m_eblib.GetLogModuleID((string)ht["LogType"],false));

			//Default Settings for Log Module and Schedule
			siteproperties.Add ("LogFilePeriod",1);
			siteproperties.Add ("LogFileTruncateSize",19922944);
			siteproperties.Add ("LogFileLocaltimeRollover",0);

			siteproperties.Add ("LogExtFileReferer", true);
			siteproperties.Add ("LogExtFileBytesSent", true);
			siteproperties.Add ("LogExtFileBytesRecv", true);

			siteproperties.Add("AnonymousUserName", ht["AnonymousUserName"]);
			return;
		}


		/// <summary>
		/// Reads "AccessRead", "AccessWrite" and "HomeDir". Callers that build the path themselves
		/// add "HomeDir" to ht first.
		/// </summary>
		private void FillVirtualDirProperties(Hashtable ht, ref Hashtable virtdirproperties)
		{
			virtdirproperties.Add("AccessRead"	, ht["AccessRead"]);
			virtdirproperties.Add("AccessWrite"	, ht["AccessWrite"]);
			virtdirproperties.Add("path"		, ht["HomeDir"]);
		}



		/// <summary>
		/// Creates the directory object, then sets only its path property.
		/// </summary>
		private void CreateVirtualDirectory(string parent, string name, string path)
		{

			CreateVirtualDirectory(parent,name);

			string virtdirpath	= parent + @"/" + name;

			m_eblib.SetProperty(virtdirpath, "path", path);

			return;
		}

		/// <summary>
		/// Creates an empty IIsFtpVirtualDir object. The caller sets its properties afterwards.
		/// </summary>
		private void CreateVirtualDirectory(string parent, string name)
		{
			m_eblib.CreateMetaObject(parent, name, "IIsFtpVirtualDir");

			return;
		}

		/// <summary>
		/// Grants three entries in turn, reusing one array slot. The anonymous account gets Read
		/// and Execute on Inetpub\ftproot and container-inherited Traverse on Users\Public, and the
		/// uploader group gets an entry on Inetpub\wwwroot.
		/// </summary>
		public void SetSitePermissions(string domainfstpath, string anonuser, string uploadergrpname)
		{
			PermissionsInfo[] fsPerm 	= new PermissionsInfo[1];
			FSPermissions fsPermAccess 	= new FSPermissions();

			//anonymous access permissions on inetpub/ftproot
			fsPerm[0]					= new PermissionsInfo(anonuser, SyteFen.AccessMask.Read |
				SyteFen.AccessMask.Execute, SyteFen.InheritanceFlags.None, false);
			fsPermAccess.AddFSPermissions (domainfstpath + @"\Inetpub\ftproot",false,fsPerm);

			//anonymous traverse access to Users/Public folder (inherit);
			fsPerm[0]					= new PermissionsInfo(anonuser, SyteFen.AccessMask.Traverse,
				SyteFen.InheritanceFlags.ContainerInherit, false);
			fsPermAccess.AddFSPermissions (domainfstpath + @"\Users\Public" ,true, fsPerm);
			
			//Uploaders for wwwroot (read+write)
			fsPerm[0]					= new PermissionsInfo(uploadergrpname);
			fsPermAccess.AddFSPermissions (domainfstpath + @"\Inetpub\wwwroot",true, fsPerm);

			return;
		}

		/// <summary>
		/// Builds the site's file system layout. Users\Public is always created, while wwwroot and
		/// LogFiles are created only if missing. Because only created entries are recorded in
		/// dstructure, DeleteDirectories on failure removes just what this call created. Links are
		/// then made: the home directory's wwwroot and logfiles, LocalUser to Users, and
		/// Users\&lt;admin&gt; to the home directory. Each later failure undoes the links and
		/// directories made before it.
		/// </summary>
		private void ConfigureSite(string domainfstpath, string homedir, string adminname, string anonuser, string uploadergrpname, string index)
		{
			// Create dirs

			string users=domainfstpath + @"\Users";
			string userspub=users + @"\Public";
			string LocalUser=homedir + @"\LocalUser";
			string adminhome=users + @"\" + adminname;
			string wwwroot=domainfstpath + @"\Inetpub\wwwroot";
			string logfiles=domainfstpath + @"\LogFiles";

			Hashtable dstructure=new Hashtable();
			dstructure.Add("anonymous", userspub);
			if (!m_eblib.ExistsDir(wwwroot))
				dstructure.Add("wwwroot", wwwroot);
			if (!m_eblib.ExistsDir(logfiles))
				dstructure.Add("logfiles", logfiles);

			try
			{
				m_eblib.CreateDirectories(dstructure);
			}
			catch
			{
				throw new Exception ("Unable to create file system");
			}

			try
			{
				m_eblib.CreateLink (homedir + @"\wwwroot", wwwroot);
				m_eblib.CreateLink (homedir + @"\logfiles", logfiles);
			}
			catch
			{
				m_eblib.DeleteDirectories(dstructure);
				throw new Exception ("Unable to create links for wwwroot and logfiles path");
			}

			try
			{
				m_eblib.CreateLink(LocalUser, users);
			}
			catch
			{
				m_eblib.DeleteDirectories(dstructure);
				throw new Exception ("Unable to create link to Users path");
			}
			try
			{
				m_eblib.CreateLink(adminhome, homedir);
			}
			catch
			{
				m_eblib.DeleteLink(LocalUser);
				m_eblib.DeleteDirectories(dstructure);
				throw new Exception ("Unable to create link for admin user");
			}
			try
			{
				// Create VDs in the main site
				string remserver		= @"IIS://localhost/msftpsvc/" + index + @"/ROOT";

				// Virtual dir for anon user
				CreateVirtualDirectory(remserver, "anonymous", userspub);
			}
			catch
			{
				m_eblib.DeleteLink(LocalUser);
				m_eblib.DeleteLink(adminhome);
				m_eblib.DeleteDirectories(dstructure);
				throw new Exception("Unable to create virtual directories");
			}
			try
			{
				m_eblib.CreateGroup (uploadergrpname, "Uploaders for FTP site");
			}
			catch
			{
				m_eblib.DeleteLink(LocalUser);
				m_eblib.DeleteLink(adminhome);
				m_eblib.DeleteDirectories(dstructure);
				throw new Exception("Unable to create virtual directories");
			}
			
			try
			{
				SetSitePermissions(domainfstpath, anonuser, uploadergrpname);
			}
			catch
			{
				m_eblib.DeleteLink(LocalUser);
				m_eblib.DeleteLink(adminhome);
				m_eblib.DeleteDirectories(dstructure);
				throw new Exception("Unable to set permissions on file system");
			}
			
		}

		//function to add user to the uploader's group for the site
		private void EnableUploader(string username, string groupname, string domainfstpath, string userdir)
		{
			m_eblib.AddUserToGroup (username, groupname);
			
			//as admin, create link to domain wwwroot

			m_eblib.CreateLink(userdir + @"\sitewwwroot", domainfstpath + @"\Inetpub\wwwroot");
		}
		//function to remove user frome the uploader's group for the site
		public void DisableUploader(string username, string groupname, string userdir)
		{
			m_eblib.DeleteUserFromGroup (username, groupname);

			//remove the link to domain wwwroot
			m_eblib.DeleteLink (userdir + @"\sitewwwroot");
		}

		/// <summary>
		/// Creates or reuses a virtual directory under site 1, overwrites its properties, and
		/// grants the account of the same name Traverse on site 1's folder.
		/// </summary>
		private void CreateVDUnderDefaultFTPSite(string name, Hashtable virtdirproperties)
		{
			try
			{
				CreateVirtualDirectory(c_defaultftpsitepath, name);
			}
			catch(System.Runtime.InteropServices.COMException e)
			{
				// COMException.ErrorCode is a signed int, so it is widened and masked to its
				// unsigned 32-bit value. Without the mask, a negative code could never equal the
				// unsigned hex constant. That one code is tolerated, while any other COM error or
				// non-COM exception propagates.
				if((e.ErrorCode & 0xffffffffL) != 0x800700B7)
				{
					throw;
				}
			}

			// VD already exists
			string serviceFullName= @"IIS://localhost/msftpsvc/1/ROOT/" + name; 

			//set virtual directory properties
			m_eblib.SetMetaProperties(serviceFullName, virtdirproperties);

			string fullpath			= (string)m_eblib.GetProperty(c_defaultftpsitepath, "Path");


			//set access permissions
			PermissionsInfo[] fsPerm 	= new PermissionsInfo[1];
			FSPermissions fsPermAccess 	= new FSPermissions();

			fsPerm[0]					= new PermissionsInfo(name,SyteFen.AccessMask.Traverse,
										  SyteFen.InheritanceFlags.None, false);


			fsPermAccess.AddFSPermissions (fullpath ,false,fsPerm);
		}

		/// <summary>
		/// Every exception is swallowed, so Destroy, UserDestroy and the rollback paths continue
		/// even when the directory or ACL entry is already gone.
		/// </summary>
		public void DeleteVDUnderDefaultFTPSite(string name, bool bremoveperm)
		{
			try
			{
				m_eblib.RemoveMetaObject(c_defaultftpsitepath, name, "IIsFtpVirtualDir");
				if(bremoveperm)
				{
					string fullpath			= (string)m_eblib.GetProperty(c_defaultftpsitepath, "Path");
					PermissionsInfo[] fsPerm 	= new PermissionsInfo[1];
					FSPermissions fsPermAccess 	= new FSPermissions();
					fsPerm[0]					= new PermissionsInfo(name);
					fsPermAccess.RemoveFSPermissions(fullpath, false, fsPerm);
				}
			}
			catch
			{}

		}

		/// <summary>
		/// Draws four random bytes and clears the sign bit, giving 0 to 2147483647 as a decimal
		/// string. For example, bytes reading as 0xFFFFFFFB give 0x7FFFFFFB, which is "2147483643".
		/// </summary>
		private string GenerateRandomPassword()
		{
			byte[] bytes		= new byte[4];
			using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
			{
				rng.GetBytes(bytes);
			}
			int i				= BitConverter.ToInt32(bytes, 0) & 0x7fffffff;
			return i.ToString();
		}
		#region VIR_DIR

		/// <summary>
		/// Names longer than 255 characters are rejected. The content path is DomainFSTPath + "\" +
		/// Path and must pass m_eblib's existence check. The parent is ".../&lt;Index&gt;/root" +
		/// ParentPath, so ParentPath is empty or starts with "/". For example, ParentPath "/docs"
		/// and Name "img" give .../7/root/docs/img. "HomeDir" is added to ht, so it must not
		/// already be there.
		/// </summary>
		public void CreateVirtualDirectory(Hashtable ht)
		{

			string vDirName = ht["Name"].ToString();
			if(vDirName.Length > 255)
			{
				
				string cmdNameExceedsMaxLength = "Virtual directory name exceeds the maximim limit of 255 characters.";
				throw new Exception(cmdNameExceedsMaxLength);
			}

			string						domainfstpath	= (string)ht["DomainFSTPath"];

			string fstpath = domainfstpath + @"\" + ht["Path"];
			if (m_eblib.IsExistingFSPath(fstpath, domainfstpath, false, true))
			{
				string parentpath					= @"IIS://localhost/msftpsvc/" + ht["Index"].ToString()
													+ @"/root" + ht["ParentPath"].ToString();
				ht.Add("HomeDir", fstpath);

				//set virtual directory properties
				Hashtable virtdirproperties			= new Hashtable();
				FillVirtualDirProperties (ht, ref virtdirproperties);

				//createVirtualDir
				CreateVirtualDirectory(parentpath, vDirName);
				string siteRoot						= parentpath + @"/" + vDirName;
				m_eblib.SetMetaProperties(siteRoot, virtdirproperties);
			}
			else
			{
				throw new Exception("The specified content directory does not exist.");
			}
			return;
		}

		public void RemoveVirtualDirectory(int index, string parentpath, string name)
		{
			// Path building matches CreateVirtualDirectory(ht), so parentpath is empty or starts
			// with "/".
			string remserver		= @"IIS://localhost/msftpsvc/" + index + @"/root" + parentpath;

			m_eblib.RemoveMetaObject(remserver, name, "IIsFtpVirtualDir");
			return;
		}

		/// <summary>
		/// Lists the virtual directories directly under curdir and returns name to path relative to
		/// domainfstroot. Paths are normalised with GetFullPath and compared case-insensitively,
		/// and directories outside the root are left out. For example, root "D:\S" with path
		/// "D:\S\docs" gives "\docs", and a path equal to the root gives "\".
		/// </summary>
		public Hashtable ListVirtualDirectory(int index, string curdir,
				string domainfstroot)
		{
			// Get the list of VDs under the current VD
			string remserver;
			remserver		= @"IIS://localhost/msftpsvc/" + index + @"/root" + curdir;
			ArrayList vdlist;
			vdlist			= m_eblib.ListMetaObjects(remserver,
				                     "IIsFtpVirtualDir");

			// Get the path of each of the VDs relative to the domain root
			Hashtable vdhash	= new Hashtable(vdlist.Count);
			for (int i = 0; i < vdlist.Count; i++)
			{
				string path	= (string)m_eblib.GetProperty(remserver + @"/"
					+ vdlist[i], "path");
				string fullpath = System.IO.Path.GetFullPath(path);

				if (fullpath.ToUpper().StartsWith(domainfstroot.ToUpper()))
				{
					string relpath = fullpath.Remove(0, domainfstroot.Length);
					if (relpath == "")
						relpath = @"\";
					vdhash.Add(vdlist[i], relpath);
				}
			}

			return vdhash;
		}

		/// <summary>
		/// Returns the directory's full path and access flags. The casts throw if either flag is
		/// not stored as a bool.
		/// </summary>
		public Hashtable GetVirtualDirectoryPath(int index, string parentPath, string name)
		{
			string	remserver;
			string	FilePath;
			bool	AccessRead, AccessWrite;
			Hashtable tvdr;

			remserver		= @"IIS://localhost/msftpsvc/" + index 
							+ @"/root" + parentPath + @"/" + name;

			FilePath		= (string)m_eblib.GetProperty(remserver, "Path");
			FilePath		= System.IO.Path.GetFullPath(FilePath);

			AccessRead		= (bool) m_eblib.GetProperty(remserver, "AccessRead");
			AccessWrite		= (bool) m_eblib.GetProperty(remserver, "AccessWrite");

			tvdr			= new Hashtable(3);
			tvdr.Add("Path", FilePath);
			tvdr.Add("AccessRead", AccessRead);
			tvdr.Add("AccessWrite", AccessWrite);

			return tvdr;
		}

		/// <summary>
		/// Unlike CreateVirtualDirectory(ht), the metabase path here is ".../root" + Name, so Name
		/// must carry the full path from root, such as "/docs/img". Only the read/write flags and
		/// path are rewritten, and ht must not already hold "HomeDir".
		/// </summary>
		public void SetVirtualDirectoryPath(Hashtable ht)
		{
			string vDirName = ht["Name"].ToString();
			if(vDirName.Length > 255)
			{
				
				string cmdNameExceedsMaxLength = "Virtual directory name exceeds the maximim limit of 255 characters.";
				throw new Exception(cmdNameExceedsMaxLength);
			}

			string domainfstpath = (string)ht["DomainFSTPath"];
			string homedir = domainfstpath + "\\" + ht["Path"];

			if(m_eblib.IsExistingFSPath(homedir, domainfstpath, false, true))
			{
				string remserver		= @"IIS://localhost/msftpsvc/" + ht["Index"].ToString() + @"/root"
													+ vDirName;
				ht.Add("HomeDir", homedir);

				//set virtual directory properties
				Hashtable virtdirproperties			= new Hashtable();
				FillVirtualDirProperties (ht, ref virtdirproperties);
				m_eblib.SetMetaProperties(remserver, virtdirproperties);
			}
			else
			{
				throw new Exception("The specified content directory does not exist.");
			}
		}
		#endregion

		/// <summary>
		/// Writes every entry of ht to the site object, so the caller chooses the property names.
		/// </summary>
		public void SetLogSchedule(int index, Hashtable ht)
		{
			string remserver			= @"IIS://localhost/msftpsvc/" + index;
			m_eblib.SetMetaProperties(remserver, ht);
		}

		/// <summary>
		/// The value must be stored as an int, or the cast throws InvalidCastException.
		/// </summary>
		public int GetLogScheduleProperty(int index, string propertyname)
		{
			string remserver			= @"IIS://localhost/msftpsvc/" + index;
			return (int)m_eblib.GetProperty(remserver, propertyname);
		}
	}
}
