// Part of the stand-in for the provisioning engine: the host's part for the back-end service plug-ins (the
// plug-in loader of Minonex.ProvEngine.WWP.dll, not in the tree). From the class names of the catalogue it
// creates the plug-in objects through the plug-in framework (each config over the stored EDictionary, the
// imports bound among the plug-ins of one operation and the engine's managers) and calls their lifecycle
// methods and [SvcMethod]s, each call a step of the action log. What a plug-in throws (a Windows-only host
// it reaches fails here with the platform's own error) is written to its step and thrown on to the caller.
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;
using LanmeFen.Backend;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.Site;

namespace Minonex.ProvEngine.WWP
{
	/// <summary>
	/// A site's virtual service as its components receive it where the catalogue
	/// names no VirtualService class for the service.
	/// </summary>
	public class HostVirtualService : IVirtualService
	{
		private VirtualServiceInfo m_info;

		public HostVirtualService(VirtualServiceInfo info)
		{
			m_info = info;
		}

		public VirtualServiceData Data
		{
			get { return m_info.VirtualService; }
		}

		public VirtualServiceInfo Info
		{
			get { return m_info; }
		}
	}

	/// <summary>A service as its components receive it where the catalogue names no Service class.</summary>
	public class HostService : IService
	{
	}

	/// <summary>A user's virtual service where the catalogue names no VirtualServiceUser class.</summary>
	public class HostVirtualServiceUser : IVirtualServiceUser
	{
	}

	/// <summary>
	/// The plug-in objects of one site for one operation: the object of each of its
	/// virtual services (the plug-in, or the host's stand-in) and of each of its
	/// components that the catalogue names a class for, all wired together.
	/// </summary>
	public class SitePlugins
	{
		public OURecord Site;
		public PluginWiring Wiring;
		/// <summary>VirtualServiceInfo to its IVirtualService.</summary>
		public Hashtable Services = new Hashtable();
		/// <summary>VirtualServiceComponentData to its VirtualServiceComponent.</summary>
		public Hashtable Components = new Hashtable();
		/// <summary>The plug-in objects in the order they were made.</summary>
		public ArrayList Created = new ArrayList();
	}

	/// <summary>
	/// Hands a site's virtual service its component plug-ins (and the plug-ins of
	/// the users that have the service), from the operation's SitePlugins.
	/// </summary>
	public class SiteInstantiator : VSCInstantiator
	{
		private EngineCalls m_calls;
		private SitePlugins m_plugins;

		public SiteInstantiator(EngineCalls calls, SitePlugins plugins)
		{
			m_calls = calls;
			m_plugins = plugins;
		}

		public override IComponent[] GetComponents(IVirtualService vs, bool all)
		{
			ArrayList found = new ArrayList();
			foreach (VirtualServiceComponentData data in vs.Info.VirtualServiceComponents)
			{
				object plugin = m_plugins.Components[data];
				if (plugin != null && (all || data.Status))
					found.Add(plugin);
			}
			return (IComponent[]) found.ToArray(typeof(IComponent));
		}

		public override IDictionary GetUsers(IVirtualService vs)
		{
			return m_calls.UserPlugins(m_plugins, vs);
		}
	}

	/// <summary>Hands a virtual service user its component plug-ins.</summary>
	public class UserInstantiator : VSCUInstantiator
	{
		public ArrayList Components = new ArrayList();

		public override IComponent[] GetComponents(IVirtualServiceUser user)
		{
			return (IComponent[]) Components.ToArray(typeof(IComponent));
		}
	}

	/// <summary>The engine's maker of a service's components, handed to a Service plug-in.</summary>
	public class ServiceInstantiator : SCInstantiator
	{
	}

	/// <summary>
	/// Where the plug-ins' ActionLog lines go: under the step of the engine call that
	/// is running the plug-in, with their level.
	/// </summary>
	public class PluginLog : IActionLogger
	{
		private static string Text(string description, string[] args)
		{
			if (args == null || args.Length == 0)
				return description;
			try
			{
				return String.Format(CultureInfo.InvariantCulture, description, args);
			}
			catch (FormatException)
			{
				return description + " " + String.Join(" ", args);
			}
		}

