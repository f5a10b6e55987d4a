/*
 * Reseller-level counterpart of the web hosting backend wrapper. Each method forwards its
 * operation name and its arguments, reseller name first, to Invoke and casts the returned object.
 */
using System;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.Services.WebHosting
{
	/// <summary>
	/// Summary description for WebhostingServiceBackend.
	/// </summary>
	public class WebhostingServiceBackend : ServiceBackendWrapper
	{
		public WebHostingConfig Config = null;

		public WebhostingServiceBackend()
		{
		}


		public EDictionary GetResellerBandwidthUsage(string resellername)
		{
			object[] args = new object[] { resellername };
			return (EDictionary)this.Invoke("GetResellerBandwidthUsage", args);
		}

		public HistoricalStatisticItem[]
			GetResellerHistoricalBandwidthUsage(string resellername,
			DateTime from, 
			DateTime to, 
			StatisticInterval si)
		{
			// Passed by position as one object array: reseller name, from, to, interval.
			object[] args = new object[] {resellername, 
											 from,
											 to,
											 si};
			return (HistoricalStatisticItem[])this.Invoke("GetResellerHistoricalBandwidthUsage", args);
		}

	}
}
