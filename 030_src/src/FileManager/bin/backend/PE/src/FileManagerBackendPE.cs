/*
 * Manages a hosted site's file manager by handing every real operation to a
 * FileManagerRemoteService object created in the constructor. Imported properties such as the home
 * directory, the IIS index and the optional FTP index are read through Invoke each time they are
 * needed. CreateUrl sends a fresh random 24-letter token, the AD path, the home directory and the
 * indices to the remote object, and the target-specific getters add a target query parameter.
 * Provision and Start both call remote Provision, while Destroy and Stop both call remote Destroy
 * and differ only in how they handle errors.
 */
using System;
using System.Web;
using System.Collections;
using System.Text;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Cryptography;

using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.Backend;
using Microsoft.Win32;

using LanmeFen.Installer;
using Minonex.Remoting.FileManager;


namespace Minonex.Services.FileManager.backend.PE
{
	public class FileManagerServiceComponent : ServiceComponent
	{
		public FileManagerServiceComponent(ServiceComponentData data, IService service) : base(data) {
			return;
		}

	}
	
	public class FileManagerServiceComponentInstance: ServiceComponentInstance
	{
		public FileManagerServiceComponentInstance(ServiceComponentInstanceData data): base(data) {
		}

	}

	/////////////////////////////////////////////////////////////////////
	//	Virtual Service Component Class
	/////////////////////////////////////////////////////////////////////
	public class FileManagerVirtualServiceComponent : VirtualServiceComponent
	{
		[Import("homedir", PluginType.Core)]
		StringProperty HomeDirectory = null;

		[Import("Index", PluginType.Service, "w3svc")]
		IntProperty IISIndex = null;
		
		[Import("FtpIndex", PluginType.Service, "msftpsvc", optional = true)]
		IntProperty FTPIndex = null;

		[Import("AnonymousUserName", "w3svc")]
		StringProperty AnonymousUserName = null;

		[Import("ResetVSPermissions", PluginType.Core, "WebHosting")]
		ResetVSPermissionsDelegate ResetVSPermissions = null;

		private string	AdminName;
		private string	OrgName;		
		private SiteData	site;

		/// <summary>
		/// The admin user name and site name are captured here for later use by
		/// SetDefaultDomainPermissions, and a failure to build the remote object is rethrown with a
		/// message id, keeping the cause as the inner exception.
		/// </summary>
		public FileManagerVirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService vs, SiteData site) : base(vscData, vs, site) {
			AdminName = site.AdminUserName;
			OrgName = site.Name;
			this.site = site;

			try {
				mRemoteObject =  new FileManagerRemoteService();
			} catch (Exception e) {
				throw new Exception(_("MSGID_WVH_1D30EEA"), e);
			}
		}

		/// <summary>
		/// Each of the 24 random bytes becomes a lowercase letter through 97 + byte % 25, so the
		/// token uses only 'a' through 'y'; for example, byte 200 gives 200 % 25 = 0, which is 'a'.
		/// </summary>
		private string getRandomSID() 	{
			char[] str = new char[24];
			byte[] bytes = new byte[24];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			for (int k=0; k<24; k++) {
				str[k] = (char)(97 + bytes[k] % 25);
			}//for (int k=0; k<24; k++) {
			string h = new string(str);
			return h;
		}//private string getRandomSID() {

		[Import("GetFMW3SVCURL", PluginType.Service, "w3svc", optional = true)]
		private string GetFMW3SVCURL(string target) {
			string t = null;
			// A null target, or any target other than the two web folder names (compared
			// case-insensitively), becomes a URL-encoded backslash, while a matching name is
			// appended exactly as given.
			if ( target != null) {
				if ((target.ToUpper() != "WEBLOGFOLDER") && (target.ToUpper() != "WEBFOLDER"))
					t = HttpUtility.UrlEncode("\\");
				else
					t = target;
			} else {
				t = HttpUtility.UrlEncode("\\");
			}


			return this.CreateUrl()  + "&target=" + t;
		}//private string GetFMW3SVCURL() 


		[Import("GetFMMSFTPSVCURL", PluginType.Service, "msftpsvc", optional = true)]
		private string GetFMMSFTPSVCURL(string target) {
			string t = null;
			if ( target != null) {
				// Follows the same rule as the web variant, but the accepted names are the two FTP
				// folder names.
				if ((target.ToUpper() != "FTPLOGFOLDER") && (target.ToUpper() != "FTPFOLDER"))
					t = HttpUtility.UrlEncode("\\");
				else
					t = target;
			} else {
				t = HttpUtility.UrlEncode("\\");
			}


			return this.CreateUrl()  + "&target=" + t;
		}//private string GetFMMSFTPSVCURL() 