		public void BeginMainAction(string user, int working_uid, int real_uid, Guid actionId, int nestLevel, string description, params string[] args)
		{
		}

		public void BeginMainAction(string user, int working_uid, int real_uid, Guid actionId, string description, params string[] args)
		{
		}

		public void ResetMainActionDescription(string description, params string[] args)
		{
		}

		public void EndMainAction()
		{
		}

		public void SetMainActionField(string field, object value)
		{
		}

		public void UpdateDescriptionOfParent(string Description, params string[] args)
		{
		}

		public void BeginAction(LogLevel level, string description, params string[] args)
		{
			if (EngineCalls.Current != null)
				EngineCalls.Current.BeginLogAction(level, Text(description, args));
		}

		public void EndAction()
		{
			if (EngineCalls.Current != null)
				EngineCalls.Current.EndLogAction();
		}

		public void Log(LogLevel level, string Description, params string[] args)
		{
			if (EngineCalls.Current != null)
				EngineCalls.Current.LogLine(level, Text(Description, args));
			else
				Trace.WriteLine(level + ": " + Text(Description, args));
		}

		public object ExportState()
		{
			return null;
		}

		public void ImportState(object o)
		{
		}

		public Guid GetGuid()
		{
			return EngineCalls.Current == null ? Guid.Empty : EngineCalls.Current.TransactionGuid;
		}
	}

	/// <summary>
	/// The plug-ins' way to the remoting servers of a managed machine: they ask for
	/// tcp://server:19638/URI (the port is fixed in their code); where the remoting
	/// host of this machine serves another port (MINONEX_REMOTING_PORT), the call goes
	/// there. Other addresses pass as they are.
	/// </summary>
	public class RemotingPortChannel : IChannelSender
	{
		private const string c_port = ":19638/";
		private TcpClientChannel m_inner;
		private string m_port;

		private RemotingPortChannel(string port)
		{
			m_port = port;
			Hashtable props = new Hashtable();
			props["name"] = "minonex-remoting-client";
			m_inner = new TcpClientChannel(props, new BinaryClientFormatterSinkProvider());
		}

		/// <summary>Registers the channel ahead of the others when the host serves another port.</summary>
		public static void Register()
		{
			string port = Environment.GetEnvironmentVariable("MINONEX_REMOTING_PORT");
			if (port == null || port == "" || port == "19638")
				return;
			ChannelServices.RegisterChannel(new RemotingPortChannel(port), false);
		}

		public string ChannelName
		{
			get { return "minonex-remoting-port"; }
		}

		public int ChannelPriority
		{
			get { return 10; }
		}

		public string Parse(string url, out string objectURI)
		{
			return m_inner.Parse(url, out objectURI);
		}

		public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
		{
			objectURI = null;
			if (url == null || !url.StartsWith("tcp://") || url.IndexOf(c_port) < 0)
				return null;
			return m_inner.CreateMessageSink(url.Replace(c_port, ":" + m_port + "/"), remoteChannelData, out objectURI);
		}
	}

	public partial class EngineCalls
	{
		public delegate object PluginCall();

		[ThreadStatic]
		private static EngineCalls s_current;
		private ActionLogEntryData currentStep;
		private Stack logActions = new Stack();
		/// <summary>The site whose plug-ins are running, for the managers' exports.</summary>
		private OURecord pluginSite;

		static EngineCalls()
		{
			ActionLog.SetLogger(new PluginLog());
			RemotingPortChannel.Register();
		}

		/// <summary>The engine call running a plug-in on this thread, or null.</summary>
		public static EngineCalls Current
		{
			get { return s_current; }
		}

		public Guid TransactionGuid
		{
			get { return action == null ? Guid.Empty : new Guid(action.TransactionID); }
		}

		// ---- the action log of plug-in calls ----

