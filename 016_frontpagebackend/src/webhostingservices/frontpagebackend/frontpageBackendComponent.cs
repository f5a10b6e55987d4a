/*
 * Connects the hosting framework's service, site and per-user lifecycle events to a FrontPage
 * backend reached through frontpageRemotingInterface. Each of the three classes that talk to the
 * backend builds the same remote object in its constructor: an in-process frontpageBackendServer
 * in appliance mode, or else a .NET Remoting proxy to port 19638 on the component's server.
 * Provision, UpdateItems, Destroy and Import turn config fields and framework-imported properties
 * into string-keyed Hashtables and pass them to that object. The ImportAttribute fields start as
 * null and are invoked as delegates, so the framework has to fill them and the public config field
 * before any lifecycle method runs. Most per-subdomain and destroy failures are logged as warnings
 * instead of being thrown.
 */
using System;
using System.Collections;
using System.ServiceProcess;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.Backend;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.Services.FrontPage;
using Minonex.Services.frontpage;

namespace Minonex.Services.frontpage.Backend
{
	internal class frontpageServiceComponent : ServiceComponent
	{
		/// <summary>
		/// The service argument is accepted but not stored; only the data goes to the base class.
		/// </summary>
		public frontpageServiceComponent(ServiceComponentData data, IService service)
			: base(data)
		{
		}
	}

	public class frontpageServiceComponentInstance : ServiceComponentInstance
	{
		private frontpageRemotingInterface m_RemoteObject;
		private string m_server;
		/// <summary>
		/// Stays null until assigned from outside; UpdateItems dereferences it for every recognised
		/// item name.
		/// </summary>
		public FrontPageSCIConfig config = null;

		public frontpageServiceComponentInstance(ServiceComponentInstanceData data)
			: base(data)
		{
			m_server = data.ServerName;
			if(Constants.APPLIANCE_MODE) {
				m_RemoteObject = new frontpageBackendServer();
			}
			else {
				Type type = typeof(frontpageRemotingInterface);
				string addr = "tcp://" + m_server + ":19638/frontpage";
				// Activator.GetObject only builds a transparent proxy and does not contact the
				// server, so an unreachable host shows up on the first remote call, not here.
				m_RemoteObject = (frontpageRemotingInterface) Activator.GetObject(type, addr);
			}
		}

		/// <summary>
		/// Builds a "1"/"0" string for each recognised changed item and sends them in one remote
		/// call, e.g. items {"NoIndexServer"} with the flag true gives {"NoIndexServer":"1"}.
		/// Unknown names are skipped, and a name repeated in items makes Hashtable.Add throw.
		/// </summary>
		protected override void UpdateItems(string[] items)
		{
			ActionLog.Info("frontpageServiceComponentInstance::UpdateItems begin");
			Hashtable com_props_hash = new Hashtable();
			foreach(string item in items)
			{
				ActionLog.Info(item);
				switch(item) {
					case "ListSystemDSNs":
						com_props_hash.Add("ListSystemDSNs", config.ListSystemDSNs ? "1" : "0");
						break;
					case "NoExecutableCgiUpload":
						com_props_hash.Add("NoExecutableCgiUpload", config.NoExecutableCgiUpload ? "1" : "0");
						break;
					case "NoIndexServer":
						com_props_hash.Add("NoIndexServer", config.NoIndexServer ? "1" : "0");
						break;
					case "RestrictWindowsAccountVisibility":
						// The key sent to the backend differs from the item name: it drops the
						// word Windows.
						com_props_hash.Add("RestrictAccountVisibility", config.RestrictWindowsAccountVisibility ? "1" : "0");
						break;
				}
			}

			// No remote call is made when none of the items was recognised.
			if(com_props_hash.Count > 0)
			{
				m_RemoteObject.UpdateItemsFrontPageSCI(ref com_props_hash);
			}

			ActionLog.Info("frontpageServiceComponentInstance::UpdateItems end");
		}
	}


	public class frontpageVirtualServiceComponent : VirtualServiceComponent
	{
		public delegate void ResetVSPermissionsDelegate();

		[ImportAttribute("Index", "w3svc")]
		private IntProperty IISIndex = null;
		[ImportAttribute("IsIpbased", PluginType.VirtualServiceComponent)]
		private BoolProperty IPbasedType = null;

		private SiteData m_site;
		private string m_server;

		private frontpageRemotingInterface m_RemoteObject;
		[ImportAttribute("SubDomainList", "w3svc")]
		private StringProperty SubDomainList = null;
		[ImportAttribute("GetMainAdminData", PluginType.SvcInterfaceServiceComponent,
			"ConfigManager")]
		private ConfigGetMainAdminData GetMainAdminData = null;
		[ImportAttribute("AnonymousUserName", "w3svc")]
		private StringProperty AnonymousUserName = null;
		[ImportAttribute("homedir", PluginType.VirtualServiceComponent)]
		private StringProperty HomeDirectory = null;

