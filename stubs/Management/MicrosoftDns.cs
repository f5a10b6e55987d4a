// Stand-in for the framework's System.Management (WMI): root\MicrosoftDNS, the Microsoft DNS server of this
// machine, its zones and records kept in the store's dns.xml. MicrosoftDNS_Zone: CreateZone (a primary zone,
// which the server gives its SOA and NS records, naming itself), PauseZone, ResumeZone, Delete (with the
// zone's records). MicrosoftDNS_<T>Type for T = A, NS, CNAME, MX, PTR, SOA: CreateInstanceFromPropertyData,
// Delete, and the SOA record's Modify. Each record shows ContainerName (its zone), OwnerName (its full name)
// and RecordData in the text forms the callers parse: A "10.0.0.1"; NS, CNAME, PTR "host.name."; MX
// " 10 mail.name." (preference and exchange after a space, as the callers compare it); SOA "<server>.
// <responsible party>. <ttl> <serial> <refresh> <retry> <expire> <minimum ttl>" (seconds). Names are kept
// in lower case; an owner name not within its zone is taken relative to it. The server refuses what a DNS
// server refuses: a zone or a record that exists ("Generic failure"), a CNAME beside other data at a name,
// a missing zone or record ("Not found"). Each change of a zone's records increases its SOA serial.
using System;
using System.Collections;
using System.Xml;
using Minonex.Stubs;

namespace System.Management
{
	/// <summary>The DNS server's store (dns.xml).</summary>
	internal sealed class DnsStore
	{
		private DnsStore()
		{
		}

		public static XmlElement Zone(XmlDocument doc, string name)
		{
			foreach (XmlElement zone in doc.DocumentElement.SelectNodes("zone"))
			{
				if (zone.GetAttribute("name") == Name(name))
					return zone;
			}
			return null;
		}

		public static XmlNodeList Records(XmlDocument doc)
		{
			return doc.DocumentElement.SelectNodes("record");
		}

		/// <summary>A name as the server keeps it: lower case, without the final dot.</summary>
		public static string Name(object name)
		{
			return name == null ? "" : name.ToString().Trim().TrimEnd('.').ToLower();
		}

		/// <summary>A host name as record data: lower case, with the final dot.</summary>
		public static string Host(object name)
		{
			string host = Name(name);
			if (host == "")
				throw new ManagementException("Invalid parameter ");
			return host + ".";
		}

		public static XmlElement Add(XmlDocument doc, string zone, string type, string owner, string data, string ttl)
		{
			XmlElement record = doc.CreateElement("record");
			record.SetAttribute("zone", zone);
			record.SetAttribute("type", type);
			record.SetAttribute("owner", owner);
			record.SetAttribute("data", data);
			record.SetAttribute("ttl", ttl);
			doc.DocumentElement.AppendChild(record);
			return record;
		}

		/// <summary>The zone's SOA record.</summary>
		public static XmlElement Soa(XmlDocument doc, string zone)
		{
			foreach (XmlElement record in Records(doc))
			{
				if (record.GetAttribute("type") == "SOA" && record.GetAttribute("zone") == zone)
					return record;
			}
			return null;
		}

		/// <summary>Increases the zone's SOA serial (a change of its records).</summary>
		public static void Changed(XmlDocument doc, string zone)
		{
			XmlElement soa = Soa(doc, zone);
			if (soa == null)
				return;
			string[] fields = soa.GetAttribute("data").Split(' ');
			fields[3] = (UInt32.Parse(fields[3]) + 1).ToString();
			soa.SetAttribute("data", String.Join(" ", fields));
		}
	}

	/// <summary>MicrosoftDNS_Zone: the server's zones.</summary>
	internal class DnsZoneClass : WmiProvider
	{
		public DnsZoneClass() : base(@"root\MicrosoftDNS", "MicrosoftDNS_Zone", new string[] { "ContainerName" },
			new string[] { "Name", "ContainerName", "ZoneType", "DsIntegrated", "Paused" })
		{
		}

