/*
 * Connects a hosted site's lifecycle to a remote log-analysis backend. The virtual service
 * component turns provisioning, teardown, start and stop, admin password changes and backup export
 * and import into calls on two remote objects created in its constructor. Site settings arrive
 * through imported delegates (log directory, IIS index, log type, home directory, subdomain list,
 * admin data), which are invoked on each read. Provision and Destroy handle the site first, then
 * walk the comma-separated subdomain list and only log failures for each subdomain. The other two
 * classes add no behaviour.
 */
using System;
using System.Collections;
using System.Threading;
using Minonex.WVH.RegularExpressions;
using Minonex.WVH;
using Minonex.WVH.ClassExtensions;
using Minonex.WVH.UMAPI;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH._CSAtomic;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.MailAppliance;
using Minonex.Remoting.Urchin;
using LanmeFen.Backend;
using LanmeFen.WVH;
using System.IO;
namespace Minonex.Services.Urchin.backend.PE
{
	/// <summary>
	/// Summary description for UrchinServiceComponent.
	/// </summary>
	public class UrchinServiceComponent : ServiceComponent
	{
		/// <summary>
		/// The service argument is accepted but not kept; only the data reaches the base class.
		/// </summary>
		public UrchinServiceComponent(ServiceComponentData data, IService service) : base(data)
		{
		}
	}

	/// <summary>
	/// Summary description for UrchinVirtualServiceComponent.
	/// </summary>
	public class UrchinVirtualServiceComponent : VirtualServiceComponent
	{
		private string server;
		private SiteData site;
        /// <summary>
        /// Used only by Export and Import to copy report folders.
        /// </summary>
        private SyteFen.MinonexServiceBackend m_eblib_RemoteObject;
        /// <summary>
        /// Backend that receives every organization, subdomain-log and user call in this class.
        /// </summary>
        private UrchinBackendServer mRemoteObject;
		public UrchinSvcConfig config = null;
		
		/// Import manual settings
		[Import("Index", PluginType.IIS, "w3svc")]
		private IntProperty IISIndex = null;

		/// <summary>
		/// Imported members are delegates, so LogType() reads the current value each time it is
		/// called.
		/// </summary>
		[Import("LogType", "w3svc")]
		private StringProperty LogType = null;
	
		[Import("IISLogDir", "w3svc")]
		private StringProperty IISLogDir = null;

		[Import("homedir", PluginType.OU)]
		private StringProperty HomeDirectory = null;

		/// <summary>
		/// Comma-separated subdomain site indexes; GetSubDomainsList splits it.
		/// </summary>
		[Import("SubDomainList", "w3svc")]
		private StringProperty SubDomainList = null;

		/// <summary>
		/// Called with an OU id to get that OU's main admin user; GetPassword takes the password
		/// from it.
		/// </summary>
		[Import("GetMainAdminData", PluginType.ConfigManager, "ConfigManager")]
		private ConfigGetMainAdminData GetMainAdminData = null;

		public UrchinVirtualServiceComponent(VirtualServiceComponentData vscData,
											 IVirtualService vs, SiteData site) : base(vscData, vs, site)
		{
			// Kept because GetUser, GetPassword, the report path and log messages all read the
			// site's names and admin data.
			this.site = site;
			server = Data.ServerName;
            mRemoteObject = new UrchinBackendServer();
            m_eblib_RemoteObject = new SyteFen.MinonexServiceBackend();
        }

		// call now to ensure that the loc.sh script can parse the file correctly
		public static string _(string str)
        {
            // Identity function; message ids pass through unchanged and only mark them for the
            // localisation script.
            return str;
	    }

		private string GetUser()
		{
			// Without an admin name or site name, the user is an empty string rather than an
			// error.
			if(site.AdminUserName == null || site.Name == null)
			{
				return "";
			}

            string strDomain;
            // Appliance mode uses the admin name as is. Otherwise the part before '@' is kept and
            // the OU id appended, e.g. "admin@x" with OU id 42 gives "admin@42". In that mode the
            // name must contain '@', since Substring is given its index.
            if (Constants.APPLIANCE_MODE)
                strDomain = site.AdminUserName;
            else
                strDomain = site.AdminUserName.Substring(0, site.AdminUserName.IndexOf('@')) + "@" + Data.OUID.ID.ToString();	               

			return strDomain;			
		}
		
		private string GetPassword()
		{
			if(site.AdminUserName == null || site.Name == null)
			{
				return "";
			}

			// The password is the OU's main admin password, not one stored for this site.
			UserData config = GetMainAdminData(site.OUID);
			return config.Password;
		}
		
