/*
 * Typed client for web hosting backend calls. Each method passes an operation name to the base
 * wrapper's Invoke, plus the from, to and interval arguments in that order for the history call,
 * and casts the result. A result of another type makes the cast throw InvalidCastException.
 */
using System;
using LanmeFen.WVH;
using LanmeFen;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.WebHosting
{
	public class WebHostingVSCBackend : VirtualServiceBackendWrapper
	{
		public EDictionary 
			GetUserDiskUsage()
		{
			return (EDictionary)this.Invoke("GetUserDiskUsage");
		}

		public EDictionary 
			GetOrganizationDiskUsage()
		{
			return (EDictionary)this.Invoke("GetOrganizationDiskUsage");
		}

		public EDictionary 
			GetOrganizationBandwidthUsage()
		{
			return (EDictionary)this.Invoke("GetOrganizationBandwidthUsage");
		}

		public HistoricalStatisticItem[]
			GetOrganizationHistoricalBandwidthUsage(DateTime from, 
			DateTime to, 
			StatisticInterval si)
		{
			object[] args = new object[] {from,
											 to,
											 si};
			// Returns an array of HistoricalStatisticItem, the item type that BWHistoryChart
			// plots.
			return (HistoricalStatisticItem[])this.Invoke("GetOrganizationHistoricalBandwidthUsage", args);
		}


		public EDictionary 
			GetWebHostingDetails()
		{
			return (EDictionary)this.Invoke("GetWebHostingDetails");
		}
		
		
		public System.Collections.IDictionary[]
			GetIgniteTypeList()
		{
			return (System.Collections.IDictionary[])this.Invoke("GetIgniteTypeList");
		}

		public System.Collections.IDictionary
			GetIgniteInfo()
		{
			return (System.Collections.IDictionary)this.Invoke("GetIgniteInfo");
		}

		/// <summary>
		/// Public and null by default; nothing in this class reads it.
		/// </summary>
		public WebHostingConfig Config = null;
	}
}
