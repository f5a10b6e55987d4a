/*
 * Checks web hosting bandwidth and disk usage against quotas and reports bandwidth figures for
 * resellers. Bandwidth reports read statistics through imported delegates; the periodic checks
 * walk every organization and reseller through the provisioning engine, compare usage with
 * configured quotas, and send mail or stop an organization when a quota is passed. Disk usage
 * comes from a remote server object that the WebHostingBackendServerObj property picks from
 * m_servername. ProcessSite must set that field before using the property. Two trigger handlers
 * are registered for organization deletion; they only write a log line.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Collections;

using Minonex.WVH;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.DataBase;
using Minonex.WVH.Site;
using LanmeFen.Backend;
using Minonex.Remoting.WebHosting;

namespace Minonex.Services.WebHosting.Backend
{
	public class WebHostingService : Minonex.WVH.ServiceBackendPlugin.Service
	{
		//Remote object
		private WebHostingInterface m_RemoteObject = null;
		/// <summary>
		/// Server name taken from the last WebHosting service processed; it selects which remote
		/// server WebHostingBackendServerObj talks to.
		/// </summary>
		private string m_servername;
		/// <summary>
		/// Server name the cached remote proxy was built for; when it differs from m_servername,
		/// the proxy is rebuilt.
		/// </summary>
		private string m_remoteservername;
		////////////////////////ServiceImport Declaration/////////////////////////////////////////////
		[Minonex.WVH.ServicePlugin.Import("GetOUConfigProperyValue", Minonex.WVH.ServicePlugin.PluginType.CompManager, "ConfigManager")]
		private Minonex.WVH.ServiceBackendPlugin.GetOUConfigProperyValue GetOUConfig = null;

		/// <summary>
		/// Nothing in this class assigns these delegate fields, so they stay null unless set from
		/// outside.
		/// </summary>
		[Minonex.WVH.ServicePlugin.Import("GetOUStatisticDiff", Minonex.WVH.ServicePlugin.PluginType.CompManager, "StatisticManager")]
		private Minonex.WVH.ServiceBackendPlugin.StatsGetOUStatisticDiff GetOUStatisticDiff = null;

		[Minonex.WVH.ServicePlugin.Import("GetOUHistoricalStatisticInfo", Minonex.WVH.ServicePlugin.PluginType.CompManager, "StatisticManager")]
		private Minonex.WVH.ServiceBackendPlugin.StatsGetOUHistoricalStatisticInfo GetOUHistoricalStatisticInfo = null;
				
		///////////////////////////////////////////////////////////////////////////////////////////
		public WebHostingService(Minonex.WVH.ServiceInfo info, Minonex.WVH.ServiceBackendPlugin.SCInstantiator i) : base(info, i)
		{
		}

		/// <summary>
		/// Stat entries have the form "name,display name"; this returns the part before the first
		/// comma, or the whole string if there is no comma.
		/// </summary>
		private string GetStatName(string stat)
		{
			string str = stat;
			string[] strarr = str.Split(',');
			return strarr[0];
		}

		/// <summary>
		/// Returns the part after the first comma; an entry without a comma makes index 1 throw.
		/// </summary>
		private string GetStatDisplayName(string stat)
		{
			string str = stat;
			string[] strarr = str.Split(',');
			return strarr[1];
		}

		[Minonex.WVH.ServiceBackendPlugin.SvcMethod(Minonex.WVH.UpdateMode.ReadOnly)]
		public LanmeFen.WVH.EDictionary GetResellerBandwidthUsage(string resellername)
		{
			LanmeFen.WVH.EDictionary dict = new LanmeFen.WVH.EDictionary();

			// Stats for which we need to display bandwidth usage
			string[] stats = {	"w3svcbwusage,Web traffic",
								"msftpbwusage,FTP traffic" };							

			LocalLog.Info("**resellername=" + resellername);
			Minonex.WVH.OUKey resellerkey;
			// An empty reseller name selects the OU with key 1 instead of a named reseller.
			if( resellername == "")
				resellerkey = new Minonex.WVH.OUKey(1);
			else
				resellerkey = new Minonex.WVH.OUKey(resellername);

			DateTime dateTo = System.DateTime.Now;
			// The range runs from midnight on the first of the current month up to now, so the
			// figures are month-to-date.
			DateTime dateFrom = new System.DateTime(dateTo.Year,dateTo.Month,1);
			foreach( string stat in stats)
			{

				string statname = GetStatName(stat);
				string statdisplay = GetStatDisplayName(stat);
				LocalLog.Info("**from date: " + dateFrom.ToString());
				LocalLog.Info("**to date: " + dateTo.ToString());
				LocalLog.Info("**statname: " + statname);

				long statvalue = GetOUStatisticDiff(resellerkey, new Minonex.WVH.StatisticInstanceKey(statname), dateFrom, dateTo);
			
				LocalLog.Info("**statvalue=" + statvalue.ToString());
				ActionLog.Info("statvalue=" + statvalue.ToString());

				// Keys are the display names ("Web traffic", "FTP traffic"), so a duplicate
				// display name in stats would make Add fail.
				dict.Add(statdisplay, statvalue);
			}
			return dict;
		}

		/// <summary>
		/// Linear search returning the first item whose start time equals from exactly; the out
		/// item is null when nothing matches.
		/// </summary>
		private bool DoesStatRecordExists(ArrayList al, DateTime from, out HistoricalStatisticItem item)
		{
			foreach( HistoricalStatisticItem i in al)
			{
				if( i.from == from)
				{
					item = i;
					return true;
				}
			}
			item = null;
			return false;
		}

		/// <summary>
		/// Truncates dt to the start of its bucket so items in the same interval share one key,
		/// e.g. 15:40 becomes 15:00 for Hour.
		/// </summary>
		private DateTime NormalizeDate(DateTime dt, StatisticInterval si)
		{
			switch(si)
			{
				case StatisticInterval.Day:
					return new DateTime(dt.Year,dt.Month,dt.Day);
				case StatisticInterval.Hour: 
					return new DateTime(dt.Year,dt.Month,dt.Day,dt.Hour,0,0);
				case StatisticInterval.Month:
					return new DateTime(dt.Year,dt.Month,1);
				case StatisticInterval.Week:
					// DayOfWeek counts Sunday as 0, so a Wednesday goes back three days and every
					// week bucket starts on Sunday at midnight.
					dt = dt.AddDays(-(int)dt.DayOfWeek);
					return new DateTime(dt.Year,dt.Month,dt.Day);
				default:
					return dt;
			}
		}

		[Minonex.WVH.ServiceBackendPlugin.SvcMethod(Minonex.WVH.UpdateMode.ReadOnly)]
		public HistoricalStatisticItem[] GetResellerHistoricalBandwidthUsage(string resellername, DateTime datefrom, DateTime dateto, StatisticInterval si)
		{
			Minonex.WVH.OUKey resellerkey;
			if( resellername == "")
				resellerkey = new Minonex.WVH.OUKey(1);
			else
				resellerkey = new Minonex.WVH.OUKey(resellername);

			ArrayList al = new ArrayList();

			// Stats for which we need to display bandwidth usage
			string[] stats = {	"w3svcbwusage,Web traffic",
								"msftpbwusage,FTP traffic" };

			foreach( string stat in stats)
			{
				string statname = GetStatName(stat);
				HistoricalStatisticList list = GetOUHistoricalStatisticInfo(resellerkey, 
					new Minonex.WVH.StatisticInstanceKey(statname), datefrom, dateto, si);
				// items[0] is read unconditionally, so each statistic list must hold at least one
				// entry; that first value is only the baseline and never becomes a bucket.
				HistoricalStatisticItem[] items = list.stats;

				long curValue = items[0].StatisticValue;

				for( int i = 1; i < items.Length ; i++)
				{
					// The item's start time is rewritten in place so that several samples falling
					// in one interval merge into the same bucket.
					items[i].from = NormalizeDate(items[i].from ,si);

					HistoricalStatisticItem item;
					if( DoesStatRecordExists(al, items[i].from, out item) == false)
					{
						HistoricalStatisticItem newitem = new HistoricalStatisticItem();
						newitem.from = items[i].from;
						// -1 marks an unknown value; any delta involving it stays -1. Example:
						// counters 100, 150, 210 give buckets of 50 and 60.
						if( curValue == -1 || items[i].StatisticValue == -1)
							newitem.StatisticValue = -1;
						else
							newitem.StatisticValue = items[i].StatisticValue - curValue;
						al.Add(newitem);
					}
					else
					{
						// A bucket still marked -1 is replaced by the first known delta rather
						// than added to, so the -1 marker never enters a sum.
						if( item.StatisticValue  == -1)
						{
							if( curValue != -1 && items[i].StatisticValue  != -1)
								item.StatisticValue = items[i].StatisticValue - curValue ;
						}
						else
						{
							if( curValue != -1 && items[i].StatisticValue  != -1)
								item.StatisticValue += items[i].StatisticValue - curValue ;
						}

					}

					// The baseline advances only on known values, so after a -1 gap the next delta
					// covers the whole gap.
					if( items[i].StatisticValue  != -1)
						curValue = items[i].StatisticValue ;

				}

			}

			HistoricalStatisticItem[] historyItems =
				(HistoricalStatisticItem[]) (al.ToArray(typeof(HistoricalStatisticItem)));
			return historyItems;
		}

		/// <summary>
		/// The quota and cycle start day casts are unguarded, so a missing or mistyped value throws
		/// out to the caller. The two mail and stop flags fall back to false on any failure.
		/// </summary>
		private void GetOrgBandwidthConfig(Minonex.WVH.VirtualServiceInfo vsi, out int BandwidthQuota, 
			out int BillingCycleStartDay, out bool bSendMail, out bool bStopOrganization)
		{
			BandwidthQuota = 0;
			BillingCycleStartDay = 1;
			bSendMail = false;
			bStopOrganization = false;
			LanmeFen.WVH.EDictionary dict = ((Minonex.WVH.ConfigData)vsi.VirtualService).config;
			BandwidthQuota = (int) dict["BandwidthQuota"];
			BillingCycleStartDay = (int) dict["BillingCycleStartDay"];
			try
			{
				bSendMail = (bool) dict["BandwidthActionSendMail"];
			}catch{
				bSendMail = false;
			}
			try
			{
				bStopOrganization = (bool) dict["BandwidthActionStopOrganization"];
			}catch{
				bStopOrganization = false;
			}
		}

		/// <summary>
		/// Returns the limit of the first finite quota whose type id matches the fixed id (compared
		/// case-insensitively) in the WebHosting service capacity. Stays -1 when no such quota
		/// exists.
		/// </summary>
		private void GetResellerBandwidthConfig(IProvEngine pe, OUKey ouid, out int BandwidthQuota)
		{
			BandwidthQuota = -1;
			ResellerServiceInfo[] rsiArr = pe.GetResellerCapacity(ouid, null);
			
			for(int i = 0 ; i < rsiArr.Length ;i++)
			{
				if( rsiArr[i].Service.ServiceName == "WebHosting")
				{
					foreach( Minonex.ResourceManager.QuotaData qd in rsiArr[i].Quotas)
					{
						if( (qd.quotaTypeId.ToUpper() == "E365F62C-76A1-4167-B08A-75443F8D488C".ToUpper()) && (bool) qd.isFinite)
						{
							BandwidthQuota = (int) (double) qd.limit;
							return;
						}
					}
				}
			}
		}

		private bool HasExceededBandwidthUsage(IProvEngine pe, OUKey ou, int BillingCycleStartDay, long BandwidthQuota)
		{
			string[] stats = {	"w3svcbwusage",
								"msftpbwusage" };
			
			DateTime dt = System.DateTime.Today;
			DateTime dateFrom;
			// Finds the start of the current billing cycle. With start day 15, on the 20th it is
			// the 15th of this month; on the 10th it is the 15th of last month.
			if( dt.Day >= BillingCycleStartDay)
				dateFrom = new DateTime(dt.Year,dt.Month,BillingCycleStartDay);
			else
			{
				DateTime prev = dt.AddMonths(-1);
				// Clamps the start day to the previous month's length, so start day 31 after a
				// 30-day month uses the 30th.
				dateFrom = new DateTime(prev.Year,prev.Month,Math.Min(BillingCycleStartDay, DateTime.DaysInMonth(prev.Year,prev.Month)));
			}

			DateTime dateTo = System.DateTime.Now;

			long BandwidthUsage = 0;
			
			foreach( string stat in stats)
			{
				long value = pe.GetOUStatisticDiff(ou, new Minonex.WVH.StatisticInstanceKey(stat), dateFrom, dateTo);
				// Usage is the counter difference over the cycle, summed across web and FTP
				// traffic.
				BandwidthUsage += value;
			}

			LocalLog.Info("**BandwidthUsage=" + BandwidthUsage.ToString());

			// The quota is scaled by 1024³ before comparing, so a quota of 2 compares usage
			// against 2,147,483,648.
			long BandwidthQuotaInBytes = BandwidthQuota * 1024 * 1024 * 1024;
			if(  BandwidthUsage > BandwidthQuotaInBytes)
				return true;

			return false;
		}

		private void SendBandwidthExceededMail(string from, string to, string cc, string OUName, bool bReseller)
		{
			string content;

			if( bReseller)
				content = "Reseller " + OUName + " has exceeded its bandwidth quota";
			else
				content = "Organization " + OUName + " has exceeded its bandwidth quota";

			// The CC goes to the same address the caller passes as sender in every call here.
			SendMail mail = new SendMail(from, to, "Bandwidth quota exceeded", content);
			mail.SetCC(cc);
			mail.Send();
		}

		[Minonex.WVH.ServiceBackendPlugin.SvcMethod(Minonex.WVH.UpdateMode.ReadOnly)]
		public void CheckBandwidthUsage(IProvEngine pe, string arg1, string arg2)
		{
			// Walks every site from the global list and only looks at services named "WebHosting";
			// sites without one are skipped.
			SiteDataList sdl = pe.GetGlobalSiteDataList(null);
			
			foreach (SiteData sd in sdl.sites)
			{
				SiteInfo si = pe.GetSiteInfo(sd.OUID);
		
				foreach( VirtualServiceInfo vsi in si.Services)
				{
					if( vsi.Name != "WebHosting")
						continue;
					
					int BandwidthQuota;
					int BillingCycleStartDay;
					bool bSendMail;
					bool bStopOrganization;
					GetOrgBandwidthConfig(vsi, out BandwidthQuota, out BillingCycleStartDay, out bSendMail, out bStopOrganization);

					LocalLog.Info("**Org=" + si.Site.Name 
									+ ", BandwidthQuota=" + BandwidthQuota
									+ ", bSendMail=" + (bSendMail ? "true" : "false")
									+ ", bStopOrganization=" + (bStopOrganization ? "true" : "false"));
					
					// A quota of -1 means no limit, so no check is made.
					if( BandwidthQuota == -1)
						continue;
					
					if( HasExceededBandwidthUsage(pe, si.Site.OUID, BillingCycleStartDay, BandwidthQuota) == true)
					{
						LocalLog.Info("**Organization exceeded the bandwidth quota");
		
						// Stopping is done by invoking a named method on the organization's own
						// virtual service; mail is sent independently of that.
						if( bStopOrganization == true)
							pe.InvokeSvcMethodOnVirtualService(vsi.VirtualService.VirtualServiceID,
								"StopOrgOnExeedingBandwidth");

						if( bSendMail == true)
						{
							string from =  si.Site.ContactEmail ;
							string cc = si.Site.ContactEmail ;
							string to;
							try
							{
								// Alerts go to the "alerts" setting of the parent OU. Any failure
								// reading it leaves the recipient empty instead of aborting the
								// loop.
								EDictionary d = GetOUConfig(si.Site.ParentOUID, "Settings", "None");
								to = (string) d["alerts"]; 
							}
							catch
							{
								to = "";
							}

							SendBandwidthExceededMail(from, to, cc, si.Site.Name, false);
						}
					}
				}
			}
			
			// Now do this for resellers
			ResellerInfoList ril = pe.GetResellerInfoList(null);
			foreach( ResellerInfo ri in ril.resellers)
			{
				int BandwidthQuota;
				GetResellerBandwidthConfig(pe, ri.Reseller.OUID, out BandwidthQuota);

				LocalLog.Info("**Reseller=" + ri.Reseller.Name 
					+ ", BandwidthQuota=" + BandwidthQuota);
					
				if( BandwidthQuota == -1)
					continue;
					
				// Resellers have no configured cycle start, so their billing cycle always begins
				// on the 1st of the month.
				if( HasExceededBandwidthUsage(pe, ri.Reseller.OUID, 1, BandwidthQuota) == true)
				{
					LocalLog.Info("**Reseller exceeded the bandwidth quota");

					string from = ri.Reseller.ContactEmail;
					string cc = ri.Reseller.ContactEmail;
					string to;

					try
					{
						EDictionary d = GetOUConfig(ri.Reseller.ParentOUID, "Settings", "None");
						to = (string) d["alerts"]; 
					}
					catch
					{
						to = "";
					}
					SendBandwidthExceededMail(from, to, cc, ri.Reseller.Name, true);
				}
			}
		}

		/// <summary>
		/// Same lookup as the reseller bandwidth quota but with a different quota type id. The
		/// limit passes through int before being stored in the long.
		/// </summary>
		private void GetResellerDiskQuotaConfig(IProvEngine pe, OUKey ouid, out long DiskQuota)
		{
			DiskQuota = -1;
			ResellerServiceInfo[] rsiArr = pe.GetResellerCapacity(ouid, null);
			
			for(int i = 0 ; i < rsiArr.Length ;i++)
			{
				if( rsiArr[i].Service.ServiceName == "WebHosting")
				{
					foreach( Minonex.ResourceManager.QuotaData qd in rsiArr[i].Quotas)
					{
						if( (qd.quotaTypeId.ToUpper() == "F0758450-3059-459e-8549-999EFD94A8E9".ToUpper() )&& (bool) qd.isFinite)
						{
							DiskQuota = (int) (double) qd.limit;
							return;
						}
					}
				}
			}
		}

		private void SendDiskQuotaExceededMail(string from, string to, string cc, string OUName, bool bReseller)
		{
			string content;

			if( bReseller)
				content = "Reseller " + OUName + " has exceeded its disk quota";
			else
				content = "Organization " + OUName + " has exceeded its disk quota";

			SendMail mail = new SendMail(from, to, "Disk quota exceeded", content);
			mail.SetCC(cc);
			mail.Send();
		}

		/// <summary>
		/// Returns the disk usage of the site's last WebHosting service, or 0 if it has none. Any
		/// exception is logged and swallowed, and whatever usage was read before it is returned.
		/// </summary>
		private long ProcessSite(IProvEngine pe, SiteInfo si)
		{
			long DiskQuota;
			long newusage = 0;
			try
			{
				foreach( VirtualServiceInfo vsi in si.Services)
				{
					if( vsi.Name != "WebHosting")
						continue;
			
					DiskQuota = (int) vsi.VirtualService.config["DiskQuota"];
					string homedir = (string ) vsi.VirtualService.config["homedir"];
					// Must be set before WebHostingBackendServerObj is read, since the property
					// reconnects to whichever server this names.
					m_servername = (string) vsi.VirtualService.config["Server"];
	
					newusage = (long) WebHostingBackendServerObj.GetDiskUsage(homedir);

					LocalLog.Info("**org=" + si.Site.Name 
								+ " homedir=" + homedir 
								+ " DiskQuota=" + DiskQuota.ToString()
								+ " DiskUsage=" +newusage.ToString());
		
					// A DiskQuota of -1 disables the check. The sender is the site admin user
					// name, and the recipient is the parent reseller's contact email, or empty if
					// that lookup fails.
					if( DiskQuota != -1 && newusage > DiskQuota)
					{
						//Send Email
						string from = si.Site.AdminUserName ; 
						string cc = si.Site.ContactEmail;
						string to; 
						try
						{
							ResellerInfo ri = pe.GetResellerInfo( si.Site.ParentOUID);
							to = ri.Reseller.ContactEmail;
						}
						catch
						{
							to = "";
						}

						SendDiskQuotaExceededMail(from, to, cc, si.Site.Name, false);
					}

				}
			}
			catch ( Exception e)
			{
				LocalLog.Warning ("Error getting Diskusage for site: " + si.Site.Name, e);
			}

			return newusage;
		}

		[Minonex.WVH.ServiceBackendPlugin.SvcMethod(Minonex.WVH.UpdateMode.ReadOnly)]
		public void CheckDiskUsage(IProvEngine pe, string arg1, string arg2)
		{
			ResellerInfoList ril = pe.GetResellerInfoList(null);
			foreach( ResellerInfo ri in ril.resellers)
			{
				long ResellerDiskQuota;
				GetResellerDiskQuotaConfig(pe, ri.Reseller.OUID, out ResellerDiskQuota);

				LocalLog.Info("**Reseller=" + ri.Reseller.Name 
					+ ", ResellerDiskQuota=" + ResellerDiskQuota);
					
				long totalResellerDiskUsage = 0;				
				
				SearchObject searchObj = new SearchObject();
				// Limits the site list to organizations whose parent is this reseller, so the
				// total covers only its own sites.
				searchObj.AddComparison("ParentOUID", ri.Reseller.OUID.ID);
								
				SiteDataList sdl = pe.GetGlobalSiteDataList(searchObj);
			
				foreach (SiteData sd in sdl.sites)
				{
					SiteInfo si = pe.GetSiteInfo(sd.OUID);
					totalResellerDiskUsage += ProcessSite(pe, si);
				}
				
				LocalLog.Info("**Reseller disk usage=" + totalResellerDiskUsage.ToString());

				// The reseller total is compared against the reseller's quota; a -1 quota, meaning
				// none was found, skips it.
				if( ResellerDiskQuota != -1 && totalResellerDiskUsage > ResellerDiskQuota)
				{
					LocalLog.Info("**Reseller exceeded the disk quota");
					string from = ri.Reseller.ContactEmail;
					string cc = ri.Reseller.ContactEmail;
					string to;

					try
					{
						EDictionary d = GetOUConfig(ri.Reseller.ParentOUID, "Settings", "None");
						to = (string) d["alerts"]; 
					}
					catch
					{
						to = "";
					}
					SendDiskQuotaExceededMail(from, to, cc, ri.Reseller.Name, true);
				}
			}
			
			// A second pass over every site returned by GetSiteInfoList; the usage returned is not
			// used here, so only the per-site quota check and mail apply.
			SiteInfoList sitelist = pe.GetSiteInfoList(null, true);
			foreach (SiteInfo si in sitelist.sites)
			{
				ProcessSite(pe, si);
			}	
					
		}

		/// <summary>
		/// Registers callbacks for listening to events.
		/// </summary>
		/// <param name="triggerManager">Manager with which to register. </param>
		public override void RegisterListeners(ITriggerManager triggerManager)
		{
			base.RegisterListeners(triggerManager);
			// Each event is subscribed under a fixed subscriber name together with the EventSync
			// method of a new handler instance.
			triggerManager.subscribe(new TriggerEvent("PreDeleteOrgEvent"),
			"dummyservicePreDeleteOrgEvent",
			new TriggerDelegate((new PreDeleteOrgEventHandler("PreDeleteOrgEvent")).EventSync));
	
			triggerManager.subscribe(new TriggerEvent("PostDeleteOrgEvent"),
			"dummyservicePostDeleteOrgEvent",
			new TriggerDelegate((new PostDeleteOrgEventHandler("PostDeleteOrgEvent")).EventSync));					
		}
						
		protected WebHostingInterface WebHostingBackendServerObj
		{
			get{
				// In appliance mode one local object is created and kept. Otherwise the proxy is
				// rebuilt whenever the target server name changes.
				if( m_RemoteObject == null || (!Constants.APPLIANCE_MODE && m_remoteservername != m_servername))
				{
					if(Constants.APPLIANCE_MODE)
						m_RemoteObject = new WebHostingRemoteService();
					else
					{
						m_remoteservername = m_servername;
						String uri = "tcp://" + m_servername + ":19638/WebHosting";
						// Activator.GetObject only builds a .NET Remoting proxy for the URI; the
						// server is first contacted when a method is called on it.
						m_RemoteObject = (WebHostingInterface) Activator.GetObject(
						typeof(WebHostingInterface), uri);
					}
				}
				return m_RemoteObject;
			}
		}		
	}
	
	/// <summary>
	/// Trigger for the pre-delete organization event; it holds its name and only logs when fired.
	/// </summary>
	internal class PreDeleteOrgEventHandler : ITrigger
	{
		String name;

		public PreDeleteOrgEventHandler (String name)
		{
			this.name = name;
		}

		public String Name
		{
			get
			{
				return (name);
			}
		}

		public void EventSync (Object source, TriggerEventArgs args, TriggerResponse response)
		{
			ActionLog.Info("Into PreDeleteOrgEventHandler");
		}
	}
	
	
	/// <summary>
	/// Trigger for the post-delete organization event; like the pre-delete handler, it only logs.
	/// </summary>
	internal class PostDeleteOrgEventHandler : ITrigger
	{
		String name;

		public PostDeleteOrgEventHandler (String name)
		{
			this.name = name;
		}

		public String Name
		{
			get
			{
				return (name);
			}
		}

		public void EventSync (Object source, TriggerEventArgs args, TriggerResponse response)
		{
			ActionLog.Info("Into PostDeleteOrgEventHandler");
		}
	}	
	
}