		public FrontPageVSCConfig config = null;


		[ImportAttribute("ResetVSPermissions", PluginType.VirtualServiceComponent, "WebHosting")]
		private ResetVSPermissionsDelegate ResetVSPermissions = null;


		public frontpageVirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService vs,
			SiteData site) : base(vscData, vs, site)
		{
			m_site = site;
			m_server = vscData.ServerName;
			if(Constants.APPLIANCE_MODE)
				m_RemoteObject = new frontpageBackendServer();
			else
			{
				Type type = typeof(frontpageRemotingInterface);
				string addr = "tcp://" + m_server + ":19638/frontpage";
				m_RemoteObject = (frontpageRemotingInterface) Activator.GetObject(type, addr);
			}
		}
		/// <summary>
		/// Reads the imported IsIpbased delegate on every access, so Provision queries it twice.
		/// </summary>
		private bool m_isIpbased
		{
			get
			{
				return IPbasedType.Invoke();
			}
		}

		/// <summary>
		/// Called by the web service when a subdomain is added. The subdomain is identified by its
		/// index turned into a string, and a backend error is only logged so the caller's operation
		/// continues.
		/// </summary>
		[ImportAttribute("AddedSubDomain", PluginType.VirtualServiceComponentInstance, "w3svc")]
		private void AddedSubDomain(int sdIndex)
		{
			try {
				m_RemoteObject.ProvisionFrontPageSubDomain(IISIndex.Invoke().ToString(),m_site.Name,sdIndex.ToString());
			}
			catch(Exception e) {
				ActionLog.Warn(e.Message);
			}
		}

		[ImportAttribute("DeletedSubDomain", PluginType.VirtualServiceComponentInstance, "w3svc")]
		private void DeletedSubDomain(int sdIndex)
		{
			try {
				m_RemoteObject.DestroyFrontPageSubDomain(IISIndex.Invoke().ToString(),m_site.Name,sdIndex.ToString());
			}
			catch(Exception e) {
				ActionLog.Warn(e.Message);
			}
		}

		/// <summary>
		/// Splits a comma-separated list without trimming, e.g. "a,b" gives ["a","b"] and "a,,b"
		/// keeps an empty middle entry. An empty string gives an empty list, while null passes the
		/// check and fails at Split.
		/// </summary>
		private ArrayList GetSubDomainsList(string subdomainlist)
		{
			ArrayList list  = new ArrayList();
			if(subdomainlist != "") {
				foreach(string elem in subdomainlist.Split(','))
					list.Add(elem);
			}
			return list;
		}

		[ExecutionTimeout( ExecutionTimeoutType.PROVISION_DESTROY_TIMEOUT )]
		public override void Provision()
		{
			Hashtable ht = new Hashtable();
			Hashtable ht1 = new Hashtable();
			ActionLog.Info("Provisioning FrontPage for Organization " + m_site.Name);

			// Non-IP-based sites have RequireSSL forced off in the stored config, and their props
			// below also leave out SMTPHost and RequireSSL.
			if (!m_isIpbased)
				config.RequireSSL = false;

			ht.Add("index", IISIndex.Invoke().ToString());
			ht.Add("author",m_site.AdminUserName);
			ht.Add("anonymoususer",AnonymousUserName.Invoke());


			if (m_isIpbased)
			{
				ht1.Add("Authoring", config.EnableAuthoring? "enabled" : "disabled");
				ht1.Add("MailReplyTo", config.MailReplyTo);
				ht1.Add("SMTPHost", config.SMTPHost);
				ht1.Add("MailSender", config.MailSender);
				ht1.Add("RequireSSL", config.RequireSSL ? "enabled" : "disabled");
			}
			else
			{
				ht1.Add("Authoring", config.EnableAuthoring? "enabled" : "disabled");
				ht1.Add("MailReplyTo", config.MailReplyTo);
				ht1.Add("MailSender", config.MailSender);
			}

			ht.Add("props",ht1);



			// This call is not guarded, so a backend failure propagates and skips subdomain setup,
			// the permission reset and the admin lookup.
			m_RemoteObject.ProvisionFrontPage(ref ht);



			ArrayList sublist = this.GetSubDomainsList(SubDomainList.Invoke());
			foreach(string subdomain in sublist) {
				try {
					// Here each subdomain is passed by the name taken from SubDomainList, whereas
					// AddedSubDomain passes a numeric index string.
					m_RemoteObject.ProvisionFrontPageSubDomain(IISIndex.Invoke().ToString(),m_site.Name,subdomain);
				}
				catch(Exception e) {
					ActionLog.Warn(e.Message);
				}
			}

			// Runs after all FrontPage and subdomain provisioning, so the site's permissions are
			// reset after those backend calls have made their changes.
			ResetVSPermissions();

			UserData maindata = GetMainAdminData(m_site.OUID);
			// Records the organisation's main admin account name in the component config once
			// provisioning has finished.
			config.UserSAMAccountName = maindata.sAMAccountName;

		}

