// Stand-in for the framework's System.Management (WMI): the classes of this machine's root\cimv2 that the
// tree uses. Win32_DiskQuota: the disk quotas of the machine's Windows accounts, in the store's quotas.xml
// (read also by the DiskQuotaTypeLibrary stand-in); an account must be one of the machine's (accounts.xml,
// which the System.DirectoryServices stand-in keeps). Win32_NetworkAdapterConfiguration: this machine's
// network adapter, its addresses, masks, gateways and DNS servers as the machine holds them when first asked
// for, then kept in network.xml, where EnableStatic replaces the addresses. Win32_LogicalDisk: the machine's
// one volume, C:. Win32_OperatingSystem: Reboot, recorded in os.xml (the machine is not restarted).
using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Xml;
using Minonex.Stubs;

namespace System.Management
{
	/// <summary>
	/// Win32_LogicalDisk: this machine's files are on one volume, the file system that Mono's Windows path
	/// mapping takes C:\ to. It is NTFS to the code: the stand-ins give its files NTFS's quotas and
	/// permissions. A device id names it when it is C: or, as the callers take a path's first characters for
	/// its drive, the start of a rooted path of this machine ("/..."); any other drive is not there.
	/// </summary>
	internal class LogicalDiskClass : WmiProvider
	{
		public LogicalDiskClass() : base(@"root\cimv2", "Win32_LogicalDisk", new string[] { "DeviceID" },
			new string[] { "DeviceID", "FileSystem" })
		{
		}

		/// <summary>The volume's device id that a device id names, or null.</summary>
		public static string Resolve(string deviceId)
		{
			if (deviceId == null)
				return null;
			deviceId = deviceId.Trim().TrimEnd('\\');
			if (String.Compare(deviceId, "C:", true) == 0 || deviceId.StartsWith("/"))
				return "C:";
			return null;
		}

		public override ArrayList Instances()
		{
			Hashtable disk = Instance();
			disk["DeviceID"] = "C:";
			disk["FileSystem"] = "NTFS";
			ArrayList list = new ArrayList();
			list.Add(disk);
			return list;
		}

		public override bool Matches(Hashtable instance, Hashtable keys)
		{
			return keys["DeviceID"] != null && Resolve(keys["DeviceID"].ToString()) == (string) instance["DeviceID"];
		}
	}

	/// <summary>
	/// Win32_DiskQuota: a Windows account's limit (bytes) on a volume, named by the volume's and the
	/// account's paths (Win32_LogicalDisk.DeviceID="C:", Win32_Account.Domain="machine",Name="user").
	/// Put writes the entry (new or changed); Delete removes it. A volume that is not there, or an account
	/// that is not the machine's, is refused as not found, as is deleting an entry that is not there.
	/// </summary>
	internal class DiskQuotaClass : WmiProvider
	{
		public DiskQuotaClass() : base(@"root\cimv2", "Win32_DiskQuota", new string[] { "QuotaVolume", "User" },
			new string[] { "QuotaVolume", "User", "Limit" })
		{
		}

		public override ArrayList Instances()
		{
			ArrayList list = new ArrayList();
			foreach (XmlElement quota in HostStore.Read("quotas", "quotas").DocumentElement.SelectNodes("quota"))
			{
				Hashtable values = Instance();
				values["QuotaVolume"] = "Win32_LogicalDisk.DeviceID=\"" + quota.GetAttribute("volume") + "\"";
				values["User"] = "Win32_Account.Domain=\"" + Environment.MachineName + "\",Name=\"" + quota.GetAttribute("user") + "\"";
				values["Limit"] = UInt64.Parse(quota.GetAttribute("limit"));
				list.Add(values);
			}
			return list;
		}

		public override bool Matches(Hashtable instance, Hashtable keys)
		{
			return Volume(keys) == Volume(instance) && String.Compare(Account(keys), Account(instance), true) == 0;
		}

		public override void Put(Hashtable values)
		{
			string volume = Volume(values);
			string user = Account(values);
			if (volume == null || user == null)
				throw new ManagementException("Not found ");
			if (values["Limit"] == null)
				throw new ManagementException("Invalid parameter ");
			ulong limit = Convert.ToUInt64(values["Limit"]);
			HostStore.Update("quotas", "quotas", delegate(XmlDocument doc)
			{
				XmlElement quota = Entry(doc, volume, user);
				if (quota == null)
				{
					quota = doc.CreateElement("quota");
					quota.SetAttribute("volume", volume);
					quota.SetAttribute("user", user);
					doc.DocumentElement.AppendChild(quota);
				}
				quota.SetAttribute("limit", limit.ToString());
			});
		}

		public override void Delete(Hashtable values)
		{
			string volume = Volume(values);
			string user = Account(values);
			bool found = false;
			HostStore.Update("quotas", "quotas", delegate(XmlDocument doc)
			{
				XmlElement quota = volume == null || user == null ? null : Entry(doc, volume, user);
				if (quota != null)
				{
					quota.ParentNode.RemoveChild(quota);
					found = true;
				}
			});
			if (!found)
				throw new ManagementException("Not found ");
		}

