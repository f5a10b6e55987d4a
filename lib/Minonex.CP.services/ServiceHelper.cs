using System;
using System.Collections;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.ServicePlugin;

namespace Minonex.CP.services
{
	/// <summary>
	/// Questions the control panel asks about the services of the catalogue.
	/// </summary>
	public class ServiceHelper
	{
		/// <summary>The services of the catalogue that are not suspended.</summary>
		public static ServiceInfo[] GetActiveServices()
		{
			ArrayList active = new ArrayList();
			foreach (ServiceInfo info in ConnectionManager.CurrentProvEngine().GetServiceInfoList())
			{
				if (info.Service.ServiceStatus)
					active.Add(info);
			}
			return (ServiceInfo[]) active.ToArray(typeof(ServiceInfo));
		}

		/// <summary>
		/// Whether a site's service may be moved to another server: unless its
		/// front-end plug-in is marked [Immovable].
		/// </summary>
		public static bool IsMovable(IVirtualService service)
		{
			return service == null || !service.GetType().IsDefined(typeof(ImmovableAttribute), true);
		}
	}
}