		[ExecutionTimeout( ExecutionTimeoutType.PROVISION_DESTROY_TIMEOUT )]
		protected override void UpdateItems(string[] items)
		{
			ActionLog.Info("frontpageVirtualServiceComponent::UpdateItems begin");
			Hashtable com_props_hash = new Hashtable();
			foreach(string item in items)
			{
				ActionLog.Info(item);
				switch(item) {
					case "EnableAuthoring":
						com_props_hash.Add("Authoring", config.EnableAuthoring ? "enabled" : "disabled");
						break;
					case "MailReplyTo":
						com_props_hash.Add("MailReplyTo", config.MailReplyTo);
						break;
					case "MailSender":
						com_props_hash.Add("MailSender", config.MailSender);
						break;
					case "SMTPHost":
						com_props_hash.Add("SMTPHost", config.SMTPHost);
						break;
					case "RequireSSL":
						// The RequireSSL check throws before the remote call, so none of the other
						// items in the same batch are sent either. For example, turning SSL on for
						// a site that is not IP-based, together with a MailSender change, sends
						// nothing.
						if (!IPbasedType.Invoke() && config.RequireSSL)
							throw new Exception( _("MSGID_WVH_14455452" ));

						com_props_hash.Add("RequireSSL", config.RequireSSL ? "enabled" : "disabled");
						break;
				}
			}
			ActionLog.Info("frontpageVirtualServiceComponent::UpdateItems end");

			if(com_props_hash.Count > 0)
			{
				Hashtable ht = new Hashtable();
				ht.Add("index", IISIndex.Invoke().ToString());
				ht.Add("props",com_props_hash);

				m_RemoteObject.UpdateItemsFrontPage(ref ht);
			}
		}

		[ExecutionTimeout( ExecutionTimeoutType.PROVISION_DESTROY_TIMEOUT )]
		public override void Destroy()
		{
			ArrayList sublist;

			ActionLog.Info("frontpageVirtualServiceComponent::Destroy called");
			Hashtable ht = new Hashtable();
			ht.Add("index", IISIndex.Invoke().ToString());

			try {
				sublist = this.GetSubDomainsList(SubDomainList.Invoke());
				foreach (string subdomain in sublist) {
					try {
						m_RemoteObject.DestroyFrontPageSubDomain(IISIndex.Invoke().ToString(),m_site.Name,subdomain);
					}
					catch(Exception e) {
						ActionLog.Warn(e.Message);
					}
				}

				m_RemoteObject.DestroyFrontPage(ref ht);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Frontpage destroy failed : "+e.Message);
			}
		}

		[ExecutionTimeout( ExecutionTimeoutType.PROVISION_DESTROY_TIMEOUT )]
		public override void Refresh()
		{
			ActionLog.Info("frontpageVirtualServiceComponent::Refresh called");
			return;
		}

		[ExecutionTimeout( ExecutionTimeoutType.IMPEXPORT_TIMEOUT )]
		public override void Import(string datafolderpath)
		{
			ActionLog.Info("frontpageVirtualServiceComponent::Import called");

			string home_directory = null;
			// The site content root is built by appending \inetpub\wwwroot, e.g. a home directory
			// of D:\s1 gives D:\s1\inetpub\wwwroot.
			home_directory = string.Format("{0}\\inetpub\\wwwroot", HomeDirectory.Invoke());
			try {
				m_RemoteObject.ImportPermissions(AnonymousUserName.Invoke(), home_directory);
			}
			catch(Exception e) {
				ActionLog.Warn(e.Message);
			}

			ArrayList sublist = GetSubDomainsList(SubDomainList.Invoke());
			// Subdomain permissions are only sent when the list is non-empty, together with the
			// anonymous user, content root and site name.
			if (sublist.Count >0) {
				Hashtable ht = new Hashtable();
				ht.Add("anonymoususer", AnonymousUserName.Invoke());
				ht.Add("homedir", home_directory);
				ht.Add("subdomainlist", sublist);
				ht.Add("sitename", m_site.Name);
				try {
					m_RemoteObject.ImportSubdomainPermissions(ht);
				}
				catch(Exception e) {
					ActionLog.Warn(e.Message);
				}
			}
		}


		/// <summary>
		/// Exposed as a generic service method. It passes the IIS index and the raw home directory,
		/// not the wwwroot path, and backend errors propagate to the caller.
		/// </summary>
		[SvcMethod(UpdateMode.UM_GENERIC)]
		public void CheckFrontPageExtensions ()
		{
			m_RemoteObject.CheckFrontPageExtensions(IISIndex.Invoke().ToString(),HomeDirectory.Invoke());
		}

