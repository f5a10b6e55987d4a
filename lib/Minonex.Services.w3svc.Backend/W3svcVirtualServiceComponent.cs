using System;
using System.Collections;
using LanmeFen.Backend;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using Microsoft.Win32;
using SSL;
using SyteFen;

namespace Minonex.Services.w3svc.Backend
{
	/// <summary>
	/// The w3svc back end of one site: its IIS web site (provisioned, removed, started, stopped
	/// and updated from its config), and the [SvcMethod]s that W3SvcVSCBackend calls by name
	/// (subdomains, host headers, MIME types, virtual directories, custom errors, logs). Exports
	/// the site's Index, URL, IISLogDir, LogType, PreviewURL, SubDomainList and AnonymousUserName
	/// (config properties), the events AddedSubDomain, DeletedSubDomain and UpdateLogFileName,
	/// UpdateW3svcConfig, and GetFMW3SVCURL (filled in by the File Manager). The work is done by
	/// the server's w3svcBackendServer (in-process on an appliance, else over remoting).
	/// </summary>
	public class W3svcVirtualServiceComponent : VirtualServiceComponent
	{
		public delegate void SubDomainEvent(int index);
		public delegate void LogFileNameEvent(int index, bool updateTask);

		private const string c_w3svcpath = "IIS://localhost/w3svc";

		public W3SvcVSCConfig config = null;

		[Import("homedir", PluginType.Service, optional = true)]
		StringProperty HomeDirectory = null;

		[Import("ip", PluginType.Service, optional = true)]
		StringProperty IPAddress = null;

		[Import("IsIpbased", PluginType.Service, optional = true)]
		BoolProperty IPbasedType = null;

		/// <summary>Raised with a new subdomain's IIS index.</summary>
		[Export]
		SubDomainEvent AddedSubDomain = null;

		/// <summary>Raised with a removed subdomain's IIS index.</summary>
		[Export]
		SubDomainEvent DeletedSubDomain = null;

		/// <summary>Raised when the log files of a site (or subdomain) are named anew.</summary>
		[Export]
		LogFileNameEvent UpdateLogFileName = null;

		/// <summary>The File Manager's address of a folder of the site (its import fills this in).</summary>
		[Export]
		StringString GetFMW3SVCURL = null;

		private SiteData m_site;
		private w3svcRemotingInterface m_RemoteObject;
		private MinonexServiceBackend m_eblib;

		public W3svcVirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService vs, SiteData site)
			: base(vscData, vs, site)
		{
			m_site = site;
			if (Constants.APPLIANCE_MODE)
			{
				m_RemoteObject = new w3svcBackendServer();
				m_eblib = new MinonexServiceBackend();
			}
			else
			{
				m_RemoteObject = (w3svcRemotingInterface) Activator.GetObject(typeof(w3svcRemotingInterface),
					"tcp://" + vscData.ServerName + ":19638/w3svc");
				m_eblib = (MinonexServiceBackend) Activator.GetObject(typeof(ServiceBackendInterface),
					"tcp://" + vscData.ServerName + ":19638/MinonexServiceBackend");
			}
		}

		/// <summary>The site's file-system root (WebHosting's homedir, else the site's folder under SiteDataPath).</summary>
		private string DomainFSTPath
		{
			get
			{
				if (HomeDirectory != null)
					return HomeDirectory();
				return Constants.SiteDataPath + "\\" + m_site.Name;
			}
		}

		/// <summary>The site's root in full, as the server's path checks compare the full paths they check with it.</summary>
		private string DomainFSTRoot
		{
			get { return System.IO.Path.GetFullPath(DomainFSTPath); }
		}

		/// <summary>The site's IP (WebHosting's, else the server's).</summary>
		private string SiteIP
		{
			get { return IPAddress != null ? IPAddress() : Constants.ServerIP; }
		}

		private bool IsIpbased
		{
			get { return IPbasedType != null && IPbasedType(); }
		}

