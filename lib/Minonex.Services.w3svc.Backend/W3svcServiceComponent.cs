using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.Services.w3svc.Backend
{
	/// <summary>
	/// The w3svc service component: the parked domains, each a host header of another site (the
	/// parked domain host) on that site's server, kept in ParkedDomainList as
	/// "workingdomain:pdhname:domainname" entries, and the [SvcMethod]s W3SvcSCBackend calls.
	/// </summary>
	public class W3svcServiceComponent : ServiceComponent
	{
		public W3SvcSCConfig config = null;

		public W3svcServiceComponent(ServiceComponentData data, IService service)
			: base(data)
		{
		}

		private static w3svcRemotingInterface Server(string servername)
		{
			if (Constants.APPLIANCE_MODE)
				return new w3svcBackendServer();
			return (w3svcRemotingInterface) Activator.GetObject(typeof(w3svcRemotingInterface),
				"tcp://" + servername + ":19638/w3svc");
		}

		private ArrayList Entries()
		{
			ArrayList entries = new ArrayList();
			if (config.ParkedDomainList != null && config.ParkedDomainList != "")
				entries.AddRange(config.ParkedDomainList.Split(','));
			return entries;
		}

		/// <summary>The parked domains of the working domain, numbered from 0.</summary>
		[SvcMethod(UpdateMode.ReadOnly)]
		public EDictionary ListParkedDomains(string WorkingDomain)
		{
			EDictionary list = new EDictionary();
			foreach (string entry in Entries())
			{
				if (entry.Split(':')[0] == WorkingDomain)
					list.Add(list.Count, entry);
			}
			return list;
		}

		/// <summary>Parks domainname on the site pdhname (a host header of it); a domain parked already is refused.</summary>
		[SvcMethod(UpdateMode.Immed)]
		public void AddParkedDomain(string servername, string pdhname, string domainname, string WorkingDomain)
		{
			ArrayList entries = Entries();
			foreach (string entry in entries)
			{
				if (String.Compare(entry.Split(':')[2], domainname, true) == 0)
					throw new Exception(String.Format("The domain {0} is parked already", domainname));
			}
			w3svcRemotingInterface server = Server(servername);
			int index = server.GetSiteIndex(pdhname);
			if (index < 0)
				throw new Exception(String.Format("The site {0} has no web site on {1}", pdhname, servername));
			string ip = server.GetIPAddress();
			server.AddHostHeader(index, ip, ip + ":80:" + domainname);
			entries.Add(WorkingDomain + ":" + pdhname + ":" + domainname);
			config.ParkedDomainList = String.Join(",", (string[]) entries.ToArray(typeof(string)));
		}

		[SvcMethod(UpdateMode.Immed)]
		public void RemoveParkedDomain(string servername, string pdhname, string domainname, string WorkingDomain)
		{
			string tuple = WorkingDomain + ":" + pdhname + ":" + domainname;
			ArrayList entries = Entries();
			if (!entries.Contains(tuple))
				throw new Exception(String.Format("The domain {0} is not parked on {1}", domainname, pdhname));
			w3svcRemotingInterface server = Server(servername);
			int index = server.GetSiteIndex(pdhname);
			string ip = server.GetIPAddress();
			server.RemoveHostHeader(index, ip, ip + ":80:" + domainname);
			entries.Remove(tuple);
			config.ParkedDomainList = String.Join(",", (string[]) entries.ToArray(typeof(string)));
		}
	}
}
