using System;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.ispadmin
{
	/// <summary>
	/// The base of the ISP administrator's pages on a service (its usage reports,
	/// its settings): the service chosen on the home page or named by the page's
	/// address (sid), which its backend wrapper works on too.
	/// </summary>
	public class ServicePage : ISPAdminPage
	{
		private ServiceInfo m_ServiceInfo;

		protected override void OnInit(EventArgs e)
		{
			ReadQueryString();
			base.OnInit(e);
		}

		protected virtual void ReadQueryString()
		{
			ControlPanelContext.ReadQueryString(Request);
		}

		/// <summary>The service with its components, as the engine has it.</summary>
		protected ServiceInfo ServiceInfo
		{
			get
			{
				if (m_ServiceInfo == null)
					m_ServiceInfo = ProvEngine.GetServiceInfo(ControlPanelContext.Service);
				return m_ServiceInfo;
			}
		}
	}
}