		/// <summary>
		/// Runs a call on a plug-in as a step of the running action: its entry takes the
		/// plug-in's log lines and, if it throws, the error, which is thrown on.
		/// </summary>
		private object PluginStep(string description, PluginCall call)
		{
			ActionLogEntryData entry = action == null ? null : NewEntry(description, null, currentStep != null ? currentStep : action);
			ActionLogEntryData outerStep = currentStep;
			EngineCalls outerCalls = s_current;
			if (entry != null)
				currentStep = entry;
			s_current = this;
			try
			{
				object result = call();
				if (entry != null)
					End(entry, null);
				return result;
			}
			catch (Exception e)
			{
				if (entry != null)
					End(entry, e);
				throw;
			}
			finally
			{
				currentStep = outerStep;
				s_current = outerCalls;
			}
		}

		/// <summary>A line of the running action (under the current step), at a level.</summary>
		internal void LogLine(LogLevel level, string text)
		{
			if (action == null)
				return;
			ActionLogEntryData entry = NewEntry(text, null, currentStep != null ? currentStep : action);
			entry.LogLevel = (int) level;
			entry.EndTime = entry.StartTime;
		}

		internal void BeginLogAction(LogLevel level, string text)
		{
			logActions.Push(currentStep);
			if (action == null)
				return;
			ActionLogEntryData entry = NewEntry(text, null, currentStep != null ? currentStep : action);
			entry.LogLevel = (int) level;
			currentStep = entry;
		}

		internal void EndLogAction()
		{
			if (logActions.Count == 0)
				return;
			if (currentStep != null && action != null)
				currentStep.EndTime = DateTime.Now;
			currentStep = (ActionLogEntryData) logActions.Pop();
		}

		/// <summary>A warning line of the running action.</summary>
		private void Warn(string text)
		{
			LogLine(LogLevel.Warning, text);
		}

		// ---- plug-in classes ----

		private PluginClasses ClassesOf(int id)
		{
			PluginClasses classes = (PluginClasses) store.Classes[id];
			return classes != null ? classes : new PluginClasses();
		}

		private PluginClasses ClassesOf(ServiceKey service)
		{
			PluginClasses classes = (PluginClasses) store.ServiceClasses[service.ID];
			return classes != null ? classes : new PluginClasses();
		}

		/// <summary>A plug-in class of the Minonex assembly by its full name.</summary>
		private static Type PluginClass(string name)
		{
			Type type = typeof(VirtualServiceComponent).Assembly.GetType(name, false);
			if (type == null)
				throw new PluginMissingException(name);
			return type;
		}

		/// <summary>A new wiring with the engine's managers as exporters.</summary>
		private PluginWiring NewWiring()
		{
			PluginWiring wiring = new PluginWiring();
			wiring.AddExporter("ConfigManager", new ConfigManager(this));
			wiring.AddExporter("StatisticManager", new StatisticManager(this));
			wiring.AddExporter("IPManager", new IPManager(this));
			return wiring;
		}

		/// <summary>Creates a plug-in object; a constructor that fails is a failed step.</summary>
		private object CreatePlugin(PluginWiring wiring, string name, Type type, object[] args)
		{
			try
			{
				return wiring.Create(name, type, args);
			}
			catch (Exception e)
			{
				ActionLogEntryData entry = action == null ? null : NewEntry("Load " + type.FullName, null, currentStep != null ? currentStep : action);
				if (entry != null)
					End(entry, e);
				throw;
			}
		}

		/// <summary>Binds the imports exported later and notes those that no plug-in serves.</summary>
		private void WireAll(PluginWiring wiring, ArrayList created)
		{
			foreach (object plugin in created)
			{
				string[] missing = wiring.Wire(plugin);
				if (missing.Length > 0)
					Warn(plugin.GetType().FullName + ": nothing exports " + String.Join(", ", missing));
			}
		}

		// ---- a site's plug-ins ----

