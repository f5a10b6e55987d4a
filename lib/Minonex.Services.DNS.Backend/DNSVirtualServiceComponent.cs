using System;
using System.Management;
using LanmeFen.Backend;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.Services.DNS.Backend
{
	/// <summary>
	/// The other half of the site's DNS plug-in: AddZone, which makes a zone on the site's DNS
	/// server (WMI, root\MicrosoftDNS, as the service component's AddDNSRevZone does) and keeps it
	/// in the site's zone list and count, and ZoneExist, which tells whether the server holds a zone.
	/// </summary>
	public partial class DNSVirtualServiceComponent
	{
		/// <summary>
		/// Adds the zone ZoneData["ZoneName"] (the admin's e-mail in ZoneData["AdminEmail"], if
		/// any). Where the site may only have subdomains, a name outside its domain is taken as a
		/// subdomain of it (the add form shows the domain after the name); a reverse zone gets
		/// ".in-addr.arpa". The site's zone limit holds, except while the site is provisioned;
		/// re-provisioning takes over the site's own zone if the server still holds it.
		/// Returns 0 when the zone is added.
		/// </summary>
		[SvcMethod(UpdateMode.READ_ONLY)]
		[ExecutionTimeoutAttribute((ExecutionTimeoutType)60000)]
		public int AddZone(EDictionary ZoneData, bool Reverse)
		{
			string ZoneName = ((string)ZoneData["ZoneName"]).Trim().ToLower();
			string ParentDomain = config.ParentDomain.ToLower();
			if (Reverse)
			{
				ZoneName += ".in-addr.arpa";
			}
			else if (config.AllowSubdomainsOnly && !isProvisioning
				&& ZoneName != ParentDomain && !ZoneName.EndsWith("." + ParentDomain))
			{
				ZoneName = ZoneName + "." + ParentDomain;
			}

			if (!isProvisioning && config.UsedNumDNSZones >= config.NumDNSZones)
			{
				throw new DNSZoneQuotaReachedException(config.NumDNSZones);
			}
			if (config.ZoneList != null && config.ZoneList.Contains(ZoneName))
			{
				throw new DNSZoneExistsException(ZoneName);
			}

			if (ZoneExist(ZoneName))
			{
				if (!isProvisioning)
				{
					throw new DNSZoneExistsException(ZoneName);
				}
			}
			else
			{
				CreateZone(ZoneName, (string)ZoneData["AdminEmail"]);
			}

			AddToConfig(ZoneName);
			config.UsedNumDNSZones++;
			return 0;
		}

		/// <summary>Makes the primary zone on the DNS server.</summary>
		private void CreateZone(string ZoneName, string AdminEmail)
		{
			ManagementClass zone;
			try
			{
				ManagementScope scope = ConnectToDNS();
				ManagementPath path = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions getOptions = new ObjectGetOptions();
				zone = new ManagementClass(scope, path, getOptions);
			}
			catch (DNSWMIException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new DNSWMIException(e.Message);
			}

			object[] Params = new object[7];
			Params.SetValue(ZoneName, 0);
			Params.SetValue(0, 1);		// primary zone
			if (Constants.APPLIANCE_MODE)	// for appliance we should not turn on secure updates as default
				Params.SetValue(false, 2);
			else
				Params.SetValue(true, 2);
			Params.SetValue("", 3);
			Params.SetValue(AdminEmail == null ? "" : AdminEmail, 5);
			Params.SetValue(true, 6);

			try
			{
				zone.InvokeMethod("CreateZone", Params);
			}
			catch (Exception e)
			{
				if (e.Message.StartsWith("Generic failure"))
				{
					throw new DNSAddZoneException(ZoneName);
				}
				throw new DNSWMIException(e.Message);
			}
			ActionLog.Info("Added zone " + ZoneName);
		}

		/// <summary>Whether the site's DNS server holds a zone of this name (any case).</summary>
		public bool ZoneExist(string ZoneName)
		{
			if (ZoneName == null || ZoneName == "")
			{
				return false;
			}
			ManagementScope scope = ConnectToDNS();
			try
			{
				ManagementPath zone = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions getOptions = new ObjectGetOptions();
				ManagementClass mgmtC = new ManagementClass(scope, zone, getOptions);
				foreach (ManagementObject MO in mgmtC.GetInstances())
				{
					if (MO["ContainerName"].ToString().ToUpper() == ZoneName.ToUpper())
					{
						return true;
					}
				}
			}
			catch (Exception e)
			{
				throw new DNSWMIException(e.Message);
			}
			return false;
		}
	}
}