		private static XmlElement Entry(XmlDocument doc, string volume, string user)
		{
			foreach (XmlElement quota in doc.DocumentElement.SelectNodes("quota"))
			{
				if (quota.GetAttribute("volume") == volume && String.Compare(quota.GetAttribute("user"), user, true) == 0)
					return quota;
			}
			return null;
		}

		/// <summary>The volume that QuotaVolume names, or null.</summary>
		private static string Volume(Hashtable values)
		{
			Hashtable keys = Reference(values["QuotaVolume"], "Win32_LogicalDisk");
			return keys == null ? null : LogicalDiskClass.Resolve((string) keys["DeviceID"]);
		}

		/// <summary>The account that User names, as the machine's accounts spell it, or null.</summary>
		private static string Account(Hashtable values)
		{
			Hashtable keys = Reference(values["User"], "Win32_Account");
			if (keys == null || keys["Name"] == null || String.Compare((string) keys["Domain"], Environment.MachineName, true) != 0)
				return null;
			XmlDocument accounts = HostStore.Read("accounts", "accounts");
			foreach (XmlElement account in accounts.DocumentElement.SelectNodes("user|group"))
			{
				if (String.Compare(account.GetAttribute("name"), (string) keys["Name"], true) == 0)
					return account.GetAttribute("name");
			}
			return null;
		}

		/// <summary>The keys of a path to an instance of that class, or null.</summary>
		private static Hashtable Reference(object path, string className)
		{
			if (path == null)
				return null;
			string server, ns, cls;
			Hashtable keys;
			WmiPath.Parse(path.ToString(), out server, out ns, out cls, out keys);
			return String.Compare(cls, className, true) == 0 ? keys : null;
		}
	}

	/// <summary>
	/// Win32_NetworkAdapterConfiguration: this machine's adapter (one, holding every IPv4 address of the
	/// machine, IP-enabled, its addresses static). When the store has none yet it takes the machine's own
	/// addresses with their masks, gateways and DNS servers. EnableStatic gives it exactly the addresses and
	/// masks given; ReturnValue 0, or a refusal of the input: 68 when the lists differ in length or are
	/// empty, 70 for an address that is not a dotted IPv4 address, 66 for a mask that is not one.
	/// </summary>
	internal class NetworkAdapterConfigurationClass : WmiProvider
	{
		public NetworkAdapterConfigurationClass() : base(@"root\cimv2", "Win32_NetworkAdapterConfiguration", new string[] { "Index" },
			new string[] { "Index", "Description", "IPEnabled", "DHCPEnabled", "IPAddress", "IPSubnet", "DefaultIPGateway", "DNSServerSearchOrder" })
		{
		}

		/// <summary>The adapter's addresses.</summary>
		public static string[] Addresses()
		{
			return List(Adapter(), "ip", "address");
		}

		public override ArrayList Instances()
		{
			XmlElement adapter = Adapter();
			Hashtable values = Instance();
			values["Index"] = UInt32.Parse(adapter.GetAttribute("index"));
			values["Description"] = adapter.GetAttribute("description");
			values["IPAddress"] = List(adapter, "ip", "address");
			values["IPSubnet"] = List(adapter, "ip", "mask");
			values["IPEnabled"] = ((string[]) values["IPAddress"]).Length > 0;
			values["DHCPEnabled"] = false;
			string[] gateways = List(adapter, "gateway", "address");
			values["DefaultIPGateway"] = gateways.Length == 0 ? null : gateways;
			string[] dns = List(adapter, "dns", "address");
			values["DNSServerSearchOrder"] = dns.Length == 0 ? null : dns;
			ArrayList list = new ArrayList();
			list.Add(values);
			return list;
		}

		public override string[] Parameters(string method)
		{
			if (method == "EnableStatic")
				return new string[] { "IPAddress", "SubnetMask" };
			return base.Parameters(method);
		}

		protected override object Run(Hashtable instance, string method, object[] args)
		{
			if (instance == null)
				throw new ManagementException("Invalid method Parameter(s) ");
			string[] ips = args[0] as string[];
			string[] masks = args[1] as string[];
			if (ips == null || masks == null || ips.Length == 0 || ips.Length != masks.Length)
				return (uint) 68;
			foreach (string ip in ips)
			{
				if (Parse(ip) < 0)
					return (uint) 70;
			}
			foreach (string mask in masks)
			{
				long bits = Parse(mask);
				if (bits < 0 || ((~bits & 0xFFFFFFFF) & ((~bits & 0xFFFFFFFF) + 1)) != 0)
					return (uint) 66;
			}
			HostStore.Update("network", "network", delegate(XmlDocument doc)
			{
				XmlElement adapter = (XmlElement) doc.DocumentElement.SelectSingleNode("adapter");
				foreach (XmlNode old in adapter.SelectNodes("ip"))
					adapter.RemoveChild(old);
				XmlNode first = adapter.FirstChild;
				for (int i = 0; i < ips.Length; i++)
				{
					XmlElement ip = doc.CreateElement("ip");
					ip.SetAttribute("address", ips[i]);
					ip.SetAttribute("mask", masks[i]);
					adapter.InsertBefore(ip, first);
				}
			});
			return (uint) 0;
		}

