// Part of the stand-in for the provisioning engine: the global search, the CSV usage reports and the action
// log, each over what the caller may see.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using LanmeFen.DataBase;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	/// <summary>
	/// An action log entry as the log screens search it: its columns, and RootID, the
	/// entry at the top of its tree (the action that the screens show it under).
	/// </summary>
	public class ActionLogRow
	{
		public ActionLogEntryKey ID;
		public ActionLogEntryKey ParentID;
		public int RootID;
		public string TransactionID;
		public string UserName;
		public string Description;
		public DateTime StartTime;
		public DateTime EndTime;
		public int LogLevel;
		public ActionLogEntryData Entry;
	}

	public partial class EngineCalls
	{
		// ---- global search ----

		private static SearchData SearchRow(int id, string type, string name, string shortName, string description)
		{
			SearchData row = new SearchData();
			row.ID = id;
			row.Type = type;
			row.Name = name;
			row.ShortName = shortName;
			row.Description = description;
			return row;
		}

		/// <summary>
		/// Searches the resellers, sites and users under the caller's organization and,
		/// for the ISP, its servers. Type is "Reseller", "Site", "User" or "Server".
		/// </summary>
		public SearchDataList GetSearchDataList(SearchObject search)
		{
			RequireAdmin();
			ArrayList rows = new ArrayList();
			foreach (OURecord ou in store.OUs)
			{
				if (ou != caller.OU && ou.IsWithin(caller.OU))
					rows.Add(SearchRow(ou.ID, ou.Type, ou.Data.Name, ou.Data.ShortName, ou.Data.DisplayName));
			}
			foreach (UserRecord user in store.Users)
			{
				if (user.OU.IsWithin(caller.OU))
					rows.Add(SearchRow(user.ID, "User", user.Data.UserName, user.Data.UserName, user.Data.FullName));
			}
			if (caller.IsIsp)
			{
				foreach (SystemServerData server in store.Servers)
					rows.Add(SearchRow(server.SystemServerID.ID, "Server", server.Name, server.Name, server.ExternalName));
			}
			Query query = Query.Run(rows, search, null);
			SearchDataList list = new SearchDataList();
			list.SearchResults = (SearchData[]) query.Page.ToArray(typeof(SearchData));
			list.TotalCount = query.Total;
			return list;
		}

		// ---- CSV reports ----

		/// <summary>
		/// The quotas of every site (ReportType.SITES) or reseller under the caller, one
		/// line a quota, as the usage pages' CSV reports lay them out: display name, name,
		/// service, component, quota, units, limit, available, allocated (sub-allocated for
		/// a reseller), usage. An organization without quotas has a line with its names only.
		/// Message ids in the cells are translated by the pages.
		/// </summary>
		public string GetCSVReport(ReportType type)
		{
			RequireProvider();
			bool resellers = type == ReportType.Reseller;
			StringBuilder report = new StringBuilder();
			report.Append("Name,Domain,Service,Service Component,Resource,Units,Limit,Available,");
			report.Append(resellers ? "Sub-allocated" : "Allocated");
			report.Append(",Usage\r\n");
			foreach (OURecord ou in Below(resellers ? OURecord.RESELLER : OURecord.SITE, false))
			{
				string names = ou.Data.DisplayName + "," + ou.Data.Name + ",";
				int length = report.Length;
				if (resellers)
				{
					foreach (ResellerServiceInfo service in ou.Services)
					{
						string serviceName = service.Service == null ? service.Name : service.Service.DisplayName;
						QuotaLines(report, names + serviceName + ",MSGID_1013,", service.Quotas, true);
						if (service.ServiceComponents != null)
						{
							foreach (ResellerServiceComponentData component in service.ServiceComponents)
								QuotaLines(report, names + serviceName + "," + component.DisplayName + ",", component.Quotas, true);
						}
					}
				}
				else
				{
					foreach (CapacityDetails capacity in GetSiteCapacity(ou.Data.OUID, null))
					{
						foreach (QuotaExtData quota in capacity.CapacityQuotas)
						{
							string component = quota.ServiceComponent == null ? "MSGID_1013" : quota.ServiceComponent.DisplayName;
							QuotaLines(report, names + capacity.Service.DisplayName + "," + component + ",",
								new QuotaData[] { quota.QuotaData }, false);
						}
					}
				}
				if (report.Length == length)
					report.Append(names).Append(",,,,,,,\r\n");
			}
			return report.ToString();
		}

		private static void QuotaLines(StringBuilder report, string start, QuotaData[] quotas, bool reseller)
		{
			if (quotas == null)
				return;
			foreach (QuotaData q in quotas)
			{
				if (q == null)
					continue;
				long limit = q.limit == null ? 0 : (long) q.limit;
				double? given = reseller ? q.subAllocated : q.allocated;
				long allocated = given == null ? 0 : (long) given;
				long usage = q.usage == null ? 0 : (long) q.usage;
				report.Append(start);
				report.Append(q.quotaTypeData == null ? "" : q.quotaTypeData.description).Append(',');
				report.Append(q.quotaTypeData == null ? "" : q.quotaTypeData.units).Append(',');
				report.Append(q.isFinite ? limit.ToString(CultureInfo.InvariantCulture) : "MSGID_977").Append(',');
				report.Append(q.isFinite ? (limit - allocated).ToString(CultureInfo.InvariantCulture) : "MSGID_977").Append(',');
				report.Append(allocated.ToString(CultureInfo.InvariantCulture)).Append(',');
				report.Append(usage.ToString(CultureInfo.InvariantCulture)).Append("\r\n");
			}
		}

		// ---- action log ----

		/// <summary>
		/// The action log entries the caller may see that match the search: all of them
		/// for the ISP, else those of the logins within the caller's organization.
		/// </summary>
		public ActionLogList GetActionLogList(SearchObject search)
		{
			Hashtable byId = new Hashtable();
			foreach (ActionLogEntryData entry in store.ActionLog)
				byId[entry.ID.ID] = entry;
			Hashtable visibleUsers = new Hashtable();
			ArrayList rows = new ArrayList();
			foreach (ActionLogEntryData entry in store.ActionLog)
			{
				if (!caller.IsIsp)
				{
					if (!visibleUsers.ContainsKey(entry.UserName))
					{
						UserRecord user = store.FindUser(entry.UserName);
						visibleUsers[entry.UserName] = user != null && user.OU.IsWithin(caller.OU);
					}
					if (!(bool) visibleUsers[entry.UserName])
						continue;
				}
				ActionLogEntryData root = entry;
				while (root.ParentID != null && byId.ContainsKey(root.ParentID.ID))
					root = (ActionLogEntryData) byId[root.ParentID.ID];
				ActionLogRow row = new ActionLogRow();
				row.ID = entry.ID;
				row.ParentID = entry.ParentID;
				row.RootID = root.ID.ID;
				row.TransactionID = entry.TransactionID;
				row.UserName = entry.UserName;
				row.Description = entry.Description;
				row.StartTime = entry.StartTime;
				row.EndTime = entry.EndTime;
				row.LogLevel = entry.LogLevel;
				row.Entry = entry;
				rows.Add(row);
			}
			Query query = Query.Run(rows, search, null);
			ArrayList entries = new ArrayList();
			foreach (ActionLogRow row in query.Page)
				entries.Add(row.Entry);
			ActionLogList list = new ActionLogList();
			list.entries = (ActionLogEntryData[]) entries.ToArray(typeof(ActionLogEntryData));
			list.totalCount = query.Total;
			return list;
		}
	}
}