		public override ArrayList Instances()
		{
			ArrayList list = new ArrayList();
			foreach (XmlElement zone in HostStore.Read("dns", "dns").DocumentElement.SelectNodes("zone"))
			{
				Hashtable values = Instance();
				values["Name"] = zone.GetAttribute("name");
				values["ContainerName"] = zone.GetAttribute("name");
				values["ZoneType"] = UInt32.Parse(zone.GetAttribute("type"));
				values["DsIntegrated"] = zone.GetAttribute("dsintegrated") == "true";
				values["Paused"] = zone.GetAttribute("paused") == "true";
				list.Add(values);
			}
			return list;
		}

		public override string[] Parameters(string method)
		{
			if (method == "CreateZone")
				return new string[] { "ZoneName", "ZoneType", "DsIntegrated", "DataFileName", "IpAddr", "AdminEmailName", "DynamicUpdate" };
			if (method == "PauseZone" || method == "ResumeZone")
				return new string[0];
			return base.Parameters(method);
		}

		protected override object Run(Hashtable instance, string method, object[] args)
		{
			if (method == "CreateZone")
			{
				if (instance != null)
					throw new ManagementException("Invalid method Parameter(s) ");
				CreateZone(DnsStore.Name(args[0]), args[1] == null ? 0 : Convert.ToInt32(args[1]),
					args[2] != null && Convert.ToBoolean(args[2]), (string) args[5]);
				return null;
			}
			if (instance == null)
				throw new ManagementException("Invalid method Parameter(s) ");
			string name = DnsStore.Name(instance["ContainerName"]);
			bool found = false;
			HostStore.Update("dns", "dns", delegate(XmlDocument doc)
			{
				XmlElement zone = DnsStore.Zone(doc, name);
				if (zone != null)
				{
					zone.SetAttribute("paused", method == "PauseZone" ? "true" : "false");
					found = true;
				}
			});
			if (!found)
				throw new ManagementException("Not found ");
			return null;
		}

		/// <summary>
		/// A primary zone (type 0; the callers make no other), with its SOA record (this server, the
		/// responsible party from the admin's e-mail or hostmaster of the zone, serial 1, refresh 900 s,
		/// retry 600 s, expire 86400 s, minimum TTL 3600 s) and its NS record (this server).
		/// </summary>
		private static void CreateZone(string name, int type, bool dsIntegrated, string adminEmail)
		{
			if (name == "" || type != 0)
				throw new ManagementException("Invalid parameter ");
			bool exists = false;
			string server = DnsStore.Host(DnsServerName);
			string responsible = Responsible(adminEmail == null || adminEmail == "" ? "hostmaster." + name : adminEmail);
			HostStore.Update("dns", "dns", delegate(XmlDocument doc)
			{
				if (DnsStore.Zone(doc, name) != null)
				{
					exists = true;
					return;
				}
				XmlElement zone = doc.CreateElement("zone");
				zone.SetAttribute("name", name);
				zone.SetAttribute("type", type.ToString());
				zone.SetAttribute("dsintegrated", dsIntegrated ? "true" : "false");
				zone.SetAttribute("paused", "false");
				doc.DocumentElement.AppendChild(zone);
				DnsStore.Add(doc, name, "SOA", name, server + " " + responsible + " 3600 1 900 600 86400 3600", "3600");
				DnsStore.Add(doc, name, "NS", name, server, "3600");
			});
			if (exists)
				throw new ManagementException("Generic failure ");
		}

		/// <summary>The responsible party as a name: an e-mail address's @ as a dot, with the final dot.</summary>
		public static string Responsible(string email)
		{
			return DnsStore.Host(email.Replace('@', '.'));
		}