		/// <summary>
		/// Returns its input unchanged; used to wrap message ids.
		/// </summary>
		public static string _(string str)
		{
			return str;
		}
	}

	internal class frontpageVirtualServiceComponentUser : VirtualServiceComponentUser
	{
		private string m_sitename;
		private string m_username;
		private string m_subweb;
		private frontpageRemotingInterface m_RemoteObject;
		private string m_server;
		public FrontPageVSCUConfig config = null;

		[ImportAttribute("Index", PluginType.VirtualServiceComponentInstance, "w3svc")]
		private IntProperty IISIndex = null;
		[ImportAttribute("homedir", PluginType.VirtualServiceComponent)]
		private StringProperty HomeDirectory = null;
		[ImportAttribute("AnonymousUserName", "w3svc")]
		private StringProperty AnonymousUserName = null;

		public frontpageVirtualServiceComponentUser(VirtualServiceComponentUserData data,
			IVirtualServiceComponent component, IVirtualService service, IVirtualServiceUser vsUser,
			UserData userData) : base(data, component, service, vsUser, userData)
		{
			m_server = data.ServerName;
			if(Constants.APPLIANCE_MODE) {
				m_RemoteObject = new frontpageBackendServer();
			}
			else {
				Type type = typeof(frontpageRemotingInterface);
				string addr = "tcp://" + m_server + ":19638/frontpage";
				m_RemoteObject = (frontpageRemotingInterface) Activator.GetObject(type, addr);
			}
			m_username = userData.UserName;
			// The subweb is the part of the user name before the first '@', e.g. "u1@site" gives
			// "u1". A name without '@' is used whole.
			string[] username = userData.UserName.Split('@');
			m_subweb = username[0];
			m_sitename = data.SiteName;
		}

		public override void Provision()
		{
			string homedir;
			ActionLog.Info("Provisioning FrontPage for user");


			Hashtable ht = new Hashtable();
			homedir = HomeDirectory.Invoke() + "\\inetpub\\wwwroot\\" + m_subweb;
			ht.Add("index", IISIndex.Invoke().ToString());
			ht.Add("username", m_username);
			ht.Add("subweb", m_subweb);
			ht.Add("contentuploader", config.ContentUploader);
			ht.Add("sitename", m_sitename);
			ht.Add("userhomedir", homedir);
			ht.Add("anonymoususer",AnonymousUserName.Invoke());

			m_RemoteObject.ProvisionFrontPageUser(ref ht);

			config.UserName = m_username;
		}

		protected override void UpdateItems(string[] items)
		{
			Hashtable com_props_hash = new Hashtable();

			ActionLog.Info("frontpageVirtualServiceComponentUser::UpdateItems begin");
			foreach(string item in items) {
				ActionLog.Info(item);
				switch(item) {
					case "ContentUploader":
						com_props_hash.Add("contentuploader", config.ContentUploader);
						break;
				}
			}

			if(com_props_hash.Count > 0)
			{
				com_props_hash.Add("index", IISIndex.Invoke().ToString());
				com_props_hash.Add("username", m_username);
				com_props_hash.Add("subweb", m_subweb);
				com_props_hash.Add("sitename", m_sitename);
				m_RemoteObject.UpdateItemsFrontPageUser(ref com_props_hash);
			}
			ActionLog.Info("frontpageVirtualServiceComponentUser::UpdateItems end");
			return;
		}

		public override void Destroy()
		{
			ActionLog.Info("frontpageVirtualServiceComponentUser::Destroy called");
			try {
				Hashtable ht = new Hashtable();
				ht.Add("index", IISIndex.Invoke().ToString());
				ht.Add("username", m_username);
				ht.Add("subweb", m_subweb);
				ht.Add("contentuploader", config.ContentUploader);
				ht.Add("sitename", m_sitename);

				m_RemoteObject.DestroyFrontPageUser(ref ht);
			}
			catch (Exception e){
				ActionLog.Warn("Frontpage destroy failed : "+e.Message);
			}
		}

		[ExecutionTimeout( ExecutionTimeoutType.IMPEXPORT_TIMEOUT )]
		public override void Import(string datafolderpath)
		{
			ActionLog.Info("frontpageVirtualServiceComponentUser::Import called");
			try {
				string userhomedir=null;
				userhomedir = string.Format("{0}\\inetpub\\wwwroot\\{1}", HomeDirectory.Invoke(),
					m_subweb);
				m_RemoteObject.ImportPermissions(AnonymousUserName.Invoke(), userhomedir);
			}
			catch(Exception e) {
				ActionLog.Warn(e.Message);
			}
		}
	}

}
