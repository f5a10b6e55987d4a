using System;
using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.ispadmin
{
	/// <summary>
	/// The base of the ISP administrator's pages on a service component of one
	/// server: the server and component chosen in the server's list
	/// ("SelectedResourceID", "SelectedServiceComponentID"), which its backend
	/// wrapper works on too.
	/// </summary>
	public class ServiceComponentInstancePage : ISPAdminPage
	{
		private ServiceComponentInstanceData m_Data;

		protected override void OnInit(EventArgs e)
		{
			ReadQueryString();
			base.OnInit(e);
		}

		protected virtual void ReadQueryString()
		{
			ControlPanelContext.ReadQueryString(Request);
		}

		/// <summary>The component on the server, as the engine has it.</summary>
		protected ServiceComponentInstanceData ServiceComponentInstanceData
		{
			get
			{
				if (m_Data == null)
					m_Data = ProvEngine.GetServiceComponentInstance(new ResourceData(ControlPanelContext.Resource),
						ControlPanelContext.ServiceComponent);
				return m_Data;
			}
		}
	}
}