		/// <summary>Deletes the zone and its records.</summary>
		public override void Delete(Hashtable values)
		{
			string name = DnsStore.Name(values["ContainerName"]);
			bool found = false;
			HostStore.Update("dns", "dns", delegate(XmlDocument doc)
			{
				XmlElement zone = DnsStore.Zone(doc, name);
				if (zone == null)
					return;
				found = true;
				zone.ParentNode.RemoveChild(zone);
				foreach (XmlElement record in DnsStore.Records(doc))
				{
					if (record.GetAttribute("zone") == name)
						record.ParentNode.RemoveChild(record);
				}
			});
			if (!found)
				throw new ManagementException("Not found ");
		}
	}

	/// <summary>MicrosoftDNS_&lt;T&gt;Type: the server's records of one type.</summary>
	internal class DnsRecordClass : WmiProvider
	{
		public static readonly string[] Types = new string[] { "A", "NS", "CNAME", "MX", "PTR", "SOA" };
		private string m_Type;

		public DnsRecordClass(string type) : base(@"root\MicrosoftDNS", "MicrosoftDNS_" + type + "Type",
			new string[] { "ContainerName", "OwnerName", "RecordData" },
			new string[] { "ContainerName", "OwnerName", "RecordData", "TTL", "RecordClass" })
		{
			m_Type = type;
		}

		public override ArrayList Instances()
		{
			ArrayList list = new ArrayList();
			foreach (XmlElement record in DnsStore.Records(HostStore.Read("dns", "dns")))
			{
				if (record.GetAttribute("type") != m_Type)
					continue;
				Hashtable values = Instance();
				values["ContainerName"] = record.GetAttribute("zone");
				values["OwnerName"] = record.GetAttribute("owner");
				values["RecordData"] = record.GetAttribute("data");
				values["TTL"] = UInt32.Parse(record.GetAttribute("ttl"));
				values["RecordClass"] = (uint) 1;
				list.Add(values);
			}
			return list;
		}

		public override string[] Parameters(string method)
		{
			if (method == "CreateInstanceFromPropertyData" && m_Type == "MX")
				return new string[] { "DnsServerName", "ContainerName", "OwnerName", "RecordClass", "TTL", "Preference", "MailExchange" };
			if (method == "CreateInstanceFromPropertyData" && m_Type != "SOA")
				return new string[] { "DnsServerName", "ContainerName", "OwnerName", "RecordClass", "TTL", "RecordData" };
			if (method == "Modify" && m_Type == "SOA")
				return new string[] { "TTL", "RecordClass", "PrimaryServer", "ResponsibleParty", "RefreshInterval", "RetryDelay", "ExpireLimit", "MinimumTTL" };
			return base.Parameters(method);
		}

		protected override object Run(Hashtable instance, string method, object[] args)
		{
			try
			{
				if (method == "CreateInstanceFromPropertyData" && instance == null)
					Create(args);
				else if (method == "Modify" && instance != null)
					Modify(DnsStore.Name(instance["ContainerName"]), args);
				else
					throw new ManagementException("Invalid method Parameter(s) ");
			}
			catch (FormatException)
			{
				throw new ManagementException("Invalid parameter ");
			}
			catch (OverflowException)
			{
				throw new ManagementException("Invalid parameter ");
			}
			catch (InvalidCastException)
			{
				throw new ManagementException("Invalid parameter ");
			}
			return null;
		}