		/// <summary>
		/// Creates the plug-in objects of all the site's virtual services (so that the
		/// imports among them are bound), through one wiring.
		/// </summary>
		private SitePlugins LoadSite(OURecord site)
		{
			SitePlugins plugins = new SitePlugins();
			plugins.Site = site;
			plugins.Wiring = NewWiring();
			pluginSite = site;
			SiteData siteData = (SiteData) site.Data;
			foreach (VirtualServiceInfo info in site.Services)
			{
				PluginClasses serviceClasses = ClassesOf(info.ServiceID);
				IVirtualService vs;
				if (serviceClasses.VirtualService != null)
				{
					vs = (IVirtualService) CreatePlugin(plugins.Wiring, info.Name, PluginClass(serviceClasses.VirtualService),
						new object[] { info, siteData, new SiteInstantiator(this, plugins) });
					plugins.Created.Add(vs);
				}
				else
				{
					vs = new HostVirtualService(info);
				}
				plugins.Services[info] = vs;
				foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
				{
					PluginClasses classes = ClassesOf(data.ServiceComponentID.ID);
					if (classes.VirtualComponent == null)
						continue;
					object vsc = CreatePlugin(plugins.Wiring, data.ComponentName, PluginClass(classes.VirtualComponent),
						new object[] { data, vs, siteData });
					plugins.Components[data] = vsc;
					plugins.Created.Add(vsc);
				}
			}
			WireAll(plugins.Wiring, plugins.Created);
			return plugins;
		}

		/// <summary>
		/// The site's users that have the virtual service: user name to their
		/// VirtualServiceUser plug-in, where the catalogue names its class.
		/// </summary>
		internal IDictionary UserPlugins(SitePlugins plugins, IVirtualService vs)
		{
			Hashtable users = new Hashtable();
			PluginClasses classes = ClassesOf(vs.Data.ServiceID);
			if (classes.VirtualServiceUser == null)
				return users;
			foreach (UserRecord user in store.Users)
			{
				if (user.OU != plugins.Site)
					continue;
				foreach (VirtualServiceUserInfo info in user.Services)
				{
					if (info.User != null && vs.Data.VirtualServiceID.Equals(info.User.VirtualServiceID))
						users[user.Data.UserName] = LoadUser(plugins, vs, user, info).User;
				}
			}
			return users;
		}

		/// <summary>A user's plug-in objects for one of its services: the VirtualServiceUser's and its components'.</summary>
		private class LoadedUser
		{
			public IVirtualServiceUser User;
			public Hashtable Components = new Hashtable();
		}

		/// <summary>
		/// A person's data as the plug-ins are given it: a copy with the password in plain text (the store keeps
		/// it encrypted only), which the plug-ins set on the person's mailbox, database login and such.
		/// </summary>
		internal static UserData Plain(UserData data)
		{
			System.IO.MemoryStream bytes = new System.IO.MemoryStream();
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Serialize(bytes, data);
			bytes.Position = 0;
			UserData copy = (UserData) formatter.Deserialize(bytes);
			if (copy.EPassword != null)
				copy.Password = Util.SimpleDecrypt(copy.EPassword, Util.USERPWD_KEY);
			return copy;
		}

		/// <summary>Creates a user's plug-ins of one of its services, in the site's wiring.</summary>
		private LoadedUser LoadUser(SitePlugins plugins, IVirtualService vs, UserRecord user, VirtualServiceUserInfo info)
		{
			LoadedUser loaded = new LoadedUser();
			UserInstantiator instantiator = new UserInstantiator();
			ArrayList created = new ArrayList();
			PluginClasses classes = ClassesOf(vs.Data.ServiceID);
			if (classes.VirtualServiceUser != null)
			{
				loaded.User = (IVirtualServiceUser) CreatePlugin(plugins.Wiring, info.Name, PluginClass(classes.VirtualServiceUser),
					new object[] { info, vs, Plain(user.Data), instantiator });
				created.Add(loaded.User);
			}
			else
			{
				loaded.User = new HostVirtualServiceUser();
			}
			if (info.Components != null)
			{
				foreach (VirtualServiceComponentUserData data in info.Components)
				{
					PluginClasses componentClasses = ClassesOf(data.ServiceComponentID == null ? 0 : data.ServiceComponentID.ID);
					if (componentClasses.VirtualComponentUser == null)
						continue;
					IVirtualServiceComponent vsc = null;
					foreach (VirtualServiceComponentData site in vs.Info.VirtualServiceComponents)
					{
						if (site.VirtualServiceComponentID.Equals(data.VirtualServiceComponentID))
							vsc = (IVirtualServiceComponent) plugins.Components[site];
					}
					object vscu = CreatePlugin(plugins.Wiring, data.ComponentName, PluginClass(componentClasses.VirtualComponentUser),
						new object[] { data, vsc, vs, loaded.User, Plain(user.Data) });
					instantiator.Components.Add(vscu);
					loaded.Components[data] = vscu;
					created.Add(vscu);
				}
			}
			WireAll(plugins.Wiring, created);
			return loaded;
		}

