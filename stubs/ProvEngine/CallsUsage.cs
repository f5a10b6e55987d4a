// Part of the stand-in for the provisioning engine: usage. CollectUsage asks the plug-ins what each site used
// since the last collection (a virtual service's traffic by kind, a component's usage of its quotas, an
// instance's statistics of the sites on its server) and keeps each figure as a sample; the usage pages sum the
// samples of a period.
using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.ProvEngine.WWP
{
	public partial class EngineCalls
	{
		private void Sample(OURecord ou, string server, string name, bool bandwidth, DateTime time, object value)
		{
			StatisticSample sample = new StatisticSample();
			sample.OU = ou;
			sample.Server = server;
			sample.Name = name;
			sample.Bandwidth = bandwidth;
			sample.Time = time;
			sample.Value = Convert.ToDouble(value);
			store.Statistics.Add(sample);
		}

		/// <summary>
		/// Collects what each site used since the last collection from its plug-ins.
		/// A plug-in that fails is logged and the others are still asked; the first
		/// failure is thrown at the end.
		/// </summary>
		public void CollectUsage()
		{
			RequireIsp();
			DateTime from = store.LastCollection;
			DateTime now = DateTime.Now;
			Exception first = null;
			Hashtable sitesOnServer = new Hashtable();
			foreach (OURecord site in new ArrayList(store.OUs))
			{
				if (site.Type != OURecord.SITE || site.Services.Count == 0)
					continue;
				try
				{
					SitePlugins plugins = LoadSite(site);
					foreach (VirtualServiceInfo info in site.Services)
					{
						VirtualService vs = plugins.Services[info] as VirtualService;
						if (vs != null)
						{
							Hashtable traffic = (Hashtable) PluginStep("GetBandwidthUsage " + info.Name + On(site), delegate { return vs.GetBandwidthUsage(from, now); });
							foreach (DictionaryEntry entry in traffic)
								Sample(site, null, entry.Key.ToString(), true, now, entry.Value);
						}
						foreach (VirtualServiceComponentData data in info.VirtualServiceComponents)
						{
							ArrayList names = (ArrayList) sitesOnServer[data.ServerName];
							if (names == null)
								sitesOnServer[data.ServerName] = names = new ArrayList();
							if (!names.Contains(site.Name))
								names.Add(site.Name);
							VirtualServiceComponent vsc = (VirtualServiceComponent) plugins.Components[data];
							ServiceComponentData component = FindComponent(data.ServiceComponentID);
							if (vsc == null || component.QuotaTypes.Length == 0)
								continue;
							ArrayList quotas = new ArrayList();
							foreach (string type in Store.QuotaTypeIds(component))
							{
								QuotaData quota = new QuotaData();
								quota.quotaGroupId = component.QuotaGroupID;
								quota.quotaTypeId = type;
								quota.quotaTypeData = QuotaType(type);
								quotas.Add(quota);
							}
							QuotaData[] asked = (QuotaData[]) quotas.ToArray(typeof(QuotaData));
							PluginStep("GetUsageAndAllocations " + data.ComponentName + On(site), delegate { vsc.GetUsageAndAllocations(asked); return null; });
							foreach (QuotaData quota in asked)
							{
								if (quota.usage != null)
									Sample(site, null, quota.quotaTypeData == null ? quota.quotaTypeId : quota.quotaTypeData.name, false, now, quota.usage);
							}
						}
					}
				}
				catch (Exception e)
				{
					if (first == null)
						first = e;
				}
			}
			PluginWiring wiring = NewWiring();
			foreach (ResourceRecord resource in store.Resources)
			{
				if (resource.Parent != null || sitesOnServer[resource.Server.Name] == null)
					continue;
				string[] sites = (string[]) ((ArrayList) sitesOnServer[resource.Server.Name]).ToArray(typeof(string));
				foreach (ServiceComponentInstanceData instance in resource.Instances)
				{
					ServiceComponentData component = FindComponent(instance.ServiceComponentID);
					if (ClassesOf(component.ServiceComponentID.ID).Instance == null)
						continue;
					try
					{
						ServiceComponentInstance plugin = InstancePlugin(wiring, component, instance);
						OrgStatisticMap statistics = (OrgStatisticMap) PluginStep("GetOrgStatistics " + component.ComponentName + " on " + resource.Server.Name,
							delegate { return plugin.GetOrgStatistics(sites); });
						foreach (DictionaryEntry org in statistics)
						{
							OURecord site = store.FindOU(org.Key.ToString());
							foreach (DictionaryEntry statistic in (IDictionary) org.Value)
								Sample(site, resource.Server.Name, statistic.Key.ToString(), false, now, statistic.Value);
						}
					}
					catch (Exception e)
					{
						if (first == null)
							first = e;
					}
				}
			}
			store.LastCollection = now;
			if (first != null)
				throw first;
		}

		/// <summary>The organization a statistic is asked for (the caller's own when none is named).</summary>
		internal OURecord StatisticOU(OUKey key)
		{
			if (key == null || (key.ID == 0 && key.Name == null) || caller.OU.Data.OUID.Equals(key))
				return caller.OU;
			OURecord ou = key.ID != 0 ? store.FindOU(key.ID) : store.FindOU(key.Name);
			if (ou == null || !ou.IsWithin(caller.OU))
				throw new DBNoMatchException();
			return ou;
		}

		/// <summary>Whether a sample counts for the organization (itself or one under it) or the server.</summary>
		private static bool Counts(StatisticSample sample, OURecord ou, string server)
		{
			if (server != null)
				return String.Compare(sample.Server, server, true) == 0;
			return sample.OU != null && sample.OU.IsWithin(ou);
		}

		/// <summary>The sum of a statistic's samples of the organization (or server) from 'from' (excluded) to 'to'.</summary>
		internal long StatisticSum(OURecord ou, string server, StatisticInstanceKey statistic, DateTime from, DateTime to)
		{
			double sum = 0;
			foreach (StatisticSample sample in store.Statistics)
			{
				if (Counts(sample, ou, server) && String.Compare(sample.Name, statistic.Name, true) == 0
					&& sample.Time > from && sample.Time <= to)
					sum += sample.Value;
			}
			return (long) sum;
		}

		private static DateTime Next(DateTime time, StatisticInterval interval)
		{
			switch (interval)
			{
				case StatisticInterval.Hour:
					return time.AddHours(1);
				case StatisticInterval.Day:
					return time.AddDays(1);
				case StatisticInterval.Week:
					return time.AddDays(7);
				default:
					return time.AddMonths(1);
			}
		}

		/// <summary>A statistic's sums over the intervals from 'from' to 'to', one item an interval.</summary>
		internal HistoricalStatisticList StatisticHistory(OURecord ou, string server, StatisticInstanceKey statistic, DateTime from, DateTime to, StatisticInterval interval)
		{
			ArrayList items = new ArrayList();
			for (DateTime start = from; start < to; start = Next(start, interval))
			{
				DateTime end = Next(start, interval);
				HistoricalStatisticItem item = new HistoricalStatisticItem();
				item.from = start;
				item.StatisticValue = StatisticSum(ou, server, statistic, start, end < to ? end : to);
				items.Add(item);
			}
			HistoricalStatisticList list = new HistoricalStatisticList();
			list.stats = (HistoricalStatisticItem[]) items.ToArray(typeof(HistoricalStatisticItem));
			list.totalCount = items.Count;
			return list;
		}

		/// <summary>
		/// The traffic of a site, of the sites of a reseller, or (no organization named)
		/// of all the sites under the caller, by kind, summed over the period.
		/// </summary>
		public EDictionary GetOUBandwidthData(OUKey o, BandwidthAggregationType t, DateTime fromDate, DateTime toDate)
		{
			OURecord ou = StatisticOU(o);
			EDictionary sums = new EDictionary();
			foreach (StatisticSample sample in store.Statistics)
			{
				if (!sample.Bandwidth || !Counts(sample, ou, null) || sample.Time <= fromDate || sample.Time > toDate)
					continue;
				if (t == BandwidthAggregationType.DailyNoSubsite && sample.OU != ou)
					continue;
				sums[sample.Name] = (sums.ContainsKey(sample.Name) ? (double) sums[sample.Name] : 0) + sample.Value;
			}
			return sums;
		}

		public long GetOUStatisticDiff(OUKey ou, StatisticInstanceKey stat, DateTime from, DateTime to)
		{
			return StatisticSum(StatisticOU(ou), null, stat, from, to);
		}

		public HistoricalStatisticList GetOUHistoricalStatisticInfo(OUKey ou, StatisticInstanceKey stat, DateTime from, DateTime to, StatisticInterval interval)
		{
			return StatisticHistory(StatisticOU(ou), null, stat, from, to, interval);
		}

		public long GetServerStatisticDiff(SystemServerKey serverID, StatisticInstanceKey stat, DateTime from, DateTime to)
		{
			return StatisticSum(null, ResolveServer(serverID).Name, stat, from, to);
		}

		public HistoricalStatisticList GetServerHistoricalStatisticInfo(SystemServerKey serverID, StatisticInstanceKey stat, DateTime from, DateTime to, StatisticInterval interval)
		{
			return StatisticHistory(null, ResolveServer(serverID).Name, stat, from, to, interval);
		}
	}
}
