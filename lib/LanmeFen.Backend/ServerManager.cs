using System;
using System.Collections;
using System.Management;

namespace LanmeFen.Backend
{
	/// <summary>
	/// The appliance's own server: the IP addresses of its network interface (through
	/// WMI's Win32_NetworkAdapterConfiguration, as Windows keeps them) and the machine's
	/// environment variables. Hosts without WMI fail with their own error.
	/// </summary>
	public class ServerManager
	{
		/// <summary>Adds the address (with its subnet mask) to the first IP-enabled interface of the server.</summary>
		public static void AddNetInterface(string server, string ip, string mask)
		{
			foreach (ManagementObject adapter in Adapters(server))
			{
				ArrayList ips = new ArrayList((string[]) adapter["IPAddress"]);
				ArrayList masks = new ArrayList((string[]) adapter["IPSubnet"]);
				if (ips.Contains(ip))
					return;
				ips.Add(ip);
				masks.Add(mask);
				EnableStatic(adapter, ips, masks);
				return;
			}
			throw new InvalidOperationException("No IP-enabled network interface on " + server);
		}

		/// <summary>Removes the address from the interface of this server that holds it.</summary>
		public static void DeleteNetInterface(string ip)
		{
			foreach (ManagementObject adapter in Adapters("localhost"))
			{
				ArrayList ips = new ArrayList((string[]) adapter["IPAddress"]);
				ArrayList masks = new ArrayList((string[]) adapter["IPSubnet"]);
				int index = ips.IndexOf(ip);
				if (index < 0)
					continue;
				ips.RemoveAt(index);
				masks.RemoveAt(index);
				EnableStatic(adapter, ips, masks);
				return;
			}
		}

		/// <summary>Sets a machine-wide environment variable.</summary>
		public static void SetEnv(string name, string value)
		{
			Environment.SetEnvironmentVariable(name, value, EnvironmentVariableTarget.Machine);
		}

		private static ManagementObjectCollection Adapters(string server)
		{
			ManagementScope scope = new ManagementScope("\\\\" + server + "\\root\\cimv2");
			scope.Connect();
			ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = TRUE");
			return new ManagementObjectSearcher(scope, query).Get();
		}

		private static void EnableStatic(ManagementObject adapter, ArrayList ips, ArrayList masks)
		{
			ManagementBaseObject args = adapter.GetMethodParameters("EnableStatic");
			args["IPAddress"] = (string[]) ips.ToArray(typeof(string));
			args["SubnetMask"] = (string[]) masks.ToArray(typeof(string));
			ManagementBaseObject result = adapter.InvokeMethod("EnableStatic", args, null);
			uint code = Convert.ToUInt32(result["ReturnValue"]);
			if (code != 0 && code != 1)
				throw new InvalidOperationException("EnableStatic failed with " + code);
		}
	}
}