		private static string On(OURecord site)
		{
			return site == null ? "" : " for " + site.Name;
		}

		/// <summary>
		/// Provisions the virtual services given (stored in the site already): each
		/// virtual service plug-in, then its components, in order. If one fails, those
		/// already provisioned are destroyed again, in reverse order, and the error is
		/// thrown on.
		/// </summary>
		private void ProvisionServices(OURecord site, ArrayList services)
		{
			SitePlugins plugins = LoadSite(site);
			ArrayList done = new ArrayList();
			try
			{
				// the services first (their configs hold what the components read), then the components, each after
				// the components whose exports it imports (DNS's records, which FTP and mail add)
				ArrayList components = new ArrayList();
				foreach (VirtualServiceInfo info in services)
				{
					VirtualService vs = plugins.Services[info] as VirtualService;
					if (vs != null)
					{
						PluginStep("Provision " + info.Name + On(site), delegate { vs.Provision(); return null; });
						done.Add(vs);
					}
					foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
					{
						if (plugins.Components[data] != null)
							components.Add(data);
					}
				}
				foreach (VirtualServiceInfo info in services)
				{
					if (!(plugins.Services[info] is VirtualService))
						ShareHostingAddress(plugins, info);
				}
				foreach (VirtualServiceComponentData data in ImportersLast(plugins, components))
				{
					VirtualServiceComponent vsc = (VirtualServiceComponent) plugins.Components[data];
					PluginStep("Provision " + data.ComponentName + On(site), delegate { vsc.Provision(); return null; });
					done.Add(vsc);
					if (!data.Status)
						PluginStep("Stop " + data.ComponentName + On(site), delegate { vsc.Stop(); return null; });
				}
			}
			catch (Exception)
			{
				done.Reverse();
				foreach (object plugin in done)
					DestroyQuietly(plugin, site);
				throw;
			}
		}

		/// <summary>
		/// The components in their order, but each after those of the others that export a name it imports.
		/// </summary>
		private static ArrayList ImportersLast(SitePlugins plugins, ArrayList components)
		{
			ArrayList ordered = new ArrayList();
			ArrayList left = new ArrayList(components);
			while (left.Count > 0)
			{
				object next = left[0];
				foreach (VirtualServiceComponentData data in left)
				{
					bool waits = false;
					foreach (VirtualServiceComponentData other in left)
					{
						if (other != data && Serves(plugins.Components[other], plugins.Components[data]))
							waits = true;
					}
					if (!waits)
					{
						next = data;
						break;
					}
				}
				left.Remove(next);
				ordered.Add(next);
			}
			return ordered;
		}

