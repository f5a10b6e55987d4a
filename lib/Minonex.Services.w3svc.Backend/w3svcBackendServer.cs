using System;
using System.Collections;

namespace Minonex.Services.w3svc.Backend
{
	/// <summary>
	/// The half of w3svcBackendServer that 066's file lacks: whether an application pool is in the
	/// metabase, moving a reseller's sites from a site's dedicated pool back to the reseller's
	/// shared pool (the reverse of ConvertFromSharedPoolToDedicatedPool), and a user's web folder
	/// (the reverse of CleanupUserDirs).
	/// </summary>
	public partial class w3svcBackendServer
	{
		/// <summary>
		/// Makes a user's web folder in the site's web (RootDir\inetpub\wwwroot\ShortUserName, where
		/// FrontPage makes the user's subweb: the site's Inetpub answers to the lower-case name that FrontPage's and this
		/// user's classes write), with its default page, the user's anonymous account (read on the folder, the user
		/// full control) and its link in the user's home (RootDir\Users\userName\wwwroot):
		/// what CleanupUserDirs removes (a link of the user's already there, from a user of that name, made anew).
		/// </summary>
		/// <param name="ht">userName, RootDir and AnonymousUserName, as DestroyW3SVCUser takes them, and
		/// AnonymousUserPassword (the page links the panel at the server's address)</param>
		public void ProvisionW3SVCUser(ref Hashtable ht)
		{
			string rootdir = (string)ht["RootDir"];
			string username = (string)ht["userName"];
			string anonymoususer = (string)ht["AnonymousUserName"];
			string userwebdir = rootdir + @"\inetpub\wwwroot\" + GetUserName(username);

			CreateIUserWebSite(anonymoususer, (string)ht["AnonymousUserPassword"], string.Format("Web Visitor : user {0}", username));
			m_eblib.CreateDirectory(userwebdir);
			m_eblib.NameDirectoryAsWritten(rootdir + @"\inetpub");
			m_eblib.DeleteLink(rootdir + @"\Users\" + username + @"\wwwroot");
			m_eblib.CreateLink(rootdir + @"\Users\" + username + @"\wwwroot", userwebdir);
			CreateDefaultPageForUserSite(userwebdir + @"\default.htm", username, null);
			SetUserPermissions(userwebdir, username, anonymoususer, null);
			// the virtual directory ROOT/<user> on it, which Start and Stop shut and open and DestroyW3SVCUser removes
			string root = "IIS://localhost/w3svc/" + ht["SiteIndex"].ToString() + "/ROOT";
			m_eblib.CreateMetaObject(root, GetUserName(username), "IIsWebVirtualDir");
			Hashtable props = new Hashtable();
			props["Path"] = userwebdir;
			props["AnonymousUserName"] = anonymoususer;
			props["AnonymousUserPass"] = ht["AnonymousUserPassword"];
			m_eblib.SetMetaProperties(root + "/" + GetUserName(username), props);
		}

		/// <summary>Whether the metabase has an application pool of that name.</summary>
		private bool DoesPoolExists(string poolname)
		{
			ArrayList pools = m_eblib.ListMetaObjects(c_apppoolspath, "IISApplicationPool");
			foreach (string pool in pools)
			{
				if (String.Compare(pool, poolname, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Moves the site and the sites in al from the site's dedicated pool to the reseller's shared
		/// pool (created with its own identity when missing), then deletes the dedicated pool.
		/// </summary>
		/// <returns>The shared pool's name</returns>
		private string ConvertFromDedicatedPoolToSharedPool(ref Hashtable ht, ref ArrayList al)
		{
			string sitename					= (string)ht["SiteName"];
			string dedicatedpoolname		= sitename;
			string newpoolname				= c_sharedpoolprefix + (string)ht["ResellerName"];
			string rootpath					= "IIS://localhost/w3svc/1/ROOT/" + sitename;
			bool bcreated					= false;

			if (!DoesPoolExists(newpoolname))
			{
				try
				{
					CreateApplicationPool(newpoolname, c_iwamprefix + DateTime.Now.Ticks.ToString(), (string)ht["AnonymousUserPassword"], true);
					bcreated = true;
				}
				catch
				{
					throw new Exception(_("MSGID_WVH_12B2FF7F"));
				}
			}
			int i;
			string path;
			try
			{
				for (i = 0; i < al.Count; i++)
				{
					path = "IIS://localhost/w3svc/" + (string) al[i] + "/ROOT";
					m_eblib.SetProperty(path, "AppPoolId", newpoolname);
				}
				m_eblib.SetProperty(rootpath, "AppPoolId", newpoolname);
			}
			catch
			{
				for (i = 0; i < al.Count; i++)
				{
					path = "IIS://localhost/w3svc/" + (string) al[i] + "/ROOT";
					m_eblib.SetProperty(path, "AppPoolId", dedicatedpoolname);
				}
				if (bcreated)
				{
					DeleteApplicationPool(newpoolname, true);
				}
				throw new Exception(_("MSGID_WVH_12B2FF7F"));
			}
			DeleteApplicationPool(dedicatedpoolname, false);
			return newpoolname;
		}
	}
}
