// Part of the stand-in for the provisioning engine: the IP scopes (the Scope and IPAddress tables), each a
// range within one subnet and the addresses of it that were added, each free, reserved or assigned to an
// organization. Addresses are given to callers as IPAddress.Address numbers (network order), as the pages
// turn them back into text with new IPAddress(long).
using System;
using System.Collections;
using System.Globalization;
using LanmeFen.DataBase;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	/// <summary>An IP address as the address lists search it: its text, status (U free, R reserved, A assigned) and owner.</summary>
	public class IPAddressRow
	{
		public string IPAddress;
		public string Status;
		public string Description;
		public string OUName;
		public bool Reserved;
		public IPAddressData Address;
	}

	public partial class EngineCalls
	{
		// ---- addresses ----

		/// <summary>A dotted address as a number in host order (a.b.c.d = a*2^24 + ... + d).</summary>
		internal static long HostOrder(string ip)
		{
			string[] parts = ip == null ? new string[0] : ip.Trim().Split('.');
			if (parts.Length != 4)
				throw new InvalidIPAddressFormatException(ip);
			long value = 0;
			foreach (string part in parts)
			{
				int octet;
				if (!Int32.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out octet) || octet > 255)
					throw new InvalidIPAddressFormatException(ip);
				value = value * 256 + octet;
			}
			return value;
		}

		private static string Dotted(long host)
		{
			return ((host >> 24) & 255) + "." + ((host >> 16) & 255) + "." + ((host >> 8) & 255) + "." + (host & 255);
		}

		/// <summary>A host-order address as IPAddress.Address holds it (the first octet in the lowest byte).</summary>
		private static long NetworkOrder(long host)
		{
			return ((host >> 24) & 255) | (((host >> 16) & 255) << 8) | (((host >> 8) & 255) << 16) | ((host & 255) << 24);
		}

		private static long HostOf(IPAddressData ip)
		{
			return NetworkOrder(ip.IPAddress);
		}

		/// <summary>An address given by a caller: dotted text, or the IPAddress.Address number.</summary>
		private static long AddressOf(string ip)
		{
			long number;
			if (ip != null && ip.IndexOf('.') < 0 && Int64.TryParse(ip, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return NetworkOrder(number);
			return HostOrder(ip);
		}

		/// <summary>Whether the address is assigned to an organization that still exists.</summary>
		private bool Assigned(IPAddressData ip)
		{
			return ip.OUID != null && store.FindOU(ip.OUID.ID) != null;
		}

		private ScopeRecord ScopeOf(long host)
		{
			foreach (ScopeRecord scope in store.Scopes)
			{
				if (host >= HostOrder(scope.Data.StartIPAddress) && host <= HostOrder(scope.Data.EndIPAddress))
					return scope;
			}
			return null;
		}

		private IPAddressData FindIP(long host)
		{
			ScopeRecord scope = ScopeOf(host);
			if (scope != null)
			{
				foreach (IPAddressData ip in scope.IPs)
				{
					if (HostOf(ip) == host)
						return ip;
				}
			}
			return null;
		}

		private IPAddressData ResolveIP(string text)
		{
			IPAddressData ip = FindIP(AddressOf(text));
			if (ip == null)
				throw new DBNoMatchException();
			return ip;
		}

		/// <summary>The scope's record with its counts brought up to date.</summary>
		private ScopeData ScopeOut(ScopeRecord scope)
		{
			int assigned = 0, reserved = 0;
			foreach (IPAddressData ip in scope.IPs)
			{
				if (Assigned(ip))
					assigned++;
				else if (ip.Reserved)
					reserved++;
			}
			scope.Data.TotalIPs = scope.IPs.Count;
			scope.Data.Assigned = assigned;
			scope.Data.Reserved = reserved;
			return scope.Data;
		}

		private ScopeRecord ResolveScope(ScopeKey key)
		{
			RequireIsp();
			foreach (ScopeRecord scope in store.Scopes)
			{
				if (key != null && (key.ID != 0 ? scope.Data.ID == key.ID : String.Compare(scope.Data.Name, key.Name, true) == 0))
					return scope;
			}
			throw new DBNoMatchException();
		}

		/// <summary>
		/// Adds the addresses of the range (within the scope) that it lacks; without
		/// complete, the subnet's own address and its broadcast address are left out.
		/// </summary>
		internal static void AddRange(ScopeRecord scope, long start, long end, bool complete)
		{
			long mask = HostOrder(scope.Data.SubnetMaskIPAddress);
			if (start > end || start < HostOrder(scope.Data.StartIPAddress) || end > HostOrder(scope.Data.EndIPAddress))
				throw new InvalidRangeException();
			Hashtable present = new Hashtable();
			foreach (IPAddressData ip in scope.IPs)
				present[HostOf(ip)] = ip;
			for (long host = start; host <= end; host++)
			{
				if (present.ContainsKey(host))
					continue;
				if (!complete && ((host & ~mask & 0xFFFFFFFFL) == 0 || (host | mask) == 0xFFFFFFFFL))
					continue;
				IPAddressData ip = new IPAddressData();
				ip.IPAddress = NetworkOrder(host);
				ip.SubnetMask = NetworkOrder(mask);
				scope.IPs.Add(ip);
			}
			scope.IPs.Sort(new AddressOrder());
		}

		private class AddressOrder : IComparer
		{
			public int Compare(object x, object y)
			{
				return HostOf((IPAddressData) x).CompareTo(HostOf((IPAddressData) y));
			}
		}

		/// <summary>Checks a scope's name, range and mask: the range lies in one subnet and overlaps no other scope.</summary>
		private void CheckScope(ScopeData data, ScopeRecord self)
		{
			if (data.Name == null || data.Name.Trim() == "")
				throw new ValidationRequiredButEmptyException();
			long start = HostOrder(data.StartIPAddress);
			long end = HostOrder(data.EndIPAddress);
			long mask = HostOrder(data.SubnetMaskIPAddress);
			long inverse = ~mask & 0xFFFFFFFFL;
			if ((inverse & (inverse + 1)) != 0)
				throw new InvalidIPAddressFormatException(data.SubnetMaskIPAddress);
			if (start > end || (start & mask) != (end & mask))
				throw new InvalidRangeException();
			foreach (ScopeRecord other in store.Scopes)
			{
				if (other == self)
					continue;
				if (String.Compare(other.Data.Name, data.Name, true) == 0)
					throw new DBDuplicateKeyException(ScopeData.TABLE_NAME, "Name");
				if (start <= HostOrder(other.Data.EndIPAddress) && end >= HostOrder(other.Data.StartIPAddress))
					throw new InvalidRangeException();
			}
		}

		// ---- scopes ----

		/// <summary>The scopes that match the search (with available, only those with a free address).</summary>
		public ScopeInfoList GetScopeInfoList(SearchObject search, bool available)
		{
			RequireIsp();
			ArrayList scopes = new ArrayList();
			foreach (ScopeRecord scope in store.Scopes)
			{
				ScopeData data = ScopeOut(scope);
				if (!available || data.TotalIPs - data.Assigned - data.Reserved > 0)
					scopes.Add(data);
			}
			Query query = Query.Run(scopes, search, null);
			ArrayList infos = new ArrayList();
			foreach (ScopeData data in query.Page)
				infos.Add(new ScopeInfo(data));
			ScopeInfoList list = new ScopeInfoList();
			list.list = (ScopeInfo[]) infos.ToArray(typeof(ScopeInfo));
			list.totalCount = query.Total;
			return list;
		}

		/// <summary>The scope with that key (all scopes for an empty key).</summary>
		public ScopeInfo[] GetScopeInfoArray(ScopeKey sKey)
		{
			RequireIsp();
			ArrayList infos = new ArrayList();
			if (sKey == null || (sKey.ID == 0 && sKey.Name == null))
			{
				foreach (ScopeRecord scope in store.Scopes)
					infos.Add(new ScopeInfo(ScopeOut(scope)));
			}
			else
				infos.Add(new ScopeInfo(ScopeOut(ResolveScope(sKey))));
			return (ScopeInfo[]) infos.ToArray(typeof(ScopeInfo));
		}

		public ScopeInfo GetScopeInfoForIPAddress(string ip)
		{
			RequireIsp();
			ScopeRecord scope = ScopeOf(AddressOf(ip));
			if (scope == null)
				throw new DBNoMatchException();
			return new ScopeInfo(ScopeOut(scope));
		}

		public ScopeSummary GetScopeSummary()
		{
			RequireIsp();
			ScopeSummary summary = new ScopeSummary();
			foreach (ScopeRecord scope in store.Scopes)
			{
				ScopeData data = ScopeOut(scope);
				summary.ScopeCount++;
				summary.TotalIPs += data.TotalIPs;
				summary.Assigned += data.Assigned;
				summary.Reserved += data.Reserved;
			}
			summary.UnAssigned = summary.TotalIPs - summary.Assigned - summary.Reserved;
			return summary;
		}

		/// <summary>Adds a scope; with addIPs, its addresses too (all of them with completeRange, else without the subnet and broadcast addresses).</summary>
		public void AddScope(ScopeInfo sd, bool addIPs, bool completeRange)
		{
			RequireIsp();
			ScopeData given = sd.scope;
			CheckScope(given, null);
			ScopeRecord scope = new ScopeRecord();
			scope.Data = new ScopeData();
			scope.Data.ID = store.NextId();
			scope.Data.Name = given.Name;
			scope.Data.Description = given.Description;
			scope.Data.StartIPAddress = Dotted(HostOrder(given.StartIPAddress));
			scope.Data.EndIPAddress = Dotted(HostOrder(given.EndIPAddress));
			scope.Data.SubnetMaskIPAddress = Dotted(HostOrder(given.SubnetMaskIPAddress));
			store.Scopes.Add(scope);
			if (addIPs)
				AddRange(scope, HostOrder(scope.Data.StartIPAddress), HostOrder(scope.Data.EndIPAddress), completeRange);
		}

		/// <summary>Changes a scope's name, range and mask; its addresses must stay within the range.</summary>
		public void UpdateScope(ScopeInfo sd)
		{
			ScopeRecord scope = ResolveScope(new ScopeKey(sd.scope.ID));
			CheckScope(sd.scope, scope);
			long start = HostOrder(sd.scope.StartIPAddress);
			long end = HostOrder(sd.scope.EndIPAddress);
			long mask = HostOrder(sd.scope.SubnetMaskIPAddress);
			foreach (IPAddressData ip in scope.IPs)
			{
				if (HostOf(ip) < start || HostOf(ip) > end)
					throw new InvalidRangeException();
			}
			scope.Data.Name = sd.scope.Name;
			scope.Data.Description = sd.scope.Description;
			scope.Data.StartIPAddress = Dotted(start);
			scope.Data.EndIPAddress = Dotted(end);
			scope.Data.SubnetMaskIPAddress = Dotted(mask);
			foreach (IPAddressData ip in scope.IPs)
				ip.SubnetMask = NetworkOrder(mask);
		}

		/// <summary>Removes a scope none of whose addresses is assigned.</summary>
		public void DeleteScope(ScopeKey sKey)
		{
			ScopeRecord scope = ResolveScope(sKey);
			foreach (IPAddressData ip in scope.IPs)
			{
				if (Assigned(ip))
					throw new ResourceNeedsCleanupException(scope.Data.Name);
			}
			store.Scopes.Remove(scope);
		}

		public void AddIPs(ScopeKey sKey, string startIP, string endIP)
		{
			AddRange(ResolveScope(sKey), HostOrder(startIP), HostOrder(endIP), true);
		}

		/// <summary>Removes addresses that are not assigned.</summary>
		public void DeleteIPs(string[] ip)
		{
			RequireIsp();
			ArrayList found = new ArrayList();
			foreach (string text in ip)
			{
				IPAddressData address = ResolveIP(text);
				if (Assigned(address))
					throw new ResourceNeedsCleanupException(text);
				found.Add(address);
			}
			foreach (IPAddressData address in found)
				ScopeOf(HostOf(address)).IPs.Remove(address);
		}

		/// <summary>Keeps free addresses from being allocated.</summary>
		public void ReserveIPAddresses(string[] ips, string description)
		{
			RequireIsp();
			ArrayList found = new ArrayList();
			foreach (string text in ips)
			{
				IPAddressData address = ResolveIP(text);
				if (Assigned(address))
					throw new ResourceNeedsCleanupException(text);
				found.Add(address);
			}
			foreach (IPAddressData address in found)
			{
				address.Reserved = true;
				address.Description = description;
			}
		}

		public void UnReserveIPAddresses(string[] ips, string description)
		{
			RequireIsp();
			ArrayList found = new ArrayList();
			foreach (string text in ips)
				found.Add(ResolveIP(text));
			foreach (IPAddressData address in found)
			{
				address.Reserved = false;
				address.Description = description;
			}
		}

		private object IPRowOf(object item)
		{
			IPAddressData ip = (IPAddressData) item;
			IPAddressRow row = new IPAddressRow();
			row.IPAddress = Dotted(HostOf(ip));
			row.Reserved = ip.Reserved;
			row.Status = Assigned(ip) ? "A" : (ip.Reserved ? "R" : "U");
			row.Description = ip.Description;
			OURecord ou = ip.OUID == null ? null : store.FindOU(ip.OUID.ID);
			row.OUName = ou == null ? null : ou.Name;
			row.Address = ip;
			return row;
		}

		/// <summary>The scope's addresses (searchable by IPAddress text, Status U/R/A, Description, OUName), in address order.</summary>
		public IPAddressDataCollection GetIPAddressDataCollection(SearchObject search, ScopeKey sKey)
		{
			ScopeRecord scope = ResolveScope(sKey);
			Query query = Query.Run(scope.IPs, search, new Query.RowOf(IPRowOf));
			IPAddressDataCollection list = new IPAddressDataCollection();
			list.items = (IPAddressData[]) query.Page.ToArray(typeof(IPAddressData));
			list.totalCount = query.Total;
			return list;
		}

		// ---- allocation ----

		/// <summary>
		/// Assigns the first free address of a scope of that subnet (any scope when no
		/// subnet is given) to the organization.
		/// </summary>
		internal IPAddressData Allocate(string subnetMask, string subnet, string description, OURecord ou)
		{
			foreach (ScopeRecord scope in store.Scopes)
			{
				if (subnetMask != null && subnetMask != "" && subnet != null && subnet != "")
				{
					long mask = HostOrder(subnetMask);
					if (HostOrder(scope.Data.SubnetMaskIPAddress) != mask
						|| (HostOrder(scope.Data.StartIPAddress) & mask) != (HostOrder(subnet) & mask))
						continue;
				}
				foreach (IPAddressData ip in scope.IPs)
				{
					if (Assigned(ip) || ip.Reserved)
						continue;
					ip.OUID = ou.Data.OUID;
					ip.Description = description;
					return ip;
				}
			}
			throw new FailedInIPAllocationException("AllocateIP");
		}

		internal void Release(string ip)
		{
			IPAddressData address = ResolveIP(ip);
			address.OUID = null;
			address.Description = null;
		}

		/// <summary>Gives back every address assigned to the organization.</summary>
		private void ReleaseAll(OURecord ou)
		{
			foreach (ScopeRecord scope in store.Scopes)
			{
				foreach (IPAddressData ip in scope.IPs)
				{
					if (ip.OUID != null && ip.OUID.ID == ou.ID)
					{
						ip.OUID = null;
						ip.Description = null;
					}
				}
			}
		}

		public IPAddressData AllocateIP(string subnetMask, string subnetIP, string description)
		{
			RequireProvider();
			return Allocate(subnetMask, subnetIP, description, caller.OU);
		}

		public void ReleaseIP(string ip)
		{
			RequireProvider();
			Release(ip);
		}
	}
}
