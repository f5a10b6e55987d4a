/*
 * Reads web-hosting settings from a registry key under HKEY_LOCAL_MACHINE, and reads DNS and
 * gateway settings from the WMI configuration of the adapter that holds the server IP.
 * APPLIANCE_MODE is true when ENSIMKEY has a WWP_REGISTRY_STR subkey, and SDPKEY then points at
 * that subkey, otherwise at "Minonex Unify". The static constructor opens that key writable once
 * into hKey, and every registry getter and the NameBasedIPList setter use it. Other values are
 * re-read from the registry or WMI on each access.
 */
using System;
using System.Data;
using System.Management;
using System.Net;
using Microsoft.Win32;


namespace Minonex.Services.WebHosting
{
	public class WVHConfig
	{
		static RegistryKey hKey;
		static readonly string ENSIMKEY = "SOFTWARE\\Minonex";
        static string WWP_REGISTRY_STR = "WEBppliance";		

		/// <summary>
		/// Static field initializers run before this body, so ENSIMKEY and WWP_REGISTRY_STR are
		/// already set when SDPKEY is evaluated here.
		/// </summary>
		static WVHConfig()
		{
			hKey = Registry.LocalMachine.OpenSubKey (SDPKEY, true);
		}

		public static bool APPLIANCE_MODE
		{
			get
			{
				RegistryKey MinonexKey = Registry.LocalMachine.OpenSubKey (ENSIMKEY);
				String [] SubKeyNames = MinonexKey.GetSubKeyNames ();

				foreach (String KeyName in SubKeyNames)
				{
					if (String.Compare(KeyName, WWP_REGISTRY_STR, true) == 0)
						return true;
				}
				return false;
			}
		}

		public static string SDPKEY
		{
			get
			{
				if (APPLIANCE_MODE)
					return ENSIMKEY + "\\" +  WWP_REGISTRY_STR;
				else
					return ENSIMKEY + "\\Minonex Unify";
			}
		}

		public static string ServerSubnet
		{			
			get
			{				
				return hKey.GetValue("ServerMask").ToString();
			}
		}	

		public static string ServerIP
		{			
			get
			{				
				return hKey.GetValue("ServerIP").ToString();
			}
		}	

		public static string NameBasedIP
		{
			get
			{
				string ips = hKey.GetValue("NamebasedIP").ToString();
				return ips.Split(new char[]{','})[0].Split(new char[]{':'})[0];
			}
		}

		public static string ServerFQDN
		{
			get
			{
				return hKey.GetValue("ServerFQDN").ToString();
			}
		}

		public static string ServerHostname
		{
			get
			{
				string[] fqdn = ServerFQDN.Split(new char[]{'.'});
				return fqdn[0];
			}
		}

		public static string ServerDomain
		{
			get
			{
				string[] fqdn = ServerFQDN.Split(new char[]{'.'});
				// Drops the first label, so "web.example.com" gives "example.com", and an FQDN
				// without dots gives an empty string.
				return string.Join(".", fqdn, 1, fqdn.Length - 1);
			}
		}

		public static string PrimaryDNS
		{
			get
			{
				ManagementObject mob = NetworkAdapter;
				if (mob == null) 
					return "";
				string[] dnsList = (string[])mob["DNSServerSearchOrder"];
				// The catch returns "" when the adapter has no DNS list or the list is empty.
				try
				{
					return dnsList[0];
				}
				catch
				{
					return "";
				}
			}			
		}

		public static string SecondaryDNS
		{
			get
			{
				ManagementObject mob = NetworkAdapter;
				if (mob == null) 
					return "";
				string[] dnsList = (string[])mob["DNSServerSearchOrder"];
				try
				{
					return dnsList[1];
				}
				catch
				{
					return "";
				}
			}			
		}

		public static string DefaultGateway
		{
			get
			{
				ManagementObject mob = NetworkAdapter;
				if (mob == null) 
					return "";
				string[] gateway = (string[])mob["DefaultIPGateway"];
				if (gateway == null || gateway.Length == 0)
					return "";
				return gateway[0];
			}			
		}

		/// <summary>
		/// Returns the first IP-enabled adapter with DHCP off whose address list contains ServerIP,
		/// or null if no adapter matches.
		/// </summary>
		private static ManagementObject NetworkAdapter
		{
			get
			{
				ManagementScope managementScope = new ManagementScope(@"\\Localhost\root\cimv2");
				ObjectQuery objQuery = new ObjectQuery("select * from Win32_NetworkAdapterConfiguration where IPEnabled=true and DHCPEnabled=false");
				ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(managementScope, objQuery);
				ManagementObjectCollection objCollection = objSearcher.Get();

				foreach (ManagementObject mob in objCollection)
				{		
					string[] ips = (string[])mob["IPAddress"];
					foreach (string ip in ips)
					{
						if (ip == ServerIP)
							return mob;
					}
				}
				return null;
			}			
		}

		public static string NameBasedIPList
		{
			get
			{				
				return hKey.GetValue("NamebasedIP").ToString();
			}
			set
			{
				hKey.SetValue("NamebasedIP", value);
			}
		}

        public static string SiteDataPath
        {
            get
            {
                // In appliance mode site data has its own SiteDataPath value; otherwise the
                // InstallPath value is returned.
                if (WVHConfig.APPLIANCE_MODE)
                {
                    return hKey.GetValue("SiteDataPath").ToString();
                }
                else
                    return hKey.GetValue("InstallPath").ToString();
            }
        }
	}
}