		/// <summary>The site's settings as the server reads them.</summary>
		private Hashtable Config2Hashtable()
		{
			Hashtable ht = new Hashtable();
			foreach (DictionaryEntry entry in Data.config)
				ht[entry.Key] = entry.Value;
			ht["SiteName"] = m_site.Name;
			ht["ShortSiteName"] = m_site.ShortName;
			ht["IPBased"] = IsIpbased;
			ht["IPAddress"] = SiteIP;
			ht["IsNASbased"] = false;
			ht["ResellerName"] = m_site.ParentOUID == null ? "" : m_site.ParentOUID.ID.ToString();
			return ht;
		}

		[ExecutionTimeout(ExecutionTimeoutType.Web)]
		public override void Provision()
		{
			ActionLog.Info("Provisioning the web site of {0}", m_site.Name);
			config.AnonymousUserName = "W#" + m_site.OUID.ID;
			config.AnonymousUserPassword = Guid.NewGuid().ToString("N").Substring(0, 14);
			config.HomeDir = DomainFSTPath + @"\Inetpub\wwwroot";
			config.IISLogDir = DomainFSTPath + @"\LogFiles";
			config.SubDomainList = "";
			config.CurrentSubDomainCount = 0;
			config.IpBased = IsIpbased;
			Hashtable ht = Config2Hashtable();
			// the server gives the site these (an imported site's config holds those it had)
			ht.Remove("AppPoolId");
			ht.Remove("Index");
			ht.Remove("PreviewURL");
			m_RemoteObject.ProvisionW3SVC(ref ht);
			config.Index = (int) ht["Index"];
			config.AppPoolId = (string) ht["AppPoolId"];
			config.PreviewURL = (string) ht["PreviewURL"];
			config.URL = "http://www." + m_site.Name;
			if (ht["SharedSSLURL"] != null)
				config.SharedSSLURL = (string) ht["SharedSSLURL"];
		}

		[ExecutionTimeout(ExecutionTimeoutType.Remove)]
		public override void Destroy()
		{
			Hashtable ht = Config2Hashtable();
			// the server removes a shared SSL host's virtual directory for the site when it is given one
			if (!config.SharedSSL)
				ht.Remove("SharedSSLHost");
			m_RemoteObject.DestroyW3SVC(ref ht);
		}

		/// <summary>The IIS indexes of the site and of its subdomains, as the server takes them.</summary>
		private ArrayList SiteIndexes()
		{
			ArrayList al = new ArrayList();
			al.Add(config.Index.ToString());
			if (config.SubDomainList != null && config.SubDomainList != "")
				al.AddRange(config.SubDomainList.Split(','));
			return al;
		}

		public override void Start()
		{
			ArrayList al = SiteIndexes();
			m_RemoteObject.StartW3SVC(ref al);
		}

		public override void Stop()
		{
			ArrayList al = SiteIndexes();
			m_RemoteObject.StopW3SVC(ref al);
		}

		protected override void UpdateItems(string[] items)
		{
			if (items.Length == 0)
				return;
			Hashtable all = Config2Hashtable();
			Hashtable ht = new Hashtable();
			foreach (string item in items)
				ht[item] = all[item];
			foreach (string key in new string[] { "Index", "SiteName", "AnonymousUserName", "AnonymousUserPassword", "HomeDir", "ResellerName", "AppPoolId" })
				ht[key] = all[key];
			ArrayList al = SiteIndexes();
			m_RemoteObject.UpdateItemsW3SVC(ref ht, ref al);
			if (ht["AppPoolId"] != null)
				config.AppPoolId = (string) ht["AppPoolId"];
			if (Array.IndexOf(items, "LogType") >= 0 && UpdateLogFileName != null)
				UpdateLogFileName(config.Index, true);
		}