		[Import("AddedSubDomain", PluginType.IIS, "w3svc")]
		private void AddedSubDomain(int sdIndex)
		{
            // Registers logs for one new subdomain using the same credentials and home directory
            // as the main site.
            mRemoteObject.AddSubDomainLogs(sdIndex, Data.SiteName, GetUser(), GetPassword(), site.ContactName, HomeDirectory(), LogType().ToString());
	    } 

		[Import("DeletedSubDomain", PluginType.IIS, "w3svc")]
		private void DeletedSubDomain(int sdIndex)
		{
            mRemoteObject.DeleteSubDomainLogs(sdIndex, Data.SiteName, HomeDirectory());
	    } 

        [Import("UpdateLogFileName", PluginType.IIS, "w3svc")]
        private void UpdateLogFileName(int sdIndex, bool updateTask)
        {
            // The IIS log folder is the log root plus "W3SVC" and the site index, e.g. root
            // "D:\Logs" and index 3 give "D:\Logs\W3SVC3".
            string strIISLogDir = IISLogDir() + @"\W3SVC" + IISIndex().ToString();
            // The main site is updated first; the subdomains below are passed with a null site
            // name.
            mRemoteObject.UpdateLogFileName(sdIndex, Data.SiteName, strIISLogDir, LogType().ToString(), updateTask);

			// for updating the Subdomains
			ArrayList a = GetSubDomainsList();
			// Entries must parse as integers; the conversion sits outside the try, so a
			// non-numeric entry escapes the method.
			for (int i = 0; i < a.Count; i++)
			{
				int tempSiteId = Convert.ToInt32(a[i].ToString());
				// A failing subdomain is logged and the loop moves on to the next one.
				try
				{
					strIISLogDir = IISLogDir() + @"\W3SVC" + tempSiteId.ToString();
					mRemoteObject.UpdateLogFileName(tempSiteId, null, strIISLogDir, LogType().ToString(), updateTask);
				}
				catch (System.Threading.ThreadAbortException e)
				{
					string msg = string.Format(_("MSGID_WVH_1EAFB4B6"));
					ActionLog.Err(msg, Data.SiteName);
				}
				catch (Exception e)
				{
					string msg = string.Format(_("MSGID_WVH_1EAFB4B6"));
					ActionLog.Err(msg, Data.SiteName);
				}
			}
		}
		
		private ArrayList GetSubDomainsList()
		{
			ArrayList http_mapping = new ArrayList();

			// An empty property yields an empty list, so the subdomain loops do nothing.
			string temp = SubDomainList();

			if (temp != "")
			{
				string s = temp;
				try
				{
					char[] stringSeparators = new char[] {','};
					// "5,7" gives the entries "5" and "7", still as strings; callers convert them.
					string[] result = s.Split( stringSeparators );
					for (int i = 0; i < result.Length; i++)
						http_mapping.Add(result[i]);
				}
				catch(Exception ex)
				{
					throw new Exception(ex.Message);
				}
			}

			return http_mapping;
		}
		