		/// <summary>A new record [server, zone, owner, class (1, IN), ttl, data | MX: preference, exchange].</summary>
		private void Create(object[] args)
		{
			if (!IsThisMachine((string) args[0]) || (args[3] != null && Convert.ToInt32(args[3]) != 1))
				throw new ManagementException("Invalid parameter ");
			string zoneName = DnsStore.Name(args[1]);
			string owner = DnsStore.Name(args[2]);
			if (owner == "")
				owner = zoneName;
			else if (owner != zoneName && !owner.EndsWith("." + zoneName))
				owner = owner + "." + zoneName;
			string ttl = args[4] == null ? "3600" : Convert.ToUInt32(args[4]).ToString();
			string data;
			if (m_Type == "A")
			{
				IPAddressText(args[5]);
				data = args[5].ToString().Trim();
			}
			else if (m_Type == "MX")
				data = " " + Convert.ToUInt16(args[5]) + " " + DnsStore.Host(args[6]);
			else
				data = DnsStore.Host(args[5]);
			string refused = null;
			string type = m_Type;
			HostStore.Update("dns", "dns", delegate(XmlDocument doc)
			{
				if (DnsStore.Zone(doc, zoneName) == null)
				{
					refused = "Not found ";
					return;
				}
				foreach (XmlElement record in DnsStore.Records(doc))
				{
					if (record.GetAttribute("zone") != zoneName || record.GetAttribute("owner") != owner)
						continue;
					bool same = record.GetAttribute("type") == type && record.GetAttribute("data") == data;
					bool cname = record.GetAttribute("type") == "CNAME" || type == "CNAME";
					if (same || cname)
					{
						refused = "Generic failure ";
						return;
					}
				}
				DnsStore.Add(doc, zoneName, type, owner, data, ttl);
				DnsStore.Changed(doc, zoneName);
			});
			if (refused != null)
				throw new ManagementException(refused);
		}

		/// <summary>Refuses what is not a dotted IPv4 address.</summary>
		private static void IPAddressText(object value)
		{
			string[] parts = value == null ? new string[0] : value.ToString().Trim().Split('.');
			if (parts.Length != 4)
				throw new ManagementException("Invalid parameter ");
			foreach (string part in parts)
				Convert.ToByte(part);
		}

		/// <summary>
		/// The SOA record's new fields [ttl, class, primary server, responsible party, refresh, retry,
		/// expire, minimum ttl]; an empty server, or a responsible party "" or "\0", is left as it is.
		/// </summary>
		private static void Modify(string zoneName, object[] args)
		{
			string server = args[2] == null || args[2].ToString() == "" ? null : DnsStore.Host(args[2]);
			string email = args[3] == null ? "" : args[3].ToString();
			string responsible = email == "" || email == "\\0" || email == "\0" ? null : DnsZoneClass.Responsible(email);
			string[] numbers = new string[] { null, null, Seconds(args[0]), null, Seconds(args[4]), Seconds(args[5]), Seconds(args[6]), Seconds(args[7]) };
			bool found = false;
			HostStore.Update("dns", "dns", delegate(XmlDocument doc)
			{
				XmlElement soa = DnsStore.Soa(doc, zoneName);
				if (soa == null)
					return;
				found = true;
				string[] fields = soa.GetAttribute("data").Split(' ');
				if (server != null)
					fields[0] = server;
				if (responsible != null)
					fields[1] = responsible;
				for (int i = 2; i < fields.Length; i++)
				{
					if (numbers[i] != null)
						fields[i] = numbers[i];
				}
				fields[3] = (UInt32.Parse(fields[3]) + 1).ToString();
				soa.SetAttribute("data", String.Join(" ", fields));
				soa.SetAttribute("ttl", fields[2]);
			});
			if (!found)
				throw new ManagementException("Not found ");
		}

		private static string Seconds(object value)
		{
			return value == null ? null : Convert.ToUInt32(value).ToString();
		}

		/// <summary>Deletes the record; refused when there is none.</summary>
		public override void Delete(Hashtable values)
		{
			string zoneName = DnsStore.Name(values["ContainerName"]);
			string owner = DnsStore.Name(values["OwnerName"]);
			string data = values["RecordData"] == null ? "" : values["RecordData"].ToString();
			string type = m_Type;
			bool found = false;
			HostStore.Update("dns", "dns", delegate(XmlDocument doc)
			{
				foreach (XmlElement record in DnsStore.Records(doc))
				{
					if (record.GetAttribute("type") == type && record.GetAttribute("zone") == zoneName
						&& record.GetAttribute("owner") == owner && String.Compare(record.GetAttribute("data"), data, true) == 0)
					{
						record.ParentNode.RemoveChild(record);
						DnsStore.Changed(doc, zoneName);
						found = true;
						return;
					}
				}
			});
			if (!found)
				throw new ManagementException("Not found ");
		}
	}
}