		/// <summary>
		/// Adds (Operation "Add") or removes ("Del") a default document of the site, as the
		/// script plug-ins do for index.php and the like. Returns 0.
		/// </summary>
		[Export]
		public int UpdateW3svcConfig(string ConfigValue, string Operation)
		{
			ArrayList docs = new ArrayList();
			foreach (string doc in config.DefaultDocument.Split(','))
			{
				if (doc != "" && String.Compare(doc, ConfigValue, true) != 0)
					docs.Add(doc);
			}
			if (Operation == "Add")
				docs.Add(ConfigValue);
			config.DefaultDocument = String.Join(",", (string[]) docs.ToArray(typeof(string)));
			UpdateItems(new string[] { "DefaultDocument" });
			return 0;
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public string GetSiteName()
		{
			return m_RemoteObject.GetSiteName(config.Index);
		}

		// ---- subdomains: IIS sites of their own, listed by index in SubDomainList ----

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary ListSubDomains()
		{
			EDictionary list = new EDictionary();
			foreach (string entry in m_RemoteObject.ListSubDomains(config.SubDomainList))
			{
				string[] parts = entry.Split(new char[] { ',' }, 2);
				SubDomainInfo info = new SubDomainInfo();
				info.MetaIndex = parts[0];
				info.Name = parts[1];
				list.Add(info.MetaIndex, info);
			}
			return list;
		}

		/// <summary>
		/// Creates the subdomain (Name, HomeDir) as a site bound to name.sitename on the site's IP.
		/// Refused when the site has MaxSubDomains already.
		/// </summary>
		[SvcMethod(UpdateMode.Immed)]
		public void CreateSubDomain(EDictionary data)
		{
			SubDomainInfo info = (SubDomainInfo) EDictionary.EDictionary2Class(data, new SubDomainInfo());
			if (config.CurrentSubDomainCount >= config.MaxSubDomains)
				throw new Exception(String.Format("The site {0} has {1} subdomains, its limit", m_site.Name, config.MaxSubDomains));
			string host = info.Name + "." + m_site.Name;
			string homedir = info.HomeDir == null || info.HomeDir == "" ? config.HomeDir + "\\" + info.Name : info.HomeDir;
			int index = m_eblib.FindAvailableSiteID("w3svc", "IIsWebServer");
			m_eblib.CreateMetaObject(c_w3svcpath, index.ToString(), "IIsWebServer");
			Hashtable props = new Hashtable();
			props["ServerComment"] = host;
			props["LogFileDirectory"] = config.IISLogDir;
			m_eblib.SetMetaProperties(c_w3svcpath + "/" + index, props);
			ArrayList bindings = new ArrayList();
			bindings.Add(SiteIP + ":80:" + host);
			m_eblib.ArrayList2Bindings("w3svc", index, bindings, "ServerBindings");
			m_eblib.CreateMetaObject(c_w3svcpath + "/" + index, "ROOT", "IIsWebVirtualDir");
			m_eblib.SetProperty(c_w3svcpath + "/" + index + "/ROOT", "Path", homedir);
			config.SubDomainList = config.SubDomainList == null || config.SubDomainList == "" ? index.ToString() : config.SubDomainList + "," + index;
			config.CurrentSubDomainCount = config.CurrentSubDomainCount + 1;
			if (AddedSubDomain != null)
				AddedSubDomain(index);
		}

		/// <summary>Changes a subdomain's home directory.</summary>
		[SvcMethod(UpdateMode.Immed)]
		public void EditSubDomain(EDictionary data)
		{
			SubDomainInfo info = (SubDomainInfo) EDictionary.EDictionary2Class(data, new SubDomainInfo());
			CheckSubDomain(info.MetaIndex);
			m_eblib.SetProperty(c_w3svcpath + "/" + info.MetaIndex + "/ROOT", "Path", info.HomeDir);
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary GetSubDomainInfo(string metaid)
		{
			CheckSubDomain(metaid);
			SubDomainInfo info = new SubDomainInfo();
			info.MetaIndex = metaid;
			info.Name = m_RemoteObject.GetSiteName(Convert.ToInt32(metaid));
			info.HomeDir = (string) m_eblib.GetProperty(c_w3svcpath + "/" + metaid + "/ROOT", "Path");
			return EDictionary.Class2EDictionary(info);
		}

		[SvcMethod(UpdateMode.Immed)]
		public void DeleteSubDomain(string metaid)
		{
			CheckSubDomain(metaid);
			m_RemoteObject.DeleteSubDomain(metaid);
			ArrayList left = new ArrayList(config.SubDomainList.Split(','));
			left.Remove(metaid);
			config.SubDomainList = String.Join(",", (string[]) left.ToArray(typeof(string)));
			config.CurrentSubDomainCount = left.Count;
			if (DeletedSubDomain != null)
				DeletedSubDomain(Convert.ToInt32(metaid));
		}

		/// <summary>Refuses an index that is not one of the site's subdomains.</summary>
		private void CheckSubDomain(string metaid)
		{
			if (config.SubDomainList == null || Array.IndexOf(config.SubDomainList.Split(','), metaid) < 0)
				throw new Exception(String.Format("{0} is not a subdomain of {1}", metaid, m_site.Name));
		}

		// ---- host headers: the site's bindings ip:port:name ----

		private static HostHeaderInfo HostHeader(EDictionary data)
		{
			return (HostHeaderInfo) EDictionary.EDictionary2Class(data, new HostHeaderInfo());
		}

		private string Binding(HostHeaderInfo info)
		{
			return SiteIP + ":" + info.Port + ":" + info.Name;
		}

		[SvcMethod(UpdateMode.Immed)]
		public void AddHostHeader(EDictionary data)
		{
			m_RemoteObject.AddHostHeader(config.Index, SiteIP, Binding(HostHeader(data)));
		}

		[SvcMethod(UpdateMode.Immed)]
		public void EditHostHeader(EDictionary olddata, EDictionary newdata)
		{
			m_RemoteObject.EditHostHeader(config.Index, SiteIP, Binding(HostHeader(olddata)), Binding(HostHeader(newdata)));
		}

		[SvcMethod(UpdateMode.Immed)]
		public void RemoveHostHeader(EDictionary data)
		{
			m_RemoteObject.RemoveHostHeader(config.Index, SiteIP, Binding(HostHeader(data)));
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary ListHostHeader()
		{
			EDictionary list = new EDictionary();
			foreach (string binding in m_RemoteObject.ListHostHeader(config.Index, SiteIP))
				list.Add(binding, new HostHeaderInfo(binding));
			return list;
		}

		// ---- MIME types ----

		[SvcMethod(UpdateMode.Immed)]
		public void AddMimeType(EDictionary data)
		{
			MimeTypeInfo info = (MimeTypeInfo) EDictionary.EDictionary2Class(data, new MimeTypeInfo());
			m_RemoteObject.AddMimeMap(info.Extension, info.Mimetype, config.Index);
		}

		[SvcMethod(UpdateMode.Immed)]
		public void RemoveMimeType(EDictionary data)
		{
			MimeTypeInfo info = (MimeTypeInfo) EDictionary.EDictionary2Class(data, new MimeTypeInfo());
			m_RemoteObject.RemoveMimeMap(info.Extension, info.Mimetype, config.Index);
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary ListMimeType()
		{
			EDictionary list = new EDictionary();
			foreach (IISOle.IISMimeType map in m_RemoteObject.ListMimeMap(config.Index))
			{
				MimeTypeInfo info = new MimeTypeInfo();
				info.Extension = map.Extension;
				info.Mimetype = map.MimeType;
				list.Add(info.Extension, info);
			}
			return list;
		}

		// ---- logs ----

		/// <summary>The File Manager's address of the site's log folder, or "" without the File Manager.</summary>
		[SvcMethod(UpdateMode.Recursive)]
		public string GetViewLogUrl()
		{
			if (GetFMW3SVCURL == null)
				return "";
			return GetFMW3SVCURL("WEBLOGFOLDER");
		}

		/// <summary>Sets how the site's (or subdomain's) log files roll over: period, and size in bytes.</summary>
		[SvcMethod(UpdateMode.Immed)]
		public void SetLogSchedule(int intSiteIndex, int intLogFilePeriod, int intFileSize)
		{
			CheckIndex(intSiteIndex);
			Hashtable props = new Hashtable();
			props["LogFilePeriod"] = intLogFilePeriod;
			props["LogFileTruncateSize"] = intFileSize;
			m_eblib.SetMetaProperties(c_w3svcpath + "/" + intSiteIndex, props);
			if (UpdateLogFileName != null)
				UpdateLogFileName(intSiteIndex, true);
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public int GetLogSchedule(int intSiteIndex)
		{
			CheckIndex(intSiteIndex);
			return Convert.ToInt32(m_eblib.GetProperty(c_w3svcpath + "/" + intSiteIndex, "LogFilePeriod"));
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public int GetLogFileSize(int intSiteIndex)
		{
			CheckIndex(intSiteIndex);
			return Convert.ToInt32(m_eblib.GetProperty(c_w3svcpath + "/" + intSiteIndex, "LogFileTruncateSize"));
		}

		/// <summary>Refuses an IIS index that is neither the site's nor one of its subdomains'.</summary>
		private void CheckIndex(int index)
		{
			if (!SiteIndexes().Contains(index.ToString()))
				throw new Exception(String.Format("{0} is not a web site of {1}", index, m_site.Name));
		}

		// ---- virtual directories, under the site's root ----

		[SvcMethod(UpdateMode.Immed)]
		public void CreateVirtualDirectory(string parentpath, string name, string homedir)
		{
			m_RemoteObject.CreateVirtualDirectory(config.Index, parentpath, name, DomainFSTRoot, homedir);
		}

		[SvcMethod(UpdateMode.Immed)]
		public void SetVirtualDirectoryPath(string name, string homedir)
		{
			m_RemoteObject.SetVirtualDirectoryPath(config.Index, name, DomainFSTRoot, homedir);
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public string GetVirtualDirectoryPath(string parentPath, string name)
		{
			return m_RemoteObject.GetVirtualDirectoryPath(config.Index, parentPath, name);
		}

		[SvcMethod(UpdateMode.Immed)]
		public void RemoveVirtualDirectory(string parentpath, string name)
		{
			m_RemoteObject.RemoveVirtualDirectory(config.Index, parentpath, name);
		}

		/// <summary>The virtual directories under currdir, each under its name (the list page reads the values).</summary>
		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary ListVirtualDirectory(string currdir)
		{
			string dir = currdir == null || currdir == "/" ? "" : currdir;
			EDictionary result = new EDictionary();
			foreach (string name in m_RemoteObject.ListVirtualDirectory(config.Index, dir, DomainFSTRoot))
				result[name] = name;
			return result;
		}

		// ---- custom errors ----

		/// <summary>Sets an error code's message: a URL, a file of the site, or the default (removes the site's own).</summary>
		[SvcMethod(UpdateMode.Immed)]
		public void SetCustomError(string ErrorCode, string MessageType, string Path)
		{
			switch (MessageType.ToUpper())
			{
				case "URL":
					m_RemoteObject.SetCustomErrorURL(config.Index, ErrorCode, Path, DomainFSTRoot);
					break;
				case "FILE":
					Hashtable ht = Config2Hashtable();
					m_RemoteObject.SetCustomErrorFile(config.Index, ErrorCode, Path, DomainFSTRoot, ref ht);
					break;
				default:
					m_RemoteObject.RemoveCustomError(config.Index, ErrorCode);
					break;
			}
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary GetCustomError(string errorcode)
		{
			return EDictionary.Class2EDictionary(new CustomErrorInfo(m_RemoteObject.GetCustomError(config.Index, errorcode)));
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary ListCustomErrors()
		{
			EDictionary list = new EDictionary();
			foreach (string error in m_RemoteObject.ListCustomErrors(config.Index))
			{
				CustomErrorInfo info = new CustomErrorInfo(error);
				list.Add(info.m_ErrorCode, info);
			}
			return list;
		}

		/// <summary>Stores an uploaded error page in the site's CustomErrorFiles folder.</summary>
		[SvcMethod(UpdateMode.Immed)]
		public void UploadCustomErrorFile(byte[] data, string filename)
		{
			m_RemoteObject.CreateCustomErrorFile(config.HomeDir + @"\CustomErrorFiles", filename, data);
		}

		// ---- SSL: the site's certificates, through SSLManager ----

		private SSLManager SiteSSL()
		{
			return new SSLManager(m_site.Name, config.Index);
		}

		/// <summary>A certificate request for the subject given (W3SVCSSLCertificate's fields).</summary>
		[SvcMethod(UpdateMode.Immed)]
		public string SSLGenerateRequest(EDictionary data)
		{
			return SiteSSL().GenRequest(SSLRequest(data));
		}

		/// <summary>The site's registered certificates, by key id.</summary>
		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary SSLEnumerateCertificateForSite()
		{
			return SSLCertificates(SiteSSL().EnumerateCertForOrganization());
		}

		/// <summary>Installs the issued certificate, keeps its text under the site's SSL folder and registers it to the site.</summary>
		[SvcMethod(UpdateMode.Immed)]
		public void SSLInstallCertForSite(string CertificteText)
		{
			m_eblib.CreateDirectory(DomainFSTPath + @"\SSL");
			SiteSSL().InstallCertForOrganization(CertificteText, DomainFSTPath + @"\SSL\" + DateTime.Now.Ticks + ".cer");
		}

		[SvcMethod(UpdateMode.Immed)]
		public void SSLAssignCertificateToSite(byte[] KeyId)
		{
			SiteSSL().AssignCertToSite(KeyId);
			config.SecureURL = "https://www." + m_site.Name;
		}

		[SvcMethod(UpdateMode.Immed)]
		public void SSLRemoveCertificateFromSite()
		{
			SiteSSL().RemoveCertFromSite();
			config.SecureURL = "";
		}

		/// <summary>Removes a certificate of the site: from the store, its registration and its kept file.</summary>
		[SvcMethod(UpdateMode.Immed)]
		public void SSLUninstallCertificate(byte[] KeyId)
		{
			SiteSSL().UnInstallCertForOrganization(KeyId, RegisteredCertPath(m_site.Name, KeyId));
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary SSLGetSiteCertInfo()
		{
			return EDictionary.Class2EDictionary(SSLCertificate(SiteSSL().GetSiteCertInfo()));
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public bool GetRequiresSSLFlag()
		{
			return SiteSSL().RequireSSL;
		}

		[SvcMethod(UpdateMode.Immed)]
		public void SetRequiresSSLFlag(bool newFlag)
		{
			SiteSSL().RequireSSL = newFlag;
		}

		/// <summary>SSLManager's request properties from W3SVCSSLCertificate's fields.</summary>
		internal static Hashtable SSLRequest(EDictionary data)
		{
			W3SVCSSLCertificate cert = (W3SVCSSLCertificate) EDictionary.EDictionary2Class(data, new W3SVCSSLCertificate());
			Hashtable request = new Hashtable();
			request["Country"] = cert.CountryCode;
			request["State"] = cert.State;
			request["Location"] = cert.City;
			request["Email"] = cert.Email;
			request["Organization"] = cert.Company;
			request["OrgUnit"] = cert.Organization;
			request["CommonName"] = cert.CommonName;
			return request;
		}

		/// <summary>A certificate as CertManager describes it, as the pages take it.</summary>
		internal static W3SVCSSLCertificate SSLCertificate(Hashtable info)
		{
			W3SVCSSLCertificate cert = new W3SVCSSLCertificate();
			cert.CommonName = (string) info["CommonName"];
			cert.Issuer = (string) info["Issuer"];
			cert.ValidFrom = (string) info["ValidFrom"];
			cert.ValidTill = (string) info["ValidTill"];
			cert.KeyId = (byte[]) info["KeyId"];
			return cert;
		}

		internal static EDictionary SSLCertificates(Hashtable certificates)
		{
			EDictionary list = new EDictionary();
			foreach (DictionaryEntry entry in certificates)
				list.Add(entry.Key, SSLCertificate((Hashtable) entry.Value));
			return list;
		}

		/// <summary>The file a certificate of the organization was kept in when it was registered (the registry value's name).</summary>
		internal static string RegisteredCertPath(string organization, byte[] KeyId)
		{
			RegistryKey org = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\SSL\\" + organization);
			if (org == null)
				return "";
			try
			{
				foreach (string name in org.GetValueNames())
				{
					byte[] id = (byte[]) org.GetValue(name);
					if (Convert.ToBase64String(id) == Convert.ToBase64String(KeyId))
						return name;
				}
				return "";
			}
			finally
			{
				org.Close();
			}
		}
	}
}