        [ExecutionTimeout( ExecutionTimeoutType.VERY_LONG_TIMEOUT )]
		public override void Provision()
		{
			string msg = string.Format(_("MSGID_URCHIN4_1888D6E"));
			ActionLog.Info(msg, site.Name);
			string strSiteName = Data.SiteName;
			string strIISLogDir = null;

			// These checks test whether the imports were bound at all. Unbound imports stay null,
			// and calling them would fail.
			if(IISLogDir == null)
			{
				throw new Exception("IIS LogDirectory for " + strSiteName + " not exported");
			}

			if(LogType == null)
			{
				throw new Exception("IIS LogType for " + strSiteName + " not exported");
			}

			if(IISIndex == null)
			{
                throw new Exception(string.Format(_("MSGID_URCHIN4_C0A3649"), strSiteName));
			}

			try
			{
				// Same "root\W3SVC<index>" folder as UpdateLogFileName.
				strIISLogDir = IISLogDir() + @"\W3SVC" + IISIndex().ToString();
			}
			catch(System.Threading.ThreadAbortException ex)
			{
                string msg2 = string.Format(_("MSGID_URCHIN4_1AC86594"));
				ActionLog.Err(msg2, site.Name);
				throw new Exception(ex.Message);
			}
			catch(Exception ex)
			{
                string msg2 = string.Format(_("MSGID_URCHIN4_202B3849"));
			    ActionLog.Err(msg2, site.Name);
                throw new Exception(string.Format(_("MSGID_URCHIN4_1147510A"), strSiteName, ex.Message));
			}

			try
			{
				// The organization is created before any subdomain. An error code other than zero,
				// like any exception here, ends in an UrchinProvisionException and no subdomains
				// are added.
				UrchinError ret = mRemoteObject.AddOrganization(strSiteName, strIISLogDir, HomeDirectory(),
                    GetUser(), GetPassword(), site.ContactName, LogType().ToString());
				if(ret.ErrorCode != 0)
				{
					Exception ex = new Exception(ret.ErrorMessage);
					throw new UrchinProvisionException(strSiteName, Data.ServerName, ex);
				}
			}
			catch(ThreadAbortException ex)
			{
				string msg2 =  string.Format(_("MSGID_URCHIN4_23AAAFBF"));
				ActionLog.Err( msg2, site.Name);
				throw new UrchinProvisionException(strSiteName, Data.ServerName, ex);
			}
			catch(Exception ex)
			{
				string msg2 =  string.Format(_("MSGID_URCHIN4_23AAAFBF"));
				ActionLog.Err( msg2, site.Name);
				throw new UrchinProvisionException(strSiteName, Data.ServerName, ex);
			}

			ArrayList a = GetSubDomainsList();
			// Subdomain failures are only logged, so Provision can succeed while some subdomains
			// have no logs.
			for (int i = 0; i < a.Count; i++)
			{
				int tempSiteId = Convert.ToInt32(a[i].ToString());
				try
				{
                    mRemoteObject.AddSubDomainLogs(tempSiteId, Data.SiteName, GetUser(), GetPassword(),
                        site.ContactName, HomeDirectory(), LogType().ToString());
				}
				catch (System.Threading.ThreadAbortException e)
				{
					string msg2 = string.Format(_("MSGID_URCHIN4_1EAFB4B6"));
					ActionLog.Err( msg2, Data.SiteName);
				}
				catch (Exception e)
				{
	                string msg2 = string.Format(_("MSGID_URCHIN4_1EAFB4B6"));
					ActionLog.Err( msg2, Data.SiteName);
				}
			}
		}

        [ExecutionTimeout( ExecutionTimeoutType.DEFAULT_TIMEOUT )]
		public override void Destroy()
		{
			ActionLog.Info("Removing Urchin support for Organization " + site.Name);

			// A failing organization delete throws before the subdomain loop, leaving subdomain
			// logs in place.
			UrchinError ret = mRemoteObject.DeleteOrganization(Data.SiteName, GetUser(), HomeDirectory());
			
			if(ret.ErrorCode != 0)
			{
				string errorMessage2 = "Removing Urchin support for Organization {0} failed";
				ActionLog.Info(errorMessage2, site.Name);
				throw new Exception(ret.ErrorMessage);
			}

			// For deleting the Subdomains

			ArrayList a = GetSubDomainsList();
			// Subdomain deletions that fail only produce warnings.
			for (int i=0; i<a.Count; i++)
			{
				int tempSiteId = Convert.ToInt32(a[i].ToString());
				try
				{
                    mRemoteObject.DeleteSubDomainLogs(tempSiteId, Data.SiteName, HomeDirectory());
                }
				catch (System.Threading.ThreadAbortException e)
				{
				    string errorMessage3 = string.Format( _("MSGID_URCHIN4_21FBF328"));
					ActionLog.Warn(errorMessage3, Data.SiteName);
				}
				catch (Exception e)
				{
				    string errorMessage3 = string.Format( _("MSGID_URCHIN4_21FBF328"));
					ActionLog.Warn(errorMessage3, Data.SiteName);

				}
			}
        }
		
		public override void Stop()
		{	
			try
			{
                // Stopping removes the site's backend user; Start adds it back with the current
                // admin password.
                string strDomain = GetUser();

                mRemoteObject.DeleteUser(Data.SiteName, strDomain);
			}
			catch( Exception e )
			{
				throw e;
			}
		}