		[Export]
		public string FileManagerURL 	{
			get {
				string url = this.CreateUrl();
				return url;
			}//get
		}//public string FileManagerURL 	{


		/**
		 * This variable holds the FileManager configurations.
		 */
		public FileManagerVSCConfig config = null;

		public delegate void ResetVSPermissionsDelegate();

		private FileManagerRemoteInterface mRemoteObject = null;

		/// <summary>
		/// Returns the message id unchanged, so the exceptions thrown in this class carry the raw
		/// id string as their text.
		/// </summary>
		public static new string _(string str) { return str; }

		[ExecutionTimeout(ExecutionTimeoutType.OneMinute)]
		public override void Provision() {
			// Unlike CreateUrl, this has no null check on the imported IIS index.
			mRemoteObject.Provision(this.IISIndex.Invoke());
		}//public override void Provision()

		[ExecutionTimeout(ExecutionTimeoutType.FiveMinutes)]
		public override void Destroy()  {
			// A failed destroy is only logged as a warning so teardown can go on, whereas Stop
			// rethrows the same failure.
			try {
				mRemoteObject.Destroy(this.IISIndex.Invoke());
			} catch(Exception e) {
				ActionLog.Warn("File Manager destroy failed : " + e.Message );
			}//catch(Exception e) {

		}//public override void Destroy()

		public override void Stop() {
			try {
				mRemoteObject.Destroy(this.IISIndex.Invoke());
			} catch(Exception e) {
				throw new Exception( String.Format(_("MSGID_651"), e.Message));
			}//catch(Exception e) {
		}//public override void Stop()

		public override void Start() {
			try {
				mRemoteObject.Provision(this.IISIndex.Invoke());
			} catch(Exception e) {
				throw new Exception( String.Format(_("MSGID_651"), e.Message));
			}//catch(Exception e) {
		}//public override void Start()

			

		[SvcMethod(UpdateMode.Rollback)]
		public EDictionary SetDefaultDomainPermissions()	{
			EDictionary dict = new EDictionary();
			try	{
				// The group name is built as "Admins@" plus the site name, so site "acme" gives
				// "Admins@acme", and the FTP index is -1 when that optional import is absent; any
				// exception turns the status into false.
				dict["status"] = this.mRemoteObject.SetMinonexDefaultsOnDomainFS(HomeDirectory.Invoke(), "Admins@" + OrgName, AdminName, IISIndex.Invoke(), FTPIndex==null?-1:FTPIndex.Invoke());
			} catch(Exception) {
				dict["status"] = false;
			}//catch(Exception)

			// This runs whether or not the remote call succeeded, and an exception from it is not
			// caught here.
			ResetVSPermissions();
			return dict;
		}//public EDictionary SetDefaultDomainPermissions()

		// create url and return to the portal
		[SvcMethod(UpdateMode.Rollback)]
		public EDictionary GetFileManagerUrl() {
			
			string url = this.CreateUrl();
		

			Hashtable result = new Hashtable();
			result.Add("url", url);

			return (EDictionary)(result);

		}//public EDictionary GetFileManagerUrl() {

		private string CreateUrl() {
			string t = null;
			string u = getRandomSID() ;
			try {
				// A missing import leaves its index at -1, and if either Invoke throws, both
				// indices are reset to -1.
				int iindex = -1;
				int findex = -1;
				try {
					if ( this.IISIndex != null) {
						iindex = IISIndex.Invoke();
					}
					if( this.FTPIndex != null) {
						findex = FTPIndex.Invoke();
					}
				}//try {
				catch(Exception) {
					iindex = -1;
					findex = -1;
				}//catch(Exception) {
				// Any failure here, including one from HomeDirectory.Invoke, is replaced by a
				// generic message id and the original exception is dropped.
				t = mRemoteObject.CreateURL(u, this.data.ADPath, this.HomeDirectory.Invoke() , iindex, findex );
			}//try {
			catch(Exception) {
				throw new Exception(_("MSGID_WVH_2395BB54"));
			}//catch(Exception) {					
			// A null or empty URL from the remote object is treated as a failure in the same way.
			if (t == null || t == "") {
				throw new Exception(_("MSGID_WVH_2395BB54"));
			}//if (t == null || t == "") {
			return t;
		}//private string CreateUrl() {

	}//class VC

}//namespace Minonex.Services.FileManager.backend.PE
