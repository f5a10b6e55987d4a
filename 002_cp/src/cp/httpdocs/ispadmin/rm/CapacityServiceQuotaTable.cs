/*
 * Adapts a CapacityDetails to the GenericServiceQuotaTable hooks. Service-level quotas are the
 * CapacityQuotas entries that have no ServiceComponent. The components are the distinct
 * ServiceComponent objects found on the other entries. Each component's quotas are then matched by
 * ServiceComponentID. Setting ShowInstanceQuotas to false drops entries flagged IsInstanceQuota
 * from both quota lists. The constructor turns on ShowAllocated and ShowUsage.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm {
public class CapacityServiceQuotaTable : GenericServiceQuotaTable
{
	protected CapacityDetails _capacity;
	public bool ShowInstanceQuotas     = true;
	
	public CapacityServiceQuotaTable(CapacityDetails capacity)
	{
		_capacity = capacity;
		ShowAllocated =  true;
		ShowUsage = true;
	}

	protected override string GetServiceName()
	{
		return _(_capacity.Service.DisplayName);
	}

	protected override QuotaData[] GetServiceQuotaDatas()
	{
		ArrayList list = new ArrayList();

		/*
		 * By iterating on all the capacity quotas, we are 
		 * avoiding repeating the same quota for pools. 
		 */
		foreach (QuotaExtData data in _capacity.CapacityQuotas)
		{
			// Entries tied to a component are skipped here and picked up by
			// GetServiceComponentQuotaDatas instead.
			if (data.ServiceComponent == null)
			{
				if (ShowInstanceQuotas || (data.IsInstanceQuota == false))
				{
					list.Add(data.QuotaData);
				}						
			}
		}

		// Yields an empty array, not null, when nothing matches.
		return (QuotaData[])list.ToArray(typeof(QuotaData));
	}

	protected override object[] GetServiceComponentObjects()
	{
		ArrayList list = new ArrayList();

		foreach (QuotaExtData data in _capacity.CapacityQuotas)
		{
			// IndexOf compares with Equals, so duplicates are removed by object equality, which is
			// reference equality unless ServiceComponentData overrides Equals.
			if (data.ServiceComponent != null && list.IndexOf(data.ServiceComponent) == -1)
			{
				list.Add(data.ServiceComponent);
			}
		}
		
		// The list becomes a ServiceComponentData array, returned as object[] through array
		// covariance. That is why the component methods below cast each item back.
		return (ServiceComponentData[])list.ToArray(typeof(ServiceComponentData));		
	}

	protected override string GetServiceComponentName(object sc)
	{
		ServiceComponentData	component = (ServiceComponentData) sc;

		return _(component.DisplayName);
	}

	protected override QuotaData[] GetServiceComponentQuotaDatas(object sc)
	{
		// Get the quota data for a the given assigned service component
		ServiceComponentData	component = (ServiceComponentData) sc;
		ArrayList				list = new ArrayList();

		foreach (QuotaExtData data in _capacity.CapacityQuotas)
		{
			// Matching on ServiceComponentID rather than reference means every component object
			// with that ID gets the same quota entries.
			if (data.ServiceComponent != null && 
				data.ServiceComponent.ServiceComponentID == component.ServiceComponentID)
			{
				if (ShowInstanceQuotas || (data.IsInstanceQuota == false))
				{
					list.Add(data.QuotaData);
				}
			}
		}

		return (QuotaData[])list.ToArray(typeof(QuotaData));
	}
}
}