		public override void Start()
		{
			try
			{
                string strDomain = GetUser();
                mRemoteObject.AddUser(Data.SiteName, strDomain, GetPassword(), site.ContactName);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public override void ChangeMainAdminPassword(string username, string newPassword)
		{	
	 		try
			{
				ActionLog.Info("into urchin mail admin password change");
                // The new password goes straight to the backend under the site name; nothing here
                // stores it.
                mRemoteObject.SetPassword(site.Name, username, newPassword);
			}
			catch( Exception e )
			{
				throw e;
			}
		}

		// Add these methods so that we can export and restore custom Urchin
		//     reports.

		public override void Export(string datafolderpath)
		{
			// With no report folder for the site, nothing is exported and no message is logged.
			if (Directory.Exists(UrchinReportFilePath))
			{
                string sTargetPath;
				try
				{
					// Reports go into a subfolder named after the site, the same path Import reads
					// from.
					sTargetPath = String.Format(@"{0}\{1}", datafolderpath, site.Name);
					string msg = "Exporting Urchin reports from {0} to {1}";
					ActionLog.Info(msg, UrchinReportFilePath, sTargetPath);
					m_eblib_RemoteObject.RecursiveDirectoryCopy(UrchinReportFilePath, sTargetPath, null);
					return;
				}
				catch(Exception ex)
				{
					string msg = "Exporting Urchin reports failed: {0}";
					// Copy failures are logged as warnings and not rethrown, so a backup continues
					// without the reports.
					ActionLog.Warn(msg, ex.Message);
				}
			}
		}

		public override void Import(string datafolderpath)
		{
            // Mirror of Export: copies datafolderpath\<site name> back into the report folder.
            string sSourcePath = String.Format(@"{0}\{1}", datafolderpath, site.Name);
            if (Directory.Exists(sSourcePath))
			{
				try
				{
					string msg = "Importing Urchin reports from {0} to {1}";
					ActionLog.Info(msg, sSourcePath, UrchinReportFilePath);
					m_eblib_RemoteObject.RecursiveDirectoryCopy(sSourcePath, UrchinReportFilePath, null);
                    return;
				}
				catch(Exception ex)
				{
					string msg = "Importing Urchin reports failed: {0}";
					ActionLog.Warn(msg, ex.Message);
				}
			}
		}

		/// <summary>
		/// service component method to get Urchin username
		/// </summary>
		[SvcMethod(UpdateMode.SITE_PROPERTIES)]
		public EDictionary GetUrchinUser()
		{
			Hashtable ret = new Hashtable();
			// The result is a single-entry dictionary keyed "user".
			ret.Add("user", GetUser());

			return (EDictionary) ret;
		}

		/// <summary>
		/// service component method to get Urchin password
		/// </summary>
		[SvcMethod(UpdateMode.SITE_PROPERTIES)]
		public EDictionary GetUrchinPassword()
		{
			Hashtable ret = new Hashtable();
			// The password is also stored under the key "user".
			ret.Add("user", GetPassword());

			return (EDictionary) ret;
		}

		/// <summary>
		/// service component method to get Urchin url
		/// </summary>
		[SvcMethod(UpdateMode.SITE_PROPERTIES)]
		public EDictionary GetUrchinUrl()
		{
			string ret_value;
			int urchin_port;

			try
			{
				// Any failure reading the port counts as -1, and the URL falls back to port 9999.
				urchin_port = mRemoteObject.GetUrchinPort();
			}
			catch(Exception)
			{
				urchin_port = -1;
			}

			// A positive port is used as is, e.g. 8080 gives "<site name>:8080". Zero, negative or
			// failed reads give ":9999".
			if(urchin_port > 0)
				ret_value = site.Name + ":" + urchin_port.ToString();
			else
				ret_value = site.Name + ":9999";

			Hashtable ret = new Hashtable();
			ret.Add("url", ret_value);

			return (EDictionary) ret;
		}

		public static string GetUrchinPath()
		{
			Microsoft.Win32.RegistryKey machine = Microsoft.Win32.Registry.LocalMachine;
			try
			{
				Microsoft.Win32.RegistryKey key =
					machine.OpenSubKey(@"Software\Urchin\Urchin4", true);
				// If the key is missing, OpenSubKey returns null and the call here throws; the
				// catch turns any such error into "".
				return (string) key.GetValue("UrchinPath");
			}
			catch
			{
				machine.Close();
				return "";
			}
		}

		private string UrchinReportFilePath
		{
			get
			{
				// Builds "<install path>\data\reports\<site name>". If the registry read returned
				// "", the path starts at "\data".
				return String.Format(@"{0}\data\reports\{1}", GetUrchinPath(), site.Name);
			}
		}
	}

	/// <summary>
	/// Summary description for UrchinServiceComponentInstance.
	/// </summary>
	public class UrchinServiceComponentInstance : ServiceComponentInstance
	{
		/// <summary>
		/// Lifecycle methods of the instance are empty; all work happens in the virtual service
		/// component.
		/// </summary>
		public UrchinServiceComponentInstance(ServiceComponentInstanceData data) : base(data)
		{

		}
		public override void Stop()
		{
		}

		public override void Start()
		{
		}

		public override void Refresh()
		{	
		}


		public void Update(VirtualServiceComponentData data)
		{

		}
	}
}	