		/// <summary>Whether the exporter's class [Export]s a member by a name that the importer's class [Import]s.</summary>
		private static bool Serves(object exporter, object importer)
		{
			for (Type type = importer.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					foreach (ImportAttribute import in member.GetCustomAttributes(typeof(ImportAttribute), false))
					{
						foreach (MemberInfo export in exporter.GetType().GetMember(import.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						{
							if (export.IsDefined(typeof(ExportAttribute), true))
								return true;
						}
						// (or its config's)
						FieldInfo config = PluginLoader.ConfigField(exporter.GetType());
						if (config == null)
							continue;
						ArrayList configTypes = new ArrayList(config.FieldType.GetInterfaces());
						configTypes.Add(config.FieldType);
						foreach (Type configType in configTypes)
						{
							PropertyInfo property = configType.GetProperty(import.Name);
							if (property != null && property.IsDefined(typeof(ExportAttribute), false))
								return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A site's service without a VirtualService class of its own (DNS) gets the site's hosting address as its
		/// components read it from their service's config (IsIpbased, ip): the values of the site's service that holds
		/// them (Web Hosting's, set by its Provision), where its own config has none.
		/// </summary>
		private void ShareHostingAddress(SitePlugins plugins, VirtualServiceInfo info)
		{
			if (info.VirtualService == null || info.VirtualService.config == null || info.VirtualService.config.Contains("ip"))
				return;
			foreach (VirtualServiceInfo other in plugins.Site.Services)
			{
				if (other.VirtualService == null || other.VirtualService.config == null || !other.VirtualService.config.Contains("ip"))
					continue;
				info.VirtualService.config["ip"] = other.VirtualService.config["ip"];
				info.VirtualService.config["IsIpbased"] = Convert.ToBoolean(other.VirtualService.config["IsIpbased"]);
				return;
			}
		}

		/// <summary>Destroys a plug-in while undoing a failed operation: its error is logged, not thrown.</summary>
		private void DestroyQuietly(object plugin, OURecord site)
		{
			try
			{
				Destroy(plugin, site);
			}
			catch (Exception)
			{
			}
		}

		private void Destroy(object plugin, OURecord site)
		{
			VirtualServiceComponent vsc = plugin as VirtualServiceComponent;
			if (vsc != null)
			{
				PluginStep("Destroy " + vsc.Data.ComponentName + On(site), delegate { vsc.Destroy(); return null; });
				return;
			}
			VirtualService vs = (VirtualService) plugin;
			PluginStep("Destroy " + vs.Data.ServiceName + On(site), delegate { vs.Destroy(); return null; });
		}

		/// <summary>
		/// Destroys the virtual services given: each one's components in reverse order,
		/// then the virtual service plug-in. When forced, a failure is logged and the
		/// rest goes on (the action ends as a warning); else the first failure is
		/// thrown on.
		/// </summary>
		private void DestroyServices(OURecord site, ArrayList services, bool forced)
		{
			SitePlugins plugins = LoadSite(site);
			bool failed = false;
			foreach (VirtualServiceInfo info in services)
			{
				ArrayList targets = new ArrayList();
				foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
				{
					if (plugins.Components[data] != null)
						targets.Add(plugins.Components[data]);
				}
				targets.Reverse();
				if (plugins.Services[info] is VirtualService)
					targets.Add(plugins.Services[info]);
				foreach (object plugin in targets)
				{
					try
					{
						Destroy(plugin, site);
					}
					catch (Exception)
					{
						if (!forced)
							throw;
						failed = true;
					}
				}
			}
			if (failed && action != null)
				action.LogLevel = (int) LogLevel.Warning;
		}

		/// <summary>The site's component plug-in of the stored component data, or PluginMissingException.</summary>
		private VirtualServiceComponent ComponentPlugin(SitePlugins plugins, VirtualServiceComponentData data)
		{
			VirtualServiceComponent vsc = (VirtualServiceComponent) plugins.Components[data];
			if (vsc == null)
				throw new PluginMissingException(data.ComponentName);
			return vsc;
		}

		/// <summary>Runs a lifecycle verb (Start, Stop, Refresh) on a component plug-in, if it has a class.</summary>
		private void ComponentVerb(SitePlugins plugins, VirtualServiceComponentData data, string verb)
		{
			VirtualServiceComponent vsc = (VirtualServiceComponent) plugins.Components[data];
			if (vsc == null)
				return;
			PluginStep(verb + " " + data.ComponentName + On(plugins.Site), delegate
			{
				if (verb == "Start")
					vsc.Start();
				else if (verb == "Stop")
					vsc.Stop();
				else
					vsc.Refresh();
				return null;
			});
		}

		/// <summary>Tells a plug-in which config entries changed; oldConfig holds them as they were.</summary>
		private void UpdateItems(object plugin, string name, OURecord site, string[] items, EDictionary oldConfig)
		{
			if (plugin == null || items.Length == 0)
				return;
			PluginStep("UpdateItems " + name + On(site) + ": " + String.Join(", ", items), delegate
			{
				PluginLoader.UpdateItems(plugin, items, oldConfig);
				return null;
			});
		}

		/// <summary>Runs a [SvcMethod] of a plug-in as a step.</summary>
		private object SvcMethod(object plugin, string name, string method, object[] args)
		{
			return PluginStep(method + " on " + name, delegate { return PluginLoader.InvokeSvcMethod(plugin, method, args); });
		}

		// ---- the service-level plug-ins ----

		/// <summary>The service's plug-in object: its Service class's, or the host's stand-in.</summary>
		private IService ServicePlugin(PluginWiring wiring, ServiceInfo service)
		{
			PluginClasses classes = ClassesOf(service.ServiceID);
			if (classes.Service == null)
				return new HostService();
			IService plugin = (IService) CreatePlugin(wiring, service.Name, PluginClass(classes.Service),
				new object[] { service, new ServiceInstantiator() });
			return plugin;
		}

		/// <summary>
		/// Fires an engine event ("PreDeleteOrgEvent", "PostDeleteOrgEvent") at the handlers that the services'
		/// plug-ins subscribe to it when the engine loads them (Service.RegisterListeners), each a step of the call.
		/// </summary>
		private void FireTrigger(string name, object source)
		{
			Triggers triggers = new Triggers();
			foreach (ServiceInfo service in store.Catalogue)
			{
				Minonex.WVH.ServiceBackendPlugin.Service plugin = ClassesOf(service.ServiceID).Service == null ? null
					: ServicePlugin(NewWiring(), service) as Minonex.WVH.ServiceBackendPlugin.Service;
				if (plugin != null)
					plugin.RegisterListeners(triggers);
			}
			foreach (DictionaryEntry handler in triggers.Of(new TriggerEvent(name)))
			{
				TriggerDelegate call = (TriggerDelegate) handler.Value;
				PluginStep(name + " " + handler.Key, delegate
				{
					call(source, new TriggerEventArgs(), new TriggerResponse());
					return null;
				});
			}
		}

		/// <summary>The handlers subscribed to the engine's events, each under its name.</summary>
		private class Triggers : ITriggerManager
		{
			private Hashtable m_Events = new Hashtable();

			public void subscribe(TriggerEvent evt, string name, TriggerDelegate handler)
			{
				SortedList handlers = (SortedList) m_Events[evt];
				if (handlers == null)
					m_Events[evt] = handlers = new SortedList();
				handlers[name] = handler;
			}

			public IDictionary Of(TriggerEvent evt)
			{
				IDictionary handlers = (IDictionary) m_Events[evt];
				return handlers == null ? new SortedList() : handlers;
			}
		}

		/// <summary>A component's plug-in object (ServiceComponent), or PluginMissingException.</summary>
		private object ComponentPlugin(PluginWiring wiring, ServiceInfo service, ServiceComponentData component)
		{
			PluginClasses classes = ClassesOf(component.ServiceComponentID.ID);
			if (classes.Component == null)
				throw new PluginMissingException(component.ComponentName);
			IService parent = ServicePlugin(wiring, service);
			return CreatePlugin(wiring, component.ComponentName, PluginClass(classes.Component), new object[] { component, parent });
		}

		/// <summary>A component's plug-in object on a server (ServiceComponentInstance), or PluginMissingException.</summary>
		private ServiceComponentInstance InstancePlugin(PluginWiring wiring, ServiceComponentData component, ServiceComponentInstanceData instance)
		{
			PluginClasses classes = ClassesOf(component.ServiceComponentID.ID);
			if (classes.Instance == null)
				throw new PluginMissingException(component.ComponentName);
			return (ServiceComponentInstance) CreatePlugin(wiring, component.ComponentName, PluginClass(classes.Instance), new object[] { instance });
		}

		// ---- the engine's managers, as the plug-ins import them ----

		/// <summary>The configuration manager's exports: the database, admins, configs, users' services.</summary>
		public class ConfigManager
		{
			private EngineCalls calls;

			public ConfigManager(EngineCalls calls)
			{
				this.calls = calls;
			}

			/// <summary>
			/// The engine's configuration database, on this machine's SQL Server (its default instance, "(local)": Mono's
			/// SqlClient does not reach it by the machine's name), as the PE installer's database step makes it.
			/// </summary>
			[Export]
			public DBManager GetDBConnection()
			{
				return new DBManager("(local)", Constants.WVHDB);
			}

			[Export]
			public UserData GetMainAdminData(OUKey ouid)
			{
				OURecord ou = ouid == null ? calls.pluginSite : (ouid.ID != 0 ? calls.store.FindOU(ouid.ID) : calls.store.FindOU(ouid.Name));
				UserRecord admin = ou == null ? null : calls.store.AdminOf(ou);
				if (admin == null)
					throw new DBNoMatchException();
				return Plain(admin.Data);
			}

			[Export]
			public EDictionary GetServiceComponentConfig(ServiceComponentKey serviceComponent)
			{
				ServiceComponentData component = calls.FindComponent(serviceComponent);
				return component == null ? null : component.config;
			}

			[Export]
			public VirtualServiceUserData[] ListGlobalVirtualServiceUserData(SearchObject search, ServiceKey service)
			{
				ArrayList rows = new ArrayList();
				foreach (UserRecord user in calls.store.Users)
				{
					foreach (VirtualServiceUserInfo info in user.Services)
					{
						if (info.User != null && (service == null || service.Equals(info.User.ServiceID)))
							rows.Add(info.User);
					}
				}
				return (VirtualServiceUserData[]) Query.Run(rows, search, null).Page.ToArray(typeof(VirtualServiceUserData));
			}

			[Export]
			public VirtualServiceComponentUserData[] ListGlobalVirtualServiceComponentUserData(SearchObject search, ServiceComponentKey serviceComponent)
			{
				ArrayList rows = new ArrayList();
				foreach (UserRecord user in calls.store.Users)
				{
					foreach (VirtualServiceUserInfo info in user.Services)
					{
						if (info.Components == null)
							continue;
						foreach (VirtualServiceComponentUserData data in info.Components)
						{
							if (serviceComponent == null || serviceComponent.Equals(data.ServiceComponentID))
								rows.Add(data);
						}
					}
				}
				return (VirtualServiceComponentUserData[]) Query.Run(rows, search, null).Page.ToArray(typeof(VirtualServiceComponentUserData));
			}

			/// <summary>An organization's settings of that name: its own, else those of the nearest above, else the global ones.</summary>
			[Export]
			public EDictionary GetOUConfigProperyValue(OUKey ouid, string name, string category)
			{
				OURecord ou = ouid.ID != 0 ? calls.store.FindOU(ouid.ID) : calls.store.FindOU(ouid.Name);
				string key = name + "/" + category;
				for (; ou != null; ou = ou.Parent)
				{
					if (ou.Config.ContainsKey(key))
						return (EDictionary) ou.Config[key];
				}
				return (EDictionary) calls.store.GlobalConfig[key];
			}
		}

		/// <summary>The statistic manager's exports: an organization's collected usage.</summary>
		public class StatisticManager
		{
			private EngineCalls calls;

			public StatisticManager(EngineCalls calls)
			{
				this.calls = calls;
			}

			[Export]
			public long GetOUStatisticDiff(OUKey ouid, StatisticInstanceKey statistic, DateTime from, DateTime to)
			{
				return calls.StatisticSum(calls.StatisticOU(ouid), null, statistic, from, to);
			}

			[Export]
			public HistoricalStatisticList GetOUHistoricalStatisticInfo(OUKey ouid, StatisticInstanceKey statistic, DateTime from, DateTime to, StatisticInterval interval)
			{
				return calls.StatisticHistory(calls.StatisticOU(ouid), null, statistic, from, to, interval);
			}
		}

		/// <summary>The IP manager's exports: an address of the scopes for the site, or one given back.</summary>
		public class IPManager
		{
			private EngineCalls calls;

			public IPManager(EngineCalls calls)
			{
				this.calls = calls;
			}

			[Export]
			public IPAddressData AllocateIP(string subnetMask, string subnet, string description)
			{
				return calls.Allocate(subnetMask, subnet, description, calls.pluginSite != null ? calls.pluginSite : calls.caller.OU);
			}

			[Export]
			public void ReleaseIP(string ip)
			{
				calls.Release(ip);
			}
		}
	}
}
