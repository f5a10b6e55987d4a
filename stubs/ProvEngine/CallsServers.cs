// Part of the stand-in for the provisioning engine: the managed servers (the ISP's), the plug-ins on each,
// and the monitor, which asks each component's instance plug-in on each server whether it runs. Rebooting a
// server goes through WMI on it, as the engine (a Windows service) did; hosts without WMI fail with their
// own error, which is logged and thrown back.
using System;
using System.Collections;
using System.Management;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.ProvEngine.WWP
{
	public partial class EngineCalls
	{
		private SystemServerData ResolveServer(SystemServerKey key)
		{
			RequireIsp();
			foreach (SystemServerData server in store.Servers)
			{
				if (key != null && (key.ID != 0 ? server.SystemServerID.ID == key.ID : String.Compare(server.Name, key.Name, true) == 0))
					return server;
			}
			throw new DBNoMatchException();
		}

		/// <summary>The registered resources (not delegates) on a server.</summary>
		private ArrayList ResourcesOn(SystemServerData server)
		{
			ArrayList found = new ArrayList();
			foreach (ResourceRecord resource in store.Resources)
			{
				if (resource.Parent == null && resource.Server == server)
					found.Add(resource);
			}
			return found;
		}

		public SystemServerList GetSystemServerList(SearchObject search)
		{
			RequireIsp();
			Query query = Query.Run(store.Servers, search, null);
			SystemServerList list = new SystemServerList();
			list.servers = (SystemServerData[]) query.Page.ToArray(typeof(SystemServerData));
			list.totalCount = query.Total;
			return list;
		}

		public SystemServerData GetSystemServer(SystemServerKey server)
		{
			return ResolveServer(server);
		}

		/// <summary>Changes a server's name (unique among the servers), external name and type.</summary>
		public void SetSystemServerData(SystemServerData server)
		{
			SystemServerData stored = ResolveServer(server.SystemServerID);
			if (server.Name != null && String.Compare(server.Name, stored.Name, true) != 0)
			{
				if (store.FindServer(server.Name) != null)
					throw new DBDuplicateKeyException(SystemServerData.TABLE_NAME, "Name");
				stored.Name = server.Name;
			}
			stored.ExternalName = server.ExternalName;
			stored.Type = server.Type;
		}

		/// <summary>Removes a server that no resource is registered on any more.</summary>
		public void DeleteSystemServer(SystemServerKey server)
		{
			SystemServerData stored = ResolveServer(server);
			if (ResourcesOn(stored).Count > 0)
				throw new ResourceNeedsCleanupException(stored.Name);
			store.Servers.Remove(stored);
		}

		/// <summary>A suspended server takes no new site components.</summary>
		public void SuspendSystemServer(SystemServerKey server)
		{
			ResolveServer(server).IsEnabled = false;
		}

		public void ResumeSystemServer(SystemServerKey server)
		{
			ResolveServer(server).IsEnabled = true;
		}

		/// <summary>Reboots the server through WMI (Win32_OperatingSystem.Reboot) on it.</summary>
		public void RebootSystemServer(SystemServerKey server)
		{
			SystemServerData stored = ResolveServer(server);
			PluginStep("Reboot " + stored.Name, delegate
			{
				ManagementScope scope = new ManagementScope("\\\\" + stored.Name + "\\root\\cimv2");
				scope.Options.EnablePrivileges = true;
				scope.Connect();
				ManagementClass os = new ManagementClass(scope, new ManagementPath("Win32_OperatingSystem"), null);
				foreach (ManagementObject instance in os.GetInstances())
					instance.InvokeMethod("Reboot", null);
				return null;
			});
		}

		/// <summary>The plug-ins on a server: the components its resources run, once each.</summary>
		public SystemServerPluginData[] GetSystemServerPluginList(SystemServerKey server)
		{
			SystemServerData stored = ResolveServer(server);
			ArrayList plugins = new ArrayList();
			ArrayList seen = new ArrayList();
			foreach (ResourceRecord resource in ResourcesOn(stored))
			{
				foreach (ServiceComponentData component in resource.Components)
				{
					if (seen.Contains(component))
						continue;
					seen.Add(component);
					SystemServerPluginData plugin = new SystemServerPluginData();
					plugin.Name = component.ComponentName;
					plugin.DisplayName = component.DisplayName;
					plugin.DisplayVersion = component.Version;
					plugins.Add(plugin);
				}
			}
			return (SystemServerPluginData[]) plugins.ToArray(typeof(SystemServerPluginData));
		}

		// ---- the monitor ----

		/// <summary>
		/// Asks the instance plug-in of each component on each enabled server whether it
		/// runs (VerifyAccessible, then its "status" check) and logs the answer: OFF
		/// when the plug-in says so or fails (its error is in the action log step).
		/// </summary>
		public void UpdateServersStatus()
		{
			RequireIsp();
			PluginWiring wiring = NewWiring();
			foreach (SystemServerData server in store.Servers)
			{
				if (!server.IsEnabled)
					continue;
				foreach (ResourceRecord resource in ResourcesOn(server))
				{
					foreach (ServiceComponentInstanceData instance in resource.Instances)
					{
						ServiceComponentData component = FindComponent(instance.ServiceComponentID);
						if (ClassesOf(component.ServiceComponentID.ID).Instance == null)
							continue;
						MonitorStatus status = MonitorStatus.OFF;
						try
						{
							ServiceComponentInstance plugin = InstancePlugin(wiring, component, instance);
							object answer = PluginStep("Monitor " + component.ComponentName + " on " + server.Name, delegate
							{
								plugin.VerifyAccessible();
								return plugin.Monitor(new string[] { "status" })["status"];
							});
							status = answer != null && Convert.ToInt32(answer) == 0 ? MonitorStatus.OFF : MonitorStatus.ON;
						}
						catch (Exception)
						{
						}
						MonitorLogData log = new MonitorLogData();
						log.MonitorLogID = new MonitorLogKey(store.NextId());
						log.ServerName = server.Name;
						log.DisplayName = component.DisplayName;
						log.LogStatus = status;
						log.LogTime = DateTime.Now;
						store.MonitorLogs.Add(log);
					}
				}
			}
		}

		/// <summary>
		/// The last status of each component on each server that matches the search. The ISP's and the resellers'
		/// administrators read it (the monitor's toolbar offers others than the ISP its status and logs, only the ISP
		/// the start of monitoring).
		/// </summary>
		public MonitorLogDataList GetCurrentServerStatus(SearchObject search)
		{
			RequireProvider();
			Hashtable last = new Hashtable();
			ArrayList order = new ArrayList();
			foreach (MonitorLogData log in store.MonitorLogs)
			{
				string key = log.ServerName + "/" + log.DisplayName;
				if (!last.ContainsKey(key))
					order.Add(key);
				last[key] = log;
			}
			ArrayList current = new ArrayList();
			foreach (string key in order)
				current.Add(last[key]);
			return MonitorList(Query.Run(current, search, null));
		}

		/// <summary>Every status logged that matches the search.</summary>
		public MonitorLogDataList GetServerStatusLogs(SearchObject search)
		{
			RequireProvider();
			return MonitorList(Query.Run(store.MonitorLogs, search, null));
		}

		private static MonitorLogDataList MonitorList(Query query)
		{
			MonitorLogDataList list = new MonitorLogDataList();
			list.monitorlogs = (MonitorLogData[]) query.Page.ToArray(typeof(MonitorLogData));
			list.totalCount = query.Total;
			return list;
		}
	}
}
