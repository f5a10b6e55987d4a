using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.Services.DNS;
using Minonex.Services.Ignite;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using Xunit;

namespace Minonex.Tests
{
	// The plug-in framework as the engine drives it: configs materialised into the
	// plug-ins' config fields, [Import]s bound to [Export]s, [SvcMethod]s called by name.
	// Ignite's back end (038) is the real plug-in; the DNS-like component reads the real
	// DNSVSCConfig (004) in its constructor as DNS's own back end does.
	public class PluginFrameworkTests
	{
		// A component that reads its config in its constructor and takes WebHosting's
		// changeip event, as DNSVirtualServiceComponent does.
		public class DnsLikeComponent : VirtualServiceComponent
		{
			/// <summary>
			/// C# runs field initialisers before the base constructor. This null therefore does not
			/// undo the config the base constructor puts here, and the body below already reads it.
			/// </summary>
			internal DNSVSCConfig config = null;
			public string ParentDomainInCtor;
			public int ZonesInCtor;
			public string ChangedTo;

			public DnsLikeComponent(VirtualServiceComponentData data, IVirtualService vs, SiteData site) : base(data, vs, site)
			{
				ParentDomainInCtor = config.ParentDomain;
				ZonesInCtor = config.NumDNSZones;
			}

			/// <summary>
			/// Bound even though it is private.
			/// </summary>
			[Import("changeip", PluginType.CALL_TYPE_IDENTITY, "WebHosting")]
			private void changeip(string oldIP, string newIP)
			{
				ChangedTo = newIP;
			}

			public string Updated;

			protected override void UpdateItems(string[] items, IPluginConfig oldConfig)
			{
				// oldConfig's map keeps the value from before the change, and config holds the new
				// one: "ParentDomain: example.com -> example.org".
				Updated = items[0] + ": " + ((PluginConfig) oldConfig).map[items[0]] + " -> " + config.ParentDomain;
			}
		}

		// The WebHosting side: imports Ignite's GetInfo and DNS's exported config
		// property, exports the changeip event.
		public class HostLike : VirtualServiceComponent
		{
			public delegate IDictionary DictionaryProperty();

			[Import("GetInfo", PluginType.Trigger, "ignite", optional = true)]
			public DictionaryProperty GetInfo = null;

			[Import("AllowSubdomainsOnly", PluginType.SVC, "msdns")]
			public BoolProperty AllowSubdomainsOnly = null;

			/// <summary>
			/// Names the StatisticManager, which no exporter here is, so Wire reports it unbound
			/// and it stays null.
			/// </summary>
			[Import("GetOUStatisticDiff", PluginType.Class, "StatisticManager")]
			public StatsGetOUStatisticDiff GetOUStatisticDiff = null;

			[Export]
			public ChangeIPEvent changeip = null;

			public HostLike(VirtualServiceComponentData data, IVirtualService vs, SiteData site) : base(data, vs, site)
			{
			}
		}

		// The engine's config manager: the config of one service component only. Its
		// statistic call does not serve imports that name the StatisticManager.
		public class ConfigManager
		{
			[Export]
			public long GetOUStatisticDiff(OUKey ou, StatisticInstanceKey statistic, DateTime from, DateTime to)
			{
				return 1;
			}

			[Export]
			public EDictionary GetServiceComponentConfig(ServiceComponentKey key)
			{
				// Only component 42, the one Data always gives, has a config. Its 777 is what the
				// tests read back through Ignite.
				if (!key.Equals(new ServiceComponentKey(42)))
					return null;
				EDictionary config = new EDictionary();
				config["PartnerID"] = 777;
				return config;
			}
		}

		private static VirtualServiceComponentData Data(EDictionary config)
		{
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ServiceComponentID = new ServiceComponentKey(42);
			data.config = config;
			return data;
		}

		[Fact]
		public void ConfigIsReadInTheConstructorFromTheStoredEntriesAndDefaults()
		{
			EDictionary stored = new EDictionary();
			stored["ParentDomain"] = "example.com";
			DnsLikeComponent dns = new DnsLikeComponent(Data(stored), null, new SiteData());

			Assert.Equal("example.com", dns.ParentDomainInCtor);
			// 5 is the default for a missing entry. Defaults are written into the stored
			// dictionary, as AllowSubdomainsOnly shows.
			Assert.Equal(5, dns.ZonesInCtor);
			Assert.Equal(true, stored["AllowSubdomainsOnly"]);
			dns.config.NumDNSZones = 8;
			// Setting a config property writes through to the stored entries.
			Assert.Equal(8, stored["NumDNSZones"]);

			// Copied before the change, so it holds the old value that UpdateItems reports.
			EDictionary old = (EDictionary) stored.Clone();
			dns.config.ParentDomain = "example.org";
			PluginLoader.UpdateItems(dns, new string[] { "ParentDomain" }, old);
			Assert.Equal("ParentDomain: example.com -> example.org", dns.Updated);
		}

		[Fact]
		public void ImportsAreBoundToTheExportsOfTheNamedPlugins()
		{
			PluginWiring wiring = new PluginWiring();
			wiring.AddExporter("ConfigManager", new ConfigManager());
			EDictionary dnsConfig = new EDictionary();
			dnsConfig["AllowSubdomainsOnly"] = false;
			// Given no stored config; its PartnerID comes from ConfigManager's answer for
			// component 42.
			wiring.Create("ignite", typeof(IgniteVirtualServiceComponent), Data(null), null, new SiteData());
			DnsLikeComponent dns = (DnsLikeComponent) wiring.Create("msdns", typeof(DnsLikeComponent), Data(dnsConfig), null, new SiteData());
			HostLike host = (HostLike) wiring.Create("WebHosting", typeof(HostLike), Data(null), null, new SiteData());

			// made before its exporter, dns takes the event on the second pass, once
			Assert.Null(host.changeip);
			Assert.Empty(wiring.Wire(dns));
			wiring.Wire(dns);
			// Wire returns the names of the imports it left unbound instead of failing.
			Assert.Equal(new string[] { "GetOUStatisticDiff" }, wiring.Wire(host));
			Assert.Null(host.GetOUStatisticDiff);

			Assert.Equal(777, host.GetInfo()["PartnerID"]);
			Assert.False(host.AllowSubdomainsOnly());
			// The import reads the property at each call, so a later change shows.
			dns.config.AllowSubdomainsOnly = true;
			Assert.True(host.AllowSubdomainsOnly());
			host.changeip("10.0.0.1", "10.0.0.2");
			Assert.Equal("10.0.0.2", dns.ChangedTo);
			Assert.Single(host.changeip.GetInvocationList());
		}

		[Fact]
		public void SvcMethodsAreCalledByNameAndOtherMethodsRefused()
		{
			PluginWiring wiring = new PluginWiring();
			wiring.AddExporter("ConfigManager", new ConfigManager());
			object ignite = wiring.Create("ignite", typeof(IgniteVirtualServiceComponent), Data(null), null, new SiteData());

			// null stands for no arguments. GetInfo is refused as not callable by name, and so is
			// an argument count that does not match.
			Assert.Equal(777, PluginLoader.InvokeSvcMethod(ignite, "GetPartnerID", null));
			Assert.Throws<SDPException>(delegate { PluginLoader.InvokeSvcMethod(ignite, "GetInfo", new object[0]); });
			Assert.Throws<SDPException>(delegate { PluginLoader.InvokeSvcMethod(ignite, "GetPartnerID", new object[] { 1 }); });
		}
	}
}
