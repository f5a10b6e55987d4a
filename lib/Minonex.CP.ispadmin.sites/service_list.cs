using System;
using LanmeFen.UI;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.sites
{
	/// <summary>
	/// The other half of the site's service list: removing one of the site's services.
	/// </summary>
	public partial class service_list
	{
		/// <summary>
		/// Removes the site's virtual service of the given service id (no confirmation);
		/// the page goes back to the list afterwards.
		/// </summary>
		private void RemoveService(int serviceid)
		{
			VirtualServiceKey vsKey = null;
			foreach (VirtualServiceInfo s in SiteInfo.Services)
			{
				if (s.VirtualService.ServiceID.ID == serviceid)
				{
					vsKey = s.VirtualService.VirtualServiceID;
				}
			}
			if (vsKey == null)
			{
				throw new InternalErrorException(_("MSGID_955"));
			}
			ProvEngine.SiteRemoveServices(((OUData) SiteInfo.Site).OUID, new VirtualServiceKey[] { vsKey }, false);
		}
	}
}
