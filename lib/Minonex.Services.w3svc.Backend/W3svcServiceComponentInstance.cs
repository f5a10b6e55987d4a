using System;
using System.Collections;
using System.IO;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using SSL;
using SyteFen;

namespace Minonex.Services.w3svc.Backend
{
	/// <summary>
	/// The w3svc service component on one server: the IIS service itself (start, stop), its
	/// application pools, and the standard (COM) components uploaded for the sites, kept in
	/// componentList; the [SvcMethod]s W3SvcSCIBackend calls.
	/// </summary>
	public class W3svcServiceComponentInstance : ServiceComponentInstance
	{
		private const int c_timeout = 60000;

		public W3SvcSCIConfig config = null;

		private w3svcRemotingInterface m_RemoteObject;
		private MinonexServiceBackend m_eblib;

		public W3svcServiceComponentInstance(ServiceComponentInstanceData data)
			: base(data)
		{
			if (Constants.APPLIANCE_MODE)
			{
				m_RemoteObject = new w3svcBackendServer();
				m_eblib = new MinonexServiceBackend();
			}
			else
			{
				m_RemoteObject = (w3svcRemotingInterface) Activator.GetObject(typeof(w3svcRemotingInterface),
					"tcp://" + data.ServerName + ":19638/w3svc");
				m_eblib = (MinonexServiceBackend) Activator.GetObject(typeof(ServiceBackendInterface),
					"tcp://" + data.ServerName + ":19638/MinonexServiceBackend");
			}
		}

		public override void Start()
		{
			m_eblib.StartSCMService("W3SVC", c_timeout);
		}

		public override void Stop()
		{
			m_eblib.StopSCMService("W3SVC", c_timeout);
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary GetApplicationPoolList()
		{
			return (EDictionary) m_RemoteObject.GetApplicationPoolList();
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary GetApplicationPoolProperties(string poolname)
		{
			return (EDictionary) m_RemoteObject.GetApplicationPoolProperties(poolname);
		}

		/// <summary>Sets the pool's properties; returns them as the server left them.</summary>
		[SvcMethod(UpdateMode.Immed)]
		public EDictionary SetApplicationPoolProperties(string poolname, Hashtable props)
		{
			m_RemoteObject.SetApplicationPoolProperties(poolname, ref props);
			return (EDictionary) props;
		}

		/// <summary>How often, in hours, the bandwidth the server's sites use is sampled.</summary>
		[SvcMethod(UpdateMode.ReadOnly)]
		public int GetBWTimeInterval()
		{
			return config.ServerSamplingInterval;
		}

		/// <summary>Sets the bandwidth sampling interval (hours); one below an hour is refused.</summary>
		[SvcMethod(UpdateMode.Immed)]
		public void UpdateBWTimeInterval(int interval)
		{
			if (interval < 1)
				throw new Exception(String.Format("The sampling interval {0} is not a number of hours", interval));
			config.ServerSamplingInterval = interval;
		}

		private ArrayList Components()
		{
			ArrayList list = new ArrayList();
			if (config.componentList != null && config.componentList != "")
				list.AddRange(config.componentList.Split(','));
			return list;
		}

		private string ComponentsDir
		{
			get { return Path.Combine(m_eblib.GetWebhostingInstallPath(), "Components"); }
		}

		/// <summary>The uploaded components, numbered from 0.</summary>
		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary ListStandardComponents()
		{
			EDictionary list = new EDictionary();
			foreach (string name in Components())
				list.Add(list.Count, name);
			return list;
		}

		/// <summary>
		/// Stores the component on the server and registers it; returns its name, which the upload page
		/// adds to componentList. A name uploaded already is refused.
		/// </summary>
		[SvcMethod(UpdateMode.Immed)]
		public string uploadStandardComponent(byte[] data, string filename)
		{
			if (Components().Contains(filename))
				throw new Exception(String.Format("The component {0} is uploaded already", filename));
			m_RemoteObject.CreateCustomErrorFile(ComponentsDir, filename, data);
			if (!m_RemoteObject.RegisterComponent(ComponentsDir + "\\" + filename))
				throw new Exception(String.Format("The component {0} could not be registered", filename));
			return filename;
		}

		/// <summary>Unregisters the component and forgets it; false when it is not one of the uploaded ones.</summary>
		[SvcMethod(UpdateMode.Immed)]
		public bool removeStandardComponent(string filename)
		{
			ArrayList list = Components();
			if (!list.Contains(filename))
				return false;
			bool done = m_RemoteObject.UnRegisterComponent(ComponentsDir + "\\" + filename);
			list.Remove(filename);
			config.componentList = String.Join(",", (string[]) list.ToArray(typeof(string)));
			return done;
		}

		// ---- SSL of the server's sites, for the ISP: the certificates of the server's store, through SSLManager ----

		/// <summary>The server's own web site (Default Web Site), whose SSL flag the ISP pages set.</summary>
		private const int c_defaultsite = 1;

		[SvcMethod(UpdateMode.Immed)]
		public string SSLGenerateRequest(EDictionary data, string strOrgName, int intSiteIndex)
		{
			return new SSLManager(strOrgName, intSiteIndex).GenRequest(W3svcVirtualServiceComponent.SSLRequest(data));
		}

		/// <summary>Every certificate of the server's store, by key id.</summary>
		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary SSLEnumerateCertificateForSite()
		{
			return W3svcVirtualServiceComponent.SSLCertificates(new SSLManager().EnumerateCertForReseller());
		}

		[SvcMethod(UpdateMode.Immed)]
		public void SSLInstallCertForSite(string CertificateText, string strOrgName, int intSiteIndex)
		{
			new SSLManager(strOrgName, intSiteIndex).InstallCertForReseller(CertificateText);
		}

		[SvcMethod(UpdateMode.Immed)]
		public void SSLAssignCertificateToSite(byte[] KeyId, int intSiteIndex, string strOrgName)
		{
			new SSLManager(strOrgName, intSiteIndex).AssignCertToSite(KeyId);
		}

		[SvcMethod(UpdateMode.Immed)]
		public void SSLRemoveCertificateFromSite(string strOrgName, int intSiteIndex)
		{
			new SSLManager(strOrgName, intSiteIndex).RemoveCertFromSite();
		}

		[SvcMethod(UpdateMode.Immed)]
		public void SSLUninstallCertificate(byte[] KeyId, string strOrgName, int intSiteIndex)
		{
			new SSLManager(strOrgName, intSiteIndex).UnInstallCertForReseller(KeyId);
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary SSLGetSiteCertInfo(string strOrgName, int intSiteIndex)
		{
			return EDictionary.Class2EDictionary(W3svcVirtualServiceComponent.SSLCertificate(new SSLManager(strOrgName, intSiteIndex).GetSiteCertInfo()));
		}

		[SvcMethod(UpdateMode.ReadOnly)]
		public bool GetRequiresSSLFlag()
		{
			return new SSLManager(Data.ServerName, c_defaultsite).RequireSSL;
		}

		[SvcMethod(UpdateMode.Immed)]
		public void SetRequiresSSLFlag(bool newFlag)
		{
			new SSLManager(Data.ServerName, c_defaultsite).RequireSSL = newFlag;
		}
	}
}
