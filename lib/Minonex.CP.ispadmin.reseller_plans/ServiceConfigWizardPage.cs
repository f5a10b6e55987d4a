using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.CP.Lib;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.reseller_plans
{
	/// <summary>
	/// The other half of the reseller plan wizard's service page: it reads the page back into the
	/// plan's config of the service, the counterpart of WriteServicePlanConfigInfo (the default pool,
	/// the service's own quotas, and the quotas of each component selected in the quota table).
	/// </summary>
	public partial class ServiceConfigWizardPage
	{
		public void ReadServicePlanConfigInfo(ServicePlanConfigInfo spcinfo)
		{
			EnsureChildControls();

			if (Globals.HasPools)
			{
				spcinfo.ServicePlanConfig.DefaultPoolName = Form.GetFormProperties()["poolname"] as string;
			}

			// the table's data, read once, gives its service and component halves
			IDictionary all = m_QuotaTable.Data;
			spcinfo.ServicePlanConfig.config = new EDictionary(m_QuotaTable.AsServiceQuotas);

			IDictionary componentQuotas = m_QuotaTable.AsServiceComponentQuotas;
			ArrayList configs = new ArrayList();
			foreach (ServiceComponentData component in ServiceInfo.ServiceComponents)
			{
				IDictionary quotas = componentQuotas[component.ServiceComponentID.ID] as IDictionary;
				if (quotas == null)
				{
					continue;
				}
				ServiceComponentPlanConfigData data = new ServiceComponentPlanConfigData();
				data.ServiceComponentID = component.ServiceComponentID;
				data.ComponentID = component.ComponentID;
				data.ComponentName = component.ComponentName;
				data.ComponentVersion = component.ComponentVersion;
				data.DisplayName = component.DisplayName;
				data.Name = component.ComponentName;
				data.Version = component.ComponentVersion;
				data.config = new EDictionary(quotas);
				configs.Add(data);
			}
			spcinfo.ServiceComponentPlanConfigs = (ServiceComponentPlanConfigData[]) configs.ToArray(typeof(ServiceComponentPlanConfigData));
		}
	}
}