		/// <summary>A dotted IPv4 address as a number, or -1.</summary>
		private static long Parse(string text)
		{
			string[] parts = text == null ? new string[0] : text.Split('.');
			if (parts.Length != 4)
				return -1;
			long value = 0;
			foreach (string part in parts)
			{
				int octet;
				if (part.Length == 0 || part.Length > 3 || !Int32.TryParse(part, out octet) || octet < 0 || octet > 255 || part.Trim() != part)
					return -1;
				value = value * 256 + octet;
			}
			return value;
		}

		private static string[] List(XmlElement adapter, string element, string attribute)
		{
			XmlNodeList nodes = adapter.SelectNodes(element);
			string[] list = new string[nodes.Count];
			for (int i = 0; i < nodes.Count; i++)
				list[i] = ((XmlElement) nodes[i]).GetAttribute(attribute);
			return list;
		}

		/// <summary>The stored adapter, taken from the machine the first time.</summary>
		private static XmlElement Adapter()
		{
			XmlElement adapter = (XmlElement) HostStore.Read("network", "network").DocumentElement.SelectSingleNode("adapter");
			if (adapter != null)
				return adapter;
			HostStore.Update("network", "network", delegate(XmlDocument doc)
			{
				if (doc.DocumentElement.SelectSingleNode("adapter") == null)
					doc.DocumentElement.AppendChild(FromMachine(doc));
				adapter = (XmlElement) doc.DocumentElement.SelectSingleNode("adapter");
			});
			return adapter;
		}

		/// <summary>This machine's IPv4 addresses (loopback first), gateways and DNS servers.</summary>
		private static XmlElement FromMachine(XmlDocument doc)
		{
			XmlElement adapter = doc.CreateElement("adapter");
			adapter.SetAttribute("index", "1");
			adapter.SetAttribute("description", "Network adapter of " + Environment.MachineName);
			ArrayList seen = new ArrayList();
			NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (NetworkInterface nic in interfaces)
				{
					bool loopback = nic.NetworkInterfaceType == NetworkInterfaceType.Loopback;
					if (nic.OperationalStatus == OperationalStatus.Down || loopback != (pass == 0))
						continue;
					IPInterfaceProperties properties = nic.GetIPProperties();
					foreach (UnicastIPAddressInformation unicast in properties.UnicastAddresses)
					{
						if (unicast.Address.AddressFamily == AddressFamily.InterNetwork && unicast.IPv4Mask != null)
							Add(adapter, seen, "ip", unicast.Address.ToString(), unicast.IPv4Mask.ToString());
					}
					foreach (GatewayIPAddressInformation gateway in properties.GatewayAddresses)
					{
						if (gateway.Address.AddressFamily == AddressFamily.InterNetwork)
							Add(adapter, seen, "gateway", gateway.Address.ToString(), null);
					}
					foreach (IPAddress dns in properties.DnsAddresses)
					{
						if (dns.AddressFamily == AddressFamily.InterNetwork)
							Add(adapter, seen, "dns", dns.ToString(), null);
					}
				}
			}
			return adapter;
		}

		private static void Add(XmlElement adapter, ArrayList seen, string element, string address, string mask)
		{
			if (seen.Contains(element + " " + address))
				return;
			seen.Add(element + " " + address);
			XmlElement entry = adapter.OwnerDocument.CreateElement(element);
			entry.SetAttribute("address", address);
			if (mask != null)
				entry.SetAttribute("mask", mask);
			adapter.AppendChild(entry);
		}
	}

	/// <summary>
	/// Win32_OperatingSystem: this machine's system. Reboot, with the caller's privileges enabled, records the
	/// restart asked for in os.xml and answers 0 (this machine is not restarted); without them it answers
	/// 1314, a privilege not held.
	/// </summary>
	internal class OperatingSystemClass : WmiProvider
	{
		public OperatingSystemClass() : base(@"root\cimv2", "Win32_OperatingSystem", new string[] { "CSName" },
			new string[] { "CSName" })
		{
		}

		public override ArrayList Instances()
		{
			Hashtable system = Instance();
			system["CSName"] = Environment.MachineName;
			ArrayList list = new ArrayList();
			list.Add(system);
			return list;
		}

		public override string[] Parameters(string method)
		{
			if (method == "Reboot")
				return new string[0];
			return base.Parameters(method);
		}

		protected override object Run(Hashtable instance, string method, object[] args)
		{
			if (instance == null)
				throw new ManagementException("Invalid method Parameter(s) ");
			if (!CallScope.Options.EnablePrivileges)
				return (uint) 1314;
			HostStore.Update("os", "os", delegate(XmlDocument doc)
			{
				XmlElement reboot = doc.CreateElement("reboot");
				reboot.SetAttribute("time", DateTime.Now.ToString("s"));
				doc.DocumentElement.AppendChild(reboot);
			});
			return (uint) 0;
		}
	}
}
